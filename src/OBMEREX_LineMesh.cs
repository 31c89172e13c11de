/*
 * Builds a ribbon mesh from nodes: callers set the node count, fill each node's position, colour,
 * width, U coordinate and normal through the setters, and UpdateMesh turns them into two vertices
 * per node joined by quads. The node arrays are reused between calls and only grow. UpdateMesh
 * does nothing until Setup has created the mesh, while the setters work on the arrays alone.
 */
using UnityEngine;

/// <summary>
/// 帯状のラインメッシュ。ノードごとにワールド座標の位置、色、幅、UのUV座標(と法線)を設定し、
/// UpdateMeshでノード一つにつき左右二頂点の帯を作る。
/// The band faces the camera given to UpdateMesh; without one it lies across the node normals when
/// normals are used, otherwise across the up axis of the owner transform. A local mesh is written
/// in the owner's space (for a MeshFilter on the owner), otherwise in world space. The mesh belongs
/// to this object; Cleanup destroys it.
/// </summary>
public class OBMEREX_LineMesh
{
	private Transform	m_transform;
	private bool		m_local;
	private bool		m_useNormal;
	private Mesh		m_mesh;

	/// <summary>
	/// Number of nodes in use; the arrays below may be longer because SetNodeCount never shrinks
	/// them, and only the first m_nodeCount entries are read.
	/// </summary>
	private int			m_nodeCount;
	private Vector3[]	m_positions	= new Vector3[ 0 ];
	private Vector3[]	m_normals	= new Vector3[ 0 ];
	private Color[]		m_colors	= new Color[ 0 ];
	private float[]		m_texCoords	= new float[ 0 ];
	private float[]		m_widths	= new float[ 0 ];

	/// <param name="a_transform">持ち主のTransform</param>
	/// <param name="a_local">持ち主のローカル座標で頂点を作る</param>
	/// <param name="a_dynamic">毎フレーム書き換えるメッシュ</param>
	/// <param name="a_useNormal">SetNormalの法線を使う</param>
	public void Setup( Transform a_transform, bool a_local, bool a_dynamic, bool a_useNormal )
	{
		m_transform	= a_transform;
		m_local		= a_local;
		m_useNormal	= a_useNormal;
		m_mesh		= new Mesh();
		if( a_dynamic )
		{
			m_mesh.MarkDynamic();
		}
	}

	public Mesh GetMesh()
	{
		return m_mesh;
	}

	public void Cleanup()
	{
		if( m_mesh != null )
		{
			Object.Destroy( m_mesh );
			m_mesh = null;
		}
	}

	public void SetNodeCount( int a_count )
	{
		// A negative count becomes zero. Array.Resize keeps existing entries, and shrinking leaves
		// the arrays alone, so after a count drops and rises again the re-exposed entries still
		// hold their earlier values.
		m_nodeCount = Mathf.Max( a_count, 0 );
		if( m_positions.Length < m_nodeCount )
		{
			System.Array.Resize( ref m_positions, m_nodeCount );
			System.Array.Resize( ref m_normals, m_nodeCount );
			System.Array.Resize( ref m_colors, m_nodeCount );
			System.Array.Resize( ref m_texCoords, m_nodeCount );
			System.Array.Resize( ref m_widths, m_nodeCount );
		}
	}

	/// <summary>
	/// These setters index the arrays directly, so an index at or past the array length throws,
	/// while one between m_nodeCount and the array length is stored but never read by UpdateMesh.
	/// </summary>
	public void SetPosition( int a_index, Vector3 a_position )	{ m_positions[ a_index ] = a_position; }
	public void SetNormal( int a_index, Vector3 a_normal )		{ m_normals[ a_index ] = a_normal; }
	public void SetColor( int a_index, Color a_color )			{ m_colors[ a_index ] = a_color; }
	public void SetTexCoord( int a_index, float a_texCoord )	{ m_texCoords[ a_index ] = a_texCoord; }
	public void SetWidth( int a_index, float a_width )			{ m_widths[ a_index ] = a_width; }

	public void UpdateMesh()
	{
		UpdateMesh( null );
	}

