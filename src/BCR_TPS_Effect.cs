/*
 * Base component for effects that are shown by activating their GameObject, optionally positioned
 * or parented first, that play a sound and start every direct child effect. Subclasses hook in
 * through OnAwake, OnStart, OnUpdate, OnLateUpdate, OnPlay, OnStop and IsSelfPlaying. Each Update
 * asks IsPlaying, which is true while this effect or any child effect reports playing. Once none
 * does, Stop restores the first parent saved by a parented Play, optionally stops the sound, stops
 * the children and deactivates the object. The base IsSelfPlaying returns false, so an effect
 * without a playing override or playing children stops on its first Update.
 */
using UnityEngine;
using OBMEREX.Audio;

[AddComponentMenu("BCR/TPS/Effect/TPS_Effect")]
public class BCR_TPS_Effect : MonoBehaviour {
	//-----------------------------------------------------------------------------
	// static
	//-----------------------------------------------------------------------------
	public static BCR_TPS_AudioListener audioListener {
		get;
		set;
	}

	//-----------------------------------------------------------------------------
	// protected variable
	//-----------------------------------------------------------------------------
	[SerializeField]
	protected bool m_playOnAwake = false;

	//-----------------------------------------------------------------------------
	// private variable
	//-----------------------------------------------------------------------------
	[SerializeField]
	private string				m_audioId_near = string.Empty;
	[SerializeField]
	private string				m_audioId_far = string.Empty;
	[SerializeField]
	private bool				m_audioStop = false;
	[SerializeField]
	private float				m_audioStopFade = 0;
	
	private Transform			m_transform;
	/// <summary>
	/// Saved by the first parented Play and restored by every later Stop, so reparenting to follow
	/// a target is undone when the effect ends.
	/// </summary>
	private Transform			m_initialParent;
	private BCR_TPS_Effect[]	m_subEffectList;
	private OBMEREX_AudioObject		m_audioObject;

	//-----------------------------------------------------------------------------
	// public function
	//-----------------------------------------------------------------------------
	private void Awake()
	{
		m_transform	= this.GetComponent<Transform>();
		m_initialParent = null;
		
		System.Collections.Generic.List<BCR_TPS_Effect>	list = new System.Collections.Generic.List<BCR_TPS_Effect>(m_transform.childCount);
		// Only direct children are collected; deeper effects are played and stopped through their
		// own parent's list.
		foreach(Transform child in m_transform)
		{
			BCR_TPS_Effect	effect = child.GetComponent<BCR_TPS_Effect>();
			if(effect != null)
			{
				list.Add(effect);
			}
		}
		m_subEffectList = list.ToArray();
		// Runs after the child list is built, so subclass setup can rely on it.
		this.OnAwake();
	}
	protected virtual void OnAwake()
	{}
	private void Start()
	{
		OnStart();
		if(m_playOnAwake)
		{
			this.Play();
		}
	}
	protected virtual void OnStart()
	{}
	private void Update()
	{
		OnUpdate();
		// This check is what ends an effect on its own, and it relies on subclasses overriding
		// IsSelfPlaying.
		if(this.IsPlaying() == false)
		{
			this.Stop();
		}
	}
	protected virtual void OnUpdate()
	{}
	private void LateUpdate()
	{
		OnLateUpdate();
	}
	protected virtual void OnLateUpdate()
	{}
	
