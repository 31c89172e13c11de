/*
 * Drives a soldier's legacy Unity Animation component as two halves controlled separately. The
 * lower half uses a fixed subset and the upper half uses a subset chosen by weapon hold type.
 * Setup must run first: it registers every subset's clips on their layers, fills per-id base speed
 * tables with 1.0, creates the two pending-play queues and samples aim poses to record hand
 * positions. The id-based play methods look the id up in the active subset's property list, apply
 * that half's base speed, call CrossFade or Play on the shared component and keep the resulting
 * state as the half's current state. Queued requests wait in Update until that state has run past
 * one clip length.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アニメーション管理
/// 
/// 例)
/// 歩きアニメだけ再生する場合
///   AnimationSet1に歩きアニメをセット
///   両方のアニメスロットに対してアニメ再生の指示
/// 
/// 例)
/// リロード中に移動する場合
///   AnimationSet1にリロードアニメ、AnimationSet2に歩きアニメをセットし
///   対応する各アニメスロットに対してアニメ再生の指示
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_SoldierAnimation")]
public class BCR_TPS_SoldierAnimation : MonoBehaviour
{
	/// <summary>
	/// Per-subset data: the property list is indexed by (int) animation id, so ids must be within
	/// its length. A null entry, or one with no clip, means the subset has nothing for that id.
	/// </summary>
	public class Subset
	{
		public BCR_TPS_SoldierAnimationParameter.Property[]	animationList;
		public int											layer;
		/// <summary>
		/// Two points in the body root's local space, sampled from the Aim pose: [0] is the weapon
		/// locator position and [1] is the point one unit behind it along its forward axis. Stays
		/// null for the Lower subset, which Setup skips.
		/// </summary>
		public Vector3[]									aimHandLocalPosition;
		/// <summary>
		/// The same two points sampled from the RunAim pose, but relative to the upper-body root
		/// node.
		/// </summary>
		public Vector3[]									runAimHandLocalPosition;
	}

	/// <summary>
	/// One deferred play request; Update passes these fields unchanged to _PlayLowerAnimation or
	/// _PlayUpperAnimation, which then multiply in the base speed.
	/// </summary>
	private struct AnimationPlayParameter
	{
		public BCR_TPS_SoldierAnimationId	id;
		public float						startTime;
		public float						speed;
		public float						fadeDuration;
	}

	/// <summary>
	/// Maps a run speed to a playback rate: a run speed of 7 plays at 1.0, 3.5 plays at 0.5 and 14
	/// plays at 2.0.
	/// </summary>
	private const float		RunSpeedToRunAnimationSpeed = 1.0f / 7.0f;

	/// <summary>
	/// Set only by Setup; until then most methods return early with null, zero or false, or with
	/// true in IsEndSubset.
	/// </summary>
	private bool			m_enabled;
	/// <summary>
	/// Indexed by (int) subset type.
	/// </summary>
	private Subset[]		m_animSubsetList;
	/// <summary>
	/// The lower half stays on the Lower subset after Setup, while SetUpperSubset switches the
	/// upper half, so upper-body lookups follow the weapon currently held.
	/// </summary>
	private Subset			m_lowerAnimSubset;				// 下半身アニメ
	private Subset			m_upperAnimSubset;				// 上半身アニメ

	/// <summary>
	/// Shared by both halves; the halves are kept apart only by the layer each subset gave its
	/// clips.
	/// </summary>
	private Animation		m_animation;
	private BCR_TPS_Soldier	m_target;

	// 現在再生中のアニメ
	private AnimationState	m_currentLowerAnimationState;
	/// <summary>
	/// These are the states last started for each half by a direct play or crossfade, and Update
	/// tests them to decide when a queued request may start. They are null when the last request
	/// found no clip.
	/// </summary>
	private AnimationState	m_currentUpperAnimationState;
	
	// アニメ基準速度
	private float[]			m_lowerAnimationBaseSpeedList;
	/// <summary>
	/// Per-id playback multipliers for each half, indexed by (int) animation id; every entry starts
	/// at 1.0 and only the run-speed and reload setters change them.
	/// </summary>
	private float[]			m_upperAnimationBaseSpeedList;

	// 待機中のアニメ
	private Queue<AnimationPlayParameter>		m_lowerAnimationQueue;
	/// <summary>
	/// Pending requests per half; a direct play clears its own half's queue and Stop clears both.
	/// </summary>
	private Queue<AnimationPlayParameter>		m_upperAnimationQueue;
	
	/// <summary>
	/// Starts at most one queued request per half each frame, and only once that half's current
	/// state is null, disabled or past one clip length. Example: with a 1.0 s clip at time 1.05 the
	/// next entry starts, while at 0.9 it waits.
	/// </summary>
	void Update()
	{
		if( m_lowerAnimationQueue.Count > 0 && !_IsPlayingOnce( m_currentLowerAnimationState ) )
		{
			AnimationPlayParameter parameter = m_lowerAnimationQueue.Dequeue();
			_PlayLowerAnimation( parameter.id, parameter.startTime, parameter.speed, parameter.fadeDuration );
		}
		if( m_upperAnimationQueue.Count > 0 && !_IsPlayingOnce( m_currentUpperAnimationState ) )
		{
			AnimationPlayParameter parameter = m_upperAnimationQueue.Dequeue();
			_PlayUpperAnimation( parameter.id, parameter.startTime, parameter.speed, parameter.fadeDuration );
		}
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( BCR_TPS_Soldier a_target,  BCR_TPS_SoldierAnimationParameter a_animationParam )
	{
		// Set first because the hand-position sampling at the end of Setup plays clips through
		// PlaySubAnimation, which does nothing while this flag is false.
		m_enabled = true;
		m_target = a_target;
		// Reuses the target's Animation component if present, otherwise adds one; playback already
		// running on it is then stopped.
		m_animation = m_target.GetComponent<Animation>();
		if( m_animation == null )
		{
			m_animation = m_target.gameObject.AddComponent<Animation>();
		}
		m_animation.Stop();

		// アニメ登録
		m_animSubsetList = new Subset[ BCR_TPS_SoldierAnimationParameter.SubsetTypeMax ];
		// Builds one Subset per subset type and registers its clips in index order, so a clip
		// listed by several subsets keeps the layer of the first subset that listed it.
		for( int s = 0 ; s < BCR_TPS_SoldierAnimationParameter.SubsetTypeMax ; s++ )
		{
			BCR_TPS_SoldierAnimationParameter.Subset paramSubset = a_animationParam.GetSubset( (BCR_TPS_SoldierAnimationSubsetType)s );

			Subset subset = new Subset();
			subset.animationList = paramSubset.list;
			subset.layer = paramSubset.layer;
			m_animSubsetList[s] = subset;

			AddAnimation( subset );
		}
		// Clears the default clip and turns off auto-play so nothing starts until a play method is
		// called.
		m_animation.clip = null;
		m_animation.playAutomatically = false;

		// 下半身アニメと上半身アニメを初期設定
		// @note セットアップ後に変更している
		m_lowerAnimSubset = m_animSubsetList[(int)BCR_TPS_SoldierAnimationSubsetType.Lower];
		// The upper half starts on UpperAR, which is also SetUpperSubset's fallback for hold types
		// it does not list.
		m_upperAnimSubset = m_animSubsetList[(int)BCR_TPS_SoldierAnimationSubsetType.UpperAR];

		{
			// Both tables start at 1.0, so an id whose speed is never set plays at exactly the
			// caller's speed.
			m_lowerAnimationBaseSpeedList = new float[67];
			m_upperAnimationBaseSpeedList = new float[67];
			for( int i=0 ; i<67 ; i++ )
			{
				m_lowerAnimationBaseSpeedList[i] = 1.0f;
				m_upperAnimationBaseSpeedList[i] = 1.0f;
			}
		}

		// キューを生成する
		m_lowerAnimationQueue = new Queue<AnimationPlayParameter>(2);
		m_upperAnimationQueue = new Queue<AnimationPlayParameter>(2);

		// 上半身アニメのポーズ時の手の位置
		for( int s = 0 ; s < BCR_TPS_SoldierAnimationParameter.SubsetTypeMax ; s++ )
		{
			// The Lower subset has no upper-body hand pose, so its hand-position arrays stay null.
			if( s == (int)BCR_TPS_SoldierAnimationSubsetType.Lower )
			{
				continue;
			}

			// Aim points are measured against the body root transform. RunAim points use the
			// upper-body root, the same node CalcRunAimHandPositionAndDirection converts back
			// with.
			m_animSubsetList[s].aimHandLocalPosition     = CalcAimHandLocalPosition( m_target.transform,  m_target.m_weaponLocator, (BCR_TPS_SoldierAnimationSubsetType)s, BCR_TPS_SoldierAnimationId.Aim );
			m_animSubsetList[s].runAimHandLocalPosition  = CalcAimHandLocalPosition( m_target.m_upperRoot, m_target.m_weaponLocator, (BCR_TPS_SoldierAnimationSubsetType)s, BCR_TPS_SoldierAnimationId.RunAim );
		}
	}

	/// <summary>
	/// アニメを追加する
	/// </summary>
	private void AddAnimation( Subset a_subset )
	{
		// Registers each clip under its own name on the subset's layer in Blend mode. Null clips
		// are skipped, and a name already present keeps its earlier layer.
		for( int i = 0 ; i < a_subset.animationList.Length ; i++ )
		{
			AnimationClip clip = a_subset.animationList[i].clip;
			if( clip == null )
			{
				continue;
			}

			// 登録済みならば追加しない
			if( m_animation.GetClip(clip.name) != null )
			{
				continue;
			}

			m_animation.AddClip( clip,  clip.name );
			AnimationState acs = m_animation[clip.name];
			acs.layer = a_subset.layer;
			acs.blendMode = AnimationBlendMode.Blend; // Set layer blend mode you want.
		}
	}

	/// <summary>
	/// アニメーション設定：走る速度
	/// </summary>
	public void SetRunSpeed( float a_runSpeed )
	{
		// Example: a_runSpeed 10.5 gives 1.5. The lower table gets it for the eight run-related
		// ids and the upper table only for Run, and enabled clips change speed at once.
		float speed = a_runSpeed * RunSpeedToRunAnimationSpeed;
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.Run,			speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.DamageRun,	speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.RunAim,		speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.RunAimL,		speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.RunAimR,		speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.RunAttack,	speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadRun,	speed );
		SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId.WeaponChangeRun,	speed );
		SetRunUpperAnimationSpeed( BCR_TPS_SoldierAnimationId.Run,			speed );
	}

	/// <summary>
	/// アニメーション設定：走る速度( 下半身アニメ )
	/// </summary>
	private void SetRunLowerAnimationSpeed( BCR_TPS_SoldierAnimationId a_animationId, float a_speed )
	{
		// Stored first so the next play of this id uses it; the live state is changed only while
		// enabled, otherwise the new speed takes effect when the clip is next played.
		m_lowerAnimationBaseSpeedList[(int)a_animationId] = a_speed;
		AnimationState state = GetLowerAnimationState( a_animationId );
		if( state != null && state.enabled )
		{
			state.speed = a_speed;
		}
	}
		
	/// <summary>
	/// アニメーション設定：走る速度( 上半身アニメ )
	/// </summary>
	private void SetRunUpperAnimationSpeed( BCR_TPS_SoldierAnimationId a_animationId, float a_speed )
	{
		// Same as the lower version, but the state is looked up in the currently selected upper
		// subset.
		m_upperAnimationBaseSpeedList[(int)a_animationId] = a_speed;
		AnimationState state = GetUpperAnimationState( a_animationId );
		if( state != null && state.enabled )
		{
			state.speed = a_speed;
		}
	}

	/// <summary>
	/// アニメーション設定：リロード時間
	/// </summary>
	public void SetReloadDuration( float a_reloadDuration )
	{
		// Each speed is derived from the clip length in the currently selected upper subset, so it
		// depends on SetUpperSubset having been called for the current weapon; only the upper
		// table is written.
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadCrouch, a_reloadDuration );
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadCrouch_Loop, a_reloadDuration );
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadStand, a_reloadDuration );
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadStand_Loop, a_reloadDuration );
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadRun, a_reloadDuration );
		SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId.ReloadRun_Loop, a_reloadDuration );
	}

	/// <summary>
	/// アニメーション設定：リロード時間
	/// </summary>
	private void SetReloadAnimationSpeed( BCR_TPS_SoldierAnimationId a_animationId, float a_reloadDuration )
	{
		// Example: a 2.0 s clip with a_reloadDuration 4.0 gives speed 0.5, stretching the clip
		// over the reload time; an id with no clip in the upper subset gets 1.0.
		float animationLength = GetUpperAnimationLegnth( a_animationId );
		float animSpeed = (animationLength > 0) ? animationLength / a_reloadDuration : 1.0f;
		m_upperAnimationBaseSpeedList[(int)a_animationId] = animSpeed;
	}

	/// <summary>
	/// アニメ追加
	/// </summary>
	public void AddAnimation( AnimationClip a_clip )
	{
		// Registers a clip under its name; unlike the Subset overload it sets no layer or blend
		// mode and does not skip a name already present.
		m_animation.AddClip( a_clip,  a_clip.name );
	}

	/// <summary>
	/// アニメ再生
	/// </summary>
	public void PlayAnimation( string a_animName )
	{
		// Returns early when Setup has not created m_animation. This plays a clip by name
		// directly, bypassing subsets, base speeds and the queues, which are left as they are.
		if( m_animation == null )
		{
			return;
		}
		m_animation.Stop();
		m_animation.Play( a_animName );
	}

	/// <summary>
	/// 武器所持時の手の位置を計算する
	/// </summary>
	private Vector3[] CalcAimHandLocalPosition( Transform a_baseNode, Transform a_handNode, BCR_TPS_SoldierAnimationSubsetType a_upperSubsetType, BCR_TPS_SoldierAnimationId a_animId )
	{
		// 先にアニメを再生
		PlaySubAnimation( m_animSubsetList[(int)a_upperSubsetType], a_animId, 0, 1.0f, 0 );
		// Both clips start at time 0, speed 1.0 and no fade, so both layers are set when Sample
		// applies the pose.
		PlaySubAnimation( m_animSubsetList[(int)BCR_TPS_SoldierAnimationSubsetType.Lower], a_animId, 0, 1.0f, 0 );

		// サンプルする
		m_animation.Sample();

		// Storing a second point rather than a direction lets callers rebuild the direction with
		// the node's current transform; the rebuilt direction points opposite the sampled forward
		// axis.
		Vector3[] positionAndDirection = new Vector3[2];
		positionAndDirection[0] = a_baseNode.worldToLocalMatrix.MultiplyPoint( a_handNode.position );
		positionAndDirection[1] = a_baseNode.worldToLocalMatrix.MultiplyPoint( a_handNode.position - a_handNode.forward );
		return positionAndDirection;
	}

	/// <summary>
	/// 武器所持時の手の位置を取得する
	/// </summary>
	public void CalcAimHandPositionAndDirection( out Vector3 a_position, out Vector3 a_direction )
	{
		// Converts the stored Aim points back to world space with the target's current transform,
		// using the upper subset chosen by SetUpperSubset. The direction is point [1] minus point
		// [0] and is not normalized.
		Matrix4x4 tm = m_target.GetTransform().localToWorldMatrix;
		a_position  = tm.MultiplyPoint( m_upperAnimSubset.aimHandLocalPosition[0] );
		a_direction = tm.MultiplyPoint( m_upperAnimSubset.aimHandLocalPosition[1] ) - a_position;
	}

	/// <summary>
	/// 走り時の腕の位置を取得する
	/// </summary>
	public void CalcRunAimHandPositionAndDirection( out Vector3 a_position, out Vector3 a_direction )
	{
		// Same as the Aim version, but relative to the upper-body root, so the result follows that
		// node's current pose.
		Matrix4x4 tm = m_target.m_upperRoot.localToWorldMatrix;
		
		a_position  = tm.MultiplyPoint( m_upperAnimSubset.runAimHandLocalPosition[0] );
		a_direction = tm.MultiplyPoint( m_upperAnimSubset.runAimHandLocalPosition[1] ) - a_position;
	}

	/// <summary>
	/// 上半身アニメの設定
	/// </summary>
	public void SetUpperSubset( BCR_TPS_WeaponHoldType a_holdType )
	{
		// Does nothing before Setup; any hold type not listed below keeps UpperAR.
		if( !m_enabled )
		{
			return;
		}

		BCR_TPS_SoldierAnimationSubsetType upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperAR;
		switch( a_holdType )
		{
		case BCR_TPS_WeaponHoldType.HandGun:			upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperHG;		break;
		case BCR_TPS_WeaponHoldType.AssaultRifle:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperAR;		break;
		case BCR_TPS_WeaponHoldType.Grenade:			upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperGR;		break;
		case BCR_TPS_WeaponHoldType.RoketLauncher1:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperRL1;		break;
		case BCR_TPS_WeaponHoldType.RoketLauncher2:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperRL2;		break;
		case BCR_TPS_WeaponHoldType.ShotGun1:			upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperSG1;		break;
		case BCR_TPS_WeaponHoldType.ShotGun2:			upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperSG2;		break;
		case BCR_TPS_WeaponHoldType.MachineGun:			upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperMG;		break;
		case BCR_TPS_WeaponHoldType.SubMachineGun:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperSMG;		break;
		case BCR_TPS_WeaponHoldType.SniperRifle1:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperSR1;		break;
		case BCR_TPS_WeaponHoldType.SniperRifle2:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperSR2;		break;
		case BCR_TPS_WeaponHoldType.AntiTankGun:		upperAnimationSubsetType = BCR_TPS_SoldierAnimationSubsetType.UpperATG;		break;
		default:
			break;
		}

		// Only the subset reference changes and running clips are untouched, so the new weapon's
		// clips apply from the next upper play or query.
		m_upperAnimSubset = m_animSubsetList[(int)upperAnimationSubsetType];
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public float PlayAnimation( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayAnimation( a_id, 0.0f, 1.0f, 0.0f );
	}
	
	/// <summary>
	/// アニメーション再生
	/// </summary>
	public float PlayAnimation( BCR_TPS_SoldierAnimationId a_id, float a_fadeTime )
	{
		return PlayAnimation( a_id, 0.0f, 1.0f, a_fadeTime );
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public float PlayAnimation( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		// Plays the same id on both halves and returns the longer playback time. Example: a lower
		// 1.0 s clip at speed 1 and an upper 2.0 s clip at speed 0.5 return 4.0.
		float lowerDuration = PlayLowerAnimation( a_id, a_startTime, a_speed, a_fadeDuration );
		float upperDuration =  PlayUpperAnimation( a_id, a_startTime, a_speed, a_fadeDuration );

		float maxDuration = Mathf.Max( lowerDuration, upperDuration );

		return maxDuration;
	}

	/// <summary>
	/// アニメーションの再生時間を取得
	/// </summary>
	private float CalcAnimationDuration( AnimationState a_state )
	{
		// Playback time is clip length divided by speed, so 1.2 s at speed 2 gives 0.6. Reverse
		// play (negative speed), zero speed and a null state all give 0.
		float duration = ( a_state != null && a_state.speed > 0 ) ? ( a_state.clip.length / a_state.speed ) : 0.0f;
		return duration;
	}

	/// <summary>
	/// 下半身アニメーション再生
	/// </summary>
	public float PlayLowerAnimation( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayLowerAnimation( a_id, 0.0f, 1.0f, 0.0f );
	}

	/// <summary>
	/// 下半身アニメーション再生
	/// </summary>
	public float PlayLowerAnimation( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		// A direct play discards this half's pending queued requests before starting.
		m_lowerAnimationQueue.Clear();
		return _PlayLowerAnimation( a_id, a_startTime, a_speed, a_fadeDuration );
	}

	/// <summary>
	/// 下半身アニメーション再生
	/// </summary>
	private float _PlayLowerAnimation( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeTime )
	{
		// Caller speed times the per-id base speed: speed 1.0 with a base of 0.5 plays at 0.5.
		a_speed *= m_lowerAnimationBaseSpeedList[(int)a_id];
		m_currentLowerAnimationState = PlaySubAnimation( m_lowerAnimSubset, a_id, a_startTime, a_speed, a_fadeTime );

		float duration = CalcAnimationDuration( m_currentLowerAnimationState );
		return duration;
	}

	/// <summary>
	/// 上半身アニメーション再生
	/// </summary>
	public float PlayUpperAnimation( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayUpperAnimation( a_id, 0, 1.0f, 0.0f );
	}

	/// <summary>
	/// 上半身アニメーション再生
	/// </summary>
	public float PlayUpperAnimation( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		m_upperAnimationQueue.Clear();
		return _PlayUpperAnimation( a_id, a_startTime, a_speed, a_fadeDuration );
	}

	/// <summary>
	/// 上半身アニメーション再生
	/// </summary>
	private float _PlayUpperAnimation( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeTime )
	{
		a_speed *= m_upperAnimationBaseSpeedList[(int)a_id];
		m_currentUpperAnimationState = PlaySubAnimation( m_upperAnimSubset, a_id, a_startTime, a_speed, a_fadeTime );

		float duration = CalcAnimationDuration( m_currentUpperAnimationState );

		return duration;
	}

	/// <summary>
	/// サブ・アニメーション再生
	/// </summary>
	private AnimationState PlaySubAnimation( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_animId, float a_startTime, float a_speed, float a_fadeDuration )
	{
		if( !m_enabled )
		{
			return null;
		}

		// The id must be within the subset's list length; IsAnimationValid is the only method here
		// that checks the range.
		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_animId];
		if( prop == null )
		{
			return null;
		}

		// An id with no clip in this subset stops every enabled clip on the subset's layer, so
		// that half goes idle and null is returned.
		if( prop.clip == null )
		{
			StopSameLayerAnimation( a_animSubset.layer );
		}
		else
		{
			if( a_fadeDuration > 0.0f )
			{
				// A positive fade blends in over that many seconds; zero starts at once with Play.
				// The state is then looked up by the property name, which must match the clip name
				// used at registration.
				m_animation.CrossFade( prop.name, a_fadeDuration );
			}
			else
			{
				m_animation.Play( prop.name );
			}
			AnimationState state = m_animation[prop.name];

			// Reverse play starts just short of the end: a 1.0 s clip with a_startTime 0.2 starts
			// at 0.79 with negative speed.
			if( prop.playReverse )
			{
				state.speed = -a_speed;
				state.time = state.clip.length - 0.01f - a_startTime;
			}
			else
			{
				state.speed = a_speed;
				state.time = a_startTime;
			}
			return state;
		}

		return null;
	}

	/// <summary>
	/// アニメーション再生（下半身＆上半身共通）
	/// </summary>
	public float PlayAnimationQueued( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayAnimationQueued( a_id, 0.0f, 1.0f, 0.0f );
	}

	/// <summary>
	/// アニメーション再生（下半身＆上半身共通）
	/// </summary>
	public float PlayAnimationQueued( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		// Both halves enqueue the same request; the result is the longer of the two durations
		// computed at enqueue time.
		float lowerDuration = PlayLowerAnimationQueued( a_id, a_startTime, a_speed, a_fadeDuration );
		float upperDuration =  PlayUpperAnimationQueued( a_id, a_startTime, a_speed, a_fadeDuration );

		float maxDuration = Mathf.Max( lowerDuration, upperDuration );

		return maxDuration;
	}

	/// <summary>
	/// 下半身アニメーション再生（アニメが再生終了すると次をキューから取り出す）
	/// </summary>
	public float PlayLowerAnimationQueued( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayLowerAnimationQueued( a_id, 0.0f, 1.0f, 0.0f );
	}

	/// <summary>
	/// 下半身アニメーション再生（アニメが再生終了すると次をキューから取り出す）
	/// </summary>
	public float PlayLowerAnimationQueued( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		// The base speed is applied once, in _PlayLowerAnimation at dequeue.
		return PlaySubAnimationQueued( m_lowerAnimationQueue, m_lowerAnimSubset, a_id, a_startTime, a_speed, a_fadeDuration );
	}

	/// <summary>
	/// 上半身アニメーション再生（アニメが再生終了すると次をキューから取り出す）
	/// </summary>
	public float PlayUpperAnimationQueued( BCR_TPS_SoldierAnimationId a_id )
	{
		return PlayUpperAnimationQueued( a_id, 0, 1.0f, 0.0f );
	}

	/// <summary>
	/// 上半身アニメーション再生（アニメが再生終了すると次をキューから取り出す）
	/// </summary>
	public float PlayUpperAnimationQueued( BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		return PlaySubAnimationQueued( m_upperAnimationQueue, m_upperAnimSubset, a_id, a_startTime, a_speed, a_fadeDuration );
	}

	/// <summary>
	/// サブ・アニメーション再生（アニメが再生終了すると次をキューから取り出す）
	/// </summary>
	private float PlaySubAnimationQueued( Queue<AnimationPlayParameter> a_queue, Subset a_animSubset, BCR_TPS_SoldierAnimationId a_id, float a_startTime, float a_speed, float a_fadeDuration )
	{
		// Returns 0 without enqueuing when not set up or when the subset has no clip for the id.
		if( !m_enabled )
		{
			return 0.0f;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_id];
		if( prop == null )
		{
			return 0.0f;
		}

		if( prop.clip == null )
		{
			return 0.0f;
		}

		AnimationPlayParameter parameter = new AnimationPlayParameter();
		parameter.id			= a_id;
		parameter.startTime		= a_startTime;
		parameter.speed			= a_speed;
		parameter.fadeDuration	= a_fadeDuration;
		// The request is only stored here; Update starts it once this half's current state
		// finishes its first pass.
		a_queue.Enqueue( parameter );

		AnimationState state = m_animation[prop.name];

		// The duration uses the state's current speed, not a_speed or the base speed applied at
		// dequeue.
		float duration = CalcAnimationDuration( state );
		return duration;
	}

	//===================================================================================================
	/// <summary>
	/// アニメーションにシークする
	/// </summary>
	public void SeekAnimation( BCR_TPS_SoldierAnimationId a_animId, float a_seekNormalizedTime )
	{
		// Seeks both halves to the same normalized time: 0.5 puts a 2.0 s lower clip at 1.0 s and
		// a 1.0 s upper clip at 0.5 s.
		SeekSubAnimation( m_lowerAnimSubset, a_animId, a_seekNormalizedTime );
		SeekSubAnimation( m_upperAnimSubset, a_animId, a_seekNormalizedTime );
	}

	/// <summary>
	/// サブ・アニメーションシーク
	/// </summary>
	private void SeekSubAnimation( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_animId, float a_seekNormaliedTime )
	{
		if( !m_enabled )
		{
			return;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_animId];
		if( prop == null )
		{
			return;
		}

		if( prop.clip == null )
		{
			return;
		}

		AnimationState state = m_animation[prop.name];
		// Only the time moves; the state is not enabled or played here.
		state.normalizedTime = a_seekNormaliedTime;
	}

	/// <summary>
	/// 下半身アニメ・ステート取得（主にアニメ時間の探索に使用する）
	/// </summary>
	public AnimationState GetLowerAnimationState( BCR_TPS_SoldierAnimationId a_animId )
	{
		return GetAnimationState( m_lowerAnimSubset, a_animId );
	}

	/// <summary>
	/// 上半身アニメ・ステート取得（主にアニメ時間の探索に使用する）
	/// </summary>
	public AnimationState GetUpperAnimationState( BCR_TPS_SoldierAnimationId a_animId )
	{
		return GetAnimationState( m_upperAnimSubset, a_animId );
	}

	/// <summary>
	/// アニメステートを取得
	/// </summary>
	public AnimationState GetAnimationState( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_animId )
	{
		// Unlike most lookups here, this does not check m_enabled.
		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_animId];
		if( prop == null )
		{
			return null;
		}

		if( prop.clip == null )
		{
			return null;
		}

		AnimationState state = m_animation[prop.name];

		return state;
	}
	
	//===================================================================================================

	/// <summary>
	/// アニメーションを止める
	/// </summary>
	public void Stop()
	{
		// Stops every clip and drops pending requests, so Update has nothing left to start.
		m_animation.Stop();

		m_lowerAnimationQueue.Clear();
		m_upperAnimationQueue.Clear();
	}

	/// <summary>
	/// Ragdoll有効
	/// </summary>
	public void OnRagdollEnable()
	{
		// Animation is stopped while the ragdoll drives the bones.
		Stop();
	}
	
	/// <summary>
	/// Ragdoll無効
	/// </summary>
	public void OnRagdollDisable()
	{
		// Plays Aim on both halves and samples once so the skeleton takes that pose immediately,
		// then stops playback.
		PlayAnimation( BCR_TPS_SoldierAnimationId.Aim );
		m_animation.Sample();
		m_animation.Stop();
	}

	/// <summary>
	/// 同じレイヤーのアニメーションを停止する
	/// </summary>
	private void StopSameLayerAnimation( int a_layer )
	{
		// Stops only enabled states on the given layer, leaving the other half's layer playing.
		foreach( AnimationState anime in m_animation )
		{
			if( anime.layer != a_layer )
			{
				continue;
			}
			if( !anime.enabled )
			{
				continue;
			}
			m_animation.Stop( anime.name );
		}
	}

	/// <summary>
	/// アニメーション再生（下半身＆上半身共通）
	/// </summary>
	public float CrossFadeAnimation( BCR_TPS_SoldierAnimationId a_fromAnimId, BCR_TPS_SoldierAnimationId a_toAnimId, float a_fadeTime )
	{
		// Returns the longer of the two halves' remaining times.
		float lowerDuration = CrossFadeLowerAnimation( a_fromAnimId, a_toAnimId, a_fadeTime );
		float upperDuration =  CrossFadeUpperAnimation( a_fromAnimId, a_toAnimId, a_fadeTime );

		float maxDuration = Mathf.Max( lowerDuration, upperDuration );

		return maxDuration;
	}

	/// <summary>
	/// クロスフェードしているアニメーションの再生時間を取得
	/// </summary>
	private float CalcCrossFadeRemainTime( AnimationState a_state )
	{
		// Remaining time is length minus current time and is not divided by speed: a 2.0 s clip at
		// time 0.8 gives 1.2, even at speed 0.5.
		float duration = ( a_state != null ) ? a_state.length - a_state.time : 0.0f;
		return duration;
	}
	
	/// <summary>
	/// 下半身アニメクロスフェード
	/// </summary>
	public float CrossFadeLowerAnimation( BCR_TPS_SoldierAnimationId a_fromId, BCR_TPS_SoldierAnimationId a_toId, float a_fadeDuration )
	{
		// Both speeds come straight from the base table, with no caller multiplier.
		float fromSpeed = m_lowerAnimationBaseSpeedList[(int)a_fromId];
		float toSpeed	= m_lowerAnimationBaseSpeedList[(int)a_toId];
		m_currentLowerAnimationState = CrossFadeSubAnimation( m_lowerAnimSubset, a_fromId, fromSpeed, a_toId, toSpeed, a_fadeDuration );

		float duration = CalcCrossFadeRemainTime( m_currentLowerAnimationState );
		return duration;
	}

	/// <summary>
	/// 上半身アニメクロスフェード
	/// </summary>
	public float CrossFadeUpperAnimation( BCR_TPS_SoldierAnimationId a_fromId, BCR_TPS_SoldierAnimationId a_toId, float a_fadeDuration )
	{
		float fromSpeed	= m_upperAnimationBaseSpeedList[(int)a_fromId];
		float toSpeed	= m_upperAnimationBaseSpeedList[(int)a_toId];
		m_currentUpperAnimationState = CrossFadeSubAnimation( m_upperAnimSubset, a_fromId, fromSpeed, a_toId, toSpeed, a_fadeDuration );

		float duration = CalcCrossFadeRemainTime( m_currentUpperAnimationState );
		return duration;
	}

	/// <summary>
	/// アニメをクロスフェードさせる。
	/// ※再生しているアニメの想定再生時間が異なる場合に有効
	/// </summary>
	public AnimationState CrossFadeSubAnimation( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_fromId, float a_fromSpeed, BCR_TPS_SoldierAnimationId a_toId, float a_toSpeed, float a_fadeDuration )
	{
		if( !m_enabled )
		{
			return null;
		}

		// A missing property or clip for either id returns null without touching playback, so the
		// caller gets a remaining time of 0.
		if( a_animSubset.animationList[(int)a_fromId] == null )
		{
			return null;
		}

		BCR_TPS_SoldierAnimationParameter.Property fromProp = a_animSubset.animationList[(int)a_fromId];
		if( fromProp.clip == null )
		{
			return null;
		}

		if( a_animSubset.animationList[(int)a_toId] == null )
		{
			return null;
		}

		BCR_TPS_SoldierAnimationParameter.Property toProp = a_animSubset.animationList[(int)a_toId];
		if( toProp.clip == null )
		{
			return null;
		}

		// Read before the fade starts so the new clip continues at the same phase. Example: with
		// the from-clip at normalized 0.4, a 2.0 s to-clip starts at 0.8 s.
		float normalizedTime = m_animation[fromProp.name].normalizedTime;
		if( a_fadeDuration > 0.0f )
		{
			m_animation.CrossFade( toProp.name, a_fadeDuration );
		}
		else
		{
			m_animation.Play( toProp.name );
		}
		// The from-clip keeps running during a CrossFade, so it is given its base speed to keep
		// moving while it fades out.
		m_animation[fromProp.name].speed	= a_fromSpeed;

		AnimationState toState	= m_animation[toProp.name];
		toState.speed			= a_toSpeed;
		toState.normalizedTime	= normalizedTime;

		// Sampling applies the new pose at once instead of waiting for the next animation update.
		m_animation.Sample();
		return toState;
	}

	/// <summary>
	/// 両方のアニメのうち時間の長い方を取得する
	/// </summary>
	public float GetAnimationLegnth( BCR_TPS_SoldierAnimationId a_id )
	{
		// The longer raw clip length of the two halves, ignoring playback speed; a half with no
		// clip counts as 0.
		return Mathf.Max( GetUpperAnimationLegnth( a_id ), GetLowerAnimationLegnth( a_id ) );
	}

	/// <summary>
	/// 上半身アニメの時間を取得する
	/// </summary>
	public float GetUpperAnimationLegnth( BCR_TPS_SoldierAnimationId a_id )
	{
		return GetSubAnimationLegnth( m_upperAnimSubset, a_id );
	}

	/// <summary>
	/// 下半身アニメの時間を取得する
	/// </summary>
	public float GetLowerAnimationLegnth( BCR_TPS_SoldierAnimationId a_id )
	{
		return GetSubAnimationLegnth( m_lowerAnimSubset, a_id );
	}

	/// <summary>
	/// サブ・アニメの時間を取得する
	/// </summary>
	public float GetSubAnimationLegnth( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_id )
	{
		if( !m_enabled )
		{
			return 0.0f;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_id];
		if( prop == null )
		{
			return 0.0f;
		}

		if( prop.clip == null )
		{
			return 0.0f;
		}

		// Raw clip length in seconds, not divided by any speed.
		return prop.clip.length;
	}
	
	/// <summary>
	/// アニメが再生中かどうか
	/// </summary>
	public bool IsPlaying( BCR_TPS_SoldierAnimationId a_id, bool a_once )
	{
		// True if either half is playing the id.
		if( IsPlayingLower( a_id, a_once ) )
		{
			return true;
		}
		if( IsPlayingUpper( a_id, a_once ) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 下半身アニメが再生中かどうか
	/// </summary>
	public bool IsPlayingLower( BCR_TPS_SoldierAnimationId a_id, bool a_once )
	{
		return IsPlayingSubset( m_lowerAnimSubset, a_id, a_once );
	}

	/// <summary>
	/// 上半身アニメが再生中かどうか
	/// </summary>
	public bool IsPlayingUpper( BCR_TPS_SoldierAnimationId a_id, bool a_once )
	{
		return IsPlayingSubset( m_upperAnimSubset, a_id, a_once );
	}
	
	
	public bool IsPlayingSubset( Subset a_subset, BCR_TPS_SoldierAnimationId a_id, bool a_once )
	{
		if( !m_enabled )
		{
			return false;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_subset.animationList[(int)a_id];
		if( prop == null )
		{
			return false;
		}

		if( prop.clip == null )
		{
			return false;
		}

		// With a_once the clip counts as playing only while its state is enabled and time is at
		// most the clip length; otherwise Animation.IsPlaying decides.
		if( a_once )
		{
			AnimationState state = m_animation[prop.name];
			return _IsPlayingOnce( state );
		}
		else
		{
			return m_animation.IsPlaying( prop.name );
		}
	}

	private bool _IsPlayingOnce( AnimationState a_state )
	{
		if( a_state == null )
		{
			return false;
		}
		if( !a_state.enabled )
		{
			return false;
		}
		// A clip playing in reverse keeps its time at or below its length, so it counts as playing
		// until its state is disabled.
		return a_state.time <= a_state.clip.length;
	}

	/// <summary>
	/// アニメが終了しているかどうか
	/// </summary>
	public bool IsEnd( BCR_TPS_SoldierAnimationId a_id, float a_offset )
	{
		bool ret = true;
		// True only when both halves report the id as ended.
		return IsEndLower( a_id, a_offset ) && IsEndUpper( a_id, a_offset ) == ret;
	}

	/// <summary>
	/// 下半身アニメが終了しているかどうか
	/// </summary>
	public bool IsEndLower( BCR_TPS_SoldierAnimationId a_id, float a_offset )
	{
		return IsEndSubset( m_lowerAnimSubset, a_id, a_offset );
	}

	/// <summary>
	/// 上半身アニメが終了しているかどうか
	/// </summary>
	public bool IsEndUpper( BCR_TPS_SoldierAnimationId a_id, float a_offset )
	{
		return IsEndSubset( m_upperAnimSubset, a_id, a_offset );
	}

	public bool IsEndSubset( Subset a_subset, BCR_TPS_SoldierAnimationId a_id, float a_offset )
	{
		if( !m_enabled )
		{
			return true;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_subset.animationList[(int)a_id];
		if( prop == null )
		{
			return true;
		}

		if( prop.clip == null )
		{
			return true;
		}
		
		AnimationState state = m_animation[prop.name];
		if( state == null )
		{
			return true;
		}

		if( !state.enabled )
		{
			// すでに終了している
			return true;
		}

		// a_offset lets a caller treat the clip as ended early: a 1.0 s clip with offset 0.2
		// reports ended from time 0.8. A missing property, clip or state, or a disabled state,
		// also counts as ended.
		return (state.time >= state.clip.length - a_offset);
	}

	/// <summary>
	/// アニメーションが有効かどうか（主に再生できるかどうか）
	/// </summary>
	public bool IsUpperAnimationValid( BCR_TPS_SoldierAnimationId a_id )
	{
		return IsAnimationValid( m_upperAnimSubset, a_id );
	}

	/// <summary>
	/// アニメーションが有効かどうか（主に再生できるかどうか）
	/// </summary>
	public bool IsLowerAnimationValid( BCR_TPS_SoldierAnimationId a_id )
	{
		return IsAnimationValid( m_lowerAnimSubset, a_id );
	}

	/// <summary>
	/// アニメーションが有効かどうか（主に再生できるかどうか）
	/// </summary>
	private bool IsAnimationValid( Subset a_animSubset, BCR_TPS_SoldierAnimationId a_id )
	{
		// The only lookup here that checks the id range, so callers can test an id before passing
		// it to the other methods.
		if( (int)a_id < 0 || a_animSubset.animationList.Length <= (int)a_id )
		{
			return false;
		}

		BCR_TPS_SoldierAnimationParameter.Property prop = a_animSubset.animationList[(int)a_id];
		if( prop == null )
		{
			return false;
		}

		if( prop.clip == null )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// アニメーションによる物理挙動の利用の有効無効を設定する
	/// </summary>
	public void SetPhysicsEnable( bool a_enabled )
	{
		// With animatePhysics on, the Animation updates in the physics loop so that animated
		// rigidbodies move with it.
		m_animation.animatePhysics = a_enabled;
	}

}
