/*
 * Drives a weapon with a horizontal and a vertical pivot through a per-frame state machine that
 * its owner advances by calling OnUpdate, since Unity's own Update here is empty. Callers post one
 * request per frame with Aim, Shoot or Reload, and OnUpdate acts on it and then clears it. From
 * Idle, a shoot request either turns the horizontal pivot and then the vertical one before firing,
 * or, with dynamic aiming, keeps re-aiming while firing. A reload request waits out the weapon's
 * reload duration. Setup must run first, because it configures the weapon and creates the tweens
 * the aiming states use.
 */
using UnityEngine;

public class BCR_TPS_VehicleWeaponController : MonoBehaviour
{
	void Awake()
	{
		m_transform = transform;

		// Gives the start and shoot clips the configured layer and blend mode once, so every later
		// Play of them uses these settings.
		if(m_animation != null)
		{
			if(!string.IsNullOrEmpty(m_animName_onStart))
			{
				AnimationState animState = m_animation[m_animName_onStart];
				animState.layer = m_animLayer;
				animState.blendMode = m_animBlendMode;
			}
			if(!string.IsNullOrEmpty(m_animName_onShoot))
			{
				AnimationState animState = m_animation[m_animName_onShoot];
				animState.layer = m_animLayer;
				animState.blendMode = m_animBlendMode;
			}
		}
	}

	void Start ()
	{

	}

	void Update()
	{
		
	}

	//-----------------------------------------------
	/// <summary>
	/// パラメータを設定する.
	/// </summary>
	/// <param name="a_parameter">パラメータ.</param>
	/// <param name="a_owner">このウェポンの持ち主.</param>
	public void Setup( BCR_TPS_Weapon.Parameter a_parameter, BCR_TPS_Actor a_owner )
	{
		// Muzzle-flash and cartridge effects are enabled only when their prefab is assigned on the
		// weapon; the other flags and the count of 1 are passed as fixed values.
		bool hasMuzzleFlash = (m_weapon.m_muzzleFlashPrefab != null);
		bool hasCartridge = (m_weapon.m_cartridgePrefab != null);
		m_weapon.Setup( a_parameter, hasMuzzleFlash, false, hasCartridge, false, 1 );
		m_weapon.SetOwner( a_owner );

		if( m_horizontalPivot != null )
		{
			// Each call adds a further tween component, and the fields keep only the newest. A
			// null pivot leaves its tween null, and TurnToWeapon then skips it.
			m_horizontalTween = m_horizontalPivot.gameObject.AddComponent<BCR_TPS_TweenTransform>();
		}

		if( m_verticalPivot != null )
		{
			m_verticalTween = m_verticalPivot.gameObject.AddComponent<BCR_TPS_TweenTransform>();
		}
	}

	//-----------------------------------------------
	/// <summary>
	/// ウェポンを取得する.
	/// </summary>
	/// <returns>ウェポン.</returns>
	public BCR_TPS_Weapon GetWeapon()
	{
		return m_weapon;
	}

	//-----------------------------------------------
	/// <summary>
	/// 照準を定める.
	/// </summary>
	public void Aim()
	{
		// The request lasts only until the next OnUpdate clears it, so callers repeat it every
		// frame they want it kept.
		m_actionRequest = ActionRequest.Aim;
	}

	//-----------------------------------------------
	/// <summary>
	/// 発砲する.
	/// </summary>
	public void Shoot()
	{
		// As with Aim, this must be repeated each frame: IsShootEnd ends firing once an update
		// passes without an Attack request and no burst is running.
		m_actionRequest = ActionRequest.Attack;
	}

	//-----------------------------------------------
	/// <summary>
	/// 射撃を終了する.
	/// </summary>
	public void Stop()
	{
		// Can be called in any state; from Reload it returns to Idle without refilling, because
		// m_weapon.Reload runs only when the reload state completes.
		if(m_aimAudioObject != null)
		{
			m_aimAudioObject.Stop( 0.0f );
			m_aimAudioObject = null;
		}

		StopShoot();

		m_actionRequest = ActionRequest.None;
		m_state = State.Idle;
	}

	//-----------------------------------------------
	/// <summary>
	/// 射撃を終了する.
	/// </summary>
	void StopShoot()
	{
		m_weapon.EndShoot();
		StopAttackAnimation();
	}

	//-----------------------------------------------
	/// <summary>
	/// 射撃中かどうか.
	/// </summary>
	/// <returns>射撃中なら true.</returns>
	public bool IsShooting()
	{
		// Counts the rotation states as well, while IsShootReady counts only the states in which
		// shots can be fired.
		return m_state == State.HorizontalAim 
			|| m_state == State.VerticalAim 
			|| m_state == State.Shoot
			|| m_state == State.AimingShoot;
	}

