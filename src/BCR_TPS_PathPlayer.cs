/*
 * Moves one follower along a graph of path nodes. A move picks the neighbour linked in a
 * direction, and Update advances a per-call distance along that link, scaled by a speed bias. Each
 * step is reported to a target handler and, if one is attached, a camera handler. When a link ends
 * on a Relay or Ladder node that links on, the leftover distance is carried straight into the next
 * link; Ladder-to-Ladder links instead run a state machine that splits the climb into straight
 * sections. SetCurrentNode must place the player before any Move can succeed, and m_startNode,
 * m_goalNode and m_totalDistance describe the whole run until a stop.
 */
using UnityEngine;

public class BCR_TPS_PathPlayer
{
	/// <summary>
	/// SetCurrentNode, OnMoveStart, OnMove and OnMoveEnd pass positions through
	/// CalcApplyGravityPosition, while the ladder callbacks get raw node or interpolated positions.
	/// </summary>
	public interface TargetHandler
	{
		void OnNodeSet( Transform a_attachNode, Vector3 a_position, Quaternion a_rotation );
		void OnMoveStart( Vector3 a_position, Quaternion a_rotation );
		void OnMove( Vector3 a_position, Quaternion a_rotation );
		void OnMoveEnd( Vector3 a_position, Quaternion a_rotation );

		void OnLadderMoveStart( Vector3 a_position, Quaternion a_rotation );
		void OnLadderSection( LadderMoveState a_state );
		void OnLadderSectionMove( Vector3 a_position, float a_progress );
		void OnLadderMoveEnd( Vector3 a_position, Quaternion a_rotation );
	}

