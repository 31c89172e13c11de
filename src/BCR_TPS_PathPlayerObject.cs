/*
 * A MonoBehaviour that owns a path player, acts as its target and copies each reported pose onto
 * its own transform. Awake builds the player and places it on the default node, and Start
 * optionally begins a move in the default direction. Each frame, Update feeds speed times the
 * frame delta as a distance. The ladder callbacks are empty, so this object is not moved during
 * ladder sections.
 */
using UnityEngine;

public class BCR_TPS_PathPlayerObject : MonoBehaviour, BCR_TPS_PathPlayer.TargetHandler
{
	[SerializeField]
	private float m_speed = 1f;
	[SerializeField]
	private bool m_autoRun = true;
	[SerializeField]
	private BCR_TPS_PathNode m_defaultNode;
	[SerializeField]
	private BCR_TPS_Direction m_defaultDirection;

	[SerializeField]
	private bool m_lookAtMoveDirection;

	private Transform m_transform = null;
	private BCR_TPS_PathPlayer m_pathPlayer;

	/// <summary>
	/// Reparents before assigning, so the given world pose is kept under the new parent.
	/// </summary>
	void BCR_TPS_PathPlayer.TargetHandler.OnNodeSet( Transform a_attachNode, Vector3 a_position, Quaternion a_rotation )
	{
		m_transform.parent = a_attachNode;
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
	}
		
	void BCR_TPS_PathPlayer.TargetHandler.OnMoveStart( Vector3 a_position, Quaternion a_rotation )
	{
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnMove( Vector3 a_position, Quaternion a_rotation )
	{
		// Facing comes from the step between the old and new positions, read before the position
		// is overwritten; a zero step keeps the previous rotation.
		if( m_lookAtMoveDirection ){
			Vector3 move = Vector3.Normalize( a_position - m_transform.position );
			if( move != Vector3.zero ){
				m_transform.rotation = Quaternion.LookRotation( move );
			}
		}else{
			m_transform.rotation = a_rotation;
		}
		m_transform.position = a_position;
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnMoveEnd( Vector3 a_position, Quaternion a_rotation )
	{
		m_transform.position = a_position;
		m_transform.rotation = a_rotation;
	}


	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveStart( Vector3 a_position, Quaternion a_rotation )
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSection( BCR_TPS_PathPlayer.LadderMoveState a_state )
	{
	}
	
	void BCR_TPS_PathPlayer.TargetHandler.OnLadderSectionMove( Vector3 a_position, float a_progress )
	{
	}

	void BCR_TPS_PathPlayer.TargetHandler.OnLadderMoveEnd( Vector3 a_position, Quaternion a_rotation )
	{
	}

	public void SetCurrentNode( BCR_TPS_PathNode a_node )
	{
		m_pathPlayer.SetCurrentNode( a_node );
	}

	public void Move( BCR_TPS_Direction a_direction )
	{
		m_pathPlayer.Move( a_direction );
	}

	public void Pause( bool a_paused )
	{
		m_pathPlayer.Pause( a_paused );
	}

	public BCR_TPS_PathPlayer GetPathPlayer()
	{
		return m_pathPlayer;
	}

	private void Awake()
	{
		m_transform = GetComponent<Transform>();
		m_pathPlayer = new BCR_TPS_PathPlayer( this );
		m_pathPlayer.SetCurrentNode( m_defaultNode );
	}

	private void Start()
	{
		if( m_autoRun ){
			m_pathPlayer.Move( m_defaultDirection );
		}
	}

	private void Update()
	{
		// m_speed is therefore distance per unit of BCR_TPS_Time's delta.
		float moveSpeed = m_speed * BCR_TPS_Time.GetDeltaTime();
		m_pathPlayer.Update( moveSpeed );
	}
}
