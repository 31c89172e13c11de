/*
 * Stores mission rows in a ScriptableObject list. Each row has no id field, so a row is told apart
 * only by its values or its position in the list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Mission

[System.Serializable]
public class BCR_List_Mission
{
	public int round;
	public int week;
	public int type;
	public int value;
	public int arg;
	public string txt;
	public int reward_id;
}

#endregion

#region class BCR_List_MissionData

public class BCR_List_MissionData : ScriptableObject
{
	public List<BCR_List_Mission>  list;
}

#endregion // class BCR_List_MissionData
