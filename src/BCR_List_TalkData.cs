/*
 * Stores talk rows in a ScriptableObject list. Each row has string fields for a voice, lip sync
 * and animations, several Limit ints, a Type_Id and a priority. Mixed-case field names are stored
 * under exactly these spellings.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Talk

[System.Serializable]
public class BCR_List_Talk
{
	public int id;
	public string key;
	public string name;
	public string voice;
	public string LipSync;
	public string AnimationFace;
	public string AnimationMotion;
	public int CallPopUpId;
	public int Limit_01;
	public int Limit_02;
	public int Limit_03;
	public int Limit_04;
	public int Limit_Progress;
	public int Limit_Lv;
	public int Limit_ch_id;
	public int Type_Id;
	public int priority;
}

#endregion

#region class BCR_List_TalkData

public class BCR_List_TalkData : ScriptableObject
{
	public List<BCR_List_Talk>  list;
}

#endregion // class BCR_List_TalkData
