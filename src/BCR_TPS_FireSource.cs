using UnityEngine;

/// <summary>
/// 炎パーティクル制御スクリプト.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_FireSource")]
[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (BoxCollider))]
public class BCR_TPS_FireSource : MonoBehaviour
{
	/// <summary>
	/// ステート.
	/// </summary>
	private enum State
	{
		Init,		// 初期化
		Idle,		// Idle
		Scatter,	// 飛び散っているところ
		Ignition,	// 火がつくところ
		Active,		// 動作中
		Dying,		// 消えるところ
	}

	/// <summary>
	/// 炎のアセット.
	/// </summary>
	public GameObject	m_fireAsset;

	/// <summary>
	/// 炎発生時のアニメーション(省略可).
	/// </summary>
	public AnimationClip	m_startAnimation;

	/// <summary>
	/// 炎消滅時のアニメーション(省略可).
	/// </summary>
	public AnimationClip	m_endAnimation;

	/// <summary>
	///	着火までにかかる時間.
	/// </summary>
	public float	m_ignitionTime = 0.1f;

	/// <summary>
	/// 燃焼時間.
	/// </summary>
	public float	m_burnTime = 5.0f;

	/// <summary>
	/// ステート.
	/// </summary>
	private State			m_state;

	/// <summary>
	/// RigidBodyキャッシュ.
	/// </summary>
	private Rigidbody		m_rigidbody;

	/// <summary>
	/// Colliderキャッシュ.
	/// </summary>
	private Collider		m_collider;

	/// <summary>
	/// 炎のオブジェクトキャッシュ.
	/// </summary>
	private GameObject		m_fireObject;

	/// <summary>
	/// 衝突開始時間
	/// </summary>
	private float			m_collisionStartTime;

	/// <summary>
	/// 着火開始時間
	/// </summary>
	private float			m_ignitionStartTime;

	/// <summary>
	/// 燃焼終了時間
	/// </summary>
	private float			m_burnEndTime;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Awake()
	{
		m_state = State.Init;

		m_rigidbody = GetComponent<Rigidbody>();
		m_collider = GetComponent<Collider>();

		m_fireObject = Instantiate( m_fireAsset ) as GameObject;
		m_fireObject.transform.SetParentKeepLocalTransform( this.transform );
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// 処理時間
		switch ( m_state )
		{
			// 初期化
			case State.Init:
				// Idle is reached only once the TPS manager exists; until then Initialize returns
				// early and this case retries it every frame.
				Initialize();
				break;

			case State.Idle:
				// 何もしない.
				break;

			// 飛散している場合
			case State.Scatter:
				// 当たり判定を設定.
				m_collider.isTrigger = BCR_TPS_Time.GetTime() < m_collisionStartTime;
				// 止まっているのを調べる.
				if ( Mathf.Approximately( m_rigidbody.velocity.magnitude, 0.0f ) )
				{
					// 着火中へ
					m_state				= State.Ignition;
					// This holds the moment ignition ends, m_ignitionTime seconds after the fire
					// stops, not the moment ignition began.
					m_ignitionStartTime	= BCR_TPS_Time.GetTime() + m_ignitionTime;
				}
				break;

			// 発火中
			case State.Ignition:
				if ( BCR_TPS_Time.GetTime() >= m_ignitionStartTime )
				{
					m_state		= State.Active;
					m_burnEndTime	= BCR_TPS_Time.GetTime() + m_burnTime;
					// The fire child was switched off in Initialize and is shown only here, so
					// nothing burns while the source scatters.
					m_fireObject.SetActive( true );

					// 炎発生アニメーションを再生する.
					if ( m_startAnimation != null )
					{
						// もえ始める
						m_fireObject.animation.clip = m_startAnimation;
						m_fireObject.animation.Play();

						// Soundを設定
						BCR_TPS_Manager.Instance.AddFireAudioSource( this );
					}
				}
				break;

			// 燃え中
			case State.Active:
				if ( BCR_TPS_Time.GetTime() >= m_burnEndTime )
				{
					m_state		= State.Dying;

					if ( m_endAnimation != null )
					{
						// 炎消滅アニメーションを再生する.
						m_fireObject.animation.clip = m_endAnimation;
						m_fireObject.animation.Play();
					}
				}
				break;

			// 消えかけている
			case State.Dying:
				// Without an end clip the source is shut down at once. With one, it waits until
				// the clip stops playing.
				if ( m_endAnimation == null || !m_fireObject.animation.isPlaying )
				{
					BCR_TPS_Manager.Instance.RemoveFireAudioSource( this );

					gameObject.SetActive( false );
					m_state	= State.Idle;
				}
				break;
		}
	}

	/// <summary>
	/// アクティベート.
	/// </summary>
	/// <param name="a_force">大きさ.</param>
	/// <param name="a_position">衝撃を加える座標.</param>
	/// <param name="a_radius">影響を及ぼす半径.</param>
	public void Activate( float a_force, Vector3 a_position, float a_radius )
	{
		gameObject.SetActive( true );
		// The upward modifier of zero makes the push point straight away from a_position.
		m_rigidbody.AddExplosionForce( a_force, a_position, a_radius, 0.0f, ForceMode.Impulse );

		m_collisionStartTime	= BCR_TPS_Time.GetTime() + 0.5f;

		// 飛散中へ
		m_state = State.Scatter;
	}

	/// <summary>
	/// ステート初期化.
	/// </summary>
	public void Initialize()
	{
		BCR_TPS_Manager tps_mng	= BCR_TPS_Manager.Instance;
		if ( tps_mng == null )	{ return; }

		// Removal runs before the reset so that a source which was still burning drops out of the
		// manager's audio.
		tps_mng.RemoveFireAudioSource( this );

		m_rigidbody.velocity		= Vector3.zero;
		m_collider.isTrigger		= true;
		m_fireObject.SetActive( false );
		gameObject.SetActive( false );

		m_collisionStartTime = 0.0f;
		m_ignitionStartTime	= 0.0f;
		m_burnEndTime		= 0.0f;

		m_state			= State.Idle;
	}
}
