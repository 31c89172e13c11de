/*
 * Draws a trail behind this object as a line mesh built from a ring buffer of sampled positions.
 * While active, LateUpdate starts a new node at most once per m_timeInterval and keeps moving the
 * newest node with the transform, storing the travelled distance and a timestamp. Every frame it
 * also shifts all stored nodes by the relative velocity given to Begin. OnWillRenderObject writes
 * nodes from newest to oldest into the line mesh, with color, width and UV taken from each node's
 * age. After End, sampling stops and the object deactivates itself m_time seconds later.
 */
using UnityEngine;

// RequireComponent
[RequireComponent(typeof(MeshRenderer))]

[AddComponentMenu("BCR/TPS/TPS_CurveTrail")]
public class BCR_TPS_CurveTrail : BCR_TPS_TrailBase {
	//---------------------------------------------------------------------
	// Const
	//---------------------------------------------------------------------
	private const float	MinTimeInterval = 1.0f/60.0f;

	//---------------------------------------------------------------------
	// private
	//---------------------------------------------------------------------
	private class Node
	{
		public Vector3	position;
		public float	distance;
		public float	time;
	}
	[SerializeField]
	private float	m_time = 5.0f;
	[SerializeField]
	private float	m_startWidth = 1.0f;
	[SerializeField]
	private float	m_endWidth = 1.0f;
	[SerializeField]
	private Gradient	m_color = new Gradient();
	[SerializeField]
	private float	m_timeInterval = BCR_TPS_CurveTrail.MinTimeInterval;
	[SerializeField]
	private bool	m_uvRepeat = false;
	[SerializeField]
	private float	m_uvRepeatDistance = 1.0f;
	[SerializeField]
	private float	m_relativeVelocityBias = 1.0f;

	private Transform	m_transform;
	/// <summary>
	/// Ring buffer: m_nodeCount counts every node started since Begin, and a node lives at
	/// m_nodeCount % length, so once the buffer is full each new node overwrites the oldest.
	/// </summary>
	private Node[]		m_nodeList;
	/// <summary>
	/// Node that follows the transform every frame until the interval elapses; null right after
	/// Begin, so the first active frame always starts a node.
	/// </summary>
	private Node		m_currentNode = null;
	private int			m_nodeCount = 0;
	private Vector3		m_relativeVelocity = Vector3.zero;
	private float		m_moveDistance = 0.0f;
	private float		m_lastUpdateTime = 0.0f;
	private OBMEREX_LineMesh	m_lineMesh;
	private Mesh		m_mesh;
	private bool		m_active = false;
	private float		m_deactiveTime = 0.0f;

