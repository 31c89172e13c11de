/*
 * Keeps item rows in a ScriptableObject list that Unity serializes as an asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Item

[System.Serializable]
public class BCR_List_Item
{
	/// <summary>
	/// Blueprint has the explicit value 7, so it can be compared with the int type field after a
	/// cast.
	/// </summary>
	public enum Type { Blueprint = 7 }
	public int id;
	public string gm_name;
	public string key_name;
	public string key_help;
	public string icon_atlas;
	public string icon;
	public int skill;
	public int gold;
	public int type;
	public int rank;
}

#endregion

#region class BCR_List_ItemData

public class BCR_List_ItemData : ScriptableObject
{
	public List<BCR_List_Item>  list;
}

#endregion // class BCR_List_ItemData
