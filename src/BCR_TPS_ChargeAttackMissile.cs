/*
 * Drives a missile that picks a target from the opposing side when fired. It then climbs for
 * RiseDuration while its heading bends toward straight up. For DropDuration it falls onto the
 * target's lock-on point, and it explodes when the fall ends or the target is gone. States run
 * Deactive, Rise, Drop, Trail and back to Deactive. The GameObject turns off only after the trail
 * finishes. It also answers targetable queries, counting as alive only while rising or dropping.
 */
using UnityEngine;
using System.Collections.Generic;

//
//  T.P.S.
//  「チャージアタック機」クラス
//
[AddComponentMenu("BCR/TPS/TPS_ChargeAttackMissle")]
public class BCR_TPS_ChargeAttackMissile : BCR_TPS_Ammo {
	//====================================================================================================
	//BCR_TPS_ChargeAttackMissileクラスのヘッダー
	//====================================================================================================
	#region 定数
	const float RiseDuration = 1.0f;
	/// <summary>
	/// Also sets the drop's start height: the missile begins speed times DropDuration above the
	/// target.
	/// </summary>
	const float DropDuration = 0.5f;
	#endregion // 定数



	#region メンバ変数
	[SerializeField]
	private GameObject			m_missilePrefab;
	[SerializeField]
	private BCR_TPS_TrailBase	m_trailPrefab;

	/// <summary>
	/// Played attached to the missile for the flight. It is stopped on explosion, Clear or a new
	/// Shoot.
	/// </summary>
	[SerializeField]
	private string				m_flyingAudioId;
	

	private State				m_state;
	private Parameter			m_parameter;

	private BCR_TPS_Actor		m_owner;

	/// <summary>
	/// The shot time; both the Rise and Drop phases measure their progress from it.
	/// </summary>
	private float				m_startTime;

	/// <summary>
	/// The launch heading that the rise blends toward straight up.
	/// </summary>
	private Vector3				m_direction;
	private BCR_TPS_Object		m_target;
	private int					m_damage;
	private int					m_impact;
	private float				m_speed;
	private int					m_traceId;

	

	private GameObject			m_missile;
	private BCR_TPS_TrailBase	m_trail;
	/// <summary>
	/// The currently playing flight sound, or null; StopAudio clears it.
	/// </summary>
	private OBMEREX_AudioObject		m_audioObject;
	#endregion

	#region BCR_TPS_Objectオーバーライド
	protected override void OnAwake() {
		base.OnAwake();

		// Starts idle so OnUpdate does nothing before Shoot.
		m_state = State.Deactive;

		//	ミサイルのインスタンスを生成
		if(m_missilePrefab != null) {
			m_missile = UnityEngine.Object.Instantiate(m_missilePrefab) as GameObject;
			Transform missileTrans = m_missile.GetComponent<Transform>();
			missileTrans.SetParent(m_transform, false);
		}

		if(m_trailPrefab != null) {
			var obj = UnityEngine.Object.Instantiate(m_trailPrefab.gameObject) as GameObject;
			m_trail = obj.GetComponent<BCR_TPS_TrailBase>();
			if(m_trail != null) {
				Transform trailTrans = m_trail.GetComponent<Transform>();
				trailTrans.SetParent(m_transform, false);
			}
		}
	}
	protected override void OnStart() {
		base.OnStart();
	}
	protected override void OnUpdate() {
		base.OnUpdate();

		switch(m_state) {
		case State.Deactive:
			break;

		case State.Rise:
			//	上昇中行動
			{
				//	移動方向を算出
				float elapsedTime = BCR_TPS_Time.GetTime() - m_startTime;
				// For example, 0.5 s after launch gives t 0.5. Reaching 1 switches to Drop, but
				// this frame still moves with t clamped to 1.
				float t = elapsedTime / RiseDuration;
				if(t >= 1.0f) {
					t = 1.0f;
					m_state = State.Drop;						//	落下状態へ
				}

				Vector3 direction = BCR_TPS_Interpolation.Lerp(m_direction, Vector3.up, t, BCR_TPS_Interpolation.Type.EaseIn2);
				m_transform.position += direction * m_speed * BCR_TPS_Time.GetDeltaTime();
				// Vector3.right is the up hint because the heading approaches Vector3.up, where an
				// up-axis hint would be parallel to the forward direction.
				m_transform.rotation = Quaternion.LookRotation(direction, Vector3.right);
			}
			break;

		case State.Drop:
			//	落下行動
			{
				// A missing target ends the flight with an explosion where the missile is.
				if(m_target == null) {
					OnDead(m_transform.position);
					break;
				}
				Vector3 lockOnPoint = m_target.GetLockOnPosition();
				// For example, speed 20 starts the drop 10 units above the lock-on point.
				float riseEndHeight = lockOnPoint.y + m_speed * DropDuration;
				// Time since the drop phase began, which starts RiseDuration after the shot.
				float elapsedTime = BCR_TPS_Time.GetTime() - m_startTime - RiseDuration;
				float t = elapsedTime / DropDuration;
				if(t < 1.0f) {
					float moveHeight = Mathf.Lerp(riseEndHeight, lockOnPoint.y, t);
					// The missile is placed directly above the target's current lock-on point each
					// frame, so it follows a moving target while its height falls linearly.
					Vector3 movePos = new Vector3(lockOnPoint.x, moveHeight, lockOnPoint.z);
					Vector3 myPosition = m_transform.position;
					Vector3 moveVector = movePos - myPosition;
					// Faces the jump from the previous position, which on the first Drop frame
					// runs from the end of the rise to above the target.
					m_transform.rotation = Quaternion.LookRotation(moveVector, Vector3.right);
					m_transform.position = movePos;
				} else {
					OnDead(lockOnPoint);
				}
			}
			break;

		case State.Trail:
			// Waits for the trail to finish before turning the object off. With no trail, this
			// happens on the next update.
			if(m_trail == null || !m_trail.gameObject.activeSelf) {
				gameObject.SetActive(false);
				m_state = State.Deactive;
			}
			break;
		}
	}
	#endregion
	#region BCR_TPS_Ammoオーバーライド
	public override void Setup(BCR_TPS_Ammo.Parameter a_parameter) {
		m_parameter = a_parameter;
	}
	public override bool Shoot(BCR_TPS_Weapon a_weapon, Vector3 a_shootPosition, Vector3 a_shootDirection, float a_dispersion, Transform a_muzzleLocator, int a_damage, int a_impact, float a_speed, float a_range, bool a_penetrated, int a_traceId) {
		//　ターゲットを求める
		m_target = null;
		m_owner = (a_weapon != null) ? a_weapon.GetOwner() : null;
		if(m_owner != null) {
			LinkedList<BCR_TPS_Actor> list = null;
			// Enemy-owned missiles choose among players; all other owners choose among enemies.
			if(m_owner.ContainAttribute(Attribute.Enemy)) {
				list = BCR_TPS_Manager.Instance.GetPlayerList();
			} else {
				list = BCR_TPS_Manager.Instance.GetEnemyList();
			}
			// The shot count cycles through targets, so each shot in a volley picks the next one.
			// Example: shot 5 among 3 targets gives index 2. An empty list leaves no target.
			int targetIndex = (list.Count > 0) ? a_weapon.GetShootCount() % list.Count : -1;
			// Counting down to zero selects the targetIndex-th node; a starting value of -1 never
			// reaches zero.
			for(LinkedListNode<BCR_TPS_Actor> node = list.First; node != null; node = node.Next) {
				if(targetIndex == 0) {
					//　ターゲット発見
					m_target = node.Value;
					break;
				}
				--targetIndex;
			}
		}

		m_direction = a_shootDirection;
		m_damage = a_damage;
		m_impact = a_impact;
		m_speed = a_speed;
		m_startTime = BCR_TPS_Time.GetTime();
		m_traceId = a_traceId;

		m_transform.position = a_shootPosition;
		m_transform.rotation = Quaternion.LookRotation(m_direction);

		gameObject.SetActive(true);

		m_missile.SetActive(true);
		if(m_trail != null) {
			m_trail.Begin(Vector3.zero);
		}

		// Stops any flight sound left over from a previous launch before starting a new one.
		StopAudio();
		m_audioObject = BCR_TPS_Audio.Instance.Play(m_flyingAudioId, m_transform);

		m_state = State.Rise;
		return true;
	}
	public override void Clear() {
		StopAudio();
		gameObject.SetActive(false);
		m_state = State.Deactive;
	}
	#endregion
	#region private