	public interface CameraHandler
	{
		void OnCameraNodeSet( Transform a_attachNode, Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
		void OnCameraMoveStart( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
		void OnCameraMove( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
		void OnCameraMoveEnd( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );

		void OnCameraLadderMoveStart( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
		void OnCameraLadderMove( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
		void OnCameraLadderMoveEnd( Vector3 a_pivotPosition, Quaternion a_pivotRotation, Vector3 a_offset, Quaternion a_rotation );
	}

	/// <summary>
	/// The two Start states only fire OnLadderMoveStart and open the first section; each later
	/// state covers one straight section, in declaration order for up climbs and for down climbs.
	/// </summary>
	public enum LadderMoveState
	{
		UpStart,
		UpLoop,
		UpOut1,
		UpOut2,
		DownStart,
		DownIn1,
		DownIn2,
		DownLoop,
	}

	/// <summary>
	/// In loop states, the distance into the section is divided by this value to give the target a
	/// clip progress that keeps growing past 1, instead of the section fraction.
	/// </summary>
	const float LadderLoopAnimOffsetY = 1.0117f;

	private TargetHandler m_targetHandler;
	/// <summary>
	/// Optional; when null, every camera callback is skipped.
	/// </summary>
	private CameraHandler m_cameraHandler = null;
	/// <summary>
	/// Off by default, so positions pass through unchanged until SetGravityEnable(true).
	/// </summary>
	private bool m_gravityEnabled = false;

	private BCR_TPS_PathNode m_currentNode = null;
	private BCR_TPS_PathNode m_destinationNode = null;
	private BCR_TPS_PathNode m_startNode = null;
	private BCR_TPS_PathNode m_goalNode = null;
	/// <summary>
	/// Length of the link from m_currentNode to m_destinationNode, set by _Move; m_moveValue is the
	/// distance travelled along it.
	/// </summary>
	private float m_distance = 1.0f;
	/// <summary>
	/// Cover the whole run from m_startNode; used by total progress, remaining distance and Sample.
	/// </summary>
	private float m_totalDistance = 0f;
	private float m_moveValue = 0.0f;
	private float m_totalMoveValue = 0.0f;
	/// <summary>
	/// Multipliers at the two ends of the current link, blended by CalcMoveSpeedBias using
	/// m_speedBiasInterpolation.
	/// </summary>
	private float m_fromSpeedBias;
	private float m_toSpeedBias;
	private BCR_TPS_Interpolation.Type m_speedBiasInterpolation;
	private BCR_TPS_Direction m_moveDirection = BCR_TPS_Direction.Forward;
	private bool m_paused = false;

	private LadderMoveState m_ladderMoveState = LadderMoveState.UpStart;
	/// <summary>
	/// The current ladder section runs from m_ladderMoveStart to m_ladderMoveEnd; m_subMoveValue is
	/// the distance into it and m_subDistance is its length.
	/// </summary>
	private Vector3 m_ladderMoveStart = Vector3.zero;
	private Vector3 m_ladderMoveEnd = Vector3.zero;
	private float m_subMoveValue = 0f;
	private float m_subDistance = 0f;

	/// <summary>
	/// The target handler may be null, because every callback site checks it before use; the camera
	/// starts detached.
	/// </summary>
	public BCR_TPS_PathPlayer( TargetHandler a_targetHandler )
	{
		m_targetHandler = a_targetHandler;
		m_cameraHandler = null;

		m_currentNode = null;
		m_destinationNode = null;
		m_startNode = null;
		m_goalNode = null;

		m_distance = 1.0f;
		m_moveValue = 0.0f;
		m_totalMoveValue = 0f;
		m_moveDirection = BCR_TPS_Direction.Forward;
	}

	public void AttachCamera( CameraHandler a_cameraHandler )
	{
		m_cameraHandler = a_cameraHandler;
	}

	/// <summary>
	/// Returns the previous handler, possibly null, and stops camera callbacks from this player.
	/// </summary>
	public CameraHandler DetachCamera()
	{
		CameraHandler ret = m_cameraHandler;
		m_cameraHandler = null;
		return ret;
	}

	public void SetGravityEnable( bool a_isEnable )
	{
		m_gravityEnabled = a_isEnable;
	}

	/// <summary>
	/// Only snaps to the ground when gravity is on and neither the current node nor the destination
	/// disables gravity. The probe point is lifted 1 unit first, and MeasureGroundHeight's result
	/// then replaces y completely; for example, (3, 0.5, 2) is measured from y 1.5.
	/// </summary>
	public Vector3 CalcApplyGravityPosition( Vector3 a_pos )
	{
		Vector3 ret = a_pos;

		bool noGravity = m_currentNode != null && m_currentNode.IsGravityDisable();
		bool destNoGravity = m_destinationNode != null && m_destinationNode.IsGravityDisable();

		if( m_gravityEnabled && !noGravity && !destNoGravity )
		{
			ret.y += 1;
			ret.y = BCR_TPS_Manager.Instance.MeasureGroundHeight( ret );
		}

		return ret;
	}

	/// <summary>
	/// Does not reset move values, direction or pause state. IsMoving becomes false, and Update
	/// does nothing until SetCurrentNode places the player again.
	/// </summary>
	public void Clear()
	{
		m_currentNode = null;
		m_destinationNode = null;
		m_startNode = null;
		m_goalNode = null;
	}

	/// <summary>
	/// Cancels any move and places the player on the node. A null node only clears the current node
	/// and fires no callbacks. The target gets the node's parent as its attach point and a
	/// gravity-adjusted position, while the camera gets the raw node position as pivot.
	/// </summary>
	public void SetCurrentNode( BCR_TPS_PathNode a_node )
	{
		m_currentNode = a_node;

		if( a_node == null ) return;

		Transform node = a_node.GetTransform();
		Vector3 nodePosition = node.position;

		m_destinationNode = null;
		m_startNode = null;
		m_goalNode = null;

		if( m_targetHandler != null ){
			Vector3 pos = CalcApplyGravityPosition( nodePosition );
			m_targetHandler.OnNodeSet( node.parent, pos, node.rotation );
		}
		if( m_cameraHandler != null ){
			m_cameraHandler.OnCameraNodeSet( node.parent, nodePosition, a_node.GetCameraPivotRotation(), a_node.m_cameraPosition, a_node.GetCameraRotation() );
		}
	}

	public BCR_TPS_PathNode GetCurrentNode()
	{
		return m_currentNode;
	}

	public BCR_TPS_PathNode GetDestinationNode()
	{
		return m_destinationNode;
	}

	public BCR_TPS_PathNode GetStartNode()
	{
		return m_startNode;
	}

	public BCR_TPS_PathNode GetGoalNode()
	{
		return m_goalNode;
	}

	/// <summary>
	/// Bitwise OR of both nodes' area flags, so a player mid-link counts as being in both; for
	/// example, areas 1 and 4 give 5.
	/// </summary>
	public int GetArea()
	{
		int ret = 0;
		if( m_currentNode != null ){
			ret |= m_currentNode.area;
		}
		if( m_destinationNode != null ){
			ret |= m_destinationNode.area;
		}
		return ret;
	}

	public BCR_TPS_Direction GetMoveDirection()
	{
		return m_moveDirection;
	}

	/// <summary>
	/// A non-null destination is the only moving flag, and pausing does not change it.
	/// </summary>
	public bool IsMoving()
	{
		return m_destinationNode != null;
	}

	/// <summary>
	/// Both ends must be Ladder nodes; a link from a Ladder to any other node type is played as a
	/// normal path move.
	/// </summary>
	public bool IsLadderMoving()
	{
		if( m_currentNode != null &&
			IsMoving() &&
			m_currentNode.nodeType == BCR_TPS_PathNode.NodeType.Ladder &&
			m_destinationNode.nodeType == BCR_TPS_PathNode.NodeType.Ladder ){
			return true;
		}
		return false;
	}

	public bool IsPositiveMove() {
		return BCR_TPS_PathNode.IsPositiveMoveDirection( m_moveDirection );
	}

	public bool IsHorizontalMove() {
		return BCR_TPS_PathNode.IsHorizontalMoveDirection( m_moveDirection );
	}

	public BCR_TPS_PathNode GetNextNode()
	{
		// m_nodeArray is indexed by the direction's enum value, so while moving this is the
		// destination.
		return m_currentNode != null ? m_currentNode.m_nodeArray[(int)m_moveDirection] : null;
	}

	public BCR_TPS_PathNode GetPrevNode()
	{
		return m_currentNode != null ? m_currentNode.m_nodeArray[(int)BCR_TPS_PathNode.GetInverseMoveDirection(m_moveDirection)] : null;
	}

	public float GetDistance()
	{
		return m_distance;
	}

	public float GetTotalDistance()
	{
		return m_totalDistance;
	}

	public float GetRemainingTotalDistance()
	{
		return m_totalDistance - m_totalMoveValue;
	}

	public float GetMoveProgress()
	{
		// Fraction along the current link, or 0 at rest; for example, 2.5 travelled on a link of
		// 10 gives 0.25.
		if( m_destinationNode != null ){
			return m_moveValue / m_distance;
		}
		return 0f;
	}

	public float GetTotalMoveProgress()
	{
		return m_totalDistance > 0f ? m_totalMoveValue / m_totalDistance : 0f;
	}

	/// <summary>
	/// _Move stores the from/to pair in the link's positive order. For directions that
	/// IsPositiveMoveDirection rejects, t is reversed, so the blend still begins at the current
	/// node's value: going Back at progress 0.2 gives t 0.8.
	/// </summary>
	private float CalcMoveSpeedBias()
	{
		float t = GetMoveProgress();
		if( !BCR_TPS_PathNode.IsPositiveMoveDirection( m_moveDirection ) ) t = 1-t;
		return BCR_TPS_Interpolation.Lerp( m_fromSpeedBias, m_toSpeedBias, t, m_speedBiasInterpolation );
	}

	/// <summary>
	/// a_moveSpeed is a distance for this call, scaled by the bias at the current progress. On a
	/// normal link, only passing the link length strictly hands off to OnMoveEnd; reaching it
	/// exactly stays in OnMove at progress 1. Ladder climbs do not advance m_totalMoveValue, so
	/// total progress holds still during a climb.
	/// </summary>
	public void Update( float a_moveSpeed )
	{
		if( m_paused ) return;
		if( m_currentNode == null ) return;
		if( m_destinationNode == null ) return;

		a_moveSpeed *= CalcMoveSpeedBias();
		if( IsLadderMoving() ){
			UpdateLadderMove( a_moveSpeed );
		}else{
			m_moveValue += a_moveSpeed;
			m_totalMoveValue += a_moveSpeed;
			if( m_moveValue > m_distance ){
				OnMoveEnd();
			}else{
				OnMove();
			}
		}
	}

	/// <summary>
	/// Needs an earlier Move to have set m_startNode and the direction. Progress wraps into [0,1),
	/// so 1 maps back to the start. Links are then walked from m_startNode, subtracting each length
	/// until the rest fits. For example, links of 4 and 6 at progress 0.5 give 5, so the player
	/// lands 1 unit into the second link. Running off the chain or onto a Null node resets the
	/// offset to 0.
	/// </summary>
	public void Sample( float a_progress )
	{
		if( m_startNode == null ) return;

		a_progress = Mathf.Repeat( a_progress, 1f );
		float tdist = m_totalDistance * a_progress;

		BCR_TPS_PathNode node = m_startNode;
		for(;;){
			float d = node.GetMoveDistance( m_moveDirection );
			if( d >= tdist ) break;

			node = node.GetLinkedNode( m_moveDirection );
			if( node == null || node.nodeType == BCR_TPS_PathNode.NodeType.Null ){
				tdist = 0f;
				break;
			}
			tdist -= d;
		}

		m_currentNode = node;
		m_destinationNode = null;

		_Move( m_moveDirection, tdist );
		OnMove();
	}

	/// <summary>
	/// The camera interpolates between the camera end nodes found by walking backward from the
	/// current node and forward from the destination. If either end node is missing, the camera
	/// gets a zero offset and identity rotations. The camera receives the ungrounded position.
	/// </summary>
	private void OnMove()
	{
		float progress = GetMoveProgress();

		Vector3 pos;
		Quaternion rot;
		BCR_TPS_PathNode.InterpolatePath( m_currentNode, m_destinationNode, m_moveDirection, progress, out pos, out rot );

		if( m_targetHandler != null ){
			Vector3 appliedpos = CalcApplyGravityPosition( pos );
			m_targetHandler.OnMove( appliedpos, rot );
		}

		if( m_cameraHandler != null ){
			Vector3 offset = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			Quaternion pivotRotation = Quaternion.identity;
			BCR_TPS_PathNode a = BCR_TPS_PathNode.FindCameraEndNode( m_currentNode, BCR_TPS_PathNode.GetInverseMoveDirection( m_moveDirection ) );
			BCR_TPS_PathNode b = BCR_TPS_PathNode.FindCameraEndNode( m_destinationNode, m_moveDirection );
			if( a != null && b != null ){
				BCR_TPS_PathNode.InterpolateCameraPath( a, b, progress, out pivotRotation, out offset, out rotation );
			}
			m_cameraHandler.OnCameraMove( pos, pivotRotation, offset, rotation );
		}
	}

	/// <summary>
	/// Keeps the overshoot past the link end: with a distance of 10 and 10.3 travelled, the next
	/// link starts at 0.3. A Relay or Ladder node with an onward link continues without start
	/// callbacks and without resetting run totals. Any other stop fires OnMoveEnd at the node's
	/// pose, discards the overshoot and clears start and goal.
	/// </summary>
	private void OnMoveEnd()
	{
		float moveValue = m_moveValue - m_distance;

		m_currentNode = m_destinationNode;
		m_destinationNode = null;
		m_moveValue = 0.0f;

		bool hasNextPath = m_currentNode.GetLinkedNode( m_moveDirection ) != null;

		if( m_currentNode.nodeType == BCR_TPS_PathNode.NodeType.Relay && hasNextPath ){
			_Move( m_moveDirection, moveValue );
			OnMove();
		}else if( m_currentNode.nodeType == BCR_TPS_PathNode.NodeType.Ladder && hasNextPath ){
			_Move( m_moveDirection, moveValue );
			OnMove();
			// Equal heights count as a descent. The state only matters if the new link is
			// Ladder-to-Ladder.
			if( m_destinationNode.GetTransform().position.y > m_currentNode.GetTransform().position.y ){
				m_ladderMoveState = LadderMoveState.UpStart;
			}else{
				m_ladderMoveState = LadderMoveState.DownStart;
			}
		}else{
			Transform node = m_currentNode.GetTransform();
			Vector3 nodePosition = node.position;

			if( m_targetHandler != null ){
				Vector3 pos = CalcApplyGravityPosition( nodePosition );
				m_targetHandler.OnMoveEnd( pos, node.rotation );
			}
			if( m_cameraHandler != null ){
				m_cameraHandler.OnCameraMoveEnd( nodePosition, m_currentNode.GetCameraPivotRotation(), m_currentNode.GetCameraPosition(), m_currentNode.GetCameraRotation() );
			}

			m_startNode = null;
			m_goalNode = null;
		}
	}

	/// <summary>
	/// The Start states consume no distance, so the climb begins moving on the next call. Up climbs
	/// go straight up to 1.9 below the destination height, then up to that height, then across to
	/// the destination. Down climbs go across at the current height, then down 1.9, then down to
	/// the destination. After the last section the player continues only if _Move finds an onward
	/// link; otherwise it stops with no OnMoveEnd call.
	/// </summary>
	private void UpdateLadderMove( float a_moveSpeed )
	{
		switch( m_ladderMoveState ){
		case LadderMoveState.UpStart: // 垂直移動開始
			if( m_targetHandler != null ){
				m_targetHandler.OnLadderMoveStart( m_currentNode.transform.position, m_currentNode.transform.rotation );
			}
			m_ladderMoveState = LadderMoveState.UpLoop;
			{
				Vector3 start = m_currentNode.transform.position;
				Vector3 end = start;
				end.y = m_destinationNode.transform.position.y - 1.9f;
				StartLadderSectionMove( start, end, 0f );
			}
			break;
		case LadderMoveState.UpLoop: // 垂直移動中ループ部分
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_ladderMoveState = LadderMoveState.UpOut1;
				Vector3 end = m_ladderMoveEnd;
				end.y = m_destinationNode.transform.position.y;
				NextLadderSectionMove( end );
			}
			break;
		case LadderMoveState.UpOut1: // 垂直移動終了接続1
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_ladderMoveState = LadderMoveState.UpOut2;
				NextLadderSectionMove( m_destinationNode.transform.position );
			}
			break;
		case LadderMoveState.UpOut2: // 垂直移動終了接続2
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_currentNode = m_destinationNode;
				m_destinationNode = null;
				if( m_targetHandler != null ){
					m_targetHandler.OnLadderMoveEnd( m_currentNode.transform.position, m_currentNode.transform.rotation );
				}
				if( m_cameraHandler != null ){
					m_cameraHandler.OnCameraLadderMoveEnd( m_currentNode.transform.position, m_currentNode.GetCameraPivotRotation(), m_currentNode.m_cameraPosition, m_currentNode.GetCameraRotation() );
				}
				_Move( m_moveDirection, 0f );
			}
			break;
		case LadderMoveState.DownStart: // 垂直下移動開始
			if( m_targetHandler != null ){
				m_targetHandler.OnLadderMoveStart( m_currentNode.transform.position, m_currentNode.transform.rotation );
			}
			m_ladderMoveState = LadderMoveState.DownIn1;
			{
				Vector3 start = m_currentNode.transform.position;
				Vector3 end = m_destinationNode.transform.position;
				end.y = m_currentNode.transform.position.y;
				StartLadderSectionMove( start, end, 0f );
			}
			break;
		case LadderMoveState.DownIn1: // 垂直下移動中開始部分
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_ladderMoveState = LadderMoveState.DownIn2;
				Vector3 end = m_ladderMoveEnd;
				end.y -= 1.9f;
				NextLadderSectionMove( end );
			}
			break;
		case LadderMoveState.DownIn2: // 垂直下移動中開始部分
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_ladderMoveState = LadderMoveState.DownLoop;
				NextLadderSectionMove( m_destinationNode.transform.position );
			}
			break;
		case LadderMoveState.DownLoop: // 垂直下移動ループ部分
			if( !UpdateLadderSectionMove( a_moveSpeed ) ){
				m_currentNode = m_destinationNode;
				m_destinationNode = null;
				if( m_targetHandler != null ){
					m_targetHandler.OnLadderMoveEnd( m_currentNode.transform.position, m_currentNode.transform.rotation );
				}
				if( m_cameraHandler != null ){
					m_cameraHandler.OnCameraLadderMoveEnd( m_currentNode.transform.position, m_currentNode.GetCameraPivotRotation(), m_currentNode.m_cameraPosition, m_currentNode.GetCameraRotation() );
				}
				_Move( m_moveDirection, 0f );
			}
			break;
		}
	}

