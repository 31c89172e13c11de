/*
 * Declares audio category rows and a ScriptableObject that lists them. Each row names a category,
 * its controller and parent category, plus a volume and an int polyphony.
 */
using UnityEngine;
using System.Collections.Generic;

#region class OBMEREX_List_AudioCategory

[System.Serializable]
public class OBMEREX_List_AudioCategory
{
	public string audio_category;
	public string audio_controller;
	public float volume;
	public string override_audio_object_path;
	public string parent_category;
	public int polyphony;
}

#endregion

#region class OBMEREX_List_AudioCategoryData

public class OBMEREX_List_AudioCategoryData : ScriptableObject
{
	public List<OBMEREX_List_AudioCategory>  list;
}

#endregion // class OBMEREX_List_AudioCategoryData
