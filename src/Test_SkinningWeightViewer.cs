/*
 * Shows the skinning weights of a target skinned mesh. Awake gives this object its own mesh and a
 * material made from the serialized shader. OnGUI lists the target's bones as buttons. Picking a
 * bone copies the target's vertices and triangles into that mesh, with each vertex coloured by its
 * weight for that bone.
 */
using UnityEngine;

public class Test_SkinningWeightViewer : MonoBehaviour
{
	[SerializeField]
	private Shader m_shader;
	
	[SerializeField]
	private SkinnedMeshRenderer m_target;

	private Material m_material;
	private Mesh m_mesh;

	private Vector3 m_scrollPosition;

	void Awake()
	{
		m_mesh = new Mesh();

		MeshFilter filter = this.gameObject.AddComponent<MeshFilter>();
		filter.mesh = m_mesh;

		m_material = new Material( m_shader );
		MeshRenderer renderer = this.gameObject.AddComponent<MeshRenderer>();
		renderer.material = m_material;
	}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {	
	}

	void OnDestroy()
	{
		// The material was created in Awake, so it is destroyed here together with the component.
		Destroy( m_material );
	}

	private void SetBone( int a_boneIndex )
	{
		Mesh mesh = m_target.sharedMesh;
		m_mesh.Clear();
		m_mesh.vertices = mesh.vertices;

		Color[] heat = new Color[mesh.vertexCount];
		BoneWeight[] w = mesh.boneWeights;
		for( int i  = 0 ; i < mesh.vertexCount ; i++ ) {
			// Adds up the weights of every influence slot that names the bone. A vertex weighted
			// 0.7 to it shows as 0.7 green, and a vertex not bound to it stays black.
			float ss = 0.0f;
			if( w[i].boneIndex0 == a_boneIndex ) { ss += w[i].weight0; }
			if( w[i].boneIndex1 == a_boneIndex ) { ss += w[i].weight1; }
			if( w[i].boneIndex2 == a_boneIndex ) { ss += w[i].weight2; }
			if( w[i].boneIndex3 == a_boneIndex ) { ss += w[i].weight3; }
			heat[i] = new Color( 0.0f, ss, 0.0f, 1.0f );
		}
		m_mesh.colors = heat;
		
		// Triangles are set after the vertices, so every index refers to a vertex already present
		// in the cleared mesh.
		m_mesh.triangles = mesh.triangles;
	}

	void OnGUI()
	{
		m_scrollPosition = GUILayout.BeginScrollView( m_scrollPosition, GUILayout.Width( 192 ) );

		GUI.skin.button.alignment = TextAnchor.MiddleLeft;

		for( int i = 0 ; i < m_target.bones.Length ; i++ ) {
			// Bone numbers are zero-padded to two digits, for example "03_" followed by the bone
			// name.
			if( GUILayout.Button( i.ToString("D2") + "_" + m_target.bones[i].name, GUILayout.Width( 160 ), GUILayout.Height( 32 ) ) ) {
				SetBone( i );
			}
		}
		
		GUILayout.EndScrollView(); 
	}
}