	/// <summary>
	/// Announces m_ladderMoveState through OnLadderSection, so callers must set the state before
	/// calling. It then fires the first move event at the start offset.
	/// </summary>
	private void StartLadderSectionMove( Vector3 a_from, Vector3 a_to, float a_startDistance )
	{
		m_ladderMoveStart = a_from;
		m_ladderMoveEnd = a_to;

		m_subMoveValue = a_startDistance;
		m_subDistance = ( m_ladderMoveEnd - m_ladderMoveStart ).magnitude;

		if( m_targetHandler != null ){
			m_targetHandler.OnLadderSection( m_ladderMoveState );
		}

		TriggerLadderSectionMoveEvent();
	}

	/// <summary>
	/// Starts from the previous end and carries the overshoot: with a section of 2 and 2.3
	/// travelled, the next section begins 0.3 in.
	/// </summary>
	private void NextLadderSectionMove( Vector3 a_to )
	{
		StartLadderSectionMove( m_ladderMoveEnd, a_to, m_subMoveValue - m_subDistance );
	}

	/// <summary>
	/// Returns false on reaching or passing the end without firing an event, which leaves
	/// m_subMoveValue past the end for NextLadderSectionMove to carry. m_moveValue also advances,
	/// so GetMoveProgress follows the climb.
	/// </summary>
	private bool UpdateLadderSectionMove( float a_moveSpeed )
	{
		m_moveValue += a_moveSpeed;
		m_subMoveValue += a_moveSpeed;
		if( m_subMoveValue < m_subDistance ){
			TriggerLadderSectionMoveEvent();
			return true;
		}
		return false;
	}
	
