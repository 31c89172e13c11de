/*
 * Drives one row of a settings screen. SetUp shows the localized title and guide, then branches on
 * the record's function code: 200 builds an On/Off tab pair whose initial tab comes from a stored
 * setting, and 100 shows a slider for aim values. The record's arg picks which setting is read at
 * setup and which setter OnOkClick or OnOffClick calls. For arg 0 those handlers act on a popup
 * object that ConfigSetPush finds and caches. Slider values are rounded to one decimal and saved
 * when the touch is released. OnDownloadClick starts a chain of confirmation, bundle download,
 * version save, parameter reload, optional character selection and a move to the TOP scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BCR_UiConfigButton : MonoBehaviour
{
	
	private enum SelectTab : int
	{
		OK			= 0,
		OFF,
	}
	
	[System.Serializable]
	private struct SlideValue
	{
		public GameObject root;
		public Transform trans;
		public OBMEREX_UILabel label;
	}
	
	[SerializeField]
	private SlideValue m_slideValue;

	
   [SerializeField]
	private OBMEREX_UILabel  m_title   = null;
	[SerializeField]
	private OBMEREX_UILabel  m_guide   = null;
	[SerializeField]
	private GameObject  m_start   = null;
	
	[SerializeField]
	private BCR_PopupTabController  m_tabController   = null;

	[SerializeField]
	private GameObject   m_sliderObj   = null;
	[SerializeField]
	private UISlider     m_slider   = null;
    [SerializeField]
    private BCR_UIButton m_sliderButton = null;

	
	/// <summary>
	/// Config record set in SetUp; Update reads its function code every frame, so SetUp must run
	/// before the first Update.
	/// </summary>
	private BCR_List_Config	m_config		= null;
	/// <summary>
	/// Copied from the record's arg; it selects which setting the toggle or slider reads and
	/// writes.
	/// </summary>
	private int				m_index;
	
    private int push_flg = 0;
	/// <summary>
	/// Popup root cached by ConfigSetPush; OnOkClick and OnOffClick use it for arg 0, so they
	/// depend on ConfigSetPush having run first.
	/// </summary>
	private GameObject ConfigObject;
	private GameObject m_Other;

    private bool m_isHold = false;
	
	private const float		TitleTextSize	= 27f;
	
	public void SetUp(BCR_List_Config in_config, int in_index, GameObject in_other)
	{
		//名前をセット
		m_index			= in_config.arg;
		m_config		= in_config;
		m_title.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_config.title_key);
		m_guide.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, m_config.guide_key);
		m_Other = in_other;
        m_isHold = false;
		
		// Code 200 builds tabs only for the arg values listed in the switch, and any other arg
		// builds none; code 100 shows a slider instead.
		if(m_config.function == 200 )
        {
            m_start.SetActive(false);
            switch (m_index)
	        {
		        case 0:
			        ConfigSetPush();
			        break;
                case 1:
                    ConfigSetOverlayHelp();
                    break;
				case 3:
					ConfigSetCutScene();
					break;
                case 4:
                    ConfigSetChangeLeftAndRight();
					break;
                case 7:
                    ConfigSetPlayReverse();
                    break;
	        }
        }
        else if (m_config.function == 100)
        {
            m_start.SetActive(false);
            ConfigSetSlider();
        }
	}

	private void ConfigSetPush()
	{
		// Walks seven parents up to reach the object that holds BCR_Popup_Config, so moving this
		// row elsewhere in the hierarchy breaks the lookup.
		ConfigObject   = transform.parent.parent.parent.parent.parent.parent.parent.gameObject;  
		
		int index=OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetPushOff();
		ConfigObject.GetComponent<BCR_Popup_Config>().SetInitPush(index);
		// The push-off value is used directly as the initial tab index: 0 selects On and 1 selects
		// Off, following the order of the list in CreateTab.
		CreateTab(index);
	}
	private void ConfigSetOverlayHelp()
	{
		int _index = 0;

        // A stored true selects tab 0 (On) and false selects tab 1 (Off); the cut-scene,
        // left/right and play-reverse methods map their settings the same way.
        if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetOverlayHelp())
		{
			_index = 0;
		}
		else
		{
			_index = 1;
		}

        CreateTab(_index);
	}
	private void ConfigSetCutScene()
	{
		int _index = 0;

        if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetCutSceneSkip())
		{
			_index = 0;
		}
		else
		{
			_index = 1;
		}

        CreateTab(_index);
	}
	private void ConfigSetChangeLeftAndRight()
	{
		int _index = 0;
        if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsInGameUiChange())
        {
			_index = 0;
		}
		else
		{
			_index = 1;
		}

        CreateTab(_index);
	}

    private void ConfigSetSlider()
    {
        m_sliderObj.SetActive(true);
		m_slideValue.root.SetActive(true);
		//Aim感度最大
		if(m_index == 5)
        {
            m_slider.value = OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetAimNormal();
        }
        else if (m_index == 6)
        {
            //狙撃の初期値
            m_slider.value = OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GetAimScope();
        }

		// Rounded to one decimal and shown as a percentage: 0.46 rounds to 0.5 and the label reads
		// 50.
		double doubleval = System.Math.Round(m_slider.value, 1);
		m_slideValue.label.text = (doubleval * 100).ToString();

		{
			//コンフィグタイトル:27ピクセル
			OBMEREX_TransformExtensions.SetLocalPositionX(m_slideValue.trans, TitleTextSize*m_title.text.Length+10);//titleより下
		}
		//タッチ中イベントを追加
		UIEventTrigger eventTrigger 	= m_sliderButton.gameObject.AddComponent<UIEventTrigger>();
			// EventDelegate calls OnReleaseSlider by name when the touch is released, so renaming
			// that method disconnects the saving step.
			eventTrigger.onRelease 		= new List<EventDelegate>{new EventDelegate{target=this, methodName="OnReleaseSlider"}};
		//スライダー専用のタッチでボタンははみ出てしまうので
		m_sliderButton.LockDragOut();
	}
    //スライダーの値確定
    private void OnReleaseSlider()
    {
        // Saves the rounded value in string form, for example 0.5 as "0.5", and does so once per
        // release rather than on every change.
        double doubleval = System.Math.Round(m_slider.value, 1);
        //Aim感度最大
        if (m_index == 5)
        {
            OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetAimNormal(doubleval.ToString());
        }
        else if (m_index == 6)
        {
            //狙撃の初期値
            OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetAimScope(doubleval.ToString());
        }
    }

    private void ConfigSetPlayReverse()
    {
        int _index = 0;
        if (OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsInGamePlayChange())
        {
            _index = 0;
        }
        else
        {
            _index = 1;
        }

        CreateTab(_index);
    }
	
	public void OnOkClick()
	{
		Debug.Log("===OK=== : "+m_index);
		switch (m_index)
		{
			// Arg 0 only passes a flag to the config popup, 0 here and 1 in OnOffClick; the other
			// cases write the local save directly.
			case 0:
				ConfigObject.GetComponent<BCR_Popup_Config>().SetPushFlg(0);
				break;
            case 1:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetOverlayHelp(true);
                // The overlay manager's automatic overlay is switched together with the saved
                // flag; OnOffClick does the same with false.
                OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.SetAutoOverlay(true);
                break;
			case 3:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetCutSceneSkip(true);
				break;
            case 4:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetInGameUiChange(true);
                break;
            case 7:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetInGamePlayChange(true);
                break;
			default:
				break;
		}
	}
	
	
	public void OnOffClick()
	{
		Debug.Log("===OFF=== : "+m_index);
		switch (m_index)
		{
			case 0:
				ConfigObject.GetComponent<BCR_Popup_Config>().SetPushFlg(1);
				break;
            case 1:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetOverlayHelp(false);
                OBMEREX_SingletonMonoBehaviour<BCR_OverlayManager>.Instance.SetAutoOverlay(false);
                break;
			case 3:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetCutSceneSkip(false);
				break;
            case 4:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetInGameUiChange(false);
                break;
            case 7:
                OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetInGamePlayChange(false);
                break;
			default:
				break;
		}
	}


    public void OnButtonHoldSlide()
    {
		//コンフィグのタッチは押しっぱなしはなし
    }

    public void OnButtonUnHoldSlide()
    {
		//コンフィグのタッチは押しっぱなしはなし
    }

    public void OnSliderChange()
    {
        double doubleval = System.Math.Round(m_slider.value, 1);
		m_slideValue.label.text = (doubleval * 100).ToString();
		// Writing the rounded value back snaps the slider to the nearest 0.1 each time this runs.
		m_slider.value = (float)doubleval;
    }

    public void OnDownloadClick()
    {
        // Only the Yes callback starts the download chain; No just closes the popup.
        BCR_PopupManager.Instance.OpenWindow0018(AllDownloadNo, AllDownloadYes);
    }

    void AllDownloadYes()
    {
		 //通信管理
	    m_Other.SetActive(     false );
		// The status bar stays disabled until OnParamLoadComplete enables it again after the
		// parameters have reloaded.
		BCF_OutGame_StatusBar.Disable();
        BeginDowndoad();
    }

    void AllDownloadNo()
    {
        BCR_PopupManager.Instance.Close();
    }

    #region BCR_PopupTabController

	void CreateTab(int _index)
    {
		var msg		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		string ok	= msg.GetMessage(	BCR_ParamMessageManager.Sheet.UI,	"UI_Common_On");
		string off	= msg.GetMessage(	BCR_ParamMessageManager.Sheet.UI,	"UI_Common_Off");
        // ボタン情報を設定.
		List<BCR_PopupButtonParam> btnParamList	= new List<BCR_PopupButtonParam>()
		{
			new BCR_PopupButtonParam
			{
				text	= ok,
				onClick	= OnOkClick,
			},
			new BCR_PopupButtonParam
			{
				text	= off,
				onClick	= OnOffClick,
			}
		};
        BCR_PopupTabParam tabParam = new BCR_PopupTabParam();
        tabParam.m_bcrPopupButtonParamTabList = btnParamList;



        // タブの初期表示を選択状態に
        m_tabController.m_InitTabIndex = _index;
        m_tabController.Setup(tabParam);
		
		m_start.SetActive(false);
        
    }

    #endregion //BCR_PopupTabController

	#region 全データのダウンロード
	/// <summary>
	/// Both bundle groups are checked, and if either one has anything to install, the whole array
	/// is handed to the additive download.
	/// </summary>
	private string[]	m_load_bundles		= new string[] { "START", "ALL" };
	private void BeginDowndoad()
	{
		StartCoroutine(CoroutineDownload());
	}
	private IEnumerator CoroutineDownload()
	{
		int	count	= 0;
		foreach( var bundle in m_load_bundles )
		{
Debug.LogWarning("bundle = " + bundle + " : " + OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CountInstallBundle(bundle).ToString());
			// Counts groups with a nonzero install count; when the count stays 0, the fade and
			// download are skipped and OnEndDownload runs at once.
			if( OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance.CountInstallBundle(bundle) > 0 )
			{
				count ++;
			}
		}
		Debug.Log("CoroutineDownload");
		if( count > 0 )
		{
			//フェードアウト
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();
			// Polls once per frame until the fade-out ends, and only then closes the popups and
			// starts loading.
			while( ! OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() )
			{
				yield return null;
			}
			//ポップアップ退避
			BCR_PopupManager.Instance.CloseAll();
			BCF_OutGame_ABDownload.LoadLevelAdditive(m_load_bundles,OnEndDownload);
		}
		else
		{
			OnEndDownload();
		}
	}
	private void OnEndDownload()
	{
		//バージョン情報の保存
		OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.UpdateCurrentAssetVer();
		// Stores the app version scaled by 1000 as an int, so 1.5 becomes 1500.
		var assetAppVer = (int)(BCR_MainSystem.APP_VERSION_f * 1000);
		OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.SetAssetAppVer(assetAppVer);
		Debug.Log("OnEndDownLoad");
		//次
		BeginParamLoad();
	}
	private void BeginParamLoad()
	{
		OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.StartParamLoad( OnParamLoadComplete );
	}
	private void UpdateParamLoad()
	{
	}
	private void OnParamLoadComplete()
	{
        //通信管理
		BCF_OutGame_StatusBar.Enable();
		//次へ
		if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetData() == null )
		{
			BeginCharacterSelect();
		}
		else
		{
			BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP, BCR_SceneManager.SCENE_ANIM_TYPE.FADE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
		}
	}
	private void BeginSceneMoveOut(BCR_SceneManager.SCENE_ID _sceneId, BCR_SceneManager.SCENE_ANIM_TYPE _animType, BCR_SceneManager.OUTGAME_SCENE_CACHE _cache = BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY)
	{
		//自身を消して対象シーンに移動
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel( _sceneId, _animType, _cache);
	}
	//キャラクター選択誘導
	private void BeginCharacterSelect()
	{
		StartCoroutine(CoroutineCharacterSelect());
	}
	private IEnumerator CoroutineCharacterSelect()
	{
		//フェードアウト
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeOut();
		while( ! OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsEndFade() )
		{
			yield return null;
		}
		//ポップアップ退避
		this.gameObject.SetActive(false);

		BCF_OutGame_CharacterChange.LoadLevel(OnEndCharacterSelect,true);
		yield break;
	}
	/// <summary>
	/// Fades in again after the fade-out done before selection, then loads TOP with the same fade
	/// and cache options as the direct path.
	/// </summary>
	private void OnEndCharacterSelect()
	{
		//フェードイン
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.FadeIn();
		
		//自身を消して対象シーンに移動
		BeginSceneMoveOut(	BCR_SceneManager.SCENE_ID.TOP,
							BCR_SceneManager.SCENE_ANIM_TYPE.FADE,
							BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY );
	}

	#endregion
	
	void Update()
	{
		if(m_config.function != 100 )
        {
            return;
        }

        // Acts only when the hold flag is set and mouse button 0 was released this frame: it
        // restores the slider button's automatic colour, reverses its pressed tween and clears the
        // flag.
        if (Input.GetMouseButtonUp(0) && m_isHold)
        {
            m_sliderButton.SetAutoColorMode(true);
            m_sliderButton.PressedTweenColorReverse();

            m_isHold = false;
        }
	}
}
