/*
 * Stores reverb rows keyed by id in a ScriptableObject list. Each row has a reverb_preset string
 * alongside float values for levels, delays, decay, diffusion and density. The floats are saved as
 * they are, with no range checks here.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioReverb

[System.Serializable]
public class OBMEREX_List_AudioReverb
{
	public int id;
	public string reverb_preset;
	public float dry_level;
	public float room;
	public float roomHF;
	public float roomLF;
	public float decay_time;
	public float decay_HFRatio;
	public float reflections_level;
	public float reflections_delay;
	public float reverb_level;
	public float reverb_delay;
	public float HFReference;
	public float LFReference;
	public float diffusion;
	public float density;
}

#endregion

#region class OBMEREX_List_AudioReverbData

public class OBMEREX_List_AudioReverbData : ScriptableObject
{
	public List<OBMEREX_List_AudioReverb>  list;
}

#endregion // class OBMEREX_List_AudioReverbData
