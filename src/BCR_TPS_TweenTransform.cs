/*
 * Tweens a transform's position and rotation as two independent animations. MoveTo and TurnTo
 * record the start from the current transform and convert time or speed into a normalized rate.
 * Update then advances progress by rate times delta, applies the interpolated value in world or
 * local space, and snaps to the target once progress reaches 1. The time step comes from a
 * replaceable delegate.
 */
using UnityEngine;

//
//  T.P.S. Movement Tween (Transform) Class
//
[AddComponentMenu("BCR/TPS/TPS_Tween")]
public class BCR_TPS_TweenTransform : MonoBehaviour {

	#region メンバ変数

	/// <summary>
	/// Time means finish within a_value seconds. Speed means a_value distance units, or degrees,
	/// per second.
	/// </summary>
	private enum NormalizedFactor : int {
		Time,
		Speed
	};

	public delegate float DeltaTimeFunc();
	/// <summary>
	/// Defaults to Unity frame time; SetDeltaTimeFunc can substitute another clock.
	/// </summary>
	private DeltaTimeFunc m_deltaTimeFunc = () => Time.deltaTime;

	//移動用メンバ変数
	private bool                m_isMoveing               = false;
	private Vector3             m_fromPosition            = Vector3.zero;
	private Vector3             m_toPosition              = Vector3.zero;
	private Space               m_positionSpace           = Space.Self;
	/// <summary>
	/// Progress gained per second, as a fraction of the whole move.
	/// </summary>
	private float               m_moveNormalizedSpeed     = 0.0f;
	/// <summary>
	/// Progress from 0 to 1 fed to the interpolation.
	/// </summary>
	private float               m_moveNormalizedTime      = 0.0f;
	private BCR_TPS_Interpolation.Type  m_moveInterpolation       = BCR_TPS_Interpolation.Type.Linear;

	//回転用メンバ変数
	private bool                m_isTurning               = false;
	private Quaternion          m_fromRotation            = Quaternion.identity;
	private Quaternion          m_toRotation              = Quaternion.identity;
	private Space               m_rotationSpace           = Space.Self;
	private float               m_turnNormalizedSpeed     = 0.0f;
	private float               m_turnNormalizedTime      = 0.0f;
	private BCR_TPS_Interpolation.Type  m_turnInterpolation       = BCR_TPS_Interpolation.Type.Linear;

	#endregion

	//--------------------------------------------------
	//  初期化フェイズ
	//--------------------------------------------------
	private void Awake () {
		// Neither tween runs until a MoveTo or TurnTo call starts one.
		m_isMoveing = false;
		m_isTurning = false;
	}
	
	//--------------------------------------------------
	//  構築フェイズ
	//--------------------------------------------------
	private void Start () {
	}
	
	//--------------------------------------------------
	//  更新フェイズ
	//--------------------------------------------------
	private void Update () {

		if(m_isMoveing) {

			UpdateMove();
		}

		if(m_isTurning) {
				
			UpdateTurn();
		}
	}

	private void UpdateMove() {

		// For example, rate 0.5 and delta 0.1 add 0.05 progress.
		m_moveNormalizedTime += m_moveNormalizedSpeed * m_deltaTimeFunc();

		if(m_moveNormalizedTime < 1.0f) {

			Vector3 movedPosition = BCR_TPS_Interpolation.Lerp( m_fromPosition, m_toPosition, m_moveNormalizedTime, m_moveInterpolation );
			ApplyPosition( movedPosition );

		} else {

			// Reaching 1 places the transform exactly on the target and ends the move, so the
			// tween never overshoots.
			ApplyPosition( m_toPosition );
			m_isMoveing = false;
		}
	}

	private void ApplyPosition( Vector3 a_position ) {
		if ( m_positionSpace == Space.World ) {
			transform.position = a_position;
		} else {
			transform.localPosition = a_position;
		}
	}

	private void UpdateTurn() {
		
		m_turnNormalizedTime += m_turnNormalizedSpeed * m_deltaTimeFunc();

		if(m_turnNormalizedTime < 1.0f) {

			Quaternion turnRotation = BCR_TPS_Interpolation.Slerp( m_fromRotation, m_toRotation, m_turnNormalizedTime, m_turnInterpolation );
			
			ApplyRotation( turnRotation );

		} else {
			
			ApplyRotation( m_toRotation );
			m_isTurning = false;
		}
	}

	private void ApplyRotation( Quaternion a_rotation ) {
		if ( m_rotationSpace == Space.World ) {
			transform.rotation = a_rotation;
		} else {
			transform.localRotation = a_rotation;
		}
	}

