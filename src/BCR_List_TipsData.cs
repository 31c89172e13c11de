/*
 * Stores tips rows that link a charaid and a battleid to a text key and a voice string, listed in
 * a ScriptableObject.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Tips

[System.Serializable]
public class BCR_List_Tips
{
	public int charaid;
	public string text_key;
	public int battleid;
	public string voice;
}

#endregion

#region class BCR_List_TipsData

public class BCR_List_TipsData : ScriptableObject
{
	public List<BCR_List_Tips>  list;
}

#endregion // class BCR_List_TipsData
