/*
 * Handles one row of a miscellaneous menu. SetUp stores the row record and an active object, then
 * fills the title and, if a help key is present, the help text. OnClick branches on the record's
 * function code and uses its arg string three ways: as a scene name to load, as a window number to
 * open, or as a message key to show in a text popup. Popups opened with PopupClose first cancel
 * busy network work, then close.
 */
using UnityEngine;
public class BCR_UiOtherButton : MonoBehaviour {
	
	#region 各ボタンの情報
	[SerializeField]
	private BCR_UIButton  m_button   = null;
	[SerializeField]
	private OBMEREX_UILabel  m_title   = null;	// タイトル
	[SerializeField]
	private OBMEREX_UILabel  m_help   = null;	// ヘルプ
	[SerializeField]
	private GameObject  m_config   = null;	// 設定ポップアップ
	[SerializeField]
	private GameObject  m_dataSetup   = null;	// データ引継ぎポップアップ
	[SerializeField]
	private GameObject  m_history   = null;	// 取引履歴

	#endregion
	
	private BCR_List_Other	m_other	= null;
	
	private BCR_Define_Other	m_define_other	= null;
	
	private GameObject	m_Active = null;
	
	void Start()
    {
    }
	
	void Update()
	{
	}
	
	public void SetUp(BCR_List_Other in_other, GameObject in_active)
    {
		m_other 	= in_other;
		m_Active	= in_active;
		
		m_title.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, in_other.name_key);
		
		
		// An empty help key leaves the help label's existing text untouched.
		if(in_other.help_key.Length > 0)
		{
			m_help.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, in_other.help_key);
		}
	}
	
    public delegate void OnOtherClickButon();
    public OnOtherClickButon otherClick;
    public void OnClick()
    {
		switch(m_other.function)
		{
			case 2:
				// arg must be an exact SCENE_ID member name, since System.Enum.Parse throws on
				// anything else.
				BCR_SceneManager.SCENE_ID result = (BCR_SceneManager.SCENE_ID)System.Enum.Parse(typeof(BCR_SceneManager.SCENE_ID), m_other.arg);
                OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(result, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
				break;
			case 3:
				// For code 3, arg holds a window number as text, which OpenWindow parses.
				OpenWindow(m_other.arg);
				break;
			case 0:
				// For code 0, arg is a message key whose text is shown in a popup that PopupClose
				// closes.
				string text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
                    BCR_ParamMessageManager.Sheet.UI, m_other.arg);
                BCR_PopupManager.Instance.OpenWindow5007(text, PopupClose);
				break;
			default:
				break;
		}
    }
	
	private void OpenWindow(string _id)
	{
		int windowId = -1;
		// A non-numeric id returns without opening anything, and numbers not matched below fall to
		// the default case and also do nothing.
		if( ! int.TryParse(_id, out windowId) ) return;
		
		switch(windowId)
		{
            case 5:
                // The config popup gets the stored active object and no close callback, unlike the
                // other windows here.
                BCR_PopupManager.Instance.OpenWindow0005(m_config, this.transform.position, m_Active, null);
				break;
            case 5002:
                BCR_PopupManager.Instance.OpenWindow5002(m_dataSetup, this.transform.position, PopupClose);
				break;
			case 2:
                BCR_PopupManager.Instance.OpenWindow0002_iOSHistory(m_history, PopupClose);
				break;
			case 5023:
                BCR_PopupManager.Instance.OpenWindow5023(m_other.serial);
				break;
			default:
				break;
		}
	}


    #region コールバック

    /// <summary>
    /// ウィンドウを閉じる
    /// </summary>
    private void PopupClose()
    {
        // 通信キャンセル
        if (BCR_NetworkInterface.IsBusy())
            BCR_NetworkInterface.CancelAllDelete();

        // Closes the popup only after any busy network work has been cancelled above.
        BCR_PopupManager.Instance.Close();
    }

    #endregion // コールバック
}
