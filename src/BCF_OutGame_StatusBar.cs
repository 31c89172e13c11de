/*
 * Runs a status bar, loaded once as an additive scene and kept across later scene loads, that
 * shows the user's name, title, gold, cash and ticket counts. Static helpers reach the single
 * instance registered in Awake and OnEnable, and do nothing when it is absent. Update refreshes
 * every label from the user data singleton on each tenth frame, but skips gold and cash while
 * their tweens run. A navigation state stops the shop or user status popup from opening twice
 * until its close or error callback sets it back to Idle. Input(bool) switches the button
 * colliders and the slide menu lock together.
 */
using UnityEngine;


/**
 *	BCF_OutGame_StatusBar
 */
public class BCF_OutGame_StatusBar : BCR_OutGame_Base
{
	public static readonly string SceneName = "StatusBar";
	public static readonly string ObjectName = "BCF_UI_StatusBar";

	/// <summary>
	/// Update refreshes only on frames whose frameCount is a multiple of this, so with 10 it
	/// refreshes on frames 10, 20, 30 and so on.
	/// </summary>
	public const int UpdateIntervalCount = 10;

	/** ナビゲーション状態 */
	private enum NaviState
	{
		Idle = 0,
		Shop,
		UserStatus,
	}

	/** シングルトン */
	private static BCF_OutGame_StatusBar s_instance = null;

	[Header("StatusBar")]
	[SerializeField]
	private BCR_UI_SlideMenu m_menu = null;
	[SerializeField]
	private BCR_UIIcon m_cashIcon = null;
	[SerializeField]
	private BCR_UIIcon m_goldIcon = null;
	[SerializeField]
	private BCR_UIButton m_shopButton = null;
	[SerializeField]
	private BCR_UIButton m_menuButton = null;
	[SerializeField]
	private BCR_UIButton m_userStatusButton = null;
	[SerializeField]
	private OBMEREX_UILabel m_cashLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_goldLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_nameLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_titleLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_modeTitleLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_sbTicketLabel = null;
	[SerializeField]
	private OBMEREX_UILabel m_mbTicketLabel = null;
	[SerializeField]
	private UISprite m_bottomBackground = null;
	[SerializeField]
	private UIPanel m_panel = null;
	[SerializeField]
	private BCR_UITweenScore m_cashTween = null;
	[SerializeField]
	private BCR_UITweenScore m_goldTween = null;
	[SerializeField]
	private UISprite m_characterLight = null;

	/// <summary>
	/// Set when a popup opens and reset to Idle by EndShop, EndUserStatus or
	/// NetworkUserDetailError, so a second tap cannot open the same popup again.
	/// </summary>
	private NaviState m_stateNavi = NaviState.Idle;
	/// <summary>
	/// When null, tickets come from the user data's current character; when set through
	/// SetTicketCharater, they come from this character, or show "-" if it is locked.
	/// </summary>
	private BCR_UserData_Character m_tikectCharacter = null;
	/// <summary>
	/// Stops only the periodic refresh in Update; Start still calls UpdateData once.
	/// </summary>
	private bool m_disableUpdate = false;
	/// <summary>
	/// Kept in step with the button colliders by Input(bool); the button handlers check it as well.
	/// </summary>
	private bool m_input = true;
	public bool IsInput(){ return m_input; }

	/// <summary>
	/// Cached ticket counts, written only by UpdateData, so they can lag by up to one refresh
	/// interval; -1 means the chosen character is locked.
	/// </summary>
	private int m_numSingleTicket = 0;
	private int m_numMultiTicket = 0;

	/** インスタンス取得 */
	public static BCF_OutGame_StatusBar Instance { get { return s_instance; } }
	

	/** ロード */
	public static void LoadLevel(System.Action end)
	{
		// When the bar already exists, the callback runs at once; a null callback is allowed.
		if (!IsExist())
		{
			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevelAdditive(SceneName, true, end);
		}
		else
		{
			if(end != null) end.Invoke();
		}
	}

	/** 存在確認 */
	public static bool IsExist()
	{
		return Instance != null ? true : false;
	}

	/** メニューの開閉判定 */
	public static bool IsOpenMenu()
	{
		return IsExist() ? Instance.m_menu.IsOpen() : false;
	}

	public bool IsOpenShopWindow()
	{
		return m_stateNavi == NaviState.Shop;
	}

