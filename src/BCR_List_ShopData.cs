/*
 * Keeps id and gold pairs in serializable rows listed in a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Shop

[System.Serializable]
public class BCR_List_Shop
{
	public int id;
	public int gold;
}

#endregion

#region class BCR_List_ShopData

public class BCR_List_ShopData : ScriptableObject
{
	public List<BCR_List_Shop>  list;
}

#endregion // class BCR_List_ShopData
