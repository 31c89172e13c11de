/*
 * Declares serializable config rows and a ScriptableObject that keeps them in a list. Each row
 * pairs text keys with int function and arg values.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Config

[System.Serializable]
public class BCR_List_Config
{
	public int id;
	public string title_key;
	public string guide_key;
	public int function;
	public int arg;
}

#endregion

#region class BCR_List_ConfigData

public class BCR_List_ConfigData : ScriptableObject
{
	public List<BCR_List_Config>  list;
}

#endregion // class BCR_List_ConfigData
