/*
 * Stores audio clip settings rows in a ScriptableObject list. Flags such as threeD_sound and
 * force_to_mono are ints, and load types are strings whose accepted values are decided by the
 * reader.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioClip

[System.Serializable]
public class OBMEREX_List_AudioClip
{
	public string audio_clip;
	public string audio_format;
	public int threeD_sound;
	public int force_to_mono;
	public string loadtype;
	public string loadtype_Compressed;
	public int hardware_decoding;
	public int gapless_looping;
	public int compression;
}

#endregion

#region class OBMEREX_List_AudioClipData

public class OBMEREX_List_AudioClipData : ScriptableObject
{
	public List<OBMEREX_List_AudioClip>  list;
}

#endregion // class OBMEREX_List_AudioClipData
