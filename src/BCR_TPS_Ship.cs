/*
 * Drives a ship vehicle through a small state machine (None, Entry, Idle, Exit, Dead). OnAwake
 * registers the states with a BCR_TPS_StateController, and OnUpdate advances it each frame. Follow
 * puts the ship in Entry, where a tweened offset slides it from behind a followed
 * BCR_TPS_PathPlayer up to its assigned spacing; Move instead runs the ship along its own path at
 * moveSpeed and requests Idle. Idle waits for spawned children to appear and then all disappear.
 * Exit or Dead then tweens the ship back behind its target while the dead animation's length
 * elapses, after which the object is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCR_TPS_Ship : BCR_TPS_Vehicle
, BCR_TPS_PathPlayer.TargetHandler
{ 
    private enum State
    {
        None,
        Entry,
        Idle,
        Dead, 
        Exit,
    }

    /// <summary>
    /// Distance the ship sits behind its assigned follow spacing when Entry starts and when the
    /// Exit or Dead retreat ends; EntryDuration is the entry slide's length in seconds.
    /// </summary>
    private const float EntryOffset = 50f;
    private const float EntryDuration = 2f;
    
    public string m_animName_idle = string.Empty;
    public string m_animName_accel = string.Empty;
    public string m_animName_decel = string.Empty;
    public string m_animName_dead = string.Empty;
    public BCR_TPS_VehicleRollAnimation m_rollAnimation;
    public float m_rollSpeed = 2f;
    public int m_rearSplashEffectIndex;
    public string[] m_moveAudioIdList;
    public string m_deadAudioId = string.Empty;
    public float m_moveAudioStopDelay_exit = 3f;
    public float m_moveAudioFadeDuration_exit = 2f;
    public float m_moveAudioFadeDuration_dead = 0.5f;
    
    private BCR_TPS_StateController m_stateController;
    private Animation m_animation;
    /// <summary>
    /// Length of the dead animation, read in Setup; it times both the Exit and Dead states and
    /// their retreat tweens.
    /// </summary>
    private float m_exitDuration;
    private BCR_TPS_PathPlayer m_followTarget = null;
    private float m_followOffset;
    /// <summary>
    /// Extra distance added to m_followOffset while following: 0 in steady following, and negative
    /// during entry and retreat so the ship trails further behind.
    /// </summary>
    private BCR_TPS_TweenFloat m_followOffsetAdjust;
    private bool m_childSpawned;
    private Animation m_rearSplashEffectAnimation;
    private AnimationState m_rearSplashEffectAnimationState;
    private OBMEREX_AudioObject m_moveAudioObject;
    private static int s_moveAudioPlayCount = 0;

    public override void Setup(Parameter a_parameter, List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
    {
        // Reads m_animation, so OnAwake must have run first; a missing m_animName_dead clip makes
        // the indexer return null and the length read throws.
        base.Setup (a_parameter, a_weaponParameterList);

        // 各種アニメ時間を取得する
        m_exitDuration = m_animation[m_animName_dead].length;
    }

    public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
    {
        base.Entry (a_uniqueId, a_name, a_entryPoint);

        // Cleared on each entry so Idle again waits for a first child before it can exit.
        m_childSpawned = false;
        m_rollAnimation.SetEnable(true);
    }

    public override void Move(BCR_TPS_Direction a_direction)
    {
        // Runs the ship on its own path; when m_followTarget is null, OnUpdate advances it by
        // moveSpeed each frame. Entry is skipped, so no splash sweep or engine sound is started.
        m_pathPlayer.Move(a_direction);

        ChangeState(State.Idle);
    }

    public override void Follow(BCR_TPS_PathPlayer a_target, float a_offset, BCR_TPS_Direction a_direction)
    {
        m_followTarget = a_target;
        m_followOffset = a_offset;

        m_pathPlayer.Move(a_direction);

        // Uses SetState directly rather than the SetNextState path used by ChangeState and
        // EndState.
        m_stateController.SetState((int)State.Entry);
    }

    // 初期化処理
    protected override void OnAwake()
    {
        base.OnAwake();

        // 各アニメーションのレイヤーを設定
        m_animation = GetComponent<Animation>();
        // All four clips share layer 0, so Play or CrossFade on one replaces the others instead of
        // blending on top.
        m_animation[m_animName_idle].layer = 0;
        m_animation[m_animName_accel].layer = 0;
        m_animation[m_animName_decel].layer = 0;
        m_animation[m_animName_dead].layer = 0;

        // 各種変数を初期化
        m_followOffsetAdjust = new BCR_TPS_TweenFloat();

        // ステートコントローラを初期化
        m_stateController = new BCR_TPS_StateController(this);
        // Registers each state with its start, pre-update, update and end handlers; None has none.
        // The second argument equals the state value for None, Entry and Idle, while Exit gets 3
        // and Dead gets 4, the reverse of their enum values.
        m_stateController.EntryState((int)State.None, (int)State.None, null, null, null, null);
        m_stateController.EntryState((int)State.Entry, (int)State.Entry, StartStateEntry, PreUpdateStateEntry, UpdateStateEntry, EndStateEntry);
        m_stateController.EntryState((int)State.Idle, (int)State.Idle, StartStateIdle, PreUpdateStateIdle, UpdateStateIdle, EndStateIdle);
        m_stateController.EntryState((int)State.Exit, 3, StartStateExit, PreUpdateStateExit, UpdateStateExit, EndStateExit);
        m_stateController.EntryState((int)State.Dead, 4, StartStateDead, PreUpdateStateDead, UpdateStateDead, EndStateDead);

        // Starting in None means OnUpdate moves nothing until Follow or Move is called.
        m_stateController.SetState((int)State.None);

        // 各種エフェクトを停止する
        BCR_TPS_Effect rearSplashEffect = GetEffect(m_rearSplashEffectIndex);
        // The rear splash stays off until StartStateEntry plays it.
        rearSplashEffect.Stop();

        // エフェクトのアニメーションを取得
        m_rearSplashEffectAnimation = rearSplashEffect.GetComponent<Animation>();
        // Caches the state of the effect's default clip so UpdateStateEntry can scrub it by hand;
        // without an Animation or clip the state stays null and scrubbing is skipped.
        if( m_rearSplashEffectAnimation != null
        &&  m_rearSplashEffectAnimation.clip != null )
        {
            m_rearSplashEffectAnimationState = m_rearSplashEffectAnimation[m_rearSplashEffectAnimation.clip.name];
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // While paused, the controller, the state machine and the movement all hold still, though
        // base.OnUpdate has already run.
        if( IsPause() == true )
        {
            return;
        }

        m_controller.OnPreUpdate();

        // ステートコントローラを更新
        m_stateController.Update(BCR_TPS_Time.GetDeltaTime());

        m_controller.OnUpdate();

        // A following ship is placed from the target's progress each frame; otherwise it advances
        // its own path by moveSpeed times delta time, e.g. speed 8 at 0.02 s moves 0.16.
        if( GetState() != State.None )
        {
            if( m_followTarget != null )
            {
                m_followOffsetAdjust.Update(BCR_TPS_Time.GetTime());

                UpdateFollow(m_followOffsetAdjust.value);
            }
            else
            {
                float moveValue = m_parameter.moveSpeed * BCR_TPS_Time.GetDeltaTime();
                
                m_pathPlayer.Update(moveValue);
            }
        }
    }

    protected override void OnLateUpdate()
    {
        base.OnLateUpdate ();

        if( IsPause() == true )
        {
            return;
        }

        // Faces the ship along this frame's motion, since OnMove only sets position.
        SetDirection(GetVelocity());

        m_controller.OnPostUpdate();
    }

    private void UpdateFollow(float a_adjust)
    {
        float deltaTime = BCR_TPS_Time.GetDeltaTime();
        if( deltaTime > 0.0f
        &&  m_followTarget != null )
        {
            // Converts the distance offset into a fraction of this ship's own path length and adds
            // it to the target's progress. Example: m_followOffset 10 and adjust -60 over a total
            // distance of 500 give -0.1, so a target at 0.4 places the ship at 0.3. The deltaTime
            // check skips frames where time does not advance.
            float offset = (m_followOffset + a_adjust)/ m_pathPlayer.GetTotalDistance();
            float progress = m_followTarget.GetTotalMoveProgress() + offset;
            
            m_pathPlayer.Sample(progress);
        }
    }

	protected override void OnDead()
	{
		base.OnDead();

		ChangeState(State.Dead);
	}

    public override void OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
    {
        // Attaching to a node teleports the ship; ResetVelocity at the new position keeps that
        // jump out of the velocity used for facing.
        m_transform.parent = a_attachNode;
        m_transform.position = a_position;
        m_transform.rotation = a_rotation;
        ResetVelocity(a_position);

		m_rollAnimation.ResetRoll();
    }
    
    public override void OnMoveStart(Vector3 a_position, Quaternion a_rotation)
    {
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
    }
    
    public override void OnMove(Vector3 a_position, Quaternion a_rotation)
    {
        // Path rotation is ignored here; OnLateUpdate orients the ship by its velocity.
        m_transform.position = a_position;
    }
    
    public override void OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
    {
        m_transform.position = a_position;
    }

    private void ChangeState(State a_nextState)
    {
        // ChangeState and EndState differ only in the flag passed to SetNextState; EndState is
        // used where a state finishes on its own (Idle to Exit, Exit and Dead to None).
        m_stateController.SetNextState((int)a_nextState, false);
    }

	private void EndState(State a_nextState)
	{
        m_stateController.SetNextState((int)a_nextState, true);
	}

    private float GetStateTime()
    {
        return m_stateController.GetTime();
    }
     
    private State GetState()
    {
        return (State)m_stateController.GetCurrentState();
    }
     
    private void StartStateEntry(int a_prevState)
    {
        // The adjustment starts at -(m_followOffset + EntryOffset), so the effective offset begins
        // EntryOffset behind the target's progress. It then tweens to 0, reaching the assigned
        // spacing after EntryDuration seconds.
        m_followOffsetAdjust.value = -m_followOffset - EntryOffset;
        m_followOffsetAdjust.Start(0.0f, BCR_TPS_Time.GetTime(), EntryDuration, BCR_TPS_Interpolation.Type.EaseOut2);

        m_animation.Play(m_animName_accel);
        // Starting at a random normalized time puts different ships' accel loops out of phase.
        m_animation[m_animName_accel].normalizedTime = Random.value;

        // リアスプラッシュエフェクトを再生
        PlayEffect(m_rearSplashEffectIndex);

        // リアスプラッシュエフェクトのアニメーションを再生
        if( m_rearSplashEffectAnimation != null )
        {
            m_rearSplashEffectAnimation.Play();
        }

        // 登場音を再生
        if( m_moveAudioIdList != null
        &&  m_moveAudioIdList.Length > 0 )
        {
            // The static counter rotates through the sound list across all ships, so consecutive
            // ships use different engine sounds. An empty array plays no sound.
            int index = s_moveAudioPlayCount % m_moveAudioIdList.Length;
            ++ s_moveAudioPlayCount;
        
            m_moveAudioObject = BCR_TPS_Audio.Instance.Play(m_moveAudioIdList[index], m_transform);
        }
    }
    
    private void PreUpdateStateEntry()
    {

    }

    private void UpdateStateEntry()
    {
        // The entry tween's progress drives the splash animation: enabling, setting
        // normalizedTime, sampling and disabling again poses it at that point without letting it
        // play on its own. Progress 1 ends entry.
        float progress = m_followOffsetAdjust.GetProgress();
		if( m_rearSplashEffectAnimationState != null )
        {
            m_rearSplashEffectAnimationState.enabled = true;
            m_rearSplashEffectAnimationState.normalizedTime = progress;
            m_rearSplashEffectAnimation.Sample();
            m_rearSplashEffectAnimationState.enabled = false;
        }

        if( progress >= 1.0f )
        {
            ChangeState(State.Idle);
        }
    }

	private bool EndStateEntry(int a_nextState, bool a_stateCompleted, int a_priority)
	{
	    // With the flag false and a negative priority the transition is refused; otherwise it
	    // proceeds. Idle, Exit and Dead use the same rule.
	    if( a_stateCompleted == false )
	    {
	        if( a_priority < 0 )
	        {
	            return false;
	        }
	    }

	    return true;
	}

    private void StartStateIdle(int a_prevState)
    {
        // Idle fades in over five seconds and starts at the accel clip's current time, so the loop
        // continues from the same point.
        m_animation.CrossFade(m_animName_idle, 5.0f);
        m_animation[m_animName_idle].time = m_animation[m_animName_accel].time;
    }

    private void PreUpdateStateIdle()
    {
        
    }
    
    private void UpdateStateIdle()
    {
        // 子が出現済みであるか？
        if( m_childSpawned == false )
        {
            // Exit is only possible after at least one child has been seen; without this latch a
            // ship with no children yet would leave at once.
            m_childSpawned = GetChildCount() > 0;
        }
        // 子を出し尽くしたら、遷移
        else if( GetChildCount() == 0 )
        {
            EndState(State.Exit);
        }
    }

	private bool EndStateIdle(int a_nextState, bool a_stateCompleted, int a_priority)
	{
	    if( a_stateCompleted == false )
	    {
	        if( a_priority < 0 )
	        {
	            return false;
	        }
	    }

	    return true;
	}

    private void StartStateExit(int a_prevState)
    {
        // Retreats by tweening the adjustment to -(m_followOffset + EntryOffset), the entry start
        // point, over the dead animation's length with an ease-in.
        m_followOffsetAdjust.Start(-m_followOffset - EntryOffset, BCR_TPS_Time.GetTime(), m_exitDuration, BCR_TPS_Interpolation.Type.EaseIn2);

        m_animation.Play(m_animName_decel);
    }

    private void PreUpdateStateExit()
    {
        
    }
    
    private void UpdateStateExit()
    {
        // The sound stop fires once, on the frame the state time crosses
        // m_moveAudioStopDelay_exit, by comparing with the time one frame earlier.
        float a_time = GetStateTime();
        float a_prevTime = a_time - BCR_TPS_Time.GetDeltaTime();

        if( m_moveAudioObject != null
        &&  a_time >= m_moveAudioStopDelay_exit
        &&  a_prevTime < m_moveAudioStopDelay_exit )
        {
            m_moveAudioObject.Stop(m_moveAudioFadeDuration_exit);
        }

        if( GetStateTime() >= m_exitDuration )
        {
            EndState(State.None);
        }
    }

	private bool EndStateExit(int a_nextState, bool a_stateCompleted, int a_priority)
	{
	    if( a_stateCompleted == false )
	    {
	        if( a_priority < 0 )
	        {
	            return false;
	        }
	    }
		else
	    {
	        // Only a completed Exit sets life to 0 and hides the object.
	        SetLife(0);
	        gameObject.SetActive(false);
	    }

	    return true;
	}


	private void StartStateDead(int a_prevState)
	{
		m_rollAnimation.SetEnable(false);
        m_animation.Stop();

		// When arriving from Exit, the retreat tween is already running and is left alone;
		// otherwise the same retreat starts here.
		m_animation.Play(m_animName_dead);

		// 直接本状態に遷移してきた場合
		if( a_prevState != (int)State.Exit )
		{
			// 移動値を徐々に減らす方向に切り替える
        	m_followOffsetAdjust.Start(-m_followOffset - EntryOffset, BCR_TPS_Time.GetTime(), m_exitDuration, BCR_TPS_Interpolation.Type.EaseIn2);
		}

		// Stops effects 0 and 1 by fixed index. The explosion plays at a fixed position rather
		// than attached to the transform, and the engine sound fades over
		// m_moveAudioFadeDuration_dead and is released.
		StopEffect(0);
		StopEffect(1);
        StopDamageEffect();

        // 爆発音を再生
        BCR_TPS_Audio.Instance.Play(m_deadAudioId, m_transform.position);

        if( m_moveAudioObject != null )
        {
            m_moveAudioObject.Stop(m_moveAudioFadeDuration_dead);
            m_moveAudioObject = null;
        }
	}
	
    private void PreUpdateStateDead()
    {
        
    }
    
    private void UpdateStateDead()
    {
        // Dead lasts the dead animation's length before ending to None.
        if( GetStateTime() >= m_exitDuration )
        {
            EndState(State.None);
        }
    }

	private bool EndStateDead(int a_nextState, bool a_stateCompleted, int a_priority)
	{
	    if( a_stateCompleted == false )
	    {
	        if( a_priority < 0 )
	        {
	            return false;
	        }
	    }

		// Unlike Exit, Dead deactivates the object on any accepted transition, completed or not.
		gameObject.SetActive(false);

	    return true;
	}
}
