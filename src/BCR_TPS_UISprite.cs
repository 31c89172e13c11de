/*
 * Draws a tinted, textured rectangle centred on the object as a two-triangle quad mesh. Public
 * fields and setters hold the wanted size, UV corners and colour. Update compares them with the
 * copies last written into the mesh and rewrites only the arrays that differ. CreateMesh builds
 * the mesh and attaches the filter and renderer. It runs from Start, Create, SetVisible or SetSize
 * whenever no mesh exists yet.
 */
using UnityEngine;

[AddComponentMenu("BCR/TPS/TPS_UISprite")]
public class BCR_TPS_UISprite : MonoBehaviour
{
  public Vector2 m_size = new Vector2( 1.0f, 1.0f );

  public Vector2 m_uvLT = new Vector2( 0, 1 );

  public Vector2 m_uvRB = new Vector2( 1, 0 );

  public Color m_color = Color.white;

  public Material m_material;

  private Mesh m_mesh;

  /// <summary>
  /// The m_mesh* fields hold the values last written into the mesh, and Update compares against
  /// them.
  /// </summary>
  private Vector2 m_meshSize;

  private Vector2 m_meshUVLT;

  private Vector2 m_meshUVRB;

  private Color m_meshColor;

	void Start()
  {
    if ( m_mesh == null ){
      CreateMesh();
    }
	}

  void Update()
  {
    if ( m_size != m_meshSize ){
      SetMeshSize();
    }

    if (m_uvLT != m_meshUVLT || m_uvRB != m_meshUVRB) {
      SetMeshUV();
    }
    
    if (m_color != m_meshColor) {
      SetMeshColor();
    }
  }
  
  public void Create( Vector2 a_size, Vector2 a_uvLT, Vector2 a_uvRB, Color a_color, Material a_material )
  {
    m_size = a_size;
    m_uvLT = a_uvLT;
    m_uvRB = a_uvRB;
    m_color = a_color;
    m_material = a_material;

    CreateMesh();
  }


  public void SetVisible( bool a_isVisible )
  {
    if ( m_mesh == null ){
      CreateMesh();
    }
    this.gameObject.SetActive( a_isVisible );
  }


  public bool IsVisible()
  {
    return this.gameObject.activeInHierarchy;
  }


  public void SetSize( Vector2 a_size )
  {
    m_size = a_size;
    if ( m_mesh != null ){
      SetMeshSize();
    }else{
      CreateMesh();
    }
  }


  /// <summary>
  /// Only stores the corners; the mesh picks them up at the next Update.
  /// </summary>
  public void SetUV( Vector2 a_uvLT, Vector2 a_uvRB )
  {
    m_uvLT = a_uvLT;
    m_uvRB = a_uvRB;
  }


  /// <summary>
  /// Like SetUV, the mesh colour changes at the next Update.
  /// </summary>
  public void SetColor( Color a_color )
  {
    m_color = a_color;
  }


  private void SetMeshSize()
  {
    m_meshSize = m_size;

    // Half extents keep the quad centred on the pivot. Size (2, 1) gives corners at x ±1 and y
    // ±0.5.
    float w = m_meshSize.x * 0.5f;
    float h = m_meshSize.y * 0.5f;

    // Vertex order is top-left, top-right, bottom-left, bottom-right. The UV and triangle arrays
    // depend on these indices.
    Vector3[] vertices = new Vector3[] {
      new Vector3( -w,  h, 0.0f ),
      new Vector3( w,  h, 0.0f ),
      new Vector3( -w, -h, 0.0f ),
      new Vector3( w, -h, 0.0f ),
    };
    m_mesh.vertices = vertices;
  }


  private void SetMeshUV()
  {
    m_meshUVLT = m_uvLT;
    m_meshUVRB = m_uvRB;

    // With the defaults (0,1) and (1,0), the whole texture is mapped with v = 1 at the top edge.
    Vector2[] uvs = new Vector2[] {
      new Vector2( m_meshUVLT.x, m_meshUVLT.y ),
      new Vector2( m_meshUVRB.x, m_meshUVLT.y ),
      new Vector2( m_meshUVLT.x, m_meshUVRB.y ),
      new Vector2( m_meshUVRB.x, m_meshUVRB.y ),
    };
    m_mesh.uv = uvs;
  }


  private void SetMeshColor()
  {
    m_meshColor = m_color;

    Color[] colors = new Color[] {
      m_meshColor, m_meshColor, m_meshColor, m_meshColor
    };
    m_mesh.colors = colors;
  }


  private void CreateMesh()
  {
    if ( m_mesh != null ){
      // The previous mesh's data is cleared before it is replaced.
      m_mesh.Clear();
    }
    m_mesh = new Mesh();

    // PlaneのXZをXY平面に変換した感じにする
    SetMeshSize();
    SetMeshUV();
    SetMeshColor();

    // Triangles TL-TR-BR and TL-BR-BL are clockwise when seen from -Z, which Unity renders as the
    // front face.
    m_mesh.triangles = new int[] {
      0, 1, 3,
      0, 3, 2,
    };

    // メッシュレンダラとかを設定
    MeshFilter mf = base.gameObject.GetComponent<MeshFilter>();
    // An existing filter or renderer is reused, and each is added only when missing.
    if( mf == null )
      mf = base.gameObject.AddComponent<MeshFilter>();
    mf.mesh = m_mesh;

    MeshRenderer mr = base.gameObject.GetComponent<MeshRenderer>();
    if( mr == null )
      mr = base.gameObject.AddComponent<MeshRenderer>();
    mr.material = m_material;
  }
}
