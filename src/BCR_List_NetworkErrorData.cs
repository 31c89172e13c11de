/*
 * Keeps network error rows in a ScriptableObject list, where code is a string rather than a
 * number.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_NetworkError

[System.Serializable]
public class BCR_List_NetworkError
{
	public string code;
	public string content;
	public int category;
}

#endregion

#region class BCR_List_NetworkErrorData

public class BCR_List_NetworkErrorData : ScriptableObject
{
	public List<BCR_List_NetworkError>  list;
}

#endregion // class BCR_List_NetworkErrorData
