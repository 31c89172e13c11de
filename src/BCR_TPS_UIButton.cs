/*
 * Touch button with a shared lock. Control receives a ray and a touch phase, raycasts the collider
 * and moves through Idle, Active, Deactive and Decision, reporting Event values through the
 * callback and playing clips on a BCR_TPS_Animation. A static field holds the button that took the
 * touch, so every other button ignores input until it is released; IsLock exposes this. On release
 * over the button a decision sound plays, and Update counts down a real-time delay before
 * DecisionEnd and unlock. SetEventCallback must run before touches reach Control, because each
 * event invokes the callback directly.
 */
using UnityEngine;

/// <summary>
/// ボタン制御ビヘイビア
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_UIButton")]
public class BCR_TPS_UIButton : MonoBehaviour 
{
#region パブリック関数
	/// <summary>
	/// 列挙宣言
	/// </summary>
	public enum Event
	{
		Active,
		Deactive,
		DecisionStart,
		DecisionEnd,
	}

	public delegate void EventCallback( Event a_event );

	/// <summary>
	/// 始動の際に呼んでもらう．
	/// </summary>
	/// <param name="a_eventCallback">ボタンイベントハンドラデリゲート，列挙型を引数とする．</param>
	public void SetEventCallback( EventCallback a_eventCallback )
	{
		m_eventCallback = a_eventCallback;
	}

	/// <summary>
	/// 表示前のアニメーションを再生します．
	/// </summary>
	public void Enter()
	{
		if (m_enterAnimClip != null)
		{
			m_animation.Play( m_enterAnimClip.name );
		}
	}

	public void EnterImmediate()
	{
		if (m_enterAnimClip != null)
		{
			m_animation.Sample( m_enterAnimClip.name, 1f );
		}
	}

	/// <summary>
	/// 制御を情報を送ります．
	/// </summary>
	/// <param name="a_touchRay">タッチ位置</param>
	/// <param name="a_touchPhase">タッチタイプ</param>
	public void Control( Ray a_touchRay, TouchPhase a_touchPhase )
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		// Another button holds the lock, so this touch belongs to it.
		if (s_activeButton != null && s_activeButton != this)
		{
			return;
		}

		// Input is ignored while the decision delay counts down.
		if (m_state == State.Decision)
		{
			return;
		}

		switch (a_touchPhase)
		{
		case TouchPhase.Began:
			{ // タッチした
				RaycastHit hit;
				// A Began touch that misses the collider changes nothing and takes no lock.
				if (m_collider.Raycast( a_touchRay, out hit, float.MaxValue ))
				{
					m_eventCallback.Invoke( Event.Active );
					PlayActivateAnimation();
					m_state = State.Active;
					Lock( this );
				}				
			}
			break;
		case TouchPhase.Moved:
		case TouchPhase.Stationary:
			{ // ボタン上で指を移動もしくは静止している
				// フリックで逃げた場合は「解除」にする
				RaycastHit hit;
				// Sliding off drops the button to Deactive but keeps the lock. Sliding back on
				// does not reactivate it, since only Began activates.
				if (m_state == State.Active && !m_collider.Raycast( a_touchRay, out hit, float.MaxValue ))
				{
					PlayDeactiveAnimation();
					m_eventCallback.Invoke( Event.Deactive );
					m_state = State.Deactive;
				}
			}
			break;
		case TouchPhase.Ended:
			{ // ボタン上で指を離した
				if (m_state == State.Active)
				{ // 押下を確定する
					PlayDecisionAnimation();
					BCR_TPS_Audio.Instance.Play( m_decisionAudioId );
					// Update counts this down in real time before sending DecisionEnd.
					m_decisionDelayTimer = m_decisionDelay;
					m_eventCallback.Invoke( Event.DecisionStart );
					m_state = State.Decision;
				}
				else
				{ // ロック中だったので解除する
					// A release after sliding off unlocks without sending DecisionStart.
					Unlock( this );
					m_state = State.Idle;
				}
			}
			break;
		case TouchPhase.Canceled:
			{ // フォーカスを失った
				m_eventCallback.Invoke( Event.Deactive );
				PlayDeactiveAnimation();
				Unlock( this );
				m_state = State.Idle;
			}
			break;
		}
	}

	void Start()
	{
	}

	void Update()
	{
		if( m_state == State.Decision )
		{
			// The timer is checked before it is decremented, so DecisionEnd comes at least one
			// frame after DecisionStart, even with a zero delay. With a 0.3 delay it fires on the
			// first frame after the summed real deltas reach 0.3.
			if( m_decisionDelayTimer <= 0f )
			{
				m_eventCallback.Invoke( Event.DecisionEnd );
				Unlock( this );
				m_state = State.Idle;
			}
			m_decisionDelayTimer -= BCR_TPS_Time.GetRealDeltaTime();
		}
	}

	void OnDestroy()
	{
		// Releases the lock if this button is destroyed while holding it; otherwise every other
		// button would stay blocked.
		Unlock( this );
	}

	private static BCR_TPS_UIButton s_activeButton = null;

	private static void Lock( BCR_TPS_UIButton a_button )
	{
		s_activeButton = a_button;
	}
	
	private static void Unlock( BCR_TPS_UIButton a_button )
	{
		// The lock is cleared only by the button that holds it.
		if (s_activeButton == a_button)
		{
			s_activeButton = null;
		}
	}

	public static bool IsLock()
	{
		return s_activeButton != null;
	}

	private void Awake()
	{
		if (m_animation == null)
		{
			m_animation = GetComponent<BCR_TPS_Animation>();
		}
		if (m_collider == null)
		{
			// Falls back to the legacy collider property of the GameObject.
			m_collider = collider;
		}
		m_state = State.Idle;
	}
#endregion

#region プライベート関数	
	/// <summary>
	/// 選択状態へのアニメーションを再生する
	/// </summary>
	private void PlayActivateAnimation()
	{
		if (m_activeAnimClip != null)
		{
			m_animation.Play( m_activeAnimClip.name );
		}
	}
	
	/// <summary>
	/// 選択解除状態へのアニメーションを再生する
	/// </summary>
	private void PlayDeactiveAnimation()
	{
		if (m_activeAnimClip != null)
		{
			m_animation.PlayReverse( m_activeAnimClip.name );
		}
	}

	/// <summary>
	/// 決定の際の再生
	/// </summary>
	private void PlayDecisionAnimation()
	{
		if (m_decisionAnimClip != null)
		{
			m_animation.Play( m_decisionAnimClip.name );	
		}
		else
		{
			// With no decision clip, the active clip is reversed instead.
			PlayDeactiveAnimation();
		}
	}
#endregion

#region 定数
	private enum State
	{
		Idle,
		Active,
		Deactive,
		Decision,
	}
#endregion

#region インスペクタ設定用
	public BCR_TPS_Animation  m_animation;
	public AnimationClip      m_enterAnimClip;
	public AnimationClip      m_activeAnimClip;
	public AnimationClip      m_decisionAnimClip;
	public Collider           m_collider;
	public string             m_decisionAudioId = string.Empty;
	public float              m_decisionDelay = 0f;
#endregion

#region メンバー変数
	private State             m_state;
	private EventCallback     m_eventCallback;
	private float			  m_decisionDelayTimer;
#endregion
}
