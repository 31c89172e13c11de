/*
 * Declares a serializable schedule row and a ScriptableObject that keeps a list of those rows as a
 * Unity asset. The row only holds values and has no time logic of its own.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_BattleSchedule

[System.Serializable]
public class BCR_List_BattleSchedule
{
	public string gm_name;
	public int type;
	/// <summary>
	/// This is an array, so one row can carry several values, and this type does not fix how many.
	/// </summary>
	public int[] day_of_the_week;
	public int day_start_hour;
	public int day_end_hour;
	public int not_before;
	public int not_after;
	public int release_id;
	public int flag_huki;
	public int ev_ranking_id;
	public int evp_id;
	public int evr_id;
}

#endregion

#region class BCR_List_BattleScheduleData

public class BCR_List_BattleScheduleData : ScriptableObject
{
	public List<BCR_List_BattleSchedule>  list;
}

#endregion // class BCR_List_BattleScheduleData
