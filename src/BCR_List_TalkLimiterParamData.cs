/*
 * Keeps rows of a LimiterID with two Limit values in a ScriptableObject list serialized as an
 * asset.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_TalkLimiterParam

[System.Serializable]
public class BCR_List_TalkLimiterParam
{
	public int LimiterID;
	public int Limit_01;
	public int Limit_02;
}

#endregion

#region class BCR_List_TalkLimiterParamData

public class BCR_List_TalkLimiterParamData : ScriptableObject
{
	public List<BCR_List_TalkLimiterParam>  list;
}

#endregion // class BCR_List_TalkLimiterParamData
