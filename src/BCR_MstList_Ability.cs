/*
 * Defines one ability master row and the ScriptableObject that stores the rows;
 * BCR_ParamManager.GetAbility returns the first row whose id matches, and GetAbilityList returns
 * the list itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 能力
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_Ability
{
	public int			id;					// id
	public string		key_name;			// 名称(メッセージキー)
	public string		key_help;			// 説明(メッセージキー)
	public string		icon;				// アイコン
	public int			cash;				// 必要装備プロ
	public int			type;				// 種類
	public float		type_value;			// 種類値

	//コンストラクタ
	public BCR_List_Ability()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 能力
//---------------------------------------------------------------------------------------------------------
public class BCR_List_AbilityData : ScriptableObject
{
	/// <summary>
	/// Lookups walk this list in order, so a duplicated id always resolves to its first row.
	/// </summary>
	public List<BCR_List_Ability> list;

}
