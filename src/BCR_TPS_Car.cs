/*
 * Drives a vehicle along paths handled by m_pathPlayer, using a small state machine of Idle, Move
 * and TurnBack. Move only latches a direction request, which the state pre-updates read on the
 * next non-paused OnUpdate before the flag is cleared. The Move state accelerates toward the
 * parameter speed and starts braking once the remaining path distance nears the stopping distance.
 * A request for the reverse direction while moving switches to TurnBack, which brakes and then
 * reverses the current path. The path player sets only the position, and OnLateUpdate turns the
 * car to face its velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCR_TPS_Car : BCR_TPS_Vehicle, BCR_TPS_PathPlayer.TargetHandler
{
	private enum State
	{
		None,
		Idle,
		Move,
		TurnBack
	}

	/// <summary>
	/// Scales delta time in OnLateUpdate, so each frame the car turns through about 4 × dt of the
	/// remaining angle toward its velocity.
	/// </summary>
	private const float DirectionLerpSpeed = 4f;

	public float m_accelDuration = 1f;

	public float m_decelDuration = 2f;

	public float m_turnBackDuratoin = 1f;

	public string m_animName_idle = string.Empty;

	public Animation m_animation;

	public string m_moveAudioId = string.Empty;

	public string m_brakeAudioId = string.Empty;

	private BCR_TPS_StateController m_stateController;

	private float m_nowMoveSpeed;

	/// <summary>
	/// Floor while braking, 20% of the parameter speed, so the car keeps crawling until the path
	/// ends instead of stopping short.
	/// </summary>
	private float m_minMoveSpeed;

	private float m_accelSpeed;

	private float m_decelSpeed;

	private float m_turnBackSpeed;

	/// <summary>
	/// Set by Move and cleared after each state update, so a request counts for one update only;
	/// m_moveRequest_direction keeps the last requested direction.
	/// </summary>
	private bool m_moveRequested;

	private BCR_TPS_Direction m_moveRequest_direction;

	/// <summary>
	/// While true the car speeds up; once the braking check fails it stays false for the rest of
	/// that move.
	/// </summary>
	private bool m_accel;

	/// <summary>
	/// Parents the car to the node it is attached to and copies that node's pose.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnNodeSet(Transform a_attachNode, Vector3 a_position, Quaternion a_rotation)
	{
		m_transform.parent = a_attachNode;
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnMoveStart(Vector3 a_position, Quaternion a_rotation)
	{
		m_transform.position = a_position;
	}

	/// <summary>
	/// Only the position is applied during movement; rotation comes from OnLateUpdate.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnMove(Vector3 a_position, Quaternion a_rotation)
	{
		m_transform.position = a_position;
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnMoveEnd(Vector3 a_position, Quaternion a_rotation)
	{
		m_transform.position = a_position;
	}

	/// <summary>
	/// The ladder callbacks do nothing for a car.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveStart(Vector3 a_position, Quaternion a_rotation)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSection(BCR_TPS_PathPlayer.LadderMoveState a_state)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSectionMove(Vector3 a_position, float a_progress)
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveEnd(Vector3 a_position, Quaternion a_rotation)
	{
	}

	public override void Setup(Parameter a_parameter, List<BCR_TPS_Weapon.Parameter> a_weaponParameterList)
	{
		base.Setup(a_parameter, a_weaponParameterList);
		m_minMoveSpeed = m_parameter.moveSpeed * 0.2f;
		m_accelDuration = Mathf.Max(m_accelDuration, 0.1f);
		// Constant rates come from d = a·t²/2 with d taken as moveSpeed: moveSpeed 10 with a 1
		// second duration gives 20 per second squared, reaching full speed in 0.5 s. Each duration
		// is first clamped to at least 0.1 so the rates stay finite.
		m_accelSpeed = m_parameter.moveSpeed * 2f / (m_accelDuration * m_accelDuration);
		m_decelDuration = Mathf.Max(m_decelDuration, 0.1f);
		m_decelSpeed = m_parameter.moveSpeed * 2f / (m_decelDuration * m_decelDuration);
		m_turnBackDuratoin = Mathf.Max(m_turnBackDuratoin, 0.1f);
		m_turnBackSpeed = m_parameter.moveSpeed * 2f / (m_turnBackDuratoin * m_turnBackDuratoin);
	}

	protected override Parameter GetParameter()
	{
		return DefaultParameter;
	}

	public override void Entry(int a_uniqueId, string a_name, BCR_TPS_PathNode a_entryPoint)
	{
		base.Entry(a_uniqueId, a_name, a_entryPoint);
		// Starts in Idle, waiting for a move request.
		m_stateController.SetState(1);
		BCR_TPS_Audio.Instance.Play(m_moveAudioId, m_transform);
	}

	public override void Move(BCR_TPS_Direction a_direction)
	{
		m_moveRequested = true;
		m_moveRequest_direction = a_direction;
	}

	protected override void OnAwake()
	{
		// Without a manager the car disables itself before the base setup and the state machine
		// exist.
		if (BCR_TPS_Manager.Instance == null)
		{
			base.enabled = false;
			return;
		}
		BCR_TPS_Manager.Instance.EntryObject(this);
		base.OnAwake();
		CollectCollider(m_transform, true);
		m_stateController = new BCR_TPS_StateController(this);
		int num = 0;
		// Ids 0 to 3 match the State enum, so GetState can cast the controller's current state
		// back.
		m_stateController.EntryState(0, num++, null, null, null, null);
		m_stateController.EntryState(1, num++, StartStateIdle, PreUpdateStateIdle, UpdateStateIdle, EndStateIdle);
		m_stateController.EntryState(2, num, StartStateMove, PreUpdateStateMove, UpdateStateMove, EndStateMove);
		m_stateController.EntryState(3, num, StartStateTurnBack, PreUpdateStateTurnBack, UpdateStateTurnBack, EndStateTurnBack);
		m_stateController.SetState(0);
		if (m_animation != null)
		{
			m_animation[m_animName_idle].layer = 0;
		}
	}

	protected override void OnStart()
	{
		if (m_animation != null)
		{
			m_animation.Play(m_animName_idle);
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (!IsPause())
		{
			m_stateController.Update(BCR_TPS_Time.GetDeltaTime());
			// A request not acted on during this update is dropped.
			m_moveRequested = false;
		}
	}

	protected override void OnLateUpdate()
	{
		base.OnLateUpdate();
		if (!IsPause())
		{
			Vector3 velocity = GetVelocity();
			float t = 4f * BCR_TPS_Time.GetDeltaTime();
			// LookRotation of zero velocity has no direction, so a stopped car keeps its current
			// rotation.
			if (velocity != Vector3.zero)
			{
				m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.LookRotation(velocity), t);
			}
		}
	}

	/// <summary>
	/// Stopping distance v²/(2a): speed 10 with deceleration 20 gives 2.5.
	/// </summary>
	private float CalcBreakingDistance(float a_nowSpeed, float a_decelSpeed)
	{
		return a_nowSpeed * a_nowSpeed / (a_decelSpeed * 2f);
	}

	private void ChangeState(State a_state)
	{
		m_stateController.SetNextState((int)a_state, false);
	}

	private void EndState(State a_state)
	{
		m_stateController.SetNextState((int)a_state, true);
	}

	private State GetState()
	{
		return (State)m_stateController.GetCurrentState();
	}

	private float GetStateTime()
	{
		return m_stateController.GetTime();
	}

	private void StartStateIdle(int a_prevState)
	{
	}

	private void PreUpdateStateIdle()
	{
		// A request is accepted only when the path player has a path in that direction; otherwise
		// it is dropped.
		if (m_moveRequested && m_pathPlayer.ExistsPath(m_moveRequest_direction))
		{
			ChangeState(State.Move);
		}
	}

	private void UpdateStateIdle()
	{
	}

	private bool EndStateIdle(int a_nextState, bool a_completed, int a_priority)
	{
		// Allows the change when the state completed or the priority is not negative; the Move and
		// TurnBack handlers use the same rule.
		if (a_completed || a_priority >= 0)
		{
			return true;
		}
		return false;
	}

	private void StartStateMove(int a_prevState)
	{
		// Coming back from TurnBack with the path still running reverses the current path;
		// otherwise a new move starts in the last requested direction. Speed restarts from zero
		// either way.
		if (a_prevState == 3 && m_pathPlayer.IsMoving())
		{
			m_pathPlayer.Reverse();
		}
		else
		{
			m_pathPlayer.Move(m_moveRequest_direction);
		}
		m_nowMoveSpeed = 0f;
		m_accel = true;
		BCR_TPS_Audio.Instance.Play(m_brakeAudioId, m_transform);
	}

	private void PreUpdateStateMove()
	{
		if (m_moveRequested && m_pathPlayer.GetReverseDirection() == m_moveRequest_direction)
		{
			ChangeState(State.TurnBack);
		}
	}

	private void UpdateStateMove()
	{
		if (m_accel)
		{
			float remainingTotalDistance = m_pathPlayer.GetRemainingTotalDistance();
			// Brakes with a 20% margin: with a stopping distance of 2.5, acceleration continues
			// only while more than 3 units of path remain.
			float num = CalcBreakingDistance(m_nowMoveSpeed, m_decelSpeed) * 1.2f;
			m_accel = remainingTotalDistance > num;
		}
		if (m_accel)
		{
			m_nowMoveSpeed += m_accelSpeed * BCR_TPS_Time.GetDeltaTime();
			m_nowMoveSpeed = Mathf.Min(m_nowMoveSpeed, m_parameter.moveSpeed);
		}
		else
		{
			m_nowMoveSpeed -= m_decelSpeed * BCR_TPS_Time.GetDeltaTime();
			// Speed never drops below m_minMoveSpeed, so the path still ends even if braking began
			// early.
			m_nowMoveSpeed = Mathf.Max(m_nowMoveSpeed, m_minMoveSpeed);
		}
		float a_moveDistance = m_nowMoveSpeed * BCR_TPS_Time.GetDeltaTime();
		m_pathPlayer.Update(a_moveDistance);
		// Reaching the end of the path returns the car to Idle.
		if (!m_pathPlayer.IsMoving())
		{
			EndState(State.Idle);
		}
	}

	private bool EndStateMove(int a_nextState, bool a_completed, int a_priority)
	{
		if (a_completed || a_priority >= 0)
		{
			return true;
		}
		return false;
	}

	private void StartStateTurnBack(int a_prevState)
	{
	}

	private void PreUpdateStateTurnBack()
	{
	}

	private void UpdateStateTurnBack()
	{
		// Braking continues along the current path until speed reaches zero or the path ends;
		// either way EndState moves to Move, whose start reverses the path if it is still running.
		m_nowMoveSpeed -= m_turnBackSpeed * BCR_TPS_Time.GetDeltaTime();
		if (m_nowMoveSpeed > 0f)
		{
			float a_moveDistance = m_nowMoveSpeed * BCR_TPS_Time.GetDeltaTime();
			m_pathPlayer.Update(a_moveDistance);
			if (m_pathPlayer.IsMoving())
			{
				return;
			}
		}
		EndState(State.Move);
	}

	private bool EndStateTurnBack(int a_nextState, bool a_completed, int a_priority)
	{
		if (a_completed || a_priority >= 0)
		{
			return true;
		}
		return false;
	}
}
