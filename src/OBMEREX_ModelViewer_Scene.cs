using UnityEngine;

public class OBMEREX_ModelViewer_Scene : MonoBehaviour
{
	/// <summary>
	/// Set in Awake so the reference exists before the viewer's Update runs in the newly loaded
	/// scene.
	/// </summary>
	void Awake( )
	{
		s_lastLoadedScene = this;
	}

	// Use this for initialization
	void Start( )
	{
	
	}
	
	// Update is called once per frame
	void Update( )
	{
	
	}

	void OnDestroy( )
	{
		// Cleared only if still this instance, so a newer scene that already registered is not
		// overwritten with null.
		if( s_lastLoadedScene == this )
		{
			s_lastLoadedScene = null;
		}
	}

	public static OBMEREX_ModelViewer_Scene	GetLastLoadedScene( )
	{
		return s_lastLoadedScene;
	}

	private static OBMEREX_ModelViewer_Scene s_lastLoadedScene = null;
}
