/*
 * Builds a camera-facing particle trail behind a moving object as one dynamic mesh. While the
 * trail is active, LateUpdate drops particles at fixed spacing along the path moved since the last
 * frame into a 64-slot ring buffer, then gathers the ones still within their lifetime. Each time a
 * camera is about to render the object, the particles are bucketed by depth, written from the
 * highest bucket down as copies of m_particleMesh turned toward that camera, and uploaded to the
 * mesh. Begin resets the buffer. End stops emission, and the object hides itself once the newest
 * particle's lifetime has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティクルを使った軌跡を描画するクラス.
/// </summary>
[AddComponentMenu("BCR/TPS/TPS_ParticleTrail")]
[RequireComponent(typeof(MeshRenderer))]
public class BCR_TPS_ParticleTrail : BCR_TPS_TrailBase
{
	/// <summary>
	/// UVアニメの種類.
	/// </summary>
	public enum UVAnimation
	{
		None,	// UV固定.
		Frame,	// フレームアニメ.
	}

	/// <summary>
	/// パーティクルのメッシュ.
	/// </summary>
	[SerializeField]
	private Mesh		m_particleMesh;

	/// <summary>
	/// パーティクルの寿命.
	/// </summary>
	[SerializeField]
	private float		m_particleLifeTime = 1.0f;

	/// <summary>
	/// 補間間隔.
	/// 単位はメートル.先頭からこの距離だけ離れてるところに登録.
	/// </summary>
	[SerializeField]
	private float		m_interval = 0.1f;

	/// <summary>
	/// 軌跡の寿命に応じた色の係数.
	/// </summary>
	[SerializeField]
	private Gradient	m_color = new Gradient();

	/// <summary>
	/// 軌跡の寿命に応じた大きさ.
	/// </summary>
	[SerializeField]
	private AnimationCurve	m_scale;

	/// <summary>
	/// UVアニメの種類.
	/// </summary>
	[SerializeField]
	private UVAnimation	m_uvAnimation;

	/// <summary>
	/// UVのサイズ.
	/// </summary>
	[SerializeField]
	private Vector2 m_uvSize = Vector2.one;

	/// <summary>
	/// フレームアニメの横分割数.
	/// </summary>
	[SerializeField]
	private int m_frameNumX = 1;

	/// <summary>
	/// フレームアニメの縦分割数.
	/// </summary>
	[SerializeField]
	private int m_frameNumY = 1;

	/// <summary>
	/// 相対速度の影響率.
	/// </summary>
	[SerializeField]
	private float m_relativeVelocityBias = 1.0f;

	/// <summary>
	/// パーティクル情報.
	/// </summary>
	private class Particle
	{
		/// <summary>
		/// 発生位置.
		/// </summary>
		public Vector3				point;

		/// <summary>
		/// 移動ベクトル.
		/// </summary>
		public Vector3				moveVec;
 
		/// <summary>
		/// Pointが登録された時間.
		/// </summary>
		public float				time;

		/// <summary>
		/// 出現して、何秒経過しているか.
		/// </summary>
		public float				elapsed;

		/// <summary>
		/// カメラから見た深度.
		/// </summary>
		public float				depth;

		/// <summary>
		/// ノード.
		/// </summary>
		public LinkedListNode<Particle>	node;

		public Particle()
		{
			node	= new LinkedListNode<Particle>( this );
		}
	}

	/// <summary>
	/// キャッシュ.
	/// </summary>
	private Transform						m_transform;

	/// <summary>
	/// パーティクルの頂点リスト
	/// </summary>
	private Vector3[]						m_particleVertices;					// 元のパーティクルの頂点リストをキャッシュしておく.

	/// <summary>
	/// パーティクルの色リスト
	/// </summary>
	private Color[]							m_particleColors;					// 元のパーティクルの色リストをキャッシュしておく.

	/// <summary>
	/// パーティクルの法線リスト
	/// </summary>
	private Vector3[]						m_particleNormals;					// 元のパーティクルの法線リストをキャッシュしておく.

	/// <summary>
	/// パーティクルのUVリスト
	/// </summary>
	private Vector2[]						m_particleUvs;						// 元のパーティクルのUV座標リストをキャッシュしておく.

	/// <summary>
	/// パーティクルの三角形リスト
	/// </summary>
	private int[]							m_particleTriangles;				// 元のパーティクルの三角形リストをキャッシュしておく.

	/// <summary>
	/// メッシュ.
	/// </summary>
	private Mesh							m_mesh;

	/// <summary>
	/// メッシュの頂点リスト
	/// </summary>
	private Vector3[]						m_meshVertices;						// 自分のメッシュ頂点リストキャッシュしておく.

	/// <summary>
	/// メッシュの色リスト
	/// </summary>
	private Color[]							m_meshColors;						// 自分のメッシュ色リストをキャッシュしておく.

	/// <summary>
	/// メッシュの法線リスト
	/// </summary>
	private Vector3[]						m_meshNormals;						// 自分のメッシュ法線リストをキャッシュしておく.

	/// <summary>
	/// メッシュのUVリスト
	/// </summary>
	private Vector2[]						m_meshUvs;							// 自分のメッシュUV座標リストをキャッシュしておく.

	/// <summary>
	/// メッシュの三角形リスト
	/// </summary>
	private int[]							m_meshTriangles;					// 自分のメッシュ三角形リストをキャッシュしておく.

	/// <summary>
	/// パーティクルリスト.
	/// </summary>
	private Particle[]						m_pointList;

	/// <summary>
	/// 次のリストインデックス.
	/// </summary>
	private int								m_nextPointIndex;

	/// <summary>
	/// 有効ノードの数.
	/// </summary>
	private int								m_pointCount;
	/// <summary>
	/// ホログラム化時に、移動開始座標を決める.
	/// </summary>
	private Vector3							m_prevPosition;

	/// <summary>
	/// ホログラム化時に、ある程度余った座標を次回のホログラム化時に、持越し.
	/// </summary>
	private float							m_carryOverDistance;

	/// <summary>
	/// ホログラム化が有効なのかどうか.
	/// </summary>
	private bool							m_active;

	/// <summary>
	/// フレーム数.
	/// </summary>
	private int								m_frameNum;

	/// <summary>
	/// 飛散中のパーティクル.
	/// </summary>
	private List<Particle>					m_drawableParticleList;

	/// <summary>
	/// 描画順番テーブル.
	/// </summary>
	private List<Particle>[]					m_drawOrderTable;

	/// <summary>
	/// 無効化される時間.
	/// </summary>
	private float							m_deactiveTime;

	/// <summary>
	/// 相対加速度ベクトル.
	/// </summary>
	private Vector3							m_relativeVelocity;

	//-------------------------------------------------------------------------
	/// <summary>
	/// 開始.
	/// </summary>
	public override void Begin( Vector3 a_relativeVelocity )
	{
		gameObject.SetActive( true );

		// A zero count hides every slot left from an earlier run without clearing it.
		// m_prevPosition starts the first segment here, so no particles fill the jump from the old
		// position.
		m_pointCount			= 0;
		m_nextPointIndex		= 0;
		m_prevPosition			= m_transform.position;
		m_carryOverDistance		= 0.0f;

		// Scaled by m_relativeVelocityBias and added to every new particle's drift. A bias of zero
		// leaves only the random spread.
		m_relativeVelocity		= a_relativeVelocity * m_relativeVelocityBias;

		// A unit box at the origin, kept until the first render recalculates the bounds from the
		// built vertices.
		m_mesh.bounds = new Bounds( Vector3.zero, Vector3.one );

		m_active = true;
	}

	/// <summary>
	/// 終了.
	/// </summary>
	public override void End()
	{
		m_active = false;
		// Emission stops now, but drawing continues until the newest particle has lived for
		// m_particleLifeTime.
		m_deactiveTime = BCR_TPS_Time.GetTime() + m_particleLifeTime;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Awake()
	{
		m_transform = GetComponent<Transform>();

		// --- キャッシュを決める ---
		m_particleTriangles = m_particleMesh.triangles;
		// Copies of the source mesh arrays are cached. Missing colors, normals or UVs become empty
		// arrays, so their per-particle loops later copy nothing.
		m_particleVertices = m_particleMesh.vertices;
		m_particleColors = m_particleMesh.colors;
		if ( m_particleColors == null ) {
			// ない場合、空の配列.
			m_particleColors = new Color[0];
		}
		m_particleNormals = m_particleMesh.normals;
		if ( m_particleNormals == null ) {
			// ない場合、空の配列.
			m_particleNormals = new Vector3[0];
		}
		m_particleUvs = m_particleMesh.uv;
		if ( m_particleUvs == null ) {
			// ない場合、空の配列.
			m_particleUvs = new Vector2[0];
		}
		m_mesh = new Mesh();
		m_mesh.MarkDynamic();
		m_mesh.name = gameObject.name + "_Mesh";
		// The generated mesh is attached through a new MeshFilter and drawn by the required
		// MeshRenderer.
		MeshFilter	filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = m_mesh;

		m_prevPosition = m_transform.position;
		m_carryOverDistance = 0.0f;

		m_nextPointIndex	= 0;
		m_pointCount		= 0;
		// Capacity is fixed at 64 particles. The ring buffer, the draw buckets and the mesh arrays
		// are all sized from this length.
		m_pointList = new Particle[64];
		for ( int i = 0; i < m_pointList.Length; ++i )
		{
			m_pointList[i] = new Particle();
		}

		// 描画テーブルを作る.
		m_drawOrderTable = new List<Particle>[m_pointList.Length];
		for ( int i = 0; i < m_drawOrderTable.Length; ++i )
		{
			m_drawOrderTable[i] = new List<Particle>( 4 );
		}

		m_drawableParticleList	= new List<Particle>( m_pointList.Length );

		// 頂点列を作成.
		m_meshVertices	= new Vector3[ m_particleVertices.Length * m_pointList.Length ];
		// Each array holds one copy of the source data per slot, so a 4-vertex quad gives 256
		// vertices.
		m_meshColors	= new Color[ m_particleColors.Length * m_pointList.Length ];
		m_meshNormals	= new Vector3[ m_particleNormals.Length * m_pointList.Length ];
		m_meshUvs		= new Vector2[ m_particleUvs.Length * m_pointList.Length ];
		m_meshTriangles	= new int[ m_particleTriangles.Length * m_pointList.Length ];

		// フレーム数.
		m_frameNum		= m_frameNumY * m_frameNumX;
	}

	/// <summary>
	/// 更新（遅め）.
	/// </summary>
	private void LateUpdate()
	{
		// Particles are added only between Begin and End. After End the buffer keeps aging until
		// m_deactiveTime, checked against BCR_TPS_Time, and then the object hides.
		if ( m_active )
		{
			// 1フレーム前から今フレームまで保管して、ポイントを加える.
			AddParticle();
		}
		else
		{
			if ( BCR_TPS_Time.GetTime() >= m_deactiveTime )
			{
				gameObject.SetActive( false );
				return;
			}
		}

		// 更新
		UpdateParticle();
	}

	/// <summary>
	/// 描画開始時コールバック.
	/// </summary>
	private void OnWillRenderObject()
	{
		// 描画処理.
		DrawParticle( Camera.current );
	}

	/// <summary>
	/// パーティクル追加.
	/// 1フレーム前から今フレームまで保管して、パーティクルを加える.
	/// </summary>
	void AddParticle()
	{
		Vector3		moveVec	= m_transform.position - m_prevPosition;
		float		len		= moveVec.magnitude;

		// No movement adds nothing and keeps the carried distance for the next frame.
		if ( len == 0.0f )
		{
			return;
		}

		Vector3	dir = moveVec / len;
		// Distance left over from the previous frame is added, so spacing stays even across
		// frames. With m_interval 0.1, a carry of 0.03 and a move of 0.25 give len 0.28 and num 2.
		// Points go at 0.03 and 0.13 along dir from m_prevPosition, and 0.08 is carried over.
		len += m_carryOverDistance;

		// 最初の1個目.
		Vector3	interpolatedPosition = m_prevPosition + dir * m_carryOverDistance;
		Vector3	interpolatedMove = dir * m_interval;
		int	num = (int)( len / m_interval );
		for ( int i = 0; i < num; ++i )
		{
			m_pointList[m_nextPointIndex].time	= Time.time;
			m_pointList[m_nextPointIndex].point	= interpolatedPosition;
			// Drift is a random offset inside a unit circle, scaled by 0.1 to 0.4 and turned by
			// LookRotation so it lies across the travel direction, plus the relative velocity.
			m_pointList[m_nextPointIndex].moveVec	=	Quaternion.LookRotation( dir, Vector3.up )
													*	(Vector3)UnityEngine.Random.insideUnitCircle
													*	UnityEngine.Random.Range( 0.1f , 0.4f )
													+	m_relativeVelocity;

			// The index wraps at 64 and the count is capped there, so once the buffer is full the
			// oldest slot is overwritten.
			m_nextPointIndex = ( m_nextPointIndex + 1 ) % m_pointList.Length;
			m_pointCount++;
			if ( m_pointCount > m_pointList.Length ) { m_pointCount = m_pointList.Length; }

			// 加える
			interpolatedPosition += interpolatedMove;
			len -= m_interval;
		}

		m_carryOverDistance = len;
		m_prevPosition = m_transform.position;

		// 有効ノードが、時間切れになっているものがないか調べて、
		// 長くなりすぎないようにする.
		int		pointCount = m_pointCount;
		for ( int i = 0; i < pointCount; ++i )
		{
			// Walks back from the newest slot at m_nextPointIndex - 1, wrapping below zero to the
			// end of the array.
			int	checkIndex = m_nextPointIndex - 1 - i;
			if ( checkIndex < 0 ) { checkIndex += m_pointList.Length; }

			// Each expired entry among the counted ones lowers the count by one, so the oldest
			// entries drop out of range.
			if ( ( Time.time - m_pointList[checkIndex].time ) > m_particleLifeTime )
			{
				m_pointCount--;

				// 無効.
				if ( m_pointCount < 0 ) { m_pointCount = 0; }
			}
		}
	}

	/// <summary>
	/// パーティクル 更新.
	/// 描画するパーティクルのみを登録しておく.
	/// ソートは描画時に行う.
	/// </summary>
	private void UpdateParticle()
	{
		// 描画順番リストを初期化する.
		m_drawableParticleList.Clear();

		// ループの外側で時間をとっておく.
		float	timeNow = Time.time;

		for ( int i = 0; i < m_pointCount; ++i )
		{
			// 表示するかどうか調べる.

			// 有効な時間でなければスキップ.
			int	pointIndex = m_nextPointIndex - 1 - i;
			if ( pointIndex < 0 ) { pointIndex += m_pointList.Length; }
			Particle	particle = m_pointList[pointIndex];
			particle.elapsed = timeNow - particle.time;
			// Slots still at time zero have not been written since Awake. Other slots are skipped
			// once they are older than the lifetime. Elapsed is kept for drift, color, size and
			// UV.
			if ( particle.time == 0 || particle.elapsed > m_particleLifeTime ) {
				// time==0は実行時に、交流の範囲をはじいておく.
				continue;
			}

			// リストに登録.
			m_drawableParticleList.Add( particle );
		}
	}

	/// <summary>
	/// 描画.
	/// </summary>
	private void DrawParticle_Sort( Camera a_camera )
	{
		// カメラから遠い順に並び変えるので、カメラ位置から最も遠い位置を求める.
		float	zMin = float.MaxValue;
		float	zMax = float.MinValue;

		// 描画テーブルをクリアしておく.
		for ( int i = 0; i < m_drawOrderTable.Length; ++i )
		{
			m_drawOrderTable[i].Clear();
		}

		// 深度を求める.
		// 同時に深度の最大最小値を求める.
		for ( int i = 0; i < m_drawableParticleList.Count; ++i )
		{
			Particle	particle = m_drawableParticleList[i];
			Vector3		viewPosition = a_camera.WorldToViewportPoint( particle.point );	// ViewレーでのXYZで取得されるので、Z成分を深度とみなす.
			particle.depth = viewPosition.z;
			zMin = Mathf.Min( particle.depth , zMin );
			zMax = Mathf.Max( particle.depth , zMax );
		}

		// 深度値を求める.
		float	z = zMax - zMin;
		// When depths are spread, each particle goes to a bucket by its share of the range. With
		// 64 buckets, zMin 2, zMax 6 and depth 5, the bucket is floor(63 * 0.75) = 47.
		if ( z > 0.0f )
		{
			for ( int i = 0; i < m_drawableParticleList.Count; ++i )
			{
				Particle	particle = m_drawableParticleList[i];

				// リストへ登録する分のインデックスを計算する.
				int		index = Mathf.FloorToInt( ( m_drawOrderTable.Length - 1 ) * Mathf.Clamp01( ( particle.depth - zMin ) / z ) );

				// 描画用リストへ登録する.
				m_drawOrderTable[index].Add( particle );
			}
		}
		else
		{
			// 深度値が差がない場合.
			for ( int i = 0; i < m_drawableParticleList.Count; ++i )
			{
				// When all depths match, or the list is empty and zMax - zMin is negative,
				// particle i goes to bucket i. This fits because at most 64 particles are
				// drawable.
				m_drawOrderTable[i].Add( m_drawableParticleList[i] );
			}
		}
	}

	/// <summary>
	/// 描画.
	/// </summary>
	private void DrawParticle_CreateMesh()
	{
		// Camera.current is the camera being rendered, since this runs from OnWillRenderObject.
		Transform	cameraTransform = Camera.current.GetComponent<Transform>();
		Vector3		cameraPosition = cameraTransform.position;
		Quaternion	cameraRotation = cameraTransform.rotation;
		Matrix4x4	worldToLocal = m_transform.worldToLocalMatrix;
		int			vertNum = 0;
		int			vertPos = 0;
		int			vertCol = 0;
		int			vertNrm = 0;
		int			vertUv = 0;
		int			trishPos = 0;
		// Buckets are read from the highest index, the farthest from the camera, down to the
		// nearest, so farther particles come first in the vertex and index lists.
		for ( int drawIndex = m_drawOrderTable.Length - 1; drawIndex >= 0; drawIndex-- )
		{
			// 描画リストを描く.
			for ( int particleIndex = 0; particleIndex < m_drawOrderTable[drawIndex].Count; ++particleIndex )
			{
				// 値を計算にてかえす.
				Particle	particle = m_drawOrderTable[drawIndex][particleIndex];
				Vector3		particlePosition = particle.point;
				// The current position is the spawn point plus drift times age.
				particlePosition += particle.moveVec * particle.elapsed;
				Vector3		cameraForward = cameraPosition - particlePosition;
				// Points the particle's forward axis at the camera and keeps the camera's up as
				// its up.
				Quaternion	particleRotation = Quaternion.LookRotation( cameraForward, cameraRotation * Vector3.up );

				// 寿命による係数.
				float		t = Mathf.Clamp01( particle.elapsed / m_particleLifeTime );

				// UV.
				float	uvX = 0.0f;
				float	uvY = 0.0f;
				if ( m_uvAnimation == UVAnimation.Frame )
				{
					// フレームアニメの場合.
					int	index = (int)( m_frameNum * t );
					// The frame index steps through the grid row by row. With 4 by 2 frames and t
					// of 0.6, the index is 4, the first cell of the second row.
					uvX = m_uvSize.x * ( index % m_frameNumX );
					uvY = m_uvSize.y * ( index / m_frameNumX );
				}

				// 乗算色.
				Color	color = ( m_color != null ) ? m_color.Evaluate( t ) : Color.white;

				// 大きさ.
				float	scaling = ( m_scale != null ) ? m_scale.Evaluate( t ) : 1.0f;

				// 頂点を回転合成.
				for ( int meshVert = 0; meshVert < m_particleVertices.Length; ++meshVert )
				{
					// Each vertex is rotated, scaled and moved in world space, then converted to
					// this object's local space, because the mesh is drawn with this transform.
					m_meshVertices[vertPos] = worldToLocal.MultiplyPoint3x4( particlePosition + particleRotation * m_particleVertices[meshVert] * scaling );
					vertPos++;
				}
				for ( int meshVert = 0; meshVert < m_particleColors.Length; ++meshVert )
				{
					m_meshColors[vertCol] = m_particleColors[meshVert] * color;
					vertCol++;
				}
				for ( int meshVert = 0; meshVert < m_particleNormals.Length; ++meshVert )
				{
					m_meshNormals[vertNrm] = m_particleNormals[meshVert];
					vertNrm++;
				}
				for ( int meshVert = 0; meshVert < m_particleUvs.Length; ++meshVert )
				{
					m_meshUvs[vertUv] = new Vector2( uvX + m_particleUvs[meshVert].x, uvY + m_particleUvs[meshVert].y );
					vertUv++;
				}

				// インデックスを追加.
				int		offset = m_particleVertices.Length * vertNum;
				for ( int meshIndex = 0; meshIndex < m_particleTriangles.Length; ++meshIndex )
				{
					m_meshTriangles[trishPos] = offset + m_particleTriangles[meshIndex];
					trishPos++;
				}

				// 頂点数を加算.
				vertNum++;
			}
		}

		// 不要な描画をできる限り減らすために、指定インデックスを余りの部分に入れておく.
		int	lastIndex = m_particleVertices.Length * vertNum + m_particleTriangles[m_particleTriangles.Length - 1];

		// 余りのインデックスにlastIndexを当てはめる.
		for ( int i = trishPos; i < m_meshTriangles.Length; ++i )
		{
			// Unused triangle slots all repeat one index, so they form zero-area triangles that
			// cover no pixels.
			m_meshTriangles[i] = lastIndex;
		}
	}
	private void DrawParticle_ApplyMesh()
	{
		// Old data is cleared before the arrays are assigned. Bounds are recalculated so culling
		// follows the particles.
		m_mesh.Clear();
		m_mesh.vertices = m_meshVertices;
		m_mesh.colors = m_meshColors;
		m_mesh.normals = m_meshNormals;
		m_mesh.uv = m_meshUvs;
		m_mesh.triangles = m_meshTriangles;
		m_mesh.RecalculateBounds();
	}
	private void DrawParticle( Camera a_camera )
	{
		// Order matters: sorting fills the buckets that mesh building reads, and the mesh is
		// uploaded last.
		DrawParticle_Sort( a_camera );
		DrawParticle_CreateMesh();
		DrawParticle_ApplyMesh();
	}
}
