/*
 * Scene picker entry: Setup stores the scene name, icon texture and callback, and a click hands
 * this component itself to the callback, which reads the name through GetSceneName.
 */
using UnityEngine;

public class OBMEREX_ModelViewer_SceneSelection : MonoBehaviour
{
	public delegate void SelectCallback( OBMEREX_ModelViewer_SceneSelection a_selection );

	[SerializeField]
	UITexture	m_icon;

	private string m_sceneName;

	private SelectCallback m_selectCallback;

	public void Setup( string a_sceneName, Texture2D a_sceneIcon, SelectCallback a_selectCallback )
	{
		m_sceneName = a_sceneName;
		m_icon.mainTexture = a_sceneIcon;

		m_selectCallback = a_selectCallback;
	}

	public string GetSceneName()
	{
		return m_sceneName;
	}

	// Use this for initialization
	void Start( )
	{
	}
	
	// Update is called once per frame
	void Update( )
	{
	}
	
	private void OnClick( )
	{
		// クリックされたら自身をコールバックに知らせる.
		if( m_selectCallback != null )
		{
			// Passing the entry lets the handler move its highlight frame onto it.
			m_selectCallback( this );
		}
	}
}