	//-----------------------------------------------
	/// <summary>
	/// 発射可能かどうか.
	/// </summary>
	/// <returns>発射準備が完了していたら true .</returns>
	public bool IsShootReady()
	{
		return m_state == State.Shoot || m_state == State.AimingShoot;
	}

	//-----------------------------------------------
	/// <summary>
	/// 照準を戻す.
	/// </summary>
	public void ResetAim()
	{
		// Returns both pivots linearly to their identity local rotation. It does not change the
		// state, and a null tween is skipped.
		TurnToWeapon( m_horizontalTween, Quaternion.identity, m_aimTimeFactor, m_aimTimeFactorValue, 
				BCR_TPS_Interpolation.Type.Liner, Space.Self );
		TurnToWeapon( m_verticalTween, Quaternion.identity, m_aimTimeFactor, m_aimTimeFactorValue, 
				BCR_TPS_Interpolation.Type.Liner, Space.Self );
	}

	//-----------------------------------------------
	/// <summary>
	/// 再装填する.
	/// </summary>
	public void Reload()
	{
		m_actionRequest = ActionRequest.Reload;
	}

	//-----------------------------------------------
	/// <summary>
	/// すぐに再装填する.
	/// </summary>
	public void ReloadImmediate()
	{
		// Refills at once, bypassing the Reload state and its timer.
		m_weapon.Reload();
	}

	//-----------------------------------------------
	/// <summary>
	/// 再装填中かどうか.
	/// </summary>
	/// <returns>再装填中なら true .</returns>
	public bool IsReloading()
	{
		return m_state == State.Reload;
	}

	//-----------------------------------------------
	/// <summary>
	/// 再装填できるかどうか.
	/// </summary>
	/// <returns>再装填できるなら真.</returns>
	public bool CanReload()
	{
		return ! IsReloading();
	}

	//-----------------------------------------------
	/// <summary>
	/// 再装填が必要かどうか.
	/// </summary>
	/// <returns>再装填が必要なら真.</returns>
	public bool MustReload()
	{
		return m_weapon.IsOutOfBullet() && ! IsReloading();
	}
	
	//-----------------------------------------------
	/// <summary>
	/// 再装填の割合を取得する.
	/// </summary>
	/// <returns>再装填の割合.</returns>
	public float GetReloadProgress()
	{
		// Returns 1 when not reloading or when the duration is zero, which also avoids dividing by
		// zero.
		if(IsReloading() && m_reloadDuration > 0.0f)
		{
			float time = BCR_TPS_Time.GetTime();
			// The fraction of reload time elapsed, as the soldier's: with a duration of 2 s and
			// 0.5 s elapsed it returns 1 - (1.5 / 2) = 0.25, and it reaches 1 at the end.
			return Mathf.Min( 1.0f - (m_reloadEndTime - time) / m_reloadDuration, 1.0f );
		}
		return 1.0f;
	}

	// アクションのリクエスト.
	enum ActionRequest
	{
		None,	//!< なにもしない.
		Aim,	//!< 照準を定める.
		Attack,	//!< 発射する.
		Reload,	//!< 再装填する.
	}

	// ステート.
	enum State
	{
		Idle,			//!< 停止中.
		HorizontalAim,	//!< 水平回転中.
		VerticalAim,	//!< 垂直回転中.
		Shoot,			//!< 発射中.
		AimingShoot,	//!< 照準を合わせつつ発射中.
		Reload,			//!< 再装填中.
	}

	//-----------------------------------------------
	/// <summary>
	/// 更新処理.
	/// </summary>
	public void OnUpdate()
	{
		// Only Idle accepts new requests; a request arriving in any other state is dropped when it
		// is cleared below. Aim and Attack both start the shoot sequence.
		if(m_state == State.Idle)
		{
			switch(m_actionRequest)
			{
			case ActionRequest.Aim:
			case ActionRequest.Attack:
				StartStateShoot();
				break;
			case ActionRequest.Reload:
				StartStateReload();
				break;	
			}
		}
		else if(m_state == State.Reload)
		{
			UpdateStateReload();
		}
		else if(m_state == State.AimingShoot)
		{
			UpdateStateAimingShoot();
		}
		else
		{
			// 同じフレーム内で次の回転・発射へ進む.
			if(m_state == State.HorizontalAim)
			{
				// These are separate ifs, so when a tween has already finished, one call can move
				// from HorizontalAim through VerticalAim into Shoot and fire if the start delay
				// has passed.
				UpdateStateHorizontalAim();
			}
			if(m_state == State.VerticalAim)
			{
				UpdateStateVerticalAim();
			}
			if(m_state == State.Shoot)
			{
				UpdateStateShoot();
			}
		}

		// Cleared after the state code has read it, so IsShootEnd and UpdateStateShoot see the
		// request posted since the previous call.
		m_actionRequest = ActionRequest.None;
	}

