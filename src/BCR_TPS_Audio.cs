/*
 * Wraps the OBMEREX audio manager as a scene singleton that plays sound effects, music, ambience
 * and per-character voice lines, and drives category volumes. After assets load, OnAssetLoaded
 * creates one Category wrapper per audio category. It sorts them into pause, volume-fade and
 * bullet-time groups, leaving out the names in each serialized ignore list. The game-state hooks
 * (pause, bullet time, end, exit) then act on those groups. Update advances the category volume
 * tweens and plays a queued great voice once the good voice's end time has passed.
 */
using OBMEREX;
using OBMEREX.Audio;
using System.Collections.Generic;
using UnityEngine;

public class BCR_TPS_Audio : MonoBehaviour
{
	/// <summary>
	/// Holds one category's volume as its authored volume times a tween factor. Fades scale against
	/// the loaded level instead of replacing it.
	/// </summary>
	private class Category
	{
		private string m_name;

		private float m_startVolume;

		private BCR_TPS_TweenFloat m_volumeTweener;

		public Category(OBMEREX_AudioCategory a_category)
		{
			m_name = a_category.name;
			// Captured once at construction; ApplyVolume multiplies it by the factor, e.g. 0.8 at
			// factor 0.5 gives 0.4.
			m_startVolume = a_category.volume;
			m_volumeTweener = new BCR_TPS_TweenFloat();
			m_volumeTweener.value = 1f;
		}

		public string GetName()
		{
			return m_name;
		}

		public void FadeVolume(float a_toVolume, float a_duration)
		{
			// Uses real time, so fades keep running while game time is slowed. Only the tween
			// starts here; the volume reaches the manager from Update.
			m_volumeTweener.Start(a_toVolume, BCR_TPS_Time.GetRealTime(), a_duration, BCR_TPS_Interpolation.Type.Liner);
		}

		public void ResetVolume()
		{
			// Stopping first prevents a running fade from overwriting the reset factor on the next
			// Update.
			StopVolumeFade();
			m_volumeTweener.value = 1f;
			ApplyVolume();
		}

		public void Pause(bool a_paused)
		{
			if (a_paused)
			{
				// Zero fade time makes pause and unpause take effect at once.
				OBMEREX_AudioManager.PauseCategory(m_name, 0f);
			}
			else
			{
				OBMEREX_AudioManager.UnpauseCategory(m_name, 0f);
			}
		}

		public void StopVolumeFade()
		{
			m_volumeTweener.Stop();
			ApplyVolume();
		}

		public void Update()
		{
			// Volume is sent to the manager only while a tween is active, so idle categories make
			// no calls.
			if (m_volumeTweener.IsEnable())
			{
				m_volumeTweener.Update(BCR_TPS_Time.GetRealTime());
				ApplyVolume();
			}
		}

		private void ApplyVolume()
		{
			float a_volume = m_startVolume * m_volumeTweener.value;
			OBMEREX_AudioManager.SetCategoryVolume(m_name, a_volume);
		}
	}

	[SerializeField]
	private float m_volumeFadeOutDuration = 1f;

	[SerializeField]
	private string[] m_missionStartVoiceAudioIdList;

	[SerializeField]
	private string[] m_goodVoiceAudioIdList;

	[SerializeField]
	private string[] m_greatVoiceAudioIdList;

	[SerializeField]
	private string[] m_continueStartAudioIdList;

	[SerializeField]
	private string[] m_itemUseAudioIdList;

	[SerializeField]
	private string[] m_burstStartAudioIdList;

	[SerializeField]
	private string[] m_burstInvokeAudioIdList;

	[SerializeField]
	private List<string> m_pauseIgnoreCategoryNameList;

	[SerializeField]
	private List<string> m_volumeFadeIgnoreCategoryNameList;

	[SerializeField]
	private List<string> m_bulletTimeIgnoreCategoryNameList;

	[SerializeField]
	private string m_captionMuteCategory = string.Empty;

	[SerializeField]
	private string m_captionDuckingCategory = string.Empty;

	private Transform m_transform;

	private List<string> m_audioBundleNameList;

	private List<Category> m_categoryList;

	private List<Category> m_pauseCategoryList;

	private List<Category> m_volumeChangeCategoryList;

	private List<Category> m_bulletTimeCategoryList;