	public Transform GetModeTitleTransform()
	{
		return m_modeTitleLabel.transform.parent;
	}

	/// <summary>
	/// The colliders stop clicks from reaching the buttons, and the menu is locked alongside them.
	/// OpenShopWindow does not check this flag.
	/// </summary>
	public void Input(bool _enabled)
	{
		m_input = _enabled;
		m_shopButton.GetComponent<BoxCollider>().enabled = m_input;
		m_menuButton.GetComponent<BoxCollider>().enabled = m_input;
		m_userStatusButton.GetComponent<BoxCollider>().enabled = m_input;

		if (_enabled) { m_menu.UnLock(); }
		else		  { m_menu.Lock();   }
	}	

	public void MenuSlideLock()
	{
		m_menu.SlideLock();
	}

	public void MenuSlideUnLock()
	{
		m_menu.SlideUnLock();
	}

	public void Depth(int _depth)
	{
		m_panel.depth = _depth;
	}

	/** 廃棄 */
	public static void Destroy()
	{
		if (IsExist())
		{
			// Object.Destroy takes effect only at the end of the frame, so the instance is cleared
			// now to make IsExist return false at once.
			Destroy (Instance.gameObject);
			s_instance = null;
		}
	}

	/** 表示状態確認 */
	public static bool IsActiveSelf()
	{
		if (IsExist())
		{
			return Instance.gameObject.activeSelf;
		}

		return false;
	}

	/** 非表示 */
	public static void Disable()
	{
		if (IsExist())
		{
			// Hiding does not clear s_instance, so the static helpers still work while the bar is
			// inactive.
			if (Instance.gameObject.activeSelf)
				Instance.gameObject.SetActive (false);
		}
	}

	/** 表示 */
	public static void Enable()
	{
		if (IsExist())
		{
			if (!Instance.gameObject.activeSelf)
				Instance.gameObject.SetActive (true);
		}
	}

	public static void InputEnable()
	{
		if(IsExist())
		{
			Instance.Input(true);
		}
	}

	public static void InputDisable()
	{
		if(IsExist())
		{
			Instance.Input(false);
		}
	}

	public static bool Input()
	{
		if(IsExist())
		{
			return Instance.IsInput();
		}
		return false;
	}

	public static void SetDepth(int _depth)
	{
		if(IsExist())
		{
			Instance.Depth(_depth);
		}
	}