	// 照準を定める座標を設定する.
	public void SetAimPosition( Vector3 a_position )
	{
		m_aimPosition = a_position;
	}

	// 攻撃アニメーションを停止する.
	void StopAttackAnimation()
	{
		if(m_attackAnimationState != null)
		{
			// The clip is stopped by name, and the cached state is dropped so IsShootEnd treats
			// the start animation as finished.
			m_animation.Stop( m_attackAnimationState.clip.name );
			m_attackAnimationState = null;
		}
	}

	// 射撃開始.
	void StartStateShoot()
	{
		if( m_animation != null && ! string.IsNullOrEmpty( m_animName_onStart ) )
		{
			// 射撃開始アニメーション.
			m_animation.Play( m_animName_onStart );
			// The start clip's state is kept and rewound so IsShootEnd can wait until it has
			// played through.
			m_attackAnimationState = m_animation[ m_animName_onStart ];
			m_attackAnimationState.time = 0.0f;
		}

		m_weapon.StartShoot();

		if( m_dynamicAiming )
		{
			// 動的に照準を定める.
			StartStateAimingShoot();
		}
		else
		{
			// 一旦回転してから射撃する.
			StartStateHorizontalAim();
		}
	}

	// 射撃終了.
	void EndStateShoot()
	{
		StopShoot();
		m_state = State.Idle;
	}

	// 射撃終了判定.
	bool IsShootEnd()
	{
		// Firing may end only once the start animation is absent, disabled or past its length. It
		// then ends on an empty magazine, or when no Attack was requested this update and no burst
		// is in progress.
		if(m_attackAnimationState == null || ! m_attackAnimationState.enabled 
				|| m_attackAnimationState.time >= m_attackAnimationState.length)
		{
			if(m_weapon.IsOutOfBullet())
			{
				// 弾切れ.
				return true;
			}
			if(m_actionRequest != ActionRequest.Attack && ! m_weapon.IsBurstShooting())
			{
				// 射撃要求がないときに射撃中でなくなった.
				return true;
			}
		}
		return false;
	}

	// ウェポンを回転させる.
	void TurnToWeapon( BCR_TPS_TweenTransform a_tween, Quaternion a_rotation, 
			AimTimeFactor a_factor, float a_value, BCR_TPS_Interpolation.Type a_inter, Space a_space )
	{
		if( a_tween == null )
		{
			return;
		}
		// a_value goes to TurnToTime under Direct and to TurnToSpeed under Speed, so its meaning
		// follows the chosen factor.
		switch( a_factor )
		{
		case AimTimeFactor.Direct:
			a_tween.TurnToTime( a_rotation, a_value, a_inter, a_space );
			break;
		case AimTimeFactor.Speed:
			a_tween.TurnToSpeed( a_rotation, a_value, a_inter, a_space );
			break;
		}
	}

	// 水平回転開始.
	void StartStateHorizontalAim()
	{
		// Without both pivots nothing is rotated, so firing is enabled at once, with no aim sound
		// and without refreshing m_shootStartTime.
		if( m_horizontalPivot == null || m_verticalPivot == null )
		{
			// 発射を可能とする.
			m_state = State.Shoot;
			return;
		}

		// 照準音を鳴らす.
		m_aimAudioObject = BCR_TPS_Audio.Instance.Play( m_aimAudioId, transform );

		// 照準を定める回転の算出.
		CalcAimRotation( m_aimPosition, out m_weaponHorizontalRotation, 
				out m_weaponVerticalRotation );

		// 水平回転のアニメーションを開始する.
		TurnToWeapon( m_horizontalTween, m_weaponHorizontalRotation, m_aimTimeFactor, m_aimTimeFactorValue, 
				BCR_TPS_Interpolation.Type.EaseInOut2, Space.Self );
		m_state = State.HorizontalAim;
	}

	// 水平回転中.
	void UpdateStateHorizontalAim()
	{
		// m_horizontalTween is non-null here because this state is entered only when both pivots
		// exist, and Setup created tweens for them.
		if(! m_horizontalTween.IsEnd())
		{
			return;
		}
		StartStateVerticalAim();
	}