	//---------------------------------------------------------------------
	// public function
	//---------------------------------------------------------------------
	public override void Begin(Vector3 a_relativeVelocity)
	{
		m_active = true;
		this.gameObject.SetActive(true);
		m_nodeCount = 0;
		m_currentNode = null;
		m_moveDistance = 0.0f;
		m_lastUpdateTime = 0.0f;
		m_relativeVelocity = a_relativeVelocity * m_relativeVelocityBias;

		m_mesh.bounds = new Bounds(Vector3.zero, new Vector3(1.0f, 1.0f, 1.0f));
	}
	public override void End()
	{
		m_active = false;
		// Sampling stops now, but the object stays active for m_time more seconds, the age at
		// which the newest node reaches the end of the gradient.
		m_deactiveTime = Time.time + m_time;
	}
	public void Clear()
	{
		// Nodeの数を０にするだけ
		m_nodeCount = 0;
	}
	private void Awake()
	{
		m_transform = this.transform;
		m_timeInterval = Mathf.Max(m_timeInterval, MinTimeInterval);
		// Enough nodes to cover m_time seconds of samples, e.g. m_time 5 with interval 1/60 gives
		// CeilToInt(300) = 300 nodes.
		m_nodeList = new Node[Mathf.CeilToInt(m_time / m_timeInterval)];
		for(int i=0; i<m_nodeList.Length; i++)
		{
			m_nodeList[i] = new Node();
		}
		m_lineMesh = new OBMEREX_LineMesh();
		m_lineMesh.Setup(m_transform, true, true, false);
		m_lineMesh.SetNodeCount(m_nodeList.Length);

		// 特定メッシュが生成された状態に
		MeshFilter meshFilter	= gameObject.AddComponent<MeshFilter>();

        // mesh
        m_mesh					= m_lineMesh.GetMesh();
        // OBMEREX_LineMeshはコンポーネントを解除されるとdestroyされてしまうので注意
        // 生成したメッシュに固有な名前を付けて、他のオブジェクトからdestroyされないように保護
        m_mesh.name				= gameObject.name + "_Mesh";

        // add mesh filter
        meshFilter.mesh			= m_mesh;
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
	private void LateUpdate()
	{
		// UpdateNode
		for(int i=0, count=Mathf.Min(m_nodeCount, m_nodeList.Length); i<count; i++)
		{
			// Walks newest to oldest, e.g. with 300 nodes and m_nodeCount 305, i = 0 maps to index
			// 304 % 300 = 4.
			int nodeIndex = (m_nodeCount-i-1) % m_nodeList.Length;
			m_nodeList[nodeIndex].position += m_relativeVelocity * Time.deltaTime;
		}

		if(m_active)
		{
			Vector3	currentPosition = m_transform.position;
			if(m_currentNode == null || Time.time-m_lastUpdateTime >= m_timeInterval)
			{
				if(m_currentNode != null)
				{
					// Adds the gap between the finished node and the current position, so each
					// node's distance is the path length travelled since Begin, which the
					// repeating UVs use.
					m_moveDistance += Vector3.Magnitude(currentPosition - m_currentNode.position);
				}
				m_currentNode = m_nodeList[m_nodeCount % m_nodeList.Length];
				m_nodeCount++;
				m_lastUpdateTime = Time.time;
			}
			m_currentNode.position = currentPosition;
			m_currentNode.distance = m_moveDistance;
			m_currentNode.time = Time.time;
		}
		else
		{
			if(Time.time >= m_deactiveTime)
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	private void OnWillRenderObject()
	{
		int usedNodeCount = Mathf.Min(m_nodeCount, m_nodeList.Length);
		m_lineMesh.SetNodeCount(usedNodeCount);
		for(int i=0; i<usedNodeCount; i++)
		{
			int	nodeIndex = (m_nodeCount-i-1) % m_nodeList.Length;
			Node	node = m_nodeList[nodeIndex];
			// Age as a fraction of the trail lifetime, e.g. a node 2.5 s old with m_time 5 gives
			// 0.5, the gradient's midpoint and a width halfway between start and end.
			float	alpha = (Time.time - node.time) / m_time;
			Color	color = m_color.Evaluate(alpha);

			float	uv = alpha;
			if(m_uvRepeat && m_uvRepeatDistance > 0.0f)
			{
				// Repeats the texture every m_uvRepeatDistance units of travel, e.g. 3.5 units
				// with a repeat distance of 1 gives u = 3.5; a repeat distance of zero or less
				// falls back to the age-based value.
				uv = node.distance / m_uvRepeatDistance;
			}
			float	size = Mathf.Lerp(m_startWidth, m_endWidth, alpha);

			m_lineMesh.SetPosition(i, node.position);
			m_lineMesh.SetColor(i, color);
			m_lineMesh.SetTexCoord(i, uv);
			m_lineMesh.SetWidth(i, size);
		}
		
        // Runs for each camera that renders this object, so the mesh is rebuilt against
        // Camera.current.
        m_lineMesh.UpdateMesh(Camera.current);
	}
	private void OnDestroy()
	{
		if(m_lineMesh != null)
		{
			// Releases the line mesh when the trail is destroyed, and the null assignment keeps a
			// second call from repeating it.
			m_lineMesh.Cleanup();
			m_lineMesh = null;
		}
	}

	// private function
	private void UpdateNode()
	{
	}
}
