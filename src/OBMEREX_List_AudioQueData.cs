/*
 * Holds audio cue rows in a ScriptableObject list. Each row is one flat record with cue-level
 * settings first and the subItem fields after them. Because subItem_audio_que, subItem_probability
 * and subItem_audio_clip are single strings, one row describes one sub item, unless the reader
 * splits those strings. Cues are named by the string name field, not an int id.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioQue

[System.Serializable]
public class OBMEREX_List_AudioQue
{
	public string name;
	public string audio_controller;
	public string audio_category;
	public float volume;
	public float delay;
	public float min_time_between_play;
	/// <summary>
	/// Int counts and flags, such as this field and stop_when_scene_load, are stored as ints, so
	/// any treatment of zero as off is up to the reader.
	/// </summary>
	public int max_instant_count;
	public int stop_when_scene_load;
	public string loop_mode;
	public int stop_after_subitems;
	public float overlap;
	public float random_delay;
	public float random_volume;
	public float random_pitch;
	public int override_audioSource_Settings;
	public float min_distance;
	public float max_distance;
	/// <summary>
	/// pick_subItem_mode, subItem_type and loop_mode are strings, so a misspelled value saves
	/// without error and only fails where it is parsed.
	/// </summary>
	public string pick_subItem_mode;
	public string subItem_type;
	public string subItem_audio_que;
	public string subItem_probability;
	public string subItem_audio_clip;
	public float subItem_volume;
	public float subItem_random_volume;
	public float subItem_delay;
	public float subItem_pan2D;
	public int subItem_disable_other_subitems;
	public float subItem_pitch_shift;
	public float subItem_random_pitch;
	public float subItem_random_delay;
	public float subItem_fade_in;
	public float subItem_fade_out;
	public float subItem_start_at;
	public float subItem_stop_at;
	public int subItem_random_start_position;
	public int priority;
}

#endregion

#region class OBMEREX_List_AudioQueData

public class OBMEREX_List_AudioQueData : ScriptableObject
{
	public List<OBMEREX_List_AudioQue>  list;
}

#endregion // class OBMEREX_List_AudioQueData