	// 垂直回転開始.
	void StartStateVerticalAim()
	{
		TurnToWeapon( m_verticalTween, m_weaponVerticalRotation, m_aimTimeFactor, m_aimTimeFactorValue,
				BCR_TPS_Interpolation.Type.EaseInOut2, Space.Self );
		m_state = State.VerticalAim;
	}

	// 垂直回転中.
	void UpdateStateVerticalAim()
	{
		if(! m_verticalTween.IsEnd())
		{
			return;
		}
		if(m_aimAudioObject != null)
		{
			// 照準を定めるSEを停止する.
			m_aimAudioObject.Stop( 0.0f );
			m_aimAudioObject = null;

			// 照準停止のSEを鳴らす.
			BCR_TPS_Audio.Instance.Play( m_aimStopAudioId, m_transform.position );
		}
		// Shots wait m_shootStartDelay after the turret settles; UpdateShoot compares the current
		// time against this value.
		m_shootStartTime = BCR_TPS_Time.GetTime() + m_shootStartDelay;
		m_state = State.Shoot;
	}

	// 射撃中.
	void UpdateStateShoot()
	{
		// An Aim request holds the turret ready without firing and without ending the shoot state.
		if( m_actionRequest == ActionRequest.Aim )
		{
			// 照準のみで発射しない.
			return;
		}

		UpdateShoot();

		if(IsShootEnd())
		{
			// 発砲が終了した.
			EndStateShoot();
		}
	}

	// 狙いを定めつつ射撃.
	void StartStateAimingShoot()
	{
		m_aimAudioObject = BCR_TPS_Audio.Instance.Play( m_aimAudioId, m_transform );

		// The delay counts from the start of aiming, since this path has no separate rotation
		// phase.
		m_shootStartTime = BCR_TPS_Time.GetTime() + m_shootStartDelay;

		m_state = State.AimingShoot;
	}

	// 狙いを定めつつ射撃.
	void UpdateStateAimingShoot()
	{
		// 回転を定める.
		Quaternion horizontalRotation;
		Quaternion verticalRotation;
		// Re-aims every update at the latest m_aimPosition and reissues linear tweens, so the
		// turret follows a moving target while firing.
		CalcAimRotation( m_aimPosition, out horizontalRotation, out verticalRotation );
		TurnToWeapon( m_horizontalTween, horizontalRotation, m_aimTimeFactor, m_aimTimeFactorValue, 
				BCR_TPS_Interpolation.Type.Liner, Space.Self );
		TurnToWeapon( m_verticalTween, verticalRotation, m_aimTimeFactor, m_aimTimeFactorValue, 
				BCR_TPS_Interpolation.Type.Liner, Space.Self );
		
		UpdateStateShoot();
	}
	
	// 発射処理.
	void UpdateShoot()
	{
		// Before the start time nothing is fired, though the caller still checks IsShootEnd.
		if( BCR_TPS_Time.GetTime() < m_shootStartTime )
		{
			// 発射開始までにすこし時間がかかる.
			return;
		}

		// 発射.
		if(m_weapon.Shoot())
		{
			// The shoot animation plays only when m_weapon.Shoot reports a shot.
			if(m_animation != null && ! string.IsNullOrEmpty( m_animName_onShoot ) )
			{
				m_animation.Play( m_animName_onShoot );
			}
		}
	}

	/// <summary>
	/// 照準を定める回転を計算する.
	/// </summary>
	/// <param name="a_aimPosition">向けたい方向のワールド座標.</param>
	/// <param name="a_horizontalRotation">水平回転.</param>
	/// <param name="a_verticalRotation">垂直回転.</param>
	void CalcAimRotation( Vector3 a_aimPosition, out Quaternion a_horizontalRotation, 
			out Quaternion a_verticalRotation )
	{
		// The pivot's own rotation is left out of the matrix, so the target lands in a frame set
		// by the parent and the pivot's position and scale. The result is therefore a local
		// rotation, matching the Space.Self tweens. Each pivot must have a parent.
		if( m_horizontalPivot != null )
		{
			// 水平方向の照準を定める回転.
			Matrix4x4 horizontalPivotLocalToWorld = Matrix4x4.TRS( 
					m_horizontalPivot.localPosition, Quaternion.identity, m_horizontalPivot.localScale );
			horizontalPivotLocalToWorld = m_horizontalPivot.parent.localToWorldMatrix * horizontalPivotLocalToWorld;
			Vector3 direction = horizontalPivotLocalToWorld.inverse.MultiplyPoint3x4( a_aimPosition );
			// Dropping the height keeps only yaw; for example, a local point (2, 5, 2) becomes (2,
			// 0, 2), a 45-degree turn.
			direction.y = 0.0f;
			a_horizontalRotation = Quaternion.LookRotation( direction );
		}
		else
		{
			// 回転なし.
			a_horizontalRotation = Quaternion.identity;
		}

		if( m_verticalPivot != null )
		{
			// 垂直方向の照準を定める回転.
			Matrix4x4 verticalPivotLocalToWorld = Matrix4x4.TRS( 
					m_verticalPivot.localPosition, Quaternion.identity, m_verticalPivot.localScale );
			verticalPivotLocalToWorld = m_verticalPivot.parent.localToWorldMatrix * verticalPivotLocalToWorld;
			Vector3 direction = verticalPivotLocalToWorld.inverse.MultiplyPoint3x4( a_aimPosition );
			// The pitch is taken from the height against the horizontal distance. For example, a local
			// point (3, 4, 0) gives dist 3 and the look vector (0, 4, 3).
			float dist = new Vector2( direction.x, direction.z ).magnitude;
			// Folding x and z into the forward axis leaves no yaw in this rotation, because the
			// horizontal pivot supplies it.
			direction = new Vector3( 0.0f, direction.y, dist );
			a_verticalRotation = Quaternion.LookRotation( direction );
		}
		else
		{
			// 回転なし.
			a_verticalRotation = Quaternion.identity;
		}
	}

