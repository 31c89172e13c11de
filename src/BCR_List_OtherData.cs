/*
 * Declares serializable rows with function, arg, serial and os values, and a ScriptableObject that
 * lists them as an asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Other

[System.Serializable]
public class BCR_List_Other
{
	public int id;
	public string name_key;
	public string help_key;
	public int function;
	public string arg;
	public int serial;
	public int os;
}

#endregion

#region class BCR_List_OtherData

public class BCR_List_OtherData : ScriptableObject
{
	public List<BCR_List_Other>  list;
}

#endregion // class BCR_List_OtherData
