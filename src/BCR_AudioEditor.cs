/*
 * An audio editor component that, on Start, optionally bootstraps the main system and toggles its
 * own AudioListener, and exposes its prefab through the shared singleton instance.
 */
using UnityEngine;
using OBMEREX.Audio;

/// <summary>
/// オーディオエディタ用.
/// </summary>
public class BCR_AudioEditor : OBMEREX_AudioEditor
{
	/// <summary>
	/// インスタンス.
	/// </summary>
	public static new BCR_AudioEditor Instance
	{
		get
		{
			// Returns null when the base singleton is not a BCR_AudioEditor, and GetPrefab would
			// then throw.
			return s_instance as BCR_AudioEditor;
		}
	}
	/// <summary>
	/// ローパスフィルター.
	/// </summary>
	public AudioLowPassFilter lowpass;
	// プレファブ.
	public GameObject m_prefab;
	// セットアップ.
	[HeaderAttribute("BCR")]
	public string m_audioId = string.Empty;
	public float m_waitTime = 0.2f;

	public bool m_isSetup = true;
	
	public static GameObject GetPrefab()
	{
		return Instance.m_prefab;
	}

	// オーディオリスナーの存在.
	bool m_audioListener = false;
	
	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		if( m_isSetup )
		{
			BCR_MainSystem.Setup();
		}
		AudioListener igAListener = gameObject.GetComponent<AudioListener>();
		if( igAListener != null )
		{
			// The listener is enabled only when m_isSetup is false, that is, when the main system
			// was not set up here.
			igAListener.enabled = !m_isSetup;
		}


		if( lowpass != null )
		{
			Debug.Log(string.Format( "lowpassfilter : frequency={0}, Resonace={1}",lowpass.cutoffFrequency,lowpass.lowpassResonaceQ));
		}
	}

	protected override void OnGUI()
	{
		base.OnGUI();
	}
}