	// 再装填のステート開始.
	void StartStateReload()
	{
		m_state = State.Reload;
		// The duration is read once at the start, so the end time and GetReloadProgress use the
		// same value.
		m_reloadDuration = m_weapon.CalcReloadDuration();
		m_reloadEndTime = BCR_TPS_Time.GetTime() + m_reloadDuration;
	}
	
	// 再装填中.
	void UpdateStateReload()
	{
		float time = BCR_TPS_Time.GetTime();
		if( time >= m_reloadEndTime )
		{
			m_state = State.Idle;
			// The magazine is refilled only here, once the end time is reached.
			m_weapon.Reload();
		}
	}

	// 射撃をクリアする.
	public void ClearShoot()
	{
		m_weapon.ClearShoot();
	}

	// 照準の補正方法.
	public enum AimTimeFactor
	{
		Direct,	//!< 時間指定.
		Speed,	//!< 速度指定.
	}

	public BCR_TPS_Weapon m_weapon;	//!< ウェポン.
	/// <summary>
	/// Together with the vertical pivot, it must be set for the rotate-then-fire sequence.
	/// </summary>
	public Transform m_horizontalPivot;
	public Transform m_verticalPivot;

	public AimTimeFactor m_aimTimeFactor;	//!< 照準の補正方法.
	public float m_aimTimeFactorValue;		//!< 照準の補正値。.

	public bool m_dynamicAiming;		//!< 動的な照準を行なうかどうか.

	public float m_shootStartDelay;	//!< 射撃開始の遅延時間.

	public Animation m_animation;			//!< アニメーション.
	public string m_animName_onStart;		//!< 攻撃開始のアニメーション名.
	public string m_animName_onShoot;		//!< 発射時のアニメーション名.
	public int m_animLayer;					//!< アニメーションレイヤー.
	public AnimationBlendMode m_animBlendMode;	//!< アニメーションのブレンドモード.

	public string m_aimAudioId;		//!< 照準を定めるSEのID.
	public string m_aimStopAudioId;		//!< 照準の停止時のSEのID.

	/// <summary>
	/// Starts as Idle, the enum's first value.
	/// </summary>
	State m_state;								//!< ステート.
	ActionRequest m_actionRequest; 				//!< アクションのリクエスト.
	
	Vector3 m_aimPosition;						//!< 照準を定める位置.
	Transform m_transform;						//!< Transform.

	BCR_TPS_TweenTransform m_horizontalTween;	//!< 水平回転トゥイーン.
	BCR_TPS_TweenTransform m_verticalTween;		//!< 垂直回転トゥイーン.
	Quaternion m_weaponHorizontalRotation;		//!< 照準を定める水平回転.
	Quaternion m_weaponVerticalRotation;		//!< 照準を定める垂直回転.

	OBMEREX_AudioObject m_aimAudioObject;				//!< 照準を定めるSEのオーディオ.
	
	/// <summary>
	/// Starts at zero, so firing is not delayed until a start time has been set.
	/// </summary>
	float m_shootStartTime;						//!< 射撃開始時刻.
	AnimationState m_attackAnimationState;		//!< 攻撃アニメーションのステート.

	float m_reloadEndTime;						//!< 再装填完了時刻.
	float m_reloadDuration;						//!< 再装填時間.
}
