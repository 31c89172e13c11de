/*
 * Holds rows of id, category and key in a ScriptableObject list that Unity serializes as an asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_TPS_Chat

[System.Serializable]
public class BCR_List_TPS_Chat
{
	public int id;
	public int category;
	public string key;
}

#endregion

#region class BCR_List_TPS_ChatData

public class BCR_List_TPS_ChatData : ScriptableObject
{
	public List<BCR_List_TPS_Chat>  list;
}

#endregion // class BCR_List_TPS_ChatData
