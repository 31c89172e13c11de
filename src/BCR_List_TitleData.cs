/*
 * Holds title rows with keys, priority, hidden, icon and terms_goal in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Title

[System.Serializable]
public class BCR_List_Title
{
	public int id;
	public string name_key;
	public string help_key;
	public int priority;
	public int hidden;
	public string icon;
	public int terms_goal;
}

#endregion

#region class BCR_List_TitleData

public class BCR_List_TitleData : ScriptableObject
{
	public List<BCR_List_Title>  list;
}

#endregion // class BCR_List_TitleData
