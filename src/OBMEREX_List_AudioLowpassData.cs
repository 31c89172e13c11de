/*
 * Stores lowpass rows with a cutoff_frequency, a ResonanceQ and in and out durations in a
 * ScriptableObject list keyed by id.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioLowpass

[System.Serializable]
public class OBMEREX_List_AudioLowpass
{
	public int id;
	public float cutoff_frequency;
	public float ResonanceQ;
	public float inDuration;
	public float outDuration;
}

#endregion

#region class OBMEREX_List_AudioLowpassData

public class OBMEREX_List_AudioLowpassData : ScriptableObject
{
	public List<OBMEREX_List_AudioLowpass>  list;
}

#endregion // class OBMEREX_List_AudioLowpassData
