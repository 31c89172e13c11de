// Stand-in for Audio Toolkit (third-party Unity asset, ClockStone): AudioObject, one playing audio item.
// It counts its clip's length in real time (music loops), can be paused and stopped, and destroys its
// object when it stops; no sound is made. PoolableObject marks pooled objects (nothing is pooled here).
using System.Collections.Generic;
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	internal static List<AudioObject> s_live = new List<AudioObject>();

	string m_audioID;
	AudioItem m_item;
	AudioSubItem m_subItem;
	AudioSource m_source;
	float m_volume = 1f;
	float m_time;
	float m_length;
	float m_delayLeft;
	float m_fadeOutLeft = -1f;
	bool m_playing;
	bool m_paused;
	bool m_music;

	public string audioID { get { return m_audioID; } }
	public AudioSubItem subItem { get { return m_subItem; } }
	public AudioCategory category { get { return m_item != null ? m_item.category : null; } }
	public AudioSource primaryAudioSource { get { return m_source; } }
	public bool isPlayedAsMusic { get { return m_music; } }
	/// <summary>Seconds played of the current clip.</summary>
	public float audioTime { get { return m_time; } }

	public float volume
	{
		get { return m_volume; }
		set { m_volume = value; if (m_source != null) m_source.volume = value; }
	}

	internal void Setup(string audioID, AudioItem item, float volume, bool music)
	{
		m_audioID = audioID;
		m_item = item;
		m_music = music;
		m_subItem = null;
		if (item.subItems != null)
		{
			foreach (AudioSubItem s in item.subItems)
				if (s != null && s.SubItemType == AudioSubItemType.Clip) { m_subItem = s; break; }
		}
		m_length = m_subItem != null && m_subItem.Clip != null ? m_subItem.Clip.length : 0f;
		m_source = GetComponent<AudioSource>();
		if (m_source != null)
		{
			m_source.clip = m_subItem != null ? m_subItem.Clip : null;
			m_source.loop = music;
		}
		this.volume = volume * item.Volume * (m_subItem != null ? m_subItem.Volume : 1f);
		if (!s_live.Contains(this)) s_live.Add(this);
	}

	internal void Seek(float time) { m_time = time; }

	public void Play(float delay)
	{
		m_delayLeft = delay + (m_subItem != null ? m_subItem.Delay : 0f);
		m_time = 0f;
		m_fadeOutLeft = -1f;
		m_playing = true;
		m_paused = false;
		if (m_source != null) m_source.PlayDelayed(m_delayLeft);
	}

	/// <summary>Stops at once, or after fadeOutLength seconds.</summary>
	public void Stop(float fadeOutLength)
	{
		if (fadeOutLength > 0f && m_playing && !m_paused) { m_fadeOutLeft = fadeOutLength; return; }
		DestroyAudioObject();
	}

	/// <summary>Lets the current clip play to its end and stop there.</summary>
	public void FinishSequence() { m_music = false; }

	public void Pause() { if (m_playing) m_paused = true; }
	public void Unpause() { m_paused = false; }

	/// <summary>Volume fades make no difference here (there is no sound).</summary>
	public void FadeIn(float fadeInTime) { }

	public bool IsPlaying() { return m_playing && !m_paused; }
	public bool IsPaused(bool returnTrueIfStillFadingOut) { return m_playing && m_paused; }
	public bool IsPrimaryPlaying() { return m_playing && !m_paused && m_delayLeft <= 0f; }

	public void DestroyAudioObject()
	{
		m_playing = false;
		s_live.Remove(this);
		if (m_source != null) m_source.Stop();
		Destroy(gameObject);
	}

	/// <summary>The pitch factor of a shift by that many semitones.</summary>
	public static float TransformPitch(float semiTones) { return Mathf.Pow(2f, semiTones / 12f); }

	void Update()
	{
		if (!m_playing || m_paused) return;
		float dt = Time.unscaledDeltaTime;
		if (m_delayLeft > 0f)
		{
			m_delayLeft -= dt;
			if (m_delayLeft > 0f) return;
			dt = -m_delayLeft;
			m_delayLeft = 0f;
		}
		if (m_fadeOutLeft >= 0f)
		{
			m_fadeOutLeft -= dt;
			if (m_fadeOutLeft <= 0f) { DestroyAudioObject(); return; }
		}
		m_time += dt;
		if (m_time < m_length) return;
		if (m_music && m_length > 0f) m_time -= m_length * Mathf.Floor(m_time / m_length);
		else if (!m_music) DestroyAudioObject();
	}

	void OnDestroy() { s_live.Remove(this); }
}

public class PoolableObject : MonoBehaviour
{
	/// <summary>True while the pooled object is put away (inactive).</summary>
	public bool IsDeactivated() { return !gameObject.activeSelf; }
}
