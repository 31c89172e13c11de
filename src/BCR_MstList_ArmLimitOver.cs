/*
 * Defines a master row keyed by id, holding limit settings and three equipment groups, plus the
 * ScriptableObject that stores the rows; BCR_ParamManager.GetArmLimitOver returns the first row
 * with a matching id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 装備同期不適合
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_ArmLimitOver
{
	public int id;						// id
	public int limit_count;				// 同期した数で制限を加える数
	public int same_armour;				// 同じ装備のものは

	/// <summary>
	/// The three groups share one layout: an array of equipment ids, then a first-target value and
	/// a count for that group.
	/// </summary>
	public int[] armour_id_1;			// 装備 ID
	public int armour_id_1_1st;			// 最初の目的
	public int armour_id_1_cnt;			// 装備が行う回数

	public int[] armour_id_2;			// 装備 ID
	public int armour_id_2_1st;			// 最初の目的
	public int armour_id_2_cnt;			// 装備が行う回数

	public int[] armour_id_3;			// 装備 ID
	public int armour_id_3_1st;			// 最初の目的
	public int armour_id_3_cnt;			// 装備が行う回数

	public BCR_List_ArmLimitOver()
	{

	}
}
//---------------------------------------------------------------------------------------------------------
//　 装備同期不適合
//---------------------------------------------------------------------------------------------------------
public class BCR_List_ArmLimitOverData : ScriptableObject
{
	public List<BCR_List_ArmLimitOver> list;
}