	private void TriggerLadderSectionMoveEvent()
	{
		float t = m_subMoveValue / m_subDistance;
		Vector3 pos = Vector3.Lerp( m_ladderMoveStart, m_ladderMoveEnd, t );

		if( m_targetHandler != null ){
			// アニメーションクリップによって同期位置が異なるので補正する

			float useclip_t = t;

			switch( m_ladderMoveState ){
			case LadderMoveState.UpLoop:
			case LadderMoveState.DownLoop:
				// Counts loop lengths rather than a fraction: 2.0234 into the section gives 2.
				useclip_t = m_subMoveValue / LadderLoopAnimOffsetY;
				break;
			}

			m_targetHandler.OnLadderSectionMove( pos, useclip_t );
		}
		if( m_cameraHandler != null ){
			// Uses height alone, so horizontal sections keep a constant value. For example, node
			// heights 0 and 4 with pos.y 1 give 0.25.
			float centerValue = ( pos.y - m_currentNode.transform.position.y ) / ( m_destinationNode.transform.position.y - m_currentNode.transform.position.y );

			Vector3 offset;
			Quaternion rotation, pivotRotation;
			BCR_TPS_PathNode.InterpolateCameraPath( m_currentNode, m_destinationNode, centerValue, out pivotRotation, out offset, out rotation );
			m_cameraHandler.OnCameraLadderMove( pos, pivotRotation, offset, rotation );
		}
	}

