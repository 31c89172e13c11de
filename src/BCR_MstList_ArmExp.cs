/*
 * Defines the equipment experience table, one row per pattern id and level, and the
 * ScriptableObject that keeps the rows in a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 装備経験値
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_ArmExp
{
	/// <summary>
	/// Several rows share a pattern id, one per level; BCR_ParamManager.GetArmExp(id, lv) matches
	/// both fields, while GetArmExp(id) collects every level of the pattern.
	/// </summary>
	public int id;						// パターン
	public int level;					// レベル
	public int next_exp;				// 次レベルまでに必要な経験値

	//コンストラクタ
	public BCR_List_ArmExp()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 装備経験値
//---------------------------------------------------------------------------------------------------------
public class BCR_List_ArmExpData : ScriptableObject
{
	public List<BCR_List_ArmExp> list;

}
