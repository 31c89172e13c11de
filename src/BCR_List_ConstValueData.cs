/*
 * Holds id and value pairs as serializable rows in a ScriptableObject list. Readers find an entry
 * by scanning the list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ConstValue

[System.Serializable]
public class BCR_List_ConstValue
{
	public int id;
	public int value;
}

#endregion

#region class BCR_List_ConstValueData

public class BCR_List_ConstValueData : ScriptableObject
{
	public List<BCR_List_ConstValue>  list;
}

#endregion // class BCR_List_ConstValueData
