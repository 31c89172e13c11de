/*
 * Stores per-level rows in a ScriptableObject list, with int values for life and endurance and a
 * float for speed.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ChaLv

[System.Serializable]
public class BCR_List_ChaLv
{
	public int id;
	public int lv;
	public int life;
	public int endurance;
	public float speed;
}

#endregion

#region class BCR_List_ChaLvData

public class BCR_List_ChaLvData : ScriptableObject
{
	public List<BCR_List_ChaLv>  list;
}

#endregion // class BCR_List_ChaLvData