	private static BCR_TPS_Audio s_instance;

	/// <summary>
	/// End times are in game time from BCR_TPS_Time.GetTime; a voice is still playing while the
	/// current time is at or below this value.
	/// </summary>
	private float m_goodVoiceEndTime;

	private OBMEREX_AudioObject m_goodVoice;

	private float m_greatVoiceEndTime;

	/// <summary>
	/// Holds at most one pending great voice; a newer request replaces it.
	/// </summary>
	private string m_queuedGreatVoiceAudioId;

	private OBMEREX_AudioObject m_grateVoice;

	private bool m_bulletTimeEnabled;

	public static BCR_TPS_Audio Instance
	{
		get
		{
			return s_instance;
		}
	}

	/// <summary>
	/// Keeps the list so Unload can destroy the same controllers. A null argument leaves any
	/// earlier list in place.
	/// </summary>
	public void Load(List<string> a_audioBundleNameList)
	{
		if (a_audioBundleNameList != null)
		{
			m_audioBundleNameList = a_audioBundleNameList;
			for (int i = 0; i < m_audioBundleNameList.Count; i++)
			{
				OBMEREX_AudioManager.LoadAudioController(m_audioBundleNameList[i], null);
			}
		}
	}

	/// <summary>
	/// Empties the category groups, so OnAssetLoaded must run again before the group hooks affect
	/// anything.
	/// </summary>
	public void Unload()
	{
		if (m_pauseCategoryList != null)
		{
			m_pauseCategoryList.Clear();
		}
		if (m_volumeChangeCategoryList != null)
		{
			m_volumeChangeCategoryList.Clear();
		}
		if (m_bulletTimeCategoryList != null)
		{
			m_bulletTimeCategoryList.Clear();
		}
		if (m_categoryList != null)
		{
			m_categoryList.Clear();
		}
		if (m_audioBundleNameList != null)
		{
			for (int i = 0; i < m_audioBundleNameList.Count; i++)
			{
				OBMEREX_AudioManager.DestroyAudioController(m_audioBundleNameList[i]);
			}
		}
	}

	public OBMEREX_AudioObject Play(string a_id)
	{
		return Play(a_id, Vector3.zero, 1f);
	}

	public OBMEREX_AudioObject Play(string a_id, Vector3 a_position)
	{
		return Play(a_id, a_position, 1f);
	}

	public OBMEREX_AudioObject Play(string a_id, Transform a_transform)
	{
		return Play(a_id, a_transform, 1f);
	}

	/// <summary>
	/// A null or empty id returns null without calling the manager. This component's transform is
	/// passed along with the position.
	/// </summary>
	public OBMEREX_AudioObject Play(string a_id, Vector3 a_pos, float a_volume)
	{
		if (a_id == null || a_id == string.Empty)
		{
			return null;
		}
		OBMEREX_AudioObject obmeRex_AudioObject = OBMEREX_AudioManager.Play(a_id, a_pos, m_transform, a_volume, 0f, 0f);
		if (obmeRex_AudioObject == null)
		{
			return null;
		}
		return obmeRex_AudioObject;
	}

	public OBMEREX_AudioObject Play(string a_id, Transform a_transform, float a_volume)
	{
		if (a_id == null || a_id == string.Empty)
		{
			return null;
		}
		OBMEREX_AudioObject obmeRex_AudioObject = OBMEREX_AudioManager.Play(a_id, a_transform, a_volume, 0f, 0f);
		if (obmeRex_AudioObject == null)
		{
			return null;
		}
		return obmeRex_AudioObject;
	}

	public OBMEREX_AudioObject PlayMusic(string a_id)
	{
		if (a_id == null || a_id == string.Empty)
		{
			return null;
		}
		return OBMEREX_AudioManager.PlayMusic(a_id);
	}

	public void StopMusic(float a_duration)
	{
		OBMEREX_AudioManager.StopMusic(a_duration);
	}

	/// <summary>
	/// Returns early when the name equals the current music item's name, so repeated calls do not
	/// restart the track. New music is parented under this object.
	/// </summary>
	public void PlayBGM(string a_bgmName)
	{
		if (a_bgmName == Instance.GetCurrentBGMName())
		{
			return;
		}
		OBMEREX_AudioObject obmeRex_AudioObject = PlayMusic(a_bgmName);
		if (obmeRex_AudioObject != null)
		{
			AudioObject audioObject = obmeRex_AudioObject.GetAudioObject();
			audioObject.transform.parent = m_transform;
		}
	}

