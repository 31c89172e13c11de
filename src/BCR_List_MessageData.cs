/*
 * Holds text rows in a ScriptableObject list, each with a key plus name_jp and name_en strings.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Message

[System.Serializable]
public class BCR_List_Message
{
	public string key;
	public string name_jp;
	public string name_en;
}

#endregion

#region class BCR_List_MessageData

public class BCR_List_MessageData : ScriptableObject
{
	public List<BCR_List_Message>  list;
}

#endregion // class BCR_List_MessageData
