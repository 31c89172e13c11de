/*
 * Controls a tank that moves node to node along a path. A Move request is held for one frame; when
 * the tank is stopped, the request turns it toward the next segment, after which it accelerates,
 * slows near the end and turns to the final heading before stopping again. m_state gates
 * everything: Init until Setup, Active after Entry, and Idle after Setup or death. LateUpdate uses
 * caterpillar travel to blend engine and idle sounds, and compares velocity between frames to
 * choose body pitch and roll, which OnUpdate applies. Death swaps in the broken model and silences
 * the engine loops.
 */
using UnityEngine;

public class BCR_TPS_Tank : BCR_TPS_Vehicle
{
	private enum State
    {
        Init,
        Idle,
        Active,
        Dead,
    }
    
    private enum ActionRequest
    {
        None,
        Move,
    }

    private enum MoveState
    {
        Stop,
        Start,
        Accel,
        Decel,
        End,
    }
    
    private enum BodyRotationState
    {
        Flat,
        Positive,
        Negative,
    }
    
    /// <summary>
    /// Turn rate passed to TurnToSpeed at move start and move end.
    /// </summary>
    private const float TurnSpeed = 45.0f;
    /// <summary>
    /// Rate at which engine pitch is lerped toward its target, scaled by the real delta time.
    /// </summary>
    private const float PitchChangeSpeed = 4.0f;

    public GameObject m_normalModel;
    public GameObject m_breakModel;
    public GameObject m_shadowModel;
    public Transform m_body;
    public float m_bodyPitchMaxAngle = 1.5f;
    public float m_bodyRollMaxAngle = 1.5f;
    public BCR_TPS_TankCaterpillar m_caterpillerL;
    public BCR_TPS_TankCaterpillar m_caterpillerR;
    public string m_tankMoveAudioId = string.Empty;
    public string m_tankIdleAudioId = string.Empty;
    public string m_tankAccelAudioId = string.Empty;
    public string m_deadAudioId = string.Empty;

    private OBMEREX_AudioObject m_tankMoveAudioObject;
    private OBMEREX_AudioObject m_tankIdleAudioObject;

    private State m_state;
    private ActionRequest m_actionRequest;
    private BCR_TPS_Direction m_moveRequest_direction;

    /// <summary>
    /// Move cycle: Stop, Start (turning to the path), Accel, Decel, End (turning to the final
    /// heading), then Stop again.
    /// </summary>
    private MoveState m_moveState;
    /// <summary>
    /// Current speed. It is 0 while turning in Start and End, so the path does not advance then.
    /// </summary>
    private float m_moveSpeed;
    /// <summary>
    /// Negative rate applied per second in Decel.
    /// </summary>
    private float m_decelMoveSpeed;
    private BCR_TPS_TweenTransform m_rootTween;
    /// <summary>
    /// Unit heading and per-second speed from the previous LateUpdate, compared with the current
    /// frame to choose pitch and roll.
    /// </summary>
    private Vector3 m_lastMoveDirection;
    private float m_lastSpeed;
    private BodyRotationState m_bodyPitchState;
    private float m_bodyPitchAngle;
    private BodyRotationState m_bodyRollState;
    private float m_bodyRollAngle;
    private float m_prevAudioFactor;
    
    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();

