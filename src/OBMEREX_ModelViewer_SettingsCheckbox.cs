using UnityEngine;

public class OBMEREX_ModelViewer_SettingsCheckbox : MonoBehaviour
{
	public delegate void CheckCallback( bool a_isChecked );		// チェックボックスが操作された時に呼ばれるコールバック.

	// チェックボックスの状態を取得、設定.
	public bool value
	{
		get{ return m_checkbox.value; }
		set{ m_checkbox.value = value; }
	}

	// prefub から新たに生成されたチェックボックスを初期化する.
	// パラメータ:
	// a_caption	-	チェックボックスの名前.
	// a_callback	-	チェックボックスが クリック、Space などで操作された時に呼ばれるコールバック.
	// a_isChecked	-	チェックボックスをどちらの状態を初期状態としておくか.
	public void Setup( string a_caption, CheckCallback a_callback, bool a_isChecked )
	{
		m_captionLabel.text = a_caption;
		
		m_checkCallback = a_callback;

		m_checkbox.value = a_isChecked;
		// Registered after setting the initial value, so that assignment does not also fire
		// OnCheck.
		m_checkbox.onChange.Add( new EventDelegate( OnCheck ) );
		
		//初期化した段階で　OnCheck を手動で呼ぶ
		if ( m_checkCallback != null )
		{
			m_checkCallback.Invoke( a_isChecked );
		}
	}
	
	void OnCheck( )
	{
		// 登録されているコールバックに対して、状態を伝える.
		if( m_checkCallback != null )
		{
			// UIToggle.current is the toggle that raised onChange, which here is always
			// m_checkbox.
			m_checkCallback( UIToggle.current.value );
		}
	}

	[SerializeField]
	UIToggle m_checkbox;								// チェックボックスのオブジェクト.
	
	[SerializeField]
	UILabel  m_captionLabel;							// チェックボックスの名前のラベルのオブジェクト.
	
	private CheckCallback m_checkCallback;				// チェックボックスが操作された時のコールバック.


	// Use this for initialization
	void Start( )
	{
	
	}

	// Update is called once per frame
	void Update( )
	{
	
	}

}
