using UnityEngine;

public class OBMEREX_ModelViewer_Wireframe : MonoBehaviour
{
	// Use this for initialization
	void Start( )
	{
	}

	// Update is called once per frame
	void Update( )
	{
	}

	/// <summary>
	/// Wireframe is turned on only while this camera renders and off after, so other cameras draw
	/// normally.
	/// </summary>
	void OnPreRender( )
	{
		GL.wireframe = true;
	}

	void OnPostRender( )
	{
		GL.wireframe = false;
	}
}