        m_state = State.Init;
    }
    
    // Use this for initialization
    protected override void OnStart()
    {
        base.OnStart();
    }
    
    protected override void OnUpdate()
    {
        // Nothing runs, not even base.OnUpdate, until Setup leaves Init.
        if( m_state == State.Init )
        {
            return;
        }

        base.OnUpdate();

        if( IsPause() == true )
        {
            return;
        }

        m_controller.OnPreUpdate();
        
        // Movement and weapons stop once dead, but the body tilt keeps easing.
        if( IsDead() == false )
        {
            UpdateStateActive();
        }

        UpdateBodyPitchRoll();
        
        m_controller.OnUpdate();
        
        // A Move request lasts one frame; it must be issued again each frame until UpdateMove_Stop
        // accepts it.
        m_actionRequest = ActionRequest.None;
    }

    protected override void OnLateUpdate()
    {
        base.OnLateUpdate();

        if( IsPause() == true )
        {
            return;
        }
        
        // Only an active tank updates sound and tilt states; after death the last tilt states
        // remain.
        if( m_state != State.Active )
        {
            return;
        }

        float deltaTime = BCR_TPS_Time.GetDeltaTime();
        if( deltaTime > 0.0f
        &&  m_caterpillerL != null
        &&  m_caterpillerR != null )
        {
            // Average caterpillar travel divided by the full-speed travel for this frame. Example:
            // moveSpeed 5 and deltaTime 0.02 give 0.1 per frame; tracks moving 0.05 each give
            // 0.1/0.2 = 0.5.
            float moveValue
            = (m_caterpillerL.GetMoveValue() + m_caterpillerR.GetMoveValue())/(m_parameter.moveSpeed*deltaTime*2.0f);

            ControlMoveAudio(moveValue);
        }

        // 移動状態に応じて、音とボディの傾きを調整する
        if( deltaTime > 0.0f )
        {
            // GetVelocity is treated as this frame's displacement, so dividing by deltaTime gives
            // speed per second. Speeding up sets pitch to Negative, and slowing down sets it to
            // Positive.
            Vector3 velocity = GetVelocity();
            float speed = velocity.magnitude;
            float speedPerSec = speed/deltaTime;
            if( speedPerSec > m_lastSpeed )
            {
                m_bodyPitchState = BodyRotationState.Negative;
            }
            else if( speedPerSec < m_lastSpeed )
            {
                m_bodyPitchState = BodyRotationState.Positive;
            }
            else
            {
                m_bodyPitchState = BodyRotationState.Flat;
            }
            
            // A standing tank has zero speed, so it keeps its last direction and gets no roll.
            velocity = (speed > 0.0f) ? velocity / speed : m_lastMoveDirection;
            // Turn rate in degrees per second comes from the angle between the last and current
            // heading; for example, 1 degree in 0.02 s is 50 deg/s. Under 3 or over 177 counts as
            // straight, the upper bound excluding near reversals, and the sign of the cross
            // product's y picks the roll side.
            float cos = Vector3.Dot(m_lastMoveDirection, velocity);
            float degreePerSec = Mathf.Acos(cos)*Mathf.Rad2Deg / deltaTime;
            if( speed <= 0.0f
            ||  degreePerSec < 3.0f
            ||  degreePerSec > 177.0f )
            {
                m_bodyRollState = BodyRotationState.Flat;
            }
            else if(Vector3.Cross(m_lastMoveDirection, velocity).y > 0.0f)
            {
                m_bodyRollState = BodyRotationState.Positive;
            }
            else
            {
                m_bodyRollState = BodyRotationState.Negative;
            }
            
            m_lastSpeed = speedPerSec;
            m_lastMoveDirection = velocity;
        }

        m_controller.OnPostUpdate();
    }

    private void UpdateBodyPitchRoll()
    {
        if( m_body == null )
        {
            return;
        }

        // Pitch becomes the Euler x angle and roll the z angle on m_body.
        m_bodyPitchAngle = UpdateBodyRotation(m_bodyPitchAngle, m_bodyPitchState, m_bodyPitchMaxAngle);

        m_bodyRollAngle = UpdateBodyRotation(m_bodyRollAngle, m_bodyRollState, m_bodyRollMaxAngle);

        m_body.localRotation = Quaternion.Euler(m_bodyPitchAngle, 0.0f, m_bodyRollAngle);
    }

    /// <summary>
    /// Moves the angle by maxAngle per second toward the state's target: Flat toward 0 without
    /// overshooting, Positive toward +max, Negative toward -max. Example: max 1.5 and deltaTime 0.1
    /// change it by 0.15, so going from 0 to full tilt takes one second.
    /// </summary>
    private float UpdateBodyRotation(float a_angle, BodyRotationState a_state, float a_maxAngle)
    {
        switch(a_state)
        {
            case BodyRotationState.Flat:
            {   
                // 水平に戻りつつあるか？
                if( a_angle > 0.0f )
                {
                    a_angle -= a_maxAngle * BCR_TPS_Time.GetDeltaTime();
                    if( a_angle < 0.0f )
                    {
                        a_angle = 0.0f;
                    }
                }
                else if( a_angle < 0.0f )
                {
                    a_angle += a_maxAngle * BCR_TPS_Time.GetDeltaTime();
                    if( a_angle > 0.0f )
                    {
                        a_angle = 0.0f;
                    }
                }
            }
                break;
            case BodyRotationState.Positive:
            {   
                // 上昇しつつあるか？
                a_angle += a_maxAngle * BCR_TPS_Time.GetDeltaTime();
                if( a_angle > a_maxAngle )
                {
                    a_angle = a_maxAngle;
                }
            }
                break;
            case BodyRotationState.Negative:
            {
                // 下降しつつあるか？
                a_angle -= a_maxAngle * BCR_TPS_Time.GetDeltaTime();
                if( a_angle < -a_maxAngle )
                {
                    a_angle = -a_maxAngle;
                }
            }
                break;
        }
        
        return a_angle;
    }

    private void ControlMoveAudio(float a_audioFactor)
    {
        // Full volume is reached at 30% of full speed, so a factor of 0.15 becomes 0.5. Idle
        // volume is the complement, so the two loops crossfade.
        a_audioFactor = Mathf.Clamp(a_audioFactor/0.3f, 0.0f, 1.0f);
        float idleAudioFactor = 1.0f - a_audioFactor;
        
        if( m_tankMoveAudioObject != null )
        {
            m_tankMoveAudioObject.SetVolume(a_audioFactor);

            AudioObject audioObject = m_tankMoveAudioObject.GetAudioObject();
            if( audioObject != null )
            {
                // Target pitch runs from -4 semitones at standstill to +3 at full factor; each
                // call lerps the current pitch toward it.
                float semiTone  = -4.0f + a_audioFactor * 7.0f;

                audioObject.audio.pitch = Mathf.Lerp(audioObject.audio.pitch, AudioObject.TransformPitch(semiTone), PitchChangeSpeed * BCR_TPS_Time.GetRealDeltaTime());
            }
        }
        
        if( m_tankIdleAudioObject != null )
        {
            m_tankIdleAudioObject.SetVolume(idleAudioFactor);
        }

        // A rise of more than 0.5 within one call plays a one-shot acceleration sound.
        if( a_audioFactor - m_prevAudioFactor > 0.5f )
        {
            BCR_TPS_Audio.Instance.Play(m_tankAccelAudioId, m_transform);
        }

        m_prevAudioFactor = a_audioFactor;
    }


	public override void Setup(BCR_TPS_Actor.Parameter a_parameter, System.Collections.Generic.List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
	{
		base.Setup (a_parameter, a_weaponParameterList);

		// Adds the tween used for turning; leaving Init here lets OnUpdate start running, so Setup
		// must come before any movement.
		m_rootTween = gameObject.AddComponent<BCR_TPS_TweenTransform>();

		m_state = State.Idle;
	}

    public override bool IsStaying()
    {
        // Start and End count as moving even though the tank only turns in them.
        return m_moveState == MoveState.Stop;
    }
    
    public override void Move(BCR_TPS_Direction a_direction)
    {
        m_actionRequest = ActionRequest.Move;
        m_moveRequest_direction = a_direction;
    }

    public override bool IsMoving()
    {
        return m_moveState != MoveState.Stop;
    }

    public override bool IsMoving(BCR_TPS_Direction a_direction)
    {
        return IsMoving() && m_pathPlayer.GetMoveDirection() == a_direction;
    }

    public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
	{
		base.Entry (a_uniqueId, a_name, a_entryPoint);

        m_normalModel.SetActive(true);
        m_breakModel.SetActive(false);
        
        // Starts both engine loops. ControlMoveAudio(0) makes the move loop silent and the idle
        // loop full, and resets the previous factor.
        m_tankMoveAudioObject = BCR_TPS_Audio.Instance.Play(m_tankMoveAudioId, m_transform);
        m_tankIdleAudioObject = BCR_TPS_Audio.Instance.Play(m_tankIdleAudioId, m_transform);
        ControlMoveAudio(0.0f);

		m_state = State.Active;
	}

    public override bool IsActive()
    {
        return m_state == State.Active;
    }

    private void UpdateStateActive()
    {
        UpdateMove();
        UpdateWeapon();
    }

	protected override void OnDead()
	{
		base.OnDead();

        // Idle stops the LateUpdate sound and tilt measurement. The loops are stopped immediately
        // and cleared, so ControlMoveAudio would skip them.
        m_state = State.Idle;
        
        m_normalModel.SetActive(false);
        m_breakModel.SetActive(true);
        
        if( m_tankMoveAudioObject != null )
        {
            m_tankMoveAudioObject.Stop(0.0f);
            m_tankMoveAudioObject = null;
        }
        
        if( m_tankIdleAudioObject != null )
        {
            m_tankIdleAudioObject.Stop(0.0f);
            m_tankIdleAudioObject = null;
        }
        
        BCR_TPS_Audio.Instance.Play(m_deadAudioId, m_transform);
    }
    
    private void UpdateMove()
    {
        float deltaTime = BCR_TPS_Time.GetDeltaTime();

        // Advances the path before the state step, using the speed set during the previous frame.
        float moveValue
            = m_moveSpeed * deltaTime;
        
        // 移動制御
        m_pathPlayer.Update(moveValue);
        
        switch( m_moveState )
        {
        case MoveState.Stop:  UpdateMove_Stop();  break;
        case MoveState.Start: UpdateMove_Start(); break;
        case MoveState.Accel: UpdateMove_Accel(); break;
        case MoveState.Decel: UpdateMove_Decel(); break;
        case MoveState.End:   UpdateMove_End();   break;
        }
    }
    
    private void UpdateMove_Stop()
    {
        if( m_actionRequest != ActionRequest.Move )
        {
            return;
        }
        
        // 移動できないなら、動作しない
        if( m_pathPlayer.Move(m_moveRequest_direction) == false )
        {
            return;
        }
        
        // エイムをリセット
        for( int i=0; i<m_weaponControllerList.Length; ++i )
        {
            // Every weapon controller's aim is reset when a move begins.
            m_weaponControllerList[i].ResetAim();
        }
        
        // 移動に合わせて、回転を開始する
        Vector3 moveVector = m_pathPlayer.GetNextMoveVector();

        m_rootTween.TurnToSpeed(Quaternion.LookRotation(moveVector), TurnSpeed, BCR_TPS_Interpolation.Type.EaseInOut2);

        // 移動速度を初期化する
        m_moveSpeed = 0.0f;
            
        // 移動状態を「加速」に変更
        m_moveState = MoveState.Start;
    }
    
    private void UpdateMove_Start()
    {
        // 回転終了待ち
        if( m_rootTween.IsEnd() == true )
        {
            // 移動状態を「加速」に変更
            m_moveState = MoveState.Accel;
        }
    }
    
    private void UpdateMove_Accel()
    {
        // Switches to Decel once the remaining distance is under half a second of travel at
        // current speed. Since v is half the speed, the rate 2*(v - speed) equals -speed per
        // second; for example, speed 4 starts decelerating with under 2 units left, at a rate of
        // -4.
        float t = 0.5f;
        float v = m_moveSpeed * t;
        float s = m_pathPlayer.GetRemainingTotalDistance();
        if( s < v )
        {
            m_decelMoveSpeed = 2.0f * (v-m_moveSpeed) / 1.0f;
            
            m_moveState = MoveState.Decel;
        }
        else
        {
            // 加速
            if( m_moveSpeed < m_parameter.moveSpeed )
            {
                // Otherwise accelerates at 10 units per second squared, up to the parameter speed.
                float a = 10.0f * BCR_TPS_Time.GetDeltaTime();
                
                m_moveSpeed = Mathf.Min(m_moveSpeed + a, m_parameter.moveSpeed);
            }
        }
    }
    
    private void UpdateMove_Decel()
    {
        // 減速
        if( m_moveSpeed > 0.1f )
        {
            float diff = m_decelMoveSpeed * BCR_TPS_Time.GetDeltaTime();
            
            // Speed never drops below 0.1, so the tank keeps creeping until the path finishes.
            m_moveSpeed = Mathf.Max(m_moveSpeed + diff, 0.1f);
        }
    }
    
    private void UpdateMove_End()
    {
        // 回転終了待ち
        if( m_rootTween.IsEnd() == true )
        {
            // 移動状態を「停止」に変更
            m_moveState = MoveState.Stop;
        }
    }
    
    public override void OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
    {
        // Placing on a node teleports the tank, so the caterpillars and the velocity are reset at
        // the new position; this keeps the jump from spinning wheels or skewing the tilt.
        m_transform.parent = a_attachNode;
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;

        if( m_caterpillerL != null )
        {
            m_caterpillerL.Initialize();
        }
        
		if( m_caterpillerR != null )
        {
			m_caterpillerR.Initialize();
        }
        
        ResetVelocity(a_position);
    }
    
    public override void OnMoveStart(Vector3 a_position, Quaternion a_rotation)
    {
        // Path rotation is ignored while moving; the heading comes from m_rootTween turns.
        UpdatePositionAndDirection(a_position, false);
    }
    
    public override void OnMove(Vector3 a_position, Quaternion a_rotation)
    {
        UpdatePositionAndDirection(a_position, false);
    }
    
    public override void OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
    {
        UpdatePositionAndDirection(a_position, false);
        
        // 完了時の向きにスムーズに回転する
        m_rootTween.TurnToSpeed(a_rotation, TurnSpeed, BCR_TPS_Interpolation.Type.EaseInOut2);

        // 移動速度を初期化する
        m_moveSpeed = 0.0f;

        // 移動状態を「終了」に変更
        m_moveState = MoveState.End;
    }
}
