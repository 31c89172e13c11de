/*
 * Defines the equipment appearance rows (face, wig, body, hood flag and up to five attachment
 * slots with points) and the ScriptableObject storing them; BCR_ParamManager.GetArmourView picks a
 * row by id and character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 装備見た目
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_ArmourView
{
	public int id;						// id
	/// <summary>
	/// 0 makes the row usable by any character; otherwise GetArmourView matches it only for this
	/// character id, taking whichever matching row comes first in the list.
	/// </summary>
	public int character;				// 固有装備となるキャラクター
	public string face;					// 顔装備
	public string wig;					// 装備
	public string body;					// 装備
	public int hood;					// フード表示
	public string attachment1;			// 装備
	public int attachment1_point;		// ポイント
	public string attachment2;			// 装備
	public int attachment2_point;		// ポイント
	public string attachment3;			// 装備
	public int attachment3_point;		// ポイント
	public string attachment4;			// 装備
	public int attachment4_point;		// ポイント
	public string attachment5;			// 装備
	public int attachment5_point;		// ポイント

	//コンストラクタ
	public BCR_List_ArmourView()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 装備見た目
//---------------------------------------------------------------------------------------------------------
public class BCR_List_ArmourViewData : ScriptableObject
{
	public List<BCR_List_ArmourView> list;

}
