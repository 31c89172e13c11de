/*
 * Declares serializable menu rows and a ScriptableObject that keeps a list of them. Each row holds
 * an int function alongside two string args.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Menu

[System.Serializable]
public class BCR_List_Menu
{
	public int id;
	public string name_key;
	public string icon;
	public int function;
	public string arg;
	public string arg2;
	public int new_function;
	public int display;
}

#endregion

#region class BCR_List_MenuData

public class BCR_List_MenuData : ScriptableObject
{
	public List<BCR_List_Menu>  list;
}

#endregion // class BCR_List_MenuData
