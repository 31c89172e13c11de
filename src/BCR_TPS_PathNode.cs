/*
 * Represents one node of a path graph with up to four directional links. During Awake, each node
 * works out the cubic Bezier tangents and the segment length for every link it has. Other code
 * then follows the links to add up distances, count or find Stay nodes and route to a node id. It
 * also samples positions, rotations and camera settings between two linked nodes. Tangents are
 * stored in the parent space of each transform and turned into world space when read, so they
 * follow any later rotation of the parent. Awake must run before the tangent and distance getters
 * are used, because it allocates the arrays they read.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_PathNode")]
public class BCR_TPS_PathNode : MonoBehaviour
{
	/// <summary>
	/// These lookup tables are read by casting a direction to int, so the order of their entries
	/// follows the numeric order of the direction enum.
	/// </summary>
	private static readonly BCR_TPS_Direction[]	InverseMoveDirection		= new BCR_TPS_Direction[DirectionNum]{BCR_TPS_Direction.Back, BCR_TPS_Direction.Forward, BCR_TPS_Direction.Left, BCR_TPS_Direction.Right};
	private static readonly bool[]				PositiveMoveDirection		= new bool[DirectionNum]{true, false, true, false};
	private static readonly bool[]				HorizontalMoveDirection		= new bool[DirectionNum]{false, false, true, true};
	/// <summary>
	/// This is the local axis that a link's Spline tangent is rotated from. CalcInOutTangent turns
	/// it into world space through the node's parent before using it.
	/// </summary>
	private static readonly Vector3[]			TangentVectorArray			= new Vector3[DirectionNum]{Vector3.forward, Vector3.back, Vector3.right, Vector3.left};

	public enum NodeType
	{
		Stay,
		Relay,
		Ladder,
		Null,
    }
    public enum TangentType
    {
		Linear,
		Spline,
	}
	public static BCR_TPS_Direction GetInverseMoveDirection( BCR_TPS_Direction a_direction ) { return InverseMoveDirection[(int)a_direction]; }
	public static bool IsPositiveMoveDirection( BCR_TPS_Direction a_direction ) { return PositiveMoveDirection[(int)a_direction]; }
	public static bool IsHorizontalMoveDirection( BCR_TPS_Direction a_direction ) { return HorizontalMoveDirection[(int)a_direction]; }

	[System.Serializable]
	public class TangentFactor
	{
		public TangentType	tangentType;
		public float		angle;
	};

	public const int	DirectionNum		= 4;

	[SerializeField]
	NodeType	m_nodeType;

	public int		m_uniqueId;
	public bool		m_isCameraEnable;
	public Vector3	m_cameraPosition;
	public Vector3	m_cameraRotation;
	public bool		m_gravityDisable;

	/// <summary>
	/// Links are indexed by direction, and a null entry means no link. SetupLink skips that
	/// direction, so its tangents and distance stay zero.
	/// </summary>
	public BCR_TPS_PathNode[]	m_nodeArray				= new BCR_TPS_PathNode[DirectionNum];
	[SerializeField]
	int							m_area					= 1;
	/// <summary>
	/// Tangent settings per direction. A link's out tangent uses the start node's entry for the
	/// link's direction. Its in tangent uses the linked node's entry for the reverse direction.
	/// </summary>
	public TangentFactor[]		m_tangentFactorArray	= new TangentFactor[]
	{
		new TangentFactor(),
		new TangentFactor(),
		new TangentFactor(),
		new TangentFactor(),
	};

	public float								m_speedBias						= 1.0f;
	public BCR_TPS_Interpolation.Type			m_speedBiasInterpolation		= BCR_TPS_Interpolation.Type.Step;
	public float								m_speedBias2					= 1.0f;
	public BCR_TPS_Interpolation.Type			m_speedBiasInterpolation2		= BCR_TPS_Interpolation.Type.Step;

	/// <summary>
	/// Euler angles for the camera rotation that InterpolateCameraPath slerps between nodes.
	/// m_cameraRotation is used the same way for the pivot rotation.
	/// </summary>
	public Vector3								m_cameraRotation2				= new Vector3(7.5f, 0.0f , 0.0f);
	public bool									m_coverOnArrived				= true;

	Transform									m_transform;
	/// <summary>
	/// All three arrays are indexed by direction. Each out tangent is in this node's parent space,
	/// and each in tangent is in the linked node's parent space. Each distance is the length of the
	/// link's control polygon.
	/// </summary>
	Vector3[]									m_outTangentList;
	Vector3[]									m_inTangentList;
	float[]										m_moveDistanceList;

	public NodeType nodeType{get{return m_nodeType;}set{m_nodeType = value;}}
	public BCR_TPS_PathNode forwardNode { get { return GetLinkedNode(BCR_TPS_Direction.Forward); } set { SetLinkedNode(BCR_TPS_Direction.Forward, value); } }
	public BCR_TPS_PathNode backNode { get { return GetLinkedNode(BCR_TPS_Direction.Back); } set { SetLinkedNode(BCR_TPS_Direction.Back, value); } }
	public BCR_TPS_PathNode rightNode { get { return GetLinkedNode(BCR_TPS_Direction.Right); } set { SetLinkedNode(BCR_TPS_Direction.Right, value); } }
	public BCR_TPS_PathNode leftNode { get { return GetLinkedNode(BCR_TPS_Direction.Left); } set { SetLinkedNode(BCR_TPS_Direction.Left, value); } }
	public BCR_TPS_PathNode GetLinkedNode( BCR_TPS_Direction a_direction )								{ return m_nodeArray[(int)a_direction];}
	public void SetLinkedNode( BCR_TPS_Direction a_direction, BCR_TPS_PathNode a_node )					{ m_nodeArray[(int)a_direction] = a_node;}

	public int area{get{return m_area;}set{m_area = value;}}

	//---------------------------------------------------------------------------
	void Awake()
	{
		// The transform is cached here, but GetTransform falls back to GetComponent. This covers
		// another node's Awake calling SetupLink on this node before this node's own Awake has
		// run, since Unity does not promise an Awake order.
		m_transform		= GetComponent<Transform>();

		m_outTangentList	= new Vector3[DirectionNum];
		m_inTangentList	= new Vector3[DirectionNum];
		m_moveDistanceList	= new float[DirectionNum];

		for( int i = 0;i < DirectionNum;i++ ) { SetupLink((BCR_TPS_Direction)i); }
	}

	//---------------------------------------------------------------------------
	void Start()
	{
	}

	//---------------------------------------------------------------------------
	public int GetUniqueId(){ return m_uniqueId; }

	//---------------------------------------------------------------------------
	public Transform GetTransform(){ return null != m_transform ? m_transform : GetComponent<Transform>(); }

	//---------------------------------------------------------------------------
	public Vector3 GetWorldOutTangent( BCR_TPS_Direction a_moveDirection ){ return TransformTangent( GetTransform(), m_outTangentList[(int)a_moveDirection] ); }
	/// <summary>
	/// The in tangent was stored in the linked node's parent space, so it must be converted through
	/// that node's transform. Passing a node other than the one linked in a_moveDirection gives a
	/// wrong vector.
	/// </summary>
	public Vector3 GetWorldInTangent( BCR_TPS_Direction a_moveDirection, BCR_TPS_PathNode a_linkedNode ){ return TransformTangent( a_linkedNode.GetTransform(), m_inTangentList[(int)a_moveDirection] ); }
	/// <summary>
	/// With no parent, a local direction already is a world direction and is returned unchanged.
	/// Otherwise only the parent's rotation is applied, because TransformDirection ignores scale.
	/// </summary>
	public static Vector3 TransformTangent( Transform a_transform, Vector3 a_trangent )
	{
		if( null != a_transform.parent )
		{
			a_trangent = a_transform.parent.TransformDirection( a_trangent );
		}
		return a_trangent;
	}

	//---------------------------------------------------------------------------
	public void SetupLink( BCR_TPS_Direction a_direction )
	{
		// Tangents and distance are computed from the world positions at the time of the call.
		// Moving nodes afterwards updates nothing until SetupLink is called again.
		BCR_TPS_PathNode	node = m_nodeArray[(int)a_direction];
		if( null == node ){ return; }
		CalcInOutTangent( this, a_direction, out m_inTangentList[(int)a_direction], out m_outTangentList[(int)a_direction] ); //外から見える接線
		m_moveDistanceList[(int)a_direction] = CalcPathDistnace( GetTransform(), node.GetTransform(), m_outTangentList[(int)a_direction], m_inTangentList[(int)a_direction] );
	}

	//---------------------------------------------------------------------------
	public Quaternion GetCameraPivotRotation(){ return Quaternion.Euler( m_cameraRotation ); }
	public Vector3 GetCameraPosition(){ return m_cameraPosition; }
	public Quaternion GetCameraRotation(){ return Quaternion.Euler( m_cameraRotation2 ); }
	public float GetMoveDistance( BCR_TPS_Direction a_moveDirection ){ return m_moveDistanceList[(int)a_moveDirection]; }
	/// <summary>
	/// Replaces the length computed by SetupLink; CalcTotalMoveDistance picks up the new value.
	/// </summary>
	public void SetMoveDistance( BCR_TPS_Direction a_moveDirection, float a_distance ){ m_moveDistanceList[(int)a_moveDirection] = a_distance; }

	//---------------------------------------------------------------------------
	public float CalcTotalMoveDistance( BCR_TPS_Direction a_moveDirection )
	{
		// Adds segment lengths along the direction until the walk hits null, returns to this node
		// or reaches a Stay node. The start node's own type is never checked, so starting at a
		// Stay node measures to the next Stay node. Example: this (3) to Relay A (4) to Stay B
		// gives 7.
		float	dist = 0.0f;
		BCR_TPS_PathNode	node = this;
		do
		{
			dist += node.GetMoveDistance( a_moveDirection );
			node = node.m_nodeArray[(int)a_moveDirection];
		} while( null != node && this != node && NodeType.Stay != node.m_nodeType );
		return dist;
	}

	//---------------------------------------------------------------------------
	public int CountStayPoint( BCR_TPS_Direction a_moveDirection )
	{
		// Counting begins at the linked node, so this node is counted only if the chain loops back
		// to it and it is a Stay node. With no link, the result is 0.
		int	stayPointNum = 0;
		if( null != m_nodeArray[(int)a_moveDirection] )
		{
			stayPointNum = m_nodeArray[(int)a_moveDirection].CountStayPointSub( a_moveDirection, stayPointNum );
		}
		return stayPointNum;
	}
	int CountStayPointSub( BCR_TPS_Direction a_moveDirection, int a_stayPointNum )
	{
		// The visited set ends the walk at the first repeated node, so a ring of links counts each
		// node exactly once.
		var	visited = new System.Collections.Generic.HashSet<BCR_TPS_PathNode>();
		for( var node = this;null != node && visited.Add( node );node = node.m_nodeArray[(int)a_moveDirection] )
		{
			if( NodeType.Stay == node.m_nodeType ){ a_stayPointNum++; }
		}
		return a_stayPointNum;
	}

	//---------------------------------------------------------------------------
	public BCR_TPS_PathNode FindNextStayPoint( BCR_TPS_Direction a_direction )
	{
		// Returns the first Stay node beyond this one, or this node itself if the chain loops back
		// before reaching a Stay node. Returns null if the chain ends first.
		for( var linkedNode = GetLinkedNode(a_direction);null != linkedNode;linkedNode = linkedNode.GetLinkedNode(a_direction) )
		{
			if( NodeType.Stay == linkedNode.m_nodeType || linkedNode == this )
			{
				return linkedNode;
			}
		}
		return null;
	}

	//---------------------------------------------------------------------------
	public bool IsGravityDisable(){ return m_gravityDisable; }
	public bool IsCoverOnArrived(){ return m_coverOnArrived; }

	//---------------------------------------------------------------------------
	public bool IsTerminal( BCR_TPS_Direction a_direction )
	{
		// Only a Stay node can be terminal; a Relay or Ladder node with no link is not.
		return NodeType.Stay == m_nodeType && null == GetLinkedNode(a_direction);
	}

	//---------------------------------------------------------------------------
	//開始ポイントから見て、どちらの方向に行けば目的地点に辿り着けるか返す
	public bool SearchDirectionToDestination( int a_destinationId, out BCR_TPS_Direction a_direction )
	{
		// Walks the forward chain and, at each node, scans the straight left and right chains that
		// branch off it; back links are never followed. The direction stays Forward unless the
		// match lies on this node's own left or right chain. Example: this links forward to A, and
		// A's right chain runs B then C, with C holding id 7. Searching for 7 returns true with
		// Forward.
		a_direction = BCR_TPS_Direction.Forward;
		var	visited = new System.Collections.Generic.HashSet<BCR_TPS_PathNode>();
		for( var node = this;null != node && visited.Add( node );node = node.forwardNode )
		{
			if( node.GetUniqueId() == a_destinationId )
			{
				// A match on this node itself returns false, meaning there is nowhere to move. A
				// match on a later forward node returns true with Forward.
				return node != this;
			}

			if( _SearchDirectionToDestination( a_destinationId, node, BCR_TPS_Direction.Left ) )
			{
				if( node == this ) { a_direction = BCR_TPS_Direction.Left; }
				return true;
			}
			if( _SearchDirectionToDestination( a_destinationId, node, BCR_TPS_Direction.Right ) )
			{
				if( node == this ) { a_direction = BCR_TPS_Direction.Right; }
				return true;
			}
		}
		return false;
	}
	static bool _SearchDirectionToDestination( int a_destinationId, BCR_TPS_PathNode a_node, BCR_TPS_Direction a_direction )
	{
		// Checks only the linked node, because the caller has already compared a_node itself.
		BCR_TPS_PathNode	linkedNode = a_node.GetLinkedNode(a_direction);
		if( null == linkedNode ) { return false; }
		if( linkedNode.GetUniqueId() == a_destinationId )
		{
			return true;
		}
		return _SearchDirectionToDestination( a_destinationId, linkedNode, a_direction );
	}

	//---------------------------------------------------------------------------
	//カメラが有効なノードをリンクの片方向に沿って検索して終端ノードを返す
	public static BCR_TPS_PathNode FindCameraEndNode( BCR_TPS_PathNode a_node, BCR_TPS_Direction a_moveDirection )
	{
		if( null == a_node ){ return null; }
		// The walk starts at a_node itself, so a start node with its camera enabled returns
		// itself.
		var	visited = new System.Collections.Generic.HashSet<BCR_TPS_PathNode>();
		for( var node = a_node;null != node && visited.Add( node );node = node.m_nodeArray[(int)a_moveDirection] )
		{
			if( node.m_isCameraEnable ){ return node; }
		}
		return null;
	}

	//---------------------------------------------------------------------------
	//始点からリンクの各側面につながるノードまでの接線
	public static void CalcInOutTangent( BCR_TPS_PathNode a_fromNode, BCR_TPS_Direction a_direction, out Vector3 a_inTangent, out Vector3 a_outTangent )
	{
		// The link must exist, because toNode is used without a null check. The axis goes to world
		// space because CalcTangent works on world positions, and the result goes back into parent
		// space for storage.
		var	toNode			= a_fromNode.GetLinkedNode(a_direction);
		var	toTransform		= toNode.GetTransform();
		var	fromTransform	= a_fromNode.GetTransform();
		TangentFactor	tangentFactor = a_fromNode.m_tangentFactorArray[(int)a_direction];
		Vector3	tangentAxis = TangentVectorArray[(int)a_direction];
		if( null != fromTransform.parent )
		{
			tangentAxis = fromTransform.parent.TransformDirection( tangentAxis );
		}
		a_outTangent = CalcTangent( fromTransform.position, toTransform.position, tangentFactor.tangentType, tangentFactor.angle, tangentAxis );
		if( null != fromTransform.parent )
		{
			a_outTangent = fromTransform.parent.InverseTransformDirection( a_outTangent );
		}

		// The in tangent is the linked node's own out tangent pointing back here. It uses that
		// node's factor and axis for the reverse direction, so each end of a link is shaped by its
		// own node.
		var	inverseDirection	= InverseMoveDirection[(int)a_direction];
		tangentFactor	= toNode.m_tangentFactorArray[(int)inverseDirection];
		tangentAxis		= TangentVectorArray[(int)inverseDirection];
		if( null != toTransform.parent )
		{
			tangentAxis = toTransform.parent.TransformDirection( tangentAxis );
		}
		a_inTangent	= CalcTangent( toTransform.position, fromTransform.position, tangentFactor.tangentType, tangentFactor.angle, tangentAxis );
		if( null != toTransform.parent )
		{
			a_inTangent	= toTransform.parent.InverseTransformDirection( a_inTangent );
		}
	}

	//---------------------------------------------------------------------------
	//始点から2点間の曲線を通って終点に到ような距離
	public static float CalcPathDistnace( Transform a_fromTransform, Transform a_toTransform, Vector3 a_fromTangent, Vector3 a_toTangent )
	{
		// Returns the length of the Bezier control polygon, which is never shorter than the curve.
		// Example: nodes at z=0 and z=6 with Linear tangents (0,0,2) and (0,0,-2) give 2+2+2 = 6.
		var	fromPos		= a_fromTransform.position;
		var	fromPos2	= fromPos + TransformTangent( a_fromTransform, a_fromTangent );
		var	toPos		= a_toTransform.position;
		var	toPos2		= toPos + TransformTangent( a_toTransform, a_toTangent );
		return (toPos -toPos2).magnitude + (toPos2 - fromPos2).magnitude + (fromPos2 - fromPos).magnitude;
	}

	//---------------------------------------------------------------------------
	//外側から見た、開始ポイントの接線を返す
	static Vector3 CalcTangent( Vector3 a_fromPosition, Vector3 a_toPosition, TangentType a_tangentType, float a_tangentAngle, Vector3 a_tangentAxis )
	{
		Vector3	tangent = (a_toPosition - a_fromPosition);
		// Both tangent types have a length of one third of the node distance, so nodes 6 apart get
		// tangents of length 2.
		float	tangentFactor = (a_toPosition - a_fromPosition).magnitude / 3.0f;
		switch( a_tangentType )
		{
		case TangentType.Spline:
			{
				// The rotation axis is perpendicular to the link inside the vertical plane that
				// contains it, which is up for a level link. The node's axis is rotated, not the
				// direction to the other node, so angle 0 gives the axis scaled by the third.
				Vector3 fromNormalized	= tangent.normalized;
				Vector3	tangentAxis0	= Vector3.Cross( Vector3.up, fromNormalized );
				Vector3	tangentAxis1	= Vector3.Cross( fromNormalized, tangentAxis0 );
				tangent = Quaternion.AngleAxis( a_tangentAngle, tangentAxis1 ) * a_tangentAxis * tangentFactor;
			}
			break;

		case TangentType.Linear:
		default:
			// This points straight at the other node, so both control points lie on the segment
			// and the curve is a straight line.
			tangent = tangent.normalized * tangentFactor;
			break;
		}
		return tangent;
	}

	//---------------------------------------------------------------------------
	static Vector3 CalcPosition( BCR_TPS_PathNode a_fromNode, BCR_TPS_PathNode a_toNode, BCR_TPS_Direction a_moveDirection, float a_normalizedTime )
	{
		// Builds a cubic Bezier from start, start plus the out tangent, end plus the in tangent,
		// and end. The tangents come from a_fromNode's stored link in a_moveDirection, so a_toNode
		// should be that linked node.
		var	fromPosition = a_fromNode.transform.position;
		var	toPosition = a_toNode.transform.position;

		var	a_outTangent = a_fromNode.GetWorldOutTangent( a_moveDirection );
		var	a_inTangent = a_fromNode.GetWorldInTangent( a_moveDirection, a_toNode );

		return BCR_TPS_Utility.CalcBezier( fromPosition, fromPosition + a_outTangent, toPosition + a_inTangent, toPosition, a_normalizedTime );
	}

	//---------------------------------------------------------------------------
	public static void InterpolatePath
	(
		BCR_TPS_PathNode	a_startNode,
		BCR_TPS_PathNode	a_endNode,
		BCR_TPS_Direction	a_moveDirection,
		float				a_time,
		out Vector3			a_position,
		out Quaternion		a_rotation
	)
	{
		a_position	= CalcPosition( a_startNode, a_endNode, a_moveDirection, a_time );
		// The rotation uses the same time value as the position. Quaternion.Lerp clamps that time
		// to the range 0 to 1.
		a_rotation	= Quaternion.Lerp( a_startNode.transform.rotation, a_endNode.transform.rotation, a_time );
	}

	//---------------------------------------------------------------------------
	public static void InterpolateCameraPath
	(
		BCR_TPS_PathNode	a_startNode,
		BCR_TPS_PathNode	a_endNode,
		float				a_time,
		out Quaternion		a_pivotLocalRotation,
		out Vector3			a_cameraLocalPosition,
		out Quaternion		a_cameraLocalRotation
	)
	{
		// The three camera values are blended independently of one another. Slerp and Lerp clamp
		// the time to the range 0 to 1.
		a_pivotLocalRotation	= Quaternion.Slerp( a_startNode.GetCameraPivotRotation(), a_endNode.GetCameraPivotRotation(), a_time );
		a_cameraLocalPosition	= Vector3.Lerp( a_startNode.m_cameraPosition, a_endNode.m_cameraPosition, a_time );
		a_cameraLocalRotation	= Quaternion.Slerp( a_startNode.GetCameraRotation(), a_endNode.GetCameraRotation(), a_time );
	}
}
