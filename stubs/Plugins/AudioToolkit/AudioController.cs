// Stand-in for Audio Toolkit (third-party Unity asset, ClockStone): AudioController holds categories of
// audio items (serialized on the audio prefabs). Every live controller registers itself, and the static
// calls look through all of them. Play makes an AudioObject that is "playing" for its clip's length;
// no sound is made, but the ids played are kept for the host to show.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AudioSubItemType { Clip, Item }

[Serializable]
public class AudioSubItem
{
	public AudioSubItemType SubItemType = AudioSubItemType.Clip;
	public AudioClip Clip;
	public float Volume = 1f;
	public float Delay = 0f;

	public override string ToString() { return Clip != null ? Clip.name : SubItemType.ToString(); }
}

[Serializable]
public class AudioItem
{
	public string Name = "";
	public float Volume = 1f;
	public float Delay = 0f;
	public AudioSubItem[] subItems;

	[NonSerialized] internal AudioCategory category;
}

[Serializable]
public class AudioCategory
{
	public string Name = "";
	public float Volume = 1f;
	public AudioItem[] AudioItems;

	[NonSerialized] internal bool paused;
}

public class AudioController : MonoBehaviour
{
	public AudioCategory[] AudioCategories;

	static List<AudioController> s_controllers = new List<AudioController>();
	static AudioObject s_music;

	/// <summary>Host entry (there is no sound here): the audio ids played so far, each once, the last played last.</summary>
	public static readonly List<string> played = new List<string>();

	void Awake() { if (!s_controllers.Contains(this)) s_controllers.Add(this); }
	void OnDestroy() { s_controllers.Remove(this); }

	public static AudioItem GetAudioItem(string audioID)
	{
		for (int c = 0; c < s_controllers.Count; ++c)
		{
			AudioController ac = s_controllers[c];
			if (ac == null || ac.AudioCategories == null) continue;
			foreach (AudioCategory cat in ac.AudioCategories)
			{
				if (cat == null || cat.AudioItems == null) continue;
				foreach (AudioItem item in cat.AudioItems)
				{
					if (item == null || item.Name != audioID) continue;
					item.category = cat;
					return item;
				}
			}
		}
		return null;
	}

	public static AudioCategory GetCategory(string name)
	{
		for (int c = 0; c < s_controllers.Count; ++c)
		{
			AudioController ac = s_controllers[c];
			if (ac == null || ac.AudioCategories == null) continue;
			foreach (AudioCategory cat in ac.AudioCategories)
				if (cat != null && cat.Name == name) return cat;
		}
		return null;
	}

	public static AudioListener GetCurrentAudioListener()
	{
		return (AudioListener)FindObjectOfType(typeof(AudioListener));
	}

	/// <summary>The audio objects of that id (every one for null) that are playing, and paused ones if asked.</summary>
	public static List<AudioObject> GetPlayingAudioObjects(string audioID, bool includePausedAudio)
	{
		List<AudioObject> list = new List<AudioObject>();
		foreach (AudioObject ao in AudioObject.s_live)
		{
			if (ao == null || (audioID != null && ao.audioID != audioID)) continue;
			if (ao.IsPlaying() || (includePausedAudio && ao.IsPaused(true))) list.Add(ao);
		}
		return list;
	}

	public static AudioObject Play(string audioID, float volume, float delay, float startTime)
	{
		return Create(audioID, volume, delay, startTime, null, Vector3.zero, false);
	}

	public static AudioObject Play(string audioID, Transform parentObj, float volume, float delay, float startTime)
	{
		return Create(audioID, volume, delay, startTime, parentObj, parentObj != null ? parentObj.position : Vector3.zero, false);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay, float startTime)
	{
		return Create(audioID, volume, delay, startTime, parentObj, worldPosition, false);
	}

	/// <summary>Plays the item as the one music track (looping), stopping the music that played before.</summary>
	public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime)
	{
		StopMusic(0f);
		s_music = Create(audioID, volume, delay, startTime, null, Vector3.zero, true);
		return s_music;
	}

	public static void StopMusic(float fadeOut)
	{
		if (s_music != null) s_music.Stop(fadeOut);
		s_music = null;
	}

	public static void PauseCategory(string categoryName, float fadeOut)
	{
		AudioCategory cat = GetCategory(categoryName);
		if (cat != null) cat.paused = true;
		foreach (AudioObject ao in AudioObject.s_live)
			if (ao != null && ao.category != null && ao.category.Name == categoryName) ao.Pause();
	}

	public static void UnpauseCategory(string categoryName, float fadeIn)
	{
		AudioCategory cat = GetCategory(categoryName);
		if (cat != null) cat.paused = false;
		foreach (AudioObject ao in AudioObject.s_live)
			if (ao != null && ao.category != null && ao.category.Name == categoryName) ao.Unpause();
	}

	static AudioObject Create(string audioID, float volume, float delay, float startTime, Transform parent, Vector3 position, bool music)
	{
		AudioItem item = GetAudioItem(audioID);
		if (item == null) return null;
		played.Remove(audioID);
		played.Add(audioID);
		GameObject go = new GameObject("AudioObject:" + audioID);
		go.transform.position = position;
		if (parent != null) go.transform.parent = parent;
		go.AddComponent<AudioSource>();
		AudioObject ao = go.AddComponent<AudioObject>();
		ao.Setup(audioID, item, volume, music);
		ao.Play(delay + item.Delay);
		if (startTime > 0f) ao.Seek(startTime);
		if (item.category != null && item.category.paused) ao.Pause();
		return ao;
	}
}