	/// <summary>
	/// Returns an empty string when there is no current music or it has no audio item.
	/// </summary>
	public string GetCurrentBGMName()
	{
		OBMEREX_AudioObject currentMusic = OBMEREX_AudioManager.GetCurrentMusic();
		if (currentMusic == null)
		{
			return string.Empty;
		}
		AudioItem audioItem = currentMusic.GetAudioItem();
		if (audioItem == null)
		{
			return string.Empty;
		}
		return audioItem.Name;
	}

	/// <summary>
	/// Checks that the item exists before playing it. The sound object is parented under this
	/// object.
	/// </summary>
	public void PlayAmbient(string a_ambientName)
	{
		if (OBMEREX_AudioManager.GetAudioItem(a_ambientName) == null)
		{
			return;
		}
		OBMEREX_AudioObject obmeRex_AudioObject = Play(a_ambientName);
		if (obmeRex_AudioObject != null)
		{
			AudioObject audioObject = obmeRex_AudioObject.GetAudioObject();
			audioObject.transform.parent = m_transform;
		}
	}

	public void PlayMissionStartVoice(int a_characterId)
	{
		PlayCharacterVoice(a_characterId, m_missionStartVoiceAudioIdList);
	}

	/// <summary>
	/// Plays only when both the good and the great end times have passed. For example, with great
	/// ending at 10.0 and now 9.5, the request is dropped, not queued.
	/// </summary>
	public void PlayGoodVoice(int a_characterId)
	{
		float time = BCR_TPS_Time.GetTime();
		if (!(time <= m_goodVoiceEndTime) && !(time <= m_greatVoiceEndTime))
		{
			m_goodVoice = PlayCharacterVoice(a_characterId, m_goodVoiceAudioIdList);
			// With nothing played, GetAudioLength returns 0, so the end time is simply now.
			m_goodVoiceEndTime = time + GetAudioLength(m_goodVoice);
		}
	}

	/// <summary>
	/// A great voice is dropped while another great voice plays. While only a good voice plays, it
	/// is queued for Update to start after the good voice ends.
	/// </summary>
	public void PlayGreatVoice(int a_characterId)
	{
		int num = a_characterId - 1;
		if (num >= 0 && m_greatVoiceAudioIdList.Length > num)
		{
			float time = BCR_TPS_Time.GetTime();
			if (!(time <= m_greatVoiceEndTime))
			{
				string a_audioId = m_greatVoiceAudioIdList[num];
				if (time > m_goodVoiceEndTime)
				{
					_PlayGreatVoice(a_audioId);
				}
				else
				{
					m_queuedGreatVoiceAudioId = a_audioId;
				}
			}
		}
	}

	private void _PlayGreatVoice(string a_audioId)
	{
		m_grateVoice = Play(a_audioId);
		m_greatVoiceEndTime = BCR_TPS_Time.GetTime() + GetAudioLength(m_grateVoice);
	}

	/// <summary>
	/// Stops both praise voices and clears the queue. The end times are not reset, so new praise
	/// still waits until the recorded end times pass.
	/// </summary>
	private void CancelPraiseVoice()
	{
		if (m_goodVoice != null && m_goodVoice.GetAudioObject() != null)
		{
			m_goodVoice.Stop(-1f);
		}
		m_goodVoice = null;
		if (m_grateVoice != null && m_grateVoice.GetAudioObject() != null)
		{
			m_grateVoice.Stop(-1f);
		}
		m_grateVoice = null;
		m_queuedGreatVoiceAudioId = null;
	}

	public void PlayContinueStart(int a_characterId)
	{
		PlayCharacterVoice(a_characterId, m_continueStartAudioIdList);
	}

	public void PlayItemUse(int a_characterId, Transform a_transform)
	{
		PlayCharacterVoice(a_characterId, m_itemUseAudioIdList, a_transform);
	}

	public void PlayBurstStart(int a_characterId, Transform a_transform)
	{
		// Praise voices are cut before the burst line so they do not overlap it.
		CancelPraiseVoice();
		PlayCharacterVoice(a_characterId, m_burstStartAudioIdList, a_transform);
	}

