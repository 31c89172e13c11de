/*
 * Rewrites the MeshFilter's mesh from copies of its first vertices and UVs, so each change starts
 * from the original shape instead of compounding. Apply scales each vertex per axis, paints all
 * vertices one colour and maps each UV to base times scale plus offset. The setters call it at
 * once, and LateUpdate calls it whenever a public field differs from what was last applied.
 */
using UnityEngine;

/// <summary>
/// メッシュ編集。MeshFilterのメッシュの頂点カラー、頂点スケール、UVのオフセットとスケールを書き換える。
/// The original vertices and UVs are kept on first use; the setters apply at once, and LateUpdate
/// applies values written straight into the public fields (e.g. m_uvOffset.y -= speed).
/// </summary>
public class OBMEREX_MeshModifier : MonoBehaviour
{
	public Color	m_color		= Color.white;
	public Vector3	m_scale		= Vector3.one;
	public Vector2	m_uvOffset	= Vector2.zero;
	public Vector2	m_uvScale	= Vector2.one;

	private Mesh		m_mesh;
	private Vector3[]	m_baseVertices;
	private Vector2[]	m_baseUV;

	// 最後に反映した値
	private Color	m_appliedColor;
	private Vector3	m_appliedScale;
	private Vector2	m_appliedUVOffset;
	private Vector2	m_appliedUVScale;
	/// <summary>
	/// This stays false until an Apply succeeds. While no mesh is found, LateUpdate therefore keeps
	/// retrying every frame.
	/// </summary>
	private bool	m_applied = false;

	public void SetColor( Color a_color )
	{
		m_color = a_color;
		Apply();
	}

	public void SetScale( Vector3 a_scale )
	{
		m_scale = a_scale;
		Apply();
	}

	public void SetUVOffsetScale( Vector2 a_offset, Vector2 a_scale )
	{
		m_uvOffset	= a_offset;
		m_uvScale	= a_scale;
		Apply();
	}

	private void LateUpdate()
	{
		if( !m_applied || m_color != m_appliedColor || m_scale != m_appliedScale
			|| m_uvOffset != m_appliedUVOffset || m_uvScale != m_appliedUVScale )
		{
			Apply();
		}
	}

	private bool SetupMesh()
	{
		if( m_mesh != null )
		{
			return true;
		}
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if( meshFilter == null || meshFilter.mesh == null )
		{
			return false;
		}
		// MeshFilter.mesh gives this object its own copy of the mesh, so these edits do not reach
		// other objects that share the asset.
		m_mesh			= meshFilter.mesh;
		m_baseVertices	= m_mesh.vertices;
		m_baseUV		= m_mesh.uv;
		return true;
	}

	private void Apply()
	{
		if( !SetupMesh() )
		{
			return;
		}

		Vector3[]	vertices	= new Vector3[ m_baseVertices.Length ];
		Color[]		colors		= new Color[ m_baseVertices.Length ];
		for( int i = 0; i < vertices.Length; ++i )
		{
			Vector3 v	= m_baseVertices[ i ];
			vertices[ i ]	= new Vector3( v.x * m_scale.x, v.y * m_scale.y, v.z * m_scale.z );
			colors[ i ]		= m_color;
		}

		Vector2[]	uv = new Vector2[ m_baseUV.Length ];
		for( int i = 0; i < uv.Length; ++i )
		{
			Vector2 t	= m_baseUV[ i ];
			// For example, base (0.5, 0.5) with scale (0.25, 0.5) and offset (0.75, 0) becomes
			// (0.875, 0.25).
			uv[ i ]		= new Vector2( t.x * m_uvScale.x + m_uvOffset.x, t.y * m_uvScale.y + m_uvOffset.y );
		}

		m_mesh.vertices	= vertices;
		m_mesh.colors	= colors;
		m_mesh.uv		= uv;

		m_appliedColor		= m_color;
		m_appliedScale		= m_scale;
		m_appliedUVOffset	= m_uvOffset;
		m_appliedUVScale	= m_uvScale;
		m_applied			= true;
	}
}
