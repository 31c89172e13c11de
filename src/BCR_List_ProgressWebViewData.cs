/*
 * Keeps rows that pair an id and a progress value with a url string, listed in a ScriptableObject
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ProgressWebView

[System.Serializable]
public class BCR_List_ProgressWebView
{
	public int id;
	public int progress;
	public string url;
}

#endregion

#region class BCR_List_ProgressWebViewData

public class BCR_List_ProgressWebViewData : ScriptableObject
{
	public List<BCR_List_ProgressWebView>  list;
}

#endregion // class BCR_List_ProgressWebViewData