	public void PlayBurstInvoke(int a_characterId, Transform a_transform)
	{
		PlayCharacterVoice(a_characterId, m_burstInvokeAudioIdList, a_transform);
	}

	private OBMEREX_AudioObject PlayCharacterVoice(int a_characterId, string[] a_audioNameList)
	{
		string characterVoiceId = GetCharacterVoiceId(a_characterId, a_audioNameList);
		if (characterVoiceId != null)
		{
			return Play(characterVoiceId);
		}
		return null;
	}

	private OBMEREX_AudioObject PlayCharacterVoice(int a_characterId, string[] a_audioNameList, Transform a_transform)
	{
		string characterVoiceId = GetCharacterVoiceId(a_characterId, a_audioNameList);
		if (characterVoiceId != null)
		{
			return Play(characterVoiceId, a_transform);
		}
		return null;
	}

	/// <summary>
	/// Character ids are 1-based, so id 1 maps to index 0. Id 0, a negative id, an id past the list
	/// or a null list gives null, and no sound plays.
	/// </summary>
	private string GetCharacterVoiceId(int a_characterId, string[] a_audioNameList)
	{
		int num = a_characterId - 1;
		if (a_audioNameList != null && 0 <= num && num < a_audioNameList.Length)
		{
			return a_audioNameList[num];
		}
		return null;
	}

	/// <summary>
	/// The length is the longest sub-item (clip length plus its delay) plus the item delay. For
	/// example, sub-items 2.0+0.1 and 1.5+0.8 give 2.3, and an item delay of 0.2 makes 2.5. Null
	/// object or item gives 0.
	/// </summary>
	public float GetAudioLength(OBMEREX_AudioObject a_audioObject)
	{
		float num = 0f;
		if (a_audioObject != null)
		{
			AudioItem audioItem = a_audioObject.GetAudioItem();
			if (audioItem != null)
			{
				for (int i = 0; i < audioItem.subItems.Length; i++)
				{
					AudioSubItem audioSubItem = audioItem.subItems[i];
					num = Mathf.Max(audioSubItem.Clip.length + audioSubItem.Delay, num);
				}
				num += audioItem.Delay;
			}
		}
		return num;
	}

	public void StopAll(float a_fadeTime)
	{
		OBMEREX_AudioManager.StopAll(a_fadeTime);
	}

	/// <summary>
	/// Must run after the audio controllers have loaded; it rebuilds every group. Capacities are
	/// total minus ignore count, floored at 0. One Category instance can sit in several groups, so
	/// bullet-time and game-end fades share its single tween.
	/// </summary>
	public void OnAssetLoaded()
	{
		List<OBMEREX_AudioCategory> categoryList = OBMEREX_AudioManager.GetCategoryList();
		m_categoryList = new List<Category>(categoryList.Count);
		int capacity = Mathf.Max(categoryList.Count - m_pauseIgnoreCategoryNameList.Count, 0);
		m_pauseCategoryList = new List<Category>(capacity);
		int capacity2 = Mathf.Max(categoryList.Count - m_volumeFadeIgnoreCategoryNameList.Count, 0);
		m_volumeChangeCategoryList = new List<Category>(capacity2);
		int capacity3 = Mathf.Max(categoryList.Count - m_bulletTimeIgnoreCategoryNameList.Count, 0);
		m_bulletTimeCategoryList = new List<Category>(capacity3);
		for (int i = 0; i < categoryList.Count; i++)
		{
			Category category = new Category(categoryList[i]);
			m_categoryList.Add(category);
			if (!m_pauseIgnoreCategoryNameList.Contains(category.GetName()))
			{
				m_pauseCategoryList.Add(category);
			}
			if (!m_volumeFadeIgnoreCategoryNameList.Contains(category.GetName()))
			{
				m_volumeChangeCategoryList.Add(category);
			}
			if (!m_bulletTimeIgnoreCategoryNameList.Contains(category.GetName()))
			{
				m_bulletTimeCategoryList.Add(category);
			}
		}
	}

	public void OnGameStart()
	{
		BCR_AudioManager.StartInGameMode();
	}

	public void OnPlayableExit()
	{
		m_queuedGreatVoiceAudioId = null;
	}

