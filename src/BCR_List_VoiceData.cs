/*
 * Keeps voice rows in a ScriptableObject list, each with a key, string arrays for subtitle and
 * voice, and a next string.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Voice

[System.Serializable]
public class BCR_List_Voice
{
	public string key;
	public string[] subtitle;
	public string[] voice;
	public string next;
}

#endregion

#region class BCR_List_VoiceData

public class BCR_List_VoiceData : ScriptableObject
{
	public List<BCR_List_Voice>  list;
}

#endregion // class BCR_List_VoiceData