	/** 起動処理 */
	protected override void Awake()
	{	
		s_instance = this;

		// Keeps the bar through later scene loads, which is why LoadLevel loads the scene only
		// when no instance exists.
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	/** 開始処理 */
	protected override void Start()
	{
		DisableDebugCamera();

		// Fills the labels at once instead of waiting for the next frame that is a multiple of the
		// interval.
		UpdateData();
	}

	/** 初期化済み確認 */
	public override bool IsInitialized()
	{
		return true;
	}

	/** 破棄処理 */
	protected override void OnDestroy()
	{		
		base.OnDestroy();
		s_instance = null;		
	}

	private void OnEnable()
	{
		// Registers the instance again when the object is reactivated.
		s_instance = this;
	}
	

	/** 更新処理を無効化 */
	public void DisableUpdate()
	{
		m_disableUpdate = true;
	}

	/** 更新処理を有効化 */
	public void EnableUpdate()
	{
		m_disableUpdate = false;
	}

	/** 更新処理 */
	private void Update()
	{
		if (m_disableUpdate)
			return;

		if (Time.frameCount % UpdateIntervalCount != 0)
			return;

		UpdateData();
	}

	private void UpdateData()
	{
		BCR_UserData userData = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
		if (userData != null)
		{
			//	ユーザステータス
			BCR_UserData_Status userDataStatus = userData.Status();
			SetUserName(userDataStatus.GetName());
			SetTitle(userDataStatus.GetTitle());
			// While a tween component is enabled it is animating the label, so the periodic
			// refresh leaves that label alone.
			if (!m_goldTween.enabled)
			{
				SetGold(userDataStatus.GetGold());
			}
			
			if (!m_cashTween.enabled)
			{
				SetCash(userData.GetCash());
			}
			
			if (m_tikectCharacter == null)
			{
				//	選択中のキャラ
				BCR_UserData_Character userCharacter = userData.Character();
				SetTicket(userCharacter.GetSBTicketNow(), userCharacter.GetMBTicketNow());
				m_numMultiTicket = userCharacter.GetMBTicketNow();
				m_numSingleTicket = userCharacter.GetSBTicketNow();
			}
			else
			{
				// The character is updated before its ticket counts are read, so the counts are
				// current.
				m_tikectCharacter.Update();

				//	チケット更新キャラがアンロック状態か
				if(OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsUnlockCharacter(m_tikectCharacter.GetID()))
				{
					//	指定キャラ
					SetTicket(m_tikectCharacter.GetSBTicketNow(), m_tikectCharacter.GetMBTicketNow());
					m_numMultiTicket = m_tikectCharacter.GetMBTicketNow();
					m_numSingleTicket = m_tikectCharacter.GetSBTicketNow();
				}
				else
				{
					//　アンロックされていないので表示は消す
					SetTicket(-1, -1);
					m_numMultiTicket = -1;
					m_numSingleTicket = -1;
				}

			}

			m_characterLight.color = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetCharacterColor();
		}


		if (m_stateNavi == NaviState.Shop)
		{
			UpdateShop();
		}
	}

	/** ショップ開始 */
	private void BeginShop(Transform _buttonTransform)
	{
		// The shop opens only when no network request is busy, the shop is not already open and
		// the popup manager allows a popup. The state is set before the window opens, and EndShop
		// is passed as its close callback.
		if (BCR_NetworkInterface.IsBusy())
			return;

		if (m_stateNavi == NaviState.Shop)
			return;
		
		if (!BCR_PopupManager.Instance.CanOpenPopup())
			return;

		m_stateNavi = NaviState.Shop;
		BCR_PopupManager.Instance.OpenWindow0002 (_buttonTransform.position, EndShop, BCR_Popup_Shop.ShopTab.Gold);
	}

	/** ショップ更新 */
	private void UpdateShop()
	{
	}

	/** ショップ終了 */
	private void EndShop()
	{
		m_stateNavi = NaviState.Idle;
	}

	public void OnButtonShop()
	{
		if (!IsInput()) { return; }
		BeginShop (m_shopButton.transform);
	}
	
	public void OpenShopWindow(Transform _btnTransform)
	{
		BeginShop (_btnTransform);
	}

	public void OnButtonUserStatus()
	{
		if (!IsInput()) { return; }

		if (BCR_NetworkInterface.IsBusy())
			return;

		if (m_stateNavi == NaviState.UserStatus)
			return;

		if (!BCR_PopupManager.Instance.CanOpenPopup())
			return;

		m_stateNavi = NaviState.UserStatus;

		//	最新のユーザ情報を取得してポップアップを出す
		int userId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId();
		// Main input stays off during the request, and both the success and the error callback
		// turn it back on.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
		BCR_NetworkInterface.RequestUserDetail (userId, NetworkUserDetailComplete, NetworkUserDetailError);
	}

	private void NetworkUserDetailComplete(OBMEREX.Network.HttpConnection.ResponseParamBase res)
	{
		BCR.Network.Task.TaskUserDetail.HttpResponseParam httpRes = (BCR.Network.Task.TaskUserDetail.HttpResponseParam)res;
		// Falls back to the origin if the button is missing, so the popup still opens.
		Vector3 buttonPosition = (m_userStatusButton != null) ? m_userStatusButton.GetPosition() : Vector3.zero;
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		// The state stays UserStatus until EndUserStatus closes this popup.
		BCR_PopupManager.Instance.OpenWindow0003(false, httpRes.user, buttonPosition, EndUserStatus);
	}

	/// <summary>
	/// The state is returned to Idle here, so OnButtonUserStatus works again after a failed
	/// request.
	/// </summary>
	private void NetworkUserDetailError(int _error)
	{
		m_stateNavi = NaviState.Idle;
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		Debug.LogError("NetworkUserDetailError" + _error);
	}

	private void EndUserStatus()
	{
		BCR_PopupManager.Instance.Close();
		m_stateNavi = NaviState.Idle;
	}

	public BCR_UITweenScore PlayCashAnimation(int _to, float _duration)
	{
		// Starts from the stored cash and clamps the target to zero or more, so -50 becomes 0. The
		// tween is returned so the caller can follow it, and UpdateData skips the cash label while
		// it is enabled.
		m_cashTween.ResetToBeginning();
		m_cashTween.from = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetCash();
		m_cashTween.to = Mathf.Clamp(_to, 0, int.MaxValue);
		m_cashTween.duration = _duration;
		m_cashTween.PlayForward();

		return m_cashTween;
	}

	public BCR_UITweenScore PlayGoldAnimation(int _to, float _duration)
	{
		m_goldTween.ResetToBeginning();
		// Same as the cash animation, but for gold; it starts from the stored gold value.
		m_goldTween.from = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
		m_goldTween.to = Mathf.Clamp(_to, 0, int.MaxValue);
		m_goldTween.duration = _duration;
		m_goldTween.PlayForward();

		return m_goldTween;
	}

	public void PlaySBTicketAnimation(int _to)
	{
		// Sets the text at once, clamped to the shown character's maximum: with a maximum of 5, 8
		// shows "5" and -1 shows "0". The next refresh in UpdateData writes the stored count over
		// it unless updates are disabled.
		int sbTicketMax = (m_tikectCharacter != null) ? m_tikectCharacter.GetSBTicketMax() : OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetSBTicketMax();
		int clampedTo = Mathf.Clamp(_to, 0, sbTicketMax);
		m_sbTicketLabel.text = clampedTo.ToString();
	}
	
	public void PlayMBTicketAnimation(int _to)
	{
		int mbTicketMax = (m_tikectCharacter != null) ? m_tikectCharacter.GetMBTicketMax() : OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetMBTicketMax();
		int clampTo = Mathf.Clamp(_to, 0, mbTicketMax);
		m_mbTicketLabel.text = clampTo.ToString();
	}

	/** ユーザ名設定 */
	private void SetUserName(string _userName)
	{
		if (m_nameLabel != null)
		{
			m_nameLabel.text = _userName;
		}
	}

	/** 称号設定 */
	private void SetTitle(string _title)
	{
		if (m_titleLabel != null)
		{
			m_titleLabel.text = _title;
		}
	}

/** 現金設定 */
	private void SetCash(int _cash)
	{
		// The icon is set up again on each refresh, together with the label.
		m_cashIcon.Setup(BCR_UIIcon.Type.Cash);

		if (m_cashLabel != null)
		{
			m_cashLabel.text = _cash.ToStringBCR();
		}
	}

/** ゴールド設定 */
	private void SetGold(int _gold)
	{
		m_goldIcon.Setup(BCR_UIIcon.Type.Gold);

		if (m_goldLabel != null)
		{
			m_goldLabel.text = _gold.ToStringBCR();
		}
	}

	/** モードタイトル設定 */
	public void SetModeTitle(string _modeTitle)
	{
		if (m_modeTitleLabel != null)
		{
			m_modeTitleLabel.text = _modeTitle;
		}
	}
	
	/** アルファ値設定 */
	public void SetAlphaBottomBackground(float _alpha)
	{
		m_bottomBackground.alpha = _alpha;
	}

	/** チケット設定 */
	private void SetTicket(int _sbTicket, int _mbTicket)
	{
		//	チケットの数を、-1で未設定の状態に置くことで表示を消している
		if (m_sbTicketLabel != null) 
		{
			// Negative counts show "-" instead of a number.
			if (_sbTicket >= 0)
				m_sbTicketLabel.text = _sbTicket.ToString ();
			else
				m_sbTicketLabel.text = "-";
		}
		if (m_mbTicketLabel != null) 
		{
			if (_mbTicket >= 0)
				m_mbTicketLabel.text = _mbTicket.ToString ();
			else 
				m_mbTicketLabel.text = "-";
		}
	}

	public void SetTicketCharater(BCR_UserData_Character _character)
	{
		// Passing null goes back to the user data's current character on the next refresh.
		m_tikectCharacter = _character;
	}

	public BCR_OverlayMessage GetButtonMenu()
	{
		return m_menuButton.gameObject.GetComponent<BCR_OverlayMessage>();
	}
	
	public BCR_OverlayMessage GetButtonShop()
	{
		return m_shopButton.gameObject.GetComponent<BCR_OverlayMessage> ();
	}

	/// <summary>
	/// Returns the value cached by the last UpdateData, not a fresh read.
	/// </summary>
	public int GetTicketNumSingle()
	{
		return m_numSingleTicket;
	}
	
	public int GetTicketNumMulti()
	{
		return m_numMultiTicket;
	}
}
