/*
 * Holds reward rows of id, type and value in a ScriptableObject list that other code reads.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Reward

[System.Serializable]
public class BCR_List_Reward
{
	public int id;
	public int type;
	public int value;
}

#endregion

#region class BCR_List_RewardData

public class BCR_List_RewardData : ScriptableObject
{
	public List<BCR_List_Reward>  list;
}

#endregion // class BCR_List_RewardData