	public void UpdateMesh( Camera a_camera )
	{
		if( m_mesh == null )
		{
			return;
		}
		// The mesh is cleared first, so with fewer than two nodes it ends up empty rather than
		// keeping the previous band.
		m_mesh.Clear();
		if( m_nodeCount < 2 )
		{
			return;
		}

		// For example, 3 nodes give 6 vertices and (3 - 1) * 6 = 12 triangle indices, two
		// triangles per segment.
		int			vertexCount	= m_nodeCount * 2;
		Vector3[]	vertices	= new Vector3[ vertexCount ];
		Vector3[]	normals		= new Vector3[ vertexCount ];
		Color[]		colors		= new Color[ vertexCount ];
		Vector2[]	uv			= new Vector2[ vertexCount ];
		int[]		triangles	= new int[ ( m_nodeCount - 1 ) * 6 ];

		for( int i = 0; i < m_nodeCount; ++i )
		{
			// Each node's direction points to the next node, and the last node reuses the segment
			// arriving from the one before it, which is why at least two nodes are needed.
			Vector3 position	= m_positions[ i ];
			// 隣のノードへの向き
			Vector3 direction	= ( i + 1 < m_nodeCount ) ? m_positions[ i + 1 ] - position : position - m_positions[ i - 1 ];

			Vector3 up;
			// With a camera, up is the vector from the node to the camera, so the band turns its
			// face toward that camera.
			if( a_camera != null )
			{
				up = a_camera.transform.position - position;
			}
			else if( m_useNormal )
			{
				up = m_normals[ i ];
			}
			else
			{
				up = m_transform.up;
			}
			// The offset is perpendicular to both the direction and up and spans half the width
			// each way, so the band is m_widths[i] wide. If direction and up are parallel, the
			// cross product is zero, the offset stays zero and both vertices fall on the node.
			Vector3 side = Vector3.Cross( direction, up ).normalized * ( m_widths[ i ] * 0.5f );

			Vector3 normal		= up.normalized;
			vertices[ i * 2 ]		= position - side;
			vertices[ i * 2 + 1 ]	= position + side;
			// In local mode the world points are converted into the owner's space, so a MeshFilter
			// on that transform does not apply the transform twice.
			if( m_local )
			{
				vertices[ i * 2 ]		= m_transform.InverseTransformPoint( vertices[ i * 2 ] );
				vertices[ i * 2 + 1 ]	= m_transform.InverseTransformPoint( vertices[ i * 2 + 1 ] );
				normal					= m_transform.InverseTransformDirection( normal );
			}
			normals[ i * 2 ]		= normals[ i * 2 + 1 ]	= normal;
			colors[ i * 2 ]			= colors[ i * 2 + 1 ]	= m_colors[ i ];
			// U comes from the node, and V is 0 on the minus-side edge and 1 on the plus-side
			// edge.
			uv[ i * 2 ]				= new Vector2( m_texCoords[ i ], 0.0f );
			uv[ i * 2 + 1 ]			= new Vector2( m_texCoords[ i ], 1.0f );
		}

		for( int i = 0; i < m_nodeCount - 1; ++i )
		{
			int v = i * 2;
			int t = i * 6;
			// Vertices v and v+1 are one node's pair and v+2 and v+3 the next. The quad is split
			// into (v, v+1, v+2) and (v+2, v+1, v+3), which cross their shared edge in opposite
			// directions and so keep one winding.
			triangles[ t ]		= v;
			triangles[ t + 1 ]	= v + 1;
			triangles[ t + 2 ]	= v + 2;
			triangles[ t + 3 ]	= v + 2;
			triangles[ t + 4 ]	= v + 1;
			triangles[ t + 5 ]	= v + 3;
		}

		// Clear above removed the old triangles, so assigning a vertex array of a new size first
		// does not clash with old indices.
		m_mesh.vertices		= vertices;
		m_mesh.normals		= normals;
		m_mesh.colors		= colors;
		m_mesh.uv			= uv;
		m_mesh.triangles	= triangles;
		// The bounds are recomputed because the vertices change on every update, and culling uses
		// the bounds.
		m_mesh.RecalculateBounds();
	}
}