	public bool MoveForward()
	{
		return MoveForward( 0f );
	}

	/// <summary>
	/// The argument is passed on as the start distance along the first link.
	/// </summary>
	public bool MoveForward( float a_startTime )
	{
		return Move( BCR_TPS_Direction.Forward, a_startTime );
	}

	public bool MoveBack()
	{
		return MoveBack( 0f );
	}

	public bool MoveBack( float a_startTime )
	{
		return Move( BCR_TPS_Direction.Back, a_startTime );
	}

	public bool MoveRight()
	{
		return MoveRight( 0f );
	}

	public bool MoveRight( float a_startTime )
	{
		return Move( BCR_TPS_Direction.Right, a_startTime );
	}

	public bool MoveLeft()
	{
		return MoveLeft( 0f );
	}

	public bool MoveLeft( float a_startTime )
	{
		return Move( BCR_TPS_Direction.Left, a_startTime );
	}

	public bool Move( BCR_TPS_Direction a_moveDirection )
	{
		return Move( a_moveDirection, 0f );
	}

	/// <summary>
	/// Fails without changing anything when there is no current node or no neighbour in that
	/// direction. On success it unpauses, records the start node, the next stay point as goal and
	/// the whole run's distance, resets total progress, then fires the start callbacks.
	/// </summary>
	public bool Move( BCR_TPS_Direction a_moveDirection, float a_startDistance )
	{
		if( !_Move( a_moveDirection, a_startDistance ) ){
			return false;
		}

		Pause( false );
		m_startNode = m_currentNode;
		m_goalNode = m_startNode.FindNextStayPoint( a_moveDirection );
		m_totalDistance = m_currentNode.CalcTotalMoveDistance( a_moveDirection );
		m_totalMoveValue = 0f;

		TriggerStartEvent();

		return true;
	}