	//-----------------------------------------------------------------------------
	// Description : 再生制御関数
	//-----------------------------------------------------------------------------
	public void Play(Vector3 a_position)
	{
		this.gameObject.SetActive(true);
		m_transform.position = a_position;
		_Play();
	}
	public void Play(Vector3 a_position, Quaternion a_rotation)
	{
		this.gameObject.SetActive(true);
		m_transform.position	= a_position;
		m_transform.rotation	= a_rotation;
		_Play();
	}
	public void Play(Transform a_parent)
	{
		this.gameObject.SetActive(true);
		// Only the first parented play records the parent, so repeated plays keep the original
		// parent rather than the previous target.
		if(m_initialParent == null)
		{
			m_initialParent = m_transform.parent;
		}
		// With worldPositionStays false, and with local position, rotation and scale reset, the
		// effect sits exactly on the parent's origin at unit scale.
		m_transform.SetParent(a_parent, false);
		m_transform.localPosition = Vector3.zero;
		m_transform.localRotation = Quaternion.identity;
		m_transform.localScale = Vector3.one;
		_Play();
	}
	public void Play(Transform a_parent, Vector3 a_position)
	{
		this.gameObject.SetActive(true);
		if(m_initialParent == null)
		{
			m_initialParent = m_transform.parent;
		}
		// Unlike the single-argument overload, this keeps the world transform when reparenting and
		// then overwrites the world position.
		m_transform.SetParent(a_parent);
		m_transform.position = a_position;
		_Play();
	}
	public void Play(Transform a_parent, Vector3 a_position, Quaternion a_rotation)
	{
		this.gameObject.SetActive(true);
		if(m_initialParent == null)
		{
			m_initialParent = m_transform.parent;
		}
		m_transform.SetParent(a_parent);
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
		_Play();
	}
	public void Play()
	{
		this.gameObject.SetActive(true);
		_Play();
	}
	public void _Play()
	{
		this.OnPlay();
		
		if(!string.IsNullOrEmpty(m_audioId_near))
		{
			if(!string.IsNullOrEmpty(m_audioId_far))
			{
				Vector3	position = m_transform.position;
				// Squared distance avoids a square root; it is compared against 13 units, e.g. a
				// listener 10 units away gives 100 < 169 and picks the near sound, one 20 units
				// away gives 400 and picks the far sound.
				float	sqrdist = (BCR_TPS_Effect.audioListener != null) ? (BCR_TPS_Effect.audioListener.GetPosition() - position).sqrMagnitude : 0.0f;
				string	voiceId = (sqrdist < 13.0f*13.0f) ? m_audioId_near : m_audioId_far;
				m_audioObject = OBMEREX_AudioManager.Play(voiceId, position);
			}
			else
			{
				// With only a near id set, the sound is played without a position.
				m_audioObject = OBMEREX_AudioManager.Play(m_audioId_near);
			}
		}
		this.PlaySubEffect();
	}
	protected virtual void OnPlay()
	{}
	public void Stop()
	{
		this.OnStop();

		if(m_initialParent != null)
		{
			m_transform.parent = m_initialParent;
		}
		if(m_audioStop)
		{
			if(m_audioObject != null)
			{
				// The sound is stopped only when m_audioStop is set, using m_audioStopFade as the
				// fade argument; otherwise it keeps playing after the effect ends.
				m_audioObject.Stop(m_audioStopFade);
			}
		}
		this.StopSubEffect();
			
		// Deactivating the object also stops Update, so the auto-stop check does not run again
		// until the next Play.
		this.gameObject.SetActive(false);
	}
	protected virtual void OnStop()
	{}
	public bool IsPlaying()
	{
		return IsSelfPlaying() || IsSubEffectPlaying();
	}
	protected virtual bool IsSelfPlaying()
	{
		return false;
	}
	/// <summary>
	/// The base class only forwards the speed to child effects; subclasses apply it to their own
	/// playback.
	/// </summary>
	public virtual void SetSpeed(float a_speed)
	{
		if(m_subEffectList != null)
		{
			for(int i=0; i<m_subEffectList.Length; i++)
			{
				m_subEffectList[i].SetSpeed(a_speed);
			}
		}
	}
	//-----------------------------------------------------------------------------
	// Description : SubEffect
	//-----------------------------------------------------------------------------
	private void PlaySubEffect()
	{
		if(m_subEffectList != null)
		{
			for(int i=0; i<m_subEffectList.Length; i++)
			{
				m_subEffectList[i].Play();
			}
		}
	}
	private void StopSubEffect()
	{
		if(m_subEffectList != null)
		{
			for(int i=0; i<m_subEffectList.Length; i++)
			{
				m_subEffectList[i].Stop();
			}
		}
	}
	private bool IsSubEffectPlaying()
	{
		if(m_subEffectList != null)
		{
			for(int i=0; i<m_subEffectList.Length; i++)
			{
				// Returns as soon as one child reports playing, so deeper children are checked
				// only until then.
				if(m_subEffectList[i].IsPlaying())
				{
					return true;
				}
			}
		}
		return false;
	}
}
