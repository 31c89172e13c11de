/*
 * Stores shop cash rows with icon names and cash and gold amounts in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ShopCash

[System.Serializable]
public class BCR_List_ShopCash
{
	public int id;
	public string icon_atlas;
	public string icon;
	public int cash;
	public int gold;
}

#endregion

#region class BCR_List_ShopCashData

public class BCR_List_ShopCashData : ScriptableObject
{
	public List<BCR_List_ShopCash>  list;
}

#endregion // class BCR_List_ShopCashData
