/*
 * Holds audio ducking rows of id, volume and in and out durations in a ScriptableObject list.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioDucking

[System.Serializable]
public class OBMEREX_List_AudioDucking
{
	public int id;
	public float volume;
	public float inDuration;
	public float outDuration;
}

#endregion

#region class OBMEREX_List_AudioDuckingData

public class OBMEREX_List_AudioDuckingData : ScriptableObject
{
	public List<OBMEREX_List_AudioDucking>  list;
}

#endregion // class OBMEREX_List_AudioDuckingData
