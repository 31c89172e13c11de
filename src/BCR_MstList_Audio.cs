/*
 * Defines audio rows that pair a string id with a playback priority, and the ScriptableObject that
 * stores them as a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
//　 ボイス
//---------------------------------------------------------------------------------------------------------
[ Serializable ]
public class BCR_List_Audio
{
	/// <summary>
	/// A string key, unlike the integer ids of the other master tables.
	/// </summary>
	public string audio_id;				// ID
	public int priority;				// 音声の優先度

	//コンストラクタ
	public BCR_List_Audio()
	{
		
	}
}
//---------------------------------------------------------------------------------------------------------
//　 ボイス
//---------------------------------------------------------------------------------------------------------
public class BCR_List_AudioData : ScriptableObject
{
	public List<BCR_List_Audio> list;

}
