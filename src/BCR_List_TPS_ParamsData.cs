/*
 * Holds named parameter rows of category, id and value in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_TPS_Params

[System.Serializable]
public class BCR_List_TPS_Params
{
	public string name;
	public int category;
	public int id;
	public int value;
}

#endregion

#region class BCR_List_TPS_ParamsData

public class BCR_List_TPS_ParamsData : ScriptableObject
{
	public List<BCR_List_TPS_Params>  list;
}

#endregion // class BCR_List_TPS_ParamsData
