/*
 * Pairs an lv with a required_exp value in serializable rows, kept in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_ChaExp

[System.Serializable]
public class BCR_List_ChaExp
{
	public int lv;
	public int required_exp;
}

#endregion

#region class BCR_List_ChaExpData

public class BCR_List_ChaExpData : ScriptableObject
{
	public List<BCR_List_ChaExp>  list;
}

#endregion // class BCR_List_ChaExpData