	/// <summary>
	/// Repeats the last direction from the current node; the result is ignored.
	/// </summary>
	public void MoveNext()
	{
		Move( m_moveDirection, 0f );
	}

	public Vector3 GetNextMoveVector()
	{
		// Falls back to Vector3.forward when no node is set.
		return m_currentNode != null ? m_currentNode.GetWorldOutTangent( m_moveDirection ) : Vector3.forward;
	}

	public void MovePrev()
	{
		Move( BCR_TPS_PathNode.GetInverseMoveDirection( m_moveDirection ) );
	}

	public BCR_TPS_Direction GetReverseDirection()
	{
		return BCR_TPS_PathNode.GetInverseMoveDirection( m_moveDirection );
	}

	/// <summary>
	/// Only acts mid-link. The old destination becomes the current node and its neighbour in the
	/// new direction becomes the destination, while m_distance is kept. Progress is mirrored so the
	/// position holds: 3 travelled of 10 becomes 7. Speed-bias fields are not recomputed and no
	/// callbacks fire.
	/// </summary>
	public void Reverse()
	{
		if( m_currentNode == null || m_destinationNode == null ) return;

		m_moveDirection = BCR_TPS_PathNode.GetInverseMoveDirection( m_moveDirection );

		m_currentNode = m_destinationNode;
		m_destinationNode = m_currentNode.m_nodeArray[(int)m_moveDirection];

		m_startNode = m_goalNode;
		m_goalNode = m_startNode.FindNextStayPoint( m_moveDirection );

		m_moveValue = m_distance - m_moveValue;
		m_totalMoveValue = m_totalDistance - m_totalMoveValue;
	}

