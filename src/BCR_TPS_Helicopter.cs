/*
 * A path-following helicopter vehicle that bobs in place, banks into its movement and spins its
 * rotors. The path callbacks OnNodeSet, OnMoveStart, OnMove and OnMoveEnd only record a
 * destination position, rotation and roll. UpdateMove then applies them each frame, adding a sine
 * hover offset and smoothing the roll. The state goes from Init to Idle in Setup and to Active in
 * Entry. Death returns it to Idle after swapping to the broken model and stopping the rotor sound.
 * A Move request lasts one frame, between the controller's pre-update and update calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_TPS_Helicopter : BCR_TPS_Vehicle
{
  private enum State
  {
    Init,
    Prepare,
    Idle,
    Active,
    Dead,
  }

  private enum ActionRequest
  {
    None,
    Move,
  }

  private const float HoveringCycle = 4.0f;
  private const float HoveringAmplitude = 0.5f;

  public GameObject m_normalModel;
  public GameObject m_breakModel;
  public Transform m_mainRotor;
  public Transform m_tailRotor;
  public float m_rotorSpeed;
  public string m_rotorAudioId = string.Empty;
  public string m_deadAudioId = string.Empty;

// internal
  private State m_state;
  private ActionRequest m_actionRequest;
  private BCR_TPS_Direction m_moveRequest_direction;
  private OBMEREX_AudioObject m_rotorAudioObject;

  private BCR_TPS_PathPlayer m_followTarget;
  private float m_followOffset;

  private Quaternion m_currentRoll = Quaternion.identity;
  private Quaternion m_destinationRoll = Quaternion.identity;
  private Quaternion m_destinationRotation = Quaternion.identity;
  private Vector3 m_destinationPosition = Vector3.zero;

//============================================================================//

  protected override void OnAwake()
  {
    base.OnAwake();
    m_state = State.Init;
  }

  protected override void OnStart()
  {
    base.OnStart();
  }

  protected override void OnUpdate()
  {
    // Nothing runs, not even the base update, until Setup has moved the state out of Init.
    if(m_state == State.Init)
    {
      return;
    }
    
    base.OnUpdate();

    if(IsPause())
    {
      return;
    }

    // The controller hooks bracket the helicopter's own step: pre-update, then movement and
    // weapons, then update, then post-update in LateUpdate. A dead helicopter skips
    // UpdateStateActive, so its hover, banking and rotors freeze.
    m_controller.OnPreUpdate();

    if(!IsDead())
    {
      UpdateStateActive();
    }

    m_controller.OnUpdate();
    
    // Clearing here means a Move call only acts in the frame it was made, so a caller must repeat
    // it to keep steering.
    m_actionRequest = ActionRequest.None;
  }
  
  protected override void OnLateUpdate()
  {
    base.OnLateUpdate();
    
    if(IsPause())
    {
      return;
    }

    m_controller.OnPostUpdate();
  }

//============================================================================//

	public override void Setup(Parameter a_parameter, List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
	{
    base.Setup(a_parameter, a_weaponParameterList);

    m_state = State.Idle;
	}

  public override void Move(BCR_TPS_Direction a_direction)
  {
    m_actionRequest = ActionRequest.Move;
    m_moveRequest_direction = a_direction;
  }

  public override void Follow(BCR_TPS_PathPlayer a_target, float a_offset, BCR_TPS_Direction a_direction)
  {
    m_followTarget = a_target;
    m_followOffset = a_offset;
    m_pathPlayer.Move(a_direction);
  }

	public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
	{
		base.Entry(a_uniqueId, a_name, a_entryPoint);

    m_normalModel.SetActive(true);
    m_breakModel.SetActive(false);
    
    // The handle is kept so OnDead can stop the rotor sound.
    m_rotorAudioObject = BCR_TPS_Audio.Instance.Play(m_rotorAudioId, m_transform);

    m_state = State.Active;
	}
	
	public override bool IsActive()
	{
    return (m_state == State.Active);
	}

  protected override void OnDead()
  {
    base.OnDead();

    // Death sets Idle, so IsActive turns false while the helicopter stays in the scene showing its
    // broken model.
    m_state = State.Idle;
    
    m_normalModel.SetActive(false);
    m_breakModel.SetActive(true);
    
    if(m_rotorAudioObject != null)
    {
      m_rotorAudioObject.Stop(0.0f);
      m_rotorAudioObject = null;
    }
    
    BCR_TPS_Audio.Instance.Play(m_deadAudioId, m_transform);
  }

//============================================================================//

  private void UpdateStateActive()
  {
    UpdateMove();
    UpdateWeapon();
  }

  private void UpdateMove()
  {
		if(m_actionRequest == ActionRequest.Move)
		{
			m_pathPlayer.Move(m_moveRequest_direction);
		}

    // Hover example: at time 1.0 the cycle is 0.25 and sin(π/2) is 1, so the helicopter sits 0.5
    // above its path point; at time 2.0 it is back on the point.
    float cycle = BCR_TPS_Time.GetTime()/HoveringCycle;
    Vector3 hoveringOffset = Vector3.zero;
    hoveringOffset.y = HoveringAmplitude*Mathf.Sin(Mathf.PI*2.0f*cycle);
		// The position is rebuilt from the stored destination every frame, so the hover offset
		// never accumulates.
		m_transform.position = m_destinationPosition + hoveringOffset;

    float deltaTime = BCR_TPS_Time.GetDeltaTime();

    if(m_pathPlayer.IsMoving())
    {
      if(deltaTime > 0.0f)
      {
        if(m_followTarget != null)
        {
		      // With a follow target, the path is sampled rather than advanced. An offset of 10 on
		      // a path of total distance 200 keeps this helicopter 0.05 of the path ahead of the
		      // target's progress.
		      float followOffsetRate = m_followOffset/m_pathPlayer.GetTotalDistance();
		      float progress = m_followTarget.GetTotalMoveProgress() + followOffsetRate;
          m_pathPlayer.Sample(progress);
        }
        else
        {
          // Without a follow target it advances by speed times frame time; for example, speed 8 at
          // 0.05 seconds moves 0.4 along the path.
          m_pathPlayer.Update(m_parameter.moveSpeed*deltaTime);
        }
      }
    }
    else
    {
      // When stopped, the helicopter turns only around the vertical axis toward the aim point. The
      // zero check keeps LookRotation from getting a zero vector.
      Vector3 v = GetAimPosition() - m_transform.position;
      v.y = 0.0f;
      if(!Mathf.Approximately(v.x, 0.0f) || !Mathf.Approximately(v.y, 0.0f) || !Mathf.Approximately(v.z, 0.0f))
      {
		    m_destinationRotation = Quaternion.Slerp(m_destinationRotation, Quaternion.LookRotation(v), 2.0f*deltaTime);
      }
    }

		// The roll eases toward the target bank at a rate of 2 times delta time and is applied on
		// top of the heading.
		m_currentRoll = Quaternion.Slerp(m_currentRoll, m_destinationRoll, 2.0f*deltaTime);
    m_transform.rotation = m_currentRoll*m_destinationRotation;

    // Both rotors spin about their own local Y axis at the same m_rotorSpeed degrees per second.
    m_mainRotor.Rotate(0.0f, m_rotorSpeed*deltaTime, 0.0f, Space.Self);
    m_tailRotor.Rotate(0.0f, m_rotorSpeed*deltaTime, 0.0f, Space.Self);
  }

  public override void OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
  {
    // Snapping to a node parents the helicopter to it, clears the bank and passes the position to
    // ResetVelocity.
    m_transform.parent = a_attachNode;

    m_destinationPosition = a_position;
    m_destinationRotation = a_rotation;
    m_destinationRoll = Quaternion.identity;
    ResetVelocity(a_position);
  }
  
  public override void OnMoveStart(Vector3 a_position, Quaternion a_rotation)
  {
    m_destinationPosition = a_position;
    m_destinationRotation = a_rotation;
    m_destinationRoll = Quaternion.identity;
  }
  
  public override void OnMove(Vector3 a_position, Quaternion a_rotation)
  {
    // The bank comes from horizontal travel since the last destination. The travel direction
    // crossed with up gives the tilt axis, and the angle grows with how much of a full frame step
    // was covered.
    Vector3 v = a_position - m_destinationPosition;
    v.y = 0.0f;
    float m = v.magnitude;
    if(m > 0.0f)
    {
      v /= m;
      Vector3 axis = Vector3.Cross(v, Vector3.up);
      float deltaTime = BCR_TPS_Time.GetDeltaTime();
      // Example: speed 10 and delta time 0.02 make a full step of 0.2. Moving 0.1 gives t 0.5 and
      // a bank of -10 degrees, and any step of 0.2 or more gives the full -20.
      float t = Mathf.Clamp01(m/(m_parameter.moveSpeed*deltaTime));
      float angle = -20.0f*t;
      m_destinationRoll = Quaternion.AngleAxis(angle, axis);
    }
    else
    {
      m_destinationRoll = Quaternion.identity;
    }
    m_destinationRotation = a_rotation;
    m_destinationPosition = a_position;
  }
  
  public override void OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
  {
    // Arrival clears the bank, so the helicopter levels out through the Slerp in UpdateMove.
    m_destinationRotation = a_rotation;
    m_destinationRoll = Quaternion.identity;
    m_destinationPosition = a_position;
  }
}
