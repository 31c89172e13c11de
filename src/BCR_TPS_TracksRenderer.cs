using UnityEngine;

/// <summary>
/// 戦車のキャタピラの跡を描くクラス.
/// </summary>
public class BCR_TPS_TracksRenderer : MonoBehaviour
{
	/// <summary>
	/// 画面に表示するオフセット.
	/// </summary>
	[SerializeField]
	private Vector3			m_tracksOffset = Vector3.zero;

	/// <summary>
	/// トラックの表示対象.
	/// </summary>
	[SerializeField]
	private Collider		m_trackTarget;

	/// <summary>
	/// トラックの下方向（上でも下でもどっちでも使っていいでしょ）.
	/// </summary>
	[SerializeField]
	private Vector3			m_trackDirection = Vector3.down;

	/// <summary>
	/// トラックを生成する閾値.
	/// </summary>
	[SerializeField]
	private float			m_trackThresholdDistance = 0.2f;

	/// <summary>
	/// トラックのマテリアル.
	/// </summary>
	[SerializeField]
	private Material		m_tracksMaterial;

	/// <summary>
	/// 線の太さ.
	/// </summary>
	[SerializeField]
	private float			m_tracksWidth = 0.1f;

	/// <summary>
	/// ポイント間の間隔.
	/// </summary>
	[SerializeField]
	private float			m_interval = 0.02f;

	/// <summary>
	/// テクスチャの繰り返し変化時間.
	/// </summary>
	[SerializeField]
	private float			m_repeatDistance = 0.5f;

	/// <summary>
	/// 線の最大長.
	/// </summary>
	[SerializeField]
	private int				m_nodeNum = 64;

	/// <summary>
	/// キャッシュ.
	/// </summary>
	private Transform		m_transform;

	/// <summary>
	/// 最後にポイントが登録された時刻.
	/// </summary>
	private float			m_lastAddNodeTime;

	/// <summary>
	/// 軌跡のポイント.
	/// </summary>
	private Node[]			m_nodeList;

	/// <summary>
	/// 1つ手前の座標.
	/// </summary>
	private Node			m_prevNode;

	/// <summary>
	/// 累積距離.
	/// </summary>
	private float			m_distance;

	/// <summary>
	/// 登録数.
	/// </summary>
	private int				m_nodeCount;

	/// <summary>
	/// 軌跡が変化しているかどうか.
	/// </summary>
	private bool			m_hasChanged;

	/// <summary>
	/// ラインメッシュ.
	/// </summary>
	private OBMEREX_LineMesh	m_lineMesh;

	/// <summary>
	/// 前回追加した位置
	/// </summary>
	private Vector3			m_lastPosition = Vector3.zero;

	/// <summary>
	/// 軌跡のポイント.
	/// </summary>
	private class Node
	{
		/// <summary>
		/// 座標.
		/// </summary>
		public Vector3		position;

		/// <summary>
		/// 方向.
		/// </summary>
		public Vector3		direction;

		/// <summary>
		/// 法線.
		/// </summary>
		public Vector3		normal;

		/// <summary>
		/// 累積距離.
		/// </summary>
		public float		distance;

		/// <summary>
		/// 強さ.
		/// </summary>
		public float		intensity;
	}

	//-------------------------------------------------------------------------
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_transform			= transform;

		// ノードリスト.
		m_nodeList			= new Node[m_nodeNum];
		for ( int i = 0; i < m_nodeList.Length; ++i )
		{
			m_nodeList[i]	= new Node();
		}

		// Line Mesh.
		m_lineMesh			= new OBMEREX_LineMesh();
		m_lineMesh.Setup( m_transform, false, true, true );
		m_lineMesh.SetNodeCount( m_nodeNum );