	/// <summary>
	/// Sets up a single link without callbacks or run totals, shared by Move, OnMoveEnd, Sample and
	/// the ladder ends. Forward and Back read the m_speedBias2 fields, while Right and Left read
	/// the plain ones. Back and Left take from/to as destination then current, so both directions
	/// of a link read the same pair in the same order.
	/// </summary>
	private bool _Move( BCR_TPS_Direction a_moveDirection, float a_startDistance )
	{
		if( m_currentNode == null ){
			return false;
		}
		if( m_currentNode.m_nodeArray[(int)a_moveDirection] == null ){
			return false;
		}

		m_moveDirection = a_moveDirection;
		m_destinationNode = m_currentNode.m_nodeArray[(int)a_moveDirection];
		m_distance = m_currentNode.GetMoveDistance( a_moveDirection );
		m_moveValue = a_startDistance;

		switch( m_moveDirection ){
		case BCR_TPS_Direction.Forward:
			m_speedBiasInterpolation = m_currentNode.m_speedBiasInterpolation2;
			m_fromSpeedBias = m_currentNode.m_speedBias2;
			m_toSpeedBias = m_destinationNode.m_speedBias2;
			break;
		case BCR_TPS_Direction.Right:
			m_speedBiasInterpolation = m_currentNode.m_speedBiasInterpolation;
			m_fromSpeedBias = m_currentNode.m_speedBias;
			m_toSpeedBias = m_destinationNode.m_speedBias;
			break;
		case BCR_TPS_Direction.Back:
			m_speedBiasInterpolation = m_destinationNode.m_speedBiasInterpolation2;
			m_fromSpeedBias = m_destinationNode.m_speedBias2;
			m_toSpeedBias = m_currentNode.m_speedBias2;
			break;
		case BCR_TPS_Direction.Left:
			m_speedBiasInterpolation = m_destinationNode.m_speedBiasInterpolation;
			m_fromSpeedBias = m_destinationNode.m_speedBias;
			m_toSpeedBias = m_currentNode.m_speedBias;
			break;
		}

		return true;
	}