	/// <summary>
	/// The flag makes repeated calls do nothing. Bullet-time categories fade to factor 0 over 0.5 s
	/// of real time, and the manager's low-pass filter is applied along with two cues.
	/// </summary>
	public void OnBulletTimeStart()
	{
		if (!m_bulletTimeEnabled)
		{
			m_bulletTimeEnabled = true;
			for (int i = 0; i < m_bulletTimeCategoryList.Count; i++)
			{
				m_bulletTimeCategoryList[i].FadeVolume(0f, 0.5f);
			}
			OBMEREX_AudioManager.LowPassFilter("bgm_ig", 1, false);
			Play("sys_bd_bt_start");
			Play("sys_bd_bt_clock");
		}
	}

	/// <summary>
	/// Plays the end cue only while bullet time is active.
	/// </summary>
	public void OnBulletTimePreEnd()
	{
		if (m_bulletTimeEnabled)
		{
			Play("sys_bd_bt_end");
		}
	}

	/// <summary>
	/// Stops the clock sound started in OnBulletTimeStart, fades the bullet-time group back to
	/// factor 1, ends the low-pass filter and clears the flag.
	/// </summary>
	public void OnBulletTimeEnd()
	{
		if (m_bulletTimeEnabled)
		{
			OBMEREX_AudioManager.Stop("sys_bd_bt_clock");
			for (int i = 0; i < m_bulletTimeCategoryList.Count; i++)
			{
				m_bulletTimeCategoryList[i].FadeVolume(1f, 0.5f);
			}
			OBMEREX_AudioManager.LowPassFilterEnd();
			m_bulletTimeEnabled = false;
		}
	}

	/// <summary>
	/// Requires OnAssetLoaded to have run. Categories named in the pause ignore list keep playing.
	/// </summary>
	public void OnGamePause(bool a_paused)
	{
		for (int i = 0; i < m_pauseCategoryList.Count; i++)
		{
			m_pauseCategoryList[i].Pause(a_paused);
		}
	}

	/// <summary>
	/// With captions on, the mute category goes to 0 and the ducking category to 0.7; with captions
	/// off, both go to 1. These values are written directly, so a later ApplyVolume on the same
	/// category replaces them.
	/// </summary>
	public void OnCaption(bool a_enabled)
	{
		OBMEREX_AudioManager.SetCategoryVolume(m_captionMuteCategory, (!a_enabled) ? 1f : 0f);
		OBMEREX_AudioManager.SetCategoryVolume(m_captionDuckingCategory, (!a_enabled) ? 1f : 0.7f);
	}

	/// <summary>
	/// Bullet time ends first. The fade-out starts afterwards, so for categories in both groups it
	/// is the last fade requested.
	/// </summary>
	public void OnGameEnd()
	{
		OnBulletTimeEnd();
		for (int i = 0; i < m_volumeChangeCategoryList.Count; i++)
		{
			m_volumeChangeCategoryList[i].FadeVolume(0f, m_volumeFadeOutDuration);
		}
	}

	/// <summary>
	/// Stops every sound with a 0.5 s fade. Factors reset to 1 at once, restoring the authored
	/// volumes for the next game.
	/// </summary>
	public void OnGameExit()
	{
		BCR_AudioManager.EndInGameMode();
		Instance.StopAll(0.5f);
		for (int i = 0; i < m_volumeChangeCategoryList.Count; i++)
		{
			m_volumeChangeCategoryList[i].ResetVolume();
		}
	}

	/// <summary>
	/// The last instance to wake becomes the singleton; OnDestroy clears it only if it still points
	/// here.
	/// </summary>
	private void Awake()
	{
		s_instance = this;
		m_transform = GetComponent<Transform>();
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Voice timing uses game time, matching the end times set by the praise methods.
		float time = BCR_TPS_Time.GetTime();
		if (!string.IsNullOrEmpty(m_queuedGreatVoiceAudioId) && time > m_goodVoiceEndTime)
		{
			_PlayGreatVoice(m_queuedGreatVoiceAudioId);
			m_queuedGreatVoiceAudioId = null;
		}
		if (m_categoryList != null)
		{
			for (int i = 0; i < m_categoryList.Count; i++)
			{
				m_categoryList[i].Update();
			}
		}
	}
}