	public void SetDeltaTimeFunc(DeltaTimeFunc a_func) {
		m_deltaTimeFunc = a_func;
	}

	/// <summary>
	/// Freezes both tweens wherever they currently are; it does not snap to the targets.
	/// </summary>
	public void Stop() {
		m_isMoveing = false;
		m_isTurning = false;
	}

	//====================================================================================================
	// Move
	//====================================================================================================
	public void MoveToTime(Vector3 a_position, float a_time, BCR_TPS_Interpolation.Type a_inter, Space a_space) {
		MoveTo(a_position, NormalizedFactor.Time, a_time, a_inter, a_space);
	}

	public void MoveToSpeed(Vector3 a_position, float a_speed, BCR_TPS_Interpolation.Type a_inter, Space a_space) {
		MoveTo(a_position, NormalizedFactor.Speed, a_speed, a_inter, a_space);
	}
	
	private void MoveTo(Vector3 a_position, NormalizedFactor a_factor, float a_value, BCR_TPS_Interpolation.Type a_inter, Space a_space) {
		
		// The start is read in the same space as the target so the interpolation compares like
		// with like.
		m_fromPosition = (a_space == Space.World) ? transform.position : transform.localPosition;
		m_toPosition = a_position;
		m_positionSpace = a_space;

		float calcDistance = (m_toPosition - m_fromPosition).magnitude;

		// A zero-length move is applied at once without starting a tween.
		if(calcDistance > 0.0f) {

			switch(a_factor) {
			case NormalizedFactor.Time:
				// Time: 2 seconds gives a rate of 0.5 per second. Speed: 5 units per second over
				// 10 units also gives 0.5.
				m_moveNormalizedSpeed = 1.0f / a_value;
				break;
			case NormalizedFactor.Speed:
				m_moveNormalizedSpeed = a_value / calcDistance;
				break;
			default:
				m_moveNormalizedSpeed = 1.0f;
				break;
			}
			m_moveInterpolation = a_inter;
			m_moveNormalizedTime = 0.0f;
		
			m_isMoveing = true;

		} else {

			ApplyPosition( m_toPosition );
		}
	}
		
	public bool IsMoveEnd() {
		
		return !m_isMoveing;
	}

	//====================================================================================================
	// Turn
	//====================================================================================================
	public void TurnToSpeed(Quaternion a_rotation, float a_speed, BCR_TPS_Interpolation.Type a_inter, Space a_space = Space.World) {

		// Turn methods default to world space; the move methods have no default.
		TurnTo(a_rotation, NormalizedFactor.Speed, a_speed, a_inter, a_space);
	}
	
	public void TurnToTime(Quaternion a_rotation, float a_time, BCR_TPS_Interpolation.Type a_inter, Space a_space = Space.World) {

		TurnTo(a_rotation, NormalizedFactor.Time, a_time, a_inter, a_space);
	}

	private void TurnTo(Quaternion a_rotation, NormalizedFactor a_factor, float a_value, BCR_TPS_Interpolation.Type a_inter, Space a_space) {

		m_fromRotation = (a_space == Space.World) ? transform.rotation : transform.localRotation;
		m_toRotation = a_rotation;
		m_rotationSpace = a_space;
		    
		// Only forward axes are compared, so a pure roll about the forward axis measures 0 and is
		// applied instantly.
		float calcAngle = Mathf.Acos(Vector3.Dot(m_fromRotation * Vector3.forward, m_toRotation * Vector3.forward)) * Mathf.Rad2Deg;

		if(calcAngle > 0.0f) {

			switch(a_factor) {
			case NormalizedFactor.Time:
				m_turnNormalizedSpeed = 1.0f / a_value;
				break;
			case NormalizedFactor.Speed:
				// For example, 90 degrees at 45 degrees per second gives a rate of 0.5, finishing
				// in 2 seconds.
				m_turnNormalizedSpeed = a_value / calcAngle;
				break;
			default:
				m_turnNormalizedSpeed = 1.0f;
				break;
			}
			m_turnInterpolation = a_inter;
			m_turnNormalizedTime = 0.0f;
			
			m_isTurning = true;

		} else {

			ApplyRotation( m_toRotation );
		}


	}
	
	public bool IsTurnEnd() {
		
		return !m_isTurning;
	}

	//====================================================================================================
	// 共通
	//====================================================================================================

	public bool IsEnd() {
		
		// Reports true only when both the move and the turn have finished or were never started.
		if(!IsMoveEnd())
			return false;
		if(!IsTurnEnd())
			return false;
			
		return true;
	}
}
