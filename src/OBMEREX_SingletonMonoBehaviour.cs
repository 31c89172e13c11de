using UnityEngine;

/// <summary>
/// Base of the manager components that exist once. Instance finds the live object of type T the
/// first time it is asked for and keeps it, so a component whose own Awake hides this one, or a
/// subclass asked for under its own type, is still found. The first copy to wake is kept and
/// initialized; a later copy destroys its GameObject. A copy on a root object survives scene loads.
/// </summary>
public class OBMEREX_SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;

	/// <summary>デバッグ表示</summary>
	[SerializeField]
	private bool m_enableDebugGUI = false;

	public static T Instance
	{
		get
		{
			if( instance == null )
			{
				instance = FindObjectOfType( typeof( T ) ) as T;
			}
			return instance;
		}
	}

	private void Awake()
	{
		if( Instance != null && Instance != this )
		{
			Destroy( gameObject );
			return;
		}
		instance = this as T;

		if( transform.parent == null )
		{
			DontDestroyOnLoad( gameObject );
		}
		Initialize();
	}

	/// <summary>
	/// 初期化。生成直後(Awake)に一度だけ呼ばれる
	/// </summary>
	protected virtual void Initialize()
	{
	}

	public void SetEnableDebugGUI( bool _enable )
	{
		m_enableDebugGUI = _enable;
	}

	private void OnGUI()
	{
		if( !m_enableDebugGUI )
		{
			return;
		}
		OnDebugGUI();
	}

	/// <summary>
	/// デバッグ表示。SetEnableDebugGUI(true)の間、OnGUIから呼ばれる
	/// </summary>
	protected virtual void OnDebugGUI()
	{
	}
}
