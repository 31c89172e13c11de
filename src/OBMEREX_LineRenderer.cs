/*
 * Draws a camera-facing band through points set with SetPosition. It creates its OBMEREX_LineMesh
 * on first use and rebuilds the mesh for each camera just before that camera renders this object;
 * the mesh is destroyed along with the component.
 */
using UnityEngine;

/// <summary>
/// ラインレンダラー。SetPositionで設定したワールド座標の点を結ぶ帯を、カメラに向けてこの
/// オブジェクトのMeshFilterに描く(OBMEREX_LineMesh)。
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class OBMEREX_LineRenderer : MonoBehaviour
{
	[SerializeField]
	private float	m_width = 0.1f;

	private OBMEREX_LineMesh	m_lineMesh;
	private int					m_vertexCount;

	private void Setup()
	{
		if( m_lineMesh != null )
		{
			return;
		}
		m_lineMesh = new OBMEREX_LineMesh();
		// Local mode writes the vertices in this object's space to match the MeshFilter on it. The
		// dynamic flag is set because the mesh is rebuilt on every render.
		m_lineMesh.Setup( transform, true, true, false );

		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if( meshFilter == null )
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
		}
		meshFilter.mesh = m_lineMesh.GetMesh();
	}

	public void SetVertexCount( int a_count )
	{
		Setup();
		m_vertexCount = a_count;
		m_lineMesh.SetNodeCount( a_count );
		for( int i = 0; i < a_count; ++i )
		{
			m_lineMesh.SetColor( i, Color.white );
			m_lineMesh.SetWidth( i, m_width );
			// U runs evenly from 0 at the first point to 1 at the last; 5 points get 0, 0.25, 0.5,
			// 0.75 and 1.
			m_lineMesh.SetTexCoord( i, ( a_count > 1 ) ? (float)i / ( a_count - 1 ) : 0.0f );
		}
	}

	public void SetPosition( int a_index, Vector3 a_position )
	{
		Setup();
		m_lineMesh.SetPosition( a_index, a_position );
	}

	private void OnWillRenderObject()
	{
		if( m_lineMesh != null && m_vertexCount > 0 )
		{
			// Camera.current is the camera about to render this object, so each camera gets a band
			// turned toward itself.
			m_lineMesh.UpdateMesh( Camera.current );
		}
	}

	private void OnDestroy()
	{
		if( m_lineMesh != null )
		{
			m_lineMesh.Cleanup();
			m_lineMesh = null;
		}
	}
}