	/// <summary>
	/// Explodes with the Missile damage factor and the shot's trace id. It hides the model, ends
	/// the trail and stops the sound, then waits in Trail.
	/// </summary>
	private void OnDead(Vector3 a_position) {
		BCR_TPS_Manager.Instance.Explode(
			BCR_TPS_DamageFactor.Missile,
			m_owner,
			a_position,
			m_parameter.explosionDuration,
			m_parameter.explosionRadius,
			m_damage,
			m_parameter.damageAttributeList,
			m_impact,
			m_parameter.explosionEffectId,
			m_traceId);
		m_missile.SetActive(false);
		if(m_trail != null) {
			m_trail.End();
		}
		StopAudio();
		m_state = State.Trail;
	}
	private void StopAudio() {
		if(m_audioObject != null) {
			// The reference is dropped so later calls do nothing.
			m_audioObject.Stop(0.5f);
			m_audioObject = null;
		}
	}
	#endregion

	#region BCR_TPS_Targetableオーバーライド
	/// <summary>
	/// Taking the owner's attributes, including friendly ones, puts the missile on its owner's
	/// side.
	/// </summary>
	public override Attribute GetAttribute() {
		return (m_owner != null) ? m_owner.GetAttribute() : Attribute.None;
	}
	public override Attribute GetFriendlyAttribute() {
		return GetAttribute();
	}
	/// <summary>
	/// During Trail the missile is active but dead, so it still occupies the object while no longer
	/// counting as a live threat.
	/// </summary>
	public override bool IsActive() {
		return m_state != State.Deactive;
	}
	public override bool IsDead() {
		return !(m_state == State.Rise || m_state == State.Drop);
	}
	public override bool CanLockOn() {
		return false;
	}
	/// <summary>
	/// A single point of life, reported while the object is active.
	/// </summary>
	public override int GetMaxLife() {
		return 1;
	}
	public override int GetLife() {
		if(IsActive()) {
			return 1;
		} else {
			return 0;
		}
	}
	#endregion

	#region BCR_TPS_Ammoオーバーライド
	public override BCR_TPS_WeaponAmmoType GetAmmoType() {
		return BCR_TPS_WeaponAmmoType.Missile;
	}

	public override GameObject GetAmmoModel() {
		return m_missilePrefab;
	}
	#endregion

	private enum State {
		Deactive,
		Rise,
		Drop,
		Trail
	};
}
