/*
 * Keeps shop item rows in a ScriptableObject list. Each row links an item_id to a gold price, a
 * num and display strings.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ShopItem

[System.Serializable]
public class BCR_List_ShopItem
{
	public int id;
	public string key_name;
	public string key_help;
	public string icon_atlas;
	public string icon;
	public int flag;
	public int prio;
	public int item_id;
	public int gold;
	public int num;
	public int sale;
}

#endregion

#region class BCR_List_ShopItemData

public class BCR_List_ShopItemData : ScriptableObject
{
	public List<BCR_List_ShopItem>  list;
}

#endregion // class BCR_List_ShopItemData