	/// <summary>
	/// Uses the current progress, so a start distance shows as partial progress. The camera
	/// interpolates directly between the current and destination nodes rather than between camera
	/// end nodes.
	/// </summary>
	private void TriggerStartEvent()
	{
		float progress = GetMoveProgress();

		Vector3 pos;
		Quaternion rot;
		BCR_TPS_PathNode.InterpolatePath( m_currentNode, m_destinationNode, m_moveDirection, progress, out pos, out rot );

		if( m_targetHandler != null ){
			pos = CalcApplyGravityPosition( pos );
			m_targetHandler.OnMoveStart( pos, rot );
		}
			
		if( m_cameraHandler != null ){
			Vector3 offset;
			Quaternion rotation, pivotRotation;
			BCR_TPS_PathNode.InterpolateCameraPath( m_currentNode, m_destinationNode, progress, out rotation, out offset, out pivotRotation );
			m_cameraHandler.OnCameraMoveStart( pos, rotation, offset, pivotRotation );
		}
	}

	public BCR_TPS_Direction GetLastMoveDirection()
	{
		return m_moveDirection;
	}

	/// <summary>
	/// Only Update checks this flag, and Move clears it.
	/// </summary>
	public void Pause( bool a_isPause )
	{
		m_paused = a_isPause;
	}

	public bool IsPause()
	{
		return m_paused;
	}

	/// <summary>
	/// Same test as _Move, so true means Move in that direction will succeed.
	/// </summary>
	public bool ExistsPath( BCR_TPS_Direction a_moveDirection )
	{
		if( m_currentNode == null ){
			return false;
		}
		if( m_currentNode.m_nodeArray[(int)a_moveDirection] == null ){
			return false;
		}
		return true;
	}

	public void CalcPositionAndRotation( out Vector3 a_position, out Quaternion a_rotation )
	{
		float progress = GetMoveProgress();
		CalcPositionAndRotation( progress, out a_position, out a_rotation );
	}

	/// <summary>
	/// At rest it returns the node's own transform pose. The result is always passed through
	/// gravity, and no callbacks fire.
	/// </summary>
	public void CalcPositionAndRotation( float a_progress, out Vector3 a_position, out Quaternion a_rotation )
	{
		if( m_currentNode == null ){
			a_position = Vector3.zero;
			a_rotation = Quaternion.identity;
			return;
		}

		if( m_destinationNode != null ){
			BCR_TPS_PathNode.InterpolatePath( m_currentNode, m_destinationNode, m_moveDirection, a_progress, out a_position, out a_rotation );
		}else{
			a_position = m_currentNode.transform.position;
			a_rotation = m_currentNode.transform.rotation;
		}

		a_position = CalcApplyGravityPosition( a_position );
	}

	/// <summary>
	/// Counts the stay points on the Left/Right line through the current node and places the player
	/// among them from the left. Fails during a non-horizontal move or without a node. On a Null
	/// node, the node itself is a point: 2 left and 1 right give 4 points at position 2. While
	/// moving, total progress is added or subtracted, so 1 moving positively at 0.5 gives 1.5.
	/// </summary>
	public bool CalcHorizontalMoveMap( out int a_pointNum, out float a_currentPoint )
	{
		a_pointNum = 1;
		a_currentPoint = 0f;

		if( IsMoving() && !IsHorizontalMove() ){
			return false;
		}

		BCR_TPS_PathNode node = GetCurrentNode();
		if( node == null ){
			return false;
		}

		int leftPoint = node.CountStayPoint( BCR_TPS_Direction.Left );
		int rightPoint = node.CountStayPoint( BCR_TPS_Direction.Right );
		if( node.nodeType == BCR_TPS_PathNode.NodeType.Null ){
			a_currentPoint = leftPoint;
			a_pointNum = leftPoint + rightPoint + 1;
		}else{
			if( IsPositiveMove() ){	
				a_currentPoint = leftPoint - 1;
			}else{
				a_currentPoint = leftPoint;
			}
			a_pointNum = leftPoint + rightPoint;
		}
		
		if( IsMoving() ){
			float t = GetTotalMoveProgress();
			if( IsPositiveMove() ){
				a_currentPoint += t;
			}else{
				a_currentPoint -= t;
			}
		}

		return true;
	}
}