		GameObject	go		= new GameObject( gameObject.name + "_TracksRenderer" );
		Renderer	renderer	= go.AddComponent<MeshRenderer>();
		renderer.material	= m_tracksMaterial;
		MeshFilter	mf	= go.AddComponent<MeshFilter>();
		mf.mesh			= m_lineMesh.GetMesh();
	}

	/// <summary>
	/// 開始.
	/// </summary>
	private void Start()
	{
		m_lastPosition = m_transform.position;
	}

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
	}

	/// <summary>
	/// 更新（遅め）.
	/// </summary>
	private void LateUpdate()
	{
		// 現在位置.
		Vector3	position = m_transform.position;

		// 移動していないならスキップ.
		if ( position == m_lastPosition ) { return; }

		// 移動したので記録.
		m_lastPosition = position;

		Vector3	pos		= position;
		Vector3	normal	= Vector3.up;

		// トラック.
		if ( m_trackTarget != null )
		{
			// Raycast.
			Ray	ray = new Ray( m_transform.position, m_trackDirection );
			RaycastHit	hitInfo;
			// Only the chosen collider is tested, so other ground never receives marks. If the ray
			// misses, the mark falls back to the object's own position with an upward normal.
			if ( m_trackTarget.Raycast( ray, out hitInfo, float.MaxValue ) )
			{
				// When the ground is farther away than the threshold, the object counts as
				// airborne, and no node is added for that frame.
				if ( hitInfo.distance > m_trackThresholdDistance ) { return; }
				pos		= hitInfo.point;
				normal	= hitInfo.normal;
			}
		}

		// ノード追加.
		AddNode( pos + m_tracksOffset, m_transform.forward, normal, 1.0f );
	}

	/// <summary>
	/// 廃棄.
	/// </summary>
	private void OnDestroy()
	{
		if ( m_lineMesh != null )
		{
			m_lineMesh.Cleanup();
		}
	}

	/// <summary>
	/// 軌跡ポイント追加.
	/// </summary>
	private void AddNode( Vector3 a_position, Vector3 a_direction, Vector3 a_normal, float a_intensity )
	{
		// 最小登録時間.
		if ( ( Time.time - m_lastAddNodeTime ) < m_interval )
		{
			return;
		}

		// 強さは負の値が入らないようにする.
		a_intensity	= Mathf.Max( a_intensity, 0.0f );

		// 距離を累積する.
		if ( m_prevNode != null )
		{
			// The mesh is rebuilt only when this node or the previous one has some intensity. Two
			// zero-intensity nodes in a row leave the line as it was.
			m_hasChanged	= a_intensity > 0.0f || m_prevNode.intensity > 0.0f;
			m_distance 	+= ( a_position - m_prevNode.position ).magnitude;
		}

		// インデックス.
		int	index				= m_nodeCount % m_nodeList.Length;
		m_nodeList[index].position	= a_position;
		m_nodeList[index].direction	= a_direction;
		m_nodeList[index].normal	= a_normal;
		m_nodeList[index].distance	= m_distance;
		m_nodeList[index].intensity	= a_intensity;
		m_prevNode					= m_nodeList[index];
		m_nodeCount++;

		// 最終登録時刻.
		m_lastAddNodeTime = Time.time;

		// 変化のないラインはメッシュを更新しない.
		if ( !m_hasChanged ) { return; }

		// メッシュ更新.
		UpdateMesh();
	}

	/// <summary>
	/// メッシュ更新.
	/// </summary>
	private void UpdateMesh()
	{
		// 必要有効ノード数.
		int	effectiveNodeCount	= Mathf.Min( m_nodeCount, m_nodeList.Length );

		// バーテックスバッファの数を変更.
		m_lineMesh.SetNodeCount( effectiveNodeCount );

		// 必要な個数にノードの位置、法線を登録する.
		if ( effectiveNodeCount >= 2 )
		{
			for ( int effectiveIndex = 0; effectiveIndex < effectiveNodeCount; ++effectiveIndex )
			{
				// Mesh node 0 is the newest point and the last mesh node is the oldest one still
				// kept.
				int	registIndex = ( m_nodeCount - effectiveIndex - 1 ) % m_nodeList.Length;
				Node	node		= m_nodeList[registIndex];

				// 位置情報登録.
				m_lineMesh.SetPosition( effectiveIndex, node.position );

				// 色情報を登録.
				m_lineMesh.SetColor( effectiveIndex, new Color( 1.0f, 1.0f, 1.0f, node.intensity) );

				// 法線情報を登録.
				m_lineMesh.SetNormal( effectiveIndex, node.normal );

				// テクスチャUV座標.
				m_lineMesh.SetTexCoord( effectiveIndex, node.distance / m_repeatDistance );

				// 太さ.
				m_lineMesh.SetWidth( effectiveIndex, m_tracksWidth );
			}
		}

		// 計算して、メッシュに値を返す.
		m_lineMesh.UpdateMesh();
	}
}
