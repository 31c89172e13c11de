/*
 * Stores shop gold rows in a ScriptableObject list. The rows have no id field, so a row is found
 * by matching fields such as platform or product_id.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ShopGold

[System.Serializable]
public class BCR_List_ShopGold
{
	public int platform;
	public string product_id;
	public string bundle_id;
	public int gold;
	public int gold_free;
	public string gm_price;
	public string icon_atlas;
	public string icon;
}

#endregion

#region class BCR_List_ShopGoldData

public class BCR_List_ShopGoldData : ScriptableObject
{
	public List<BCR_List_ShopGold>  list;
}

#endregion // class BCR_List_ShopGoldData
