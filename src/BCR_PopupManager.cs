/*
 * Builds and opens every kind of out-game popup window through one shared opening path on a
 * singleton popup manager. Most window methods fill a three-slot button list, create an
 * OBMEREX_Popup (null prefab for built-in ids, a prefab for Custom), pass it to the id-based Open,
 * fetch the controller component and call its Setup with texts read from the UI message sheet by
 * key. The id-based Open resolves the prefab, recentres the popup, sends it through the overridden
 * base Open calls (which re-anchor the dim background and re-enable input) and then applies the
 * button list. An optional locator notify object, set from outside, is shared by the centring and
 * background-anchoring code. A few info, level-up and equipment windows skip the popup stack and
 * are instantiated directly under the parent transform.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using P31RestKit;
using OBMEREX.Audio;

/// <summary>
/// Adds the game's window catalogue on top of OBMEREX_PopupManager; m_prefabs, m_parentTransform
/// and m_backGround come from that base class.
/// </summary>
public class BCR_PopupManager : OBMEREX_PopupManager
{
	/// <summary>
	/// Fallback top and bottom screen markers, used for centring only when no locator notify has
	/// been registered.
	/// </summary>
	[SerializeField]
	private Transform m_defaultTopLocator;
	[SerializeField]
	private Transform m_defaultBottomLocator;
	/// <summary>
	/// Set only through SetLocatorNortify; while it is non-null, GetCenterPosition and
	/// SetAnchorBackGround take their positions from it instead of the default locators and the
	/// status bar.
	/// </summary>
	private BCR_PopupLocatorNotify m_popupLocatorNortify;
	/// <summary>
	/// Delay in seconds before the user status window actually opens; _OpenWindow0003 waits this
	/// long with WaitForSeconds, so it is measured in scaled game time.
	/// </summary>
	[SerializeField]
	private float m_userStatusWindowWaitTime = 0.3f;

	/// <summary>
	/// Passing null switches centring and background anchoring back to the default locators and the
	/// status bar check.
	/// </summary>
	public void SetLocatorNortify(BCR_PopupLocatorNotify _locatorNotify)
	{
		m_popupLocatorNortify = _locatorNotify;
	}

	/// <summary>
	/// Returns the point halfway between a top and a bottom marker, keeping only its y and putting
	/// x and z at 0; Vector3.zero means the popup stays at the origin.
	/// </summary>
	public Vector3 GetCenterPosition(bool _isForceCenter)
	{
		// A registered notify takes priority: the status bar and _isForceCenter are not consulted
		// at all on this branch.
		if (m_popupLocatorNortify != null)
		{
			// Only the top locator's active state is checked; the bottom locator is read without a
			// check.
			if (m_popupLocatorNortify.GetTopLocator().gameObject.activeInHierarchy)
			{
				Transform _topLocator = m_popupLocatorNortify.GetTopLocator();
				// Half the vertical distance, e.g. top y 5 and bottom y -3 give _half 4, so the
				// result y is 5 - 4 = 1, the midpoint.
				float _half = (_topLocator.position.y - m_popupLocatorNortify.GetBottomLocator().position.y) * 0.5f;
				return new Vector3(0f, _topLocator.position.y - _half, 0f);
			}
			// Inactive top locator with a notify present means no offset, regardless of
			// _isForceCenter.
			return Vector3.zero;
		}
		// The status bar counts only when its singleton exists and its GameObject is active in the
		// hierarchy.
		bool _isShowStatusBar = BCF_OutGame_StatusBar.IsExist() && BCF_OutGame_StatusBar.Instance.gameObject.activeInHierarchy;
		// Without a notify, centring between the default locators happens when forced or when the
		// status bar is on screen; otherwise the origin is used.
		if (_isForceCenter || _isShowStatusBar)
		{
			float _half = (m_defaultTopLocator.position.y - m_defaultBottomLocator.position.y) * 0.5f;
			return new Vector3(0f, m_defaultTopLocator.position.y - _half, 0f);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Re-exposes the base singleton as this subclass; the as-cast yields null if the stored
	/// instance is a plain OBMEREX_PopupManager.
	/// </summary>
	public new static BCR_PopupManager Instance
	{
		get
		{
			return OBMEREX_SingletonMonoBehaviour<OBMEREX_PopupManager>.instance as BCR_PopupManager;
		}
	}

	/// <summary>
	/// Returns the layer index from LayerMask.NameToLayer, not a bit mask; Unity gives -1 when no
	/// layer has that name.
	/// </summary>
	public int GetLayerMask()
	{
		return LayerMask.NameToLayer("OG_Popup");
	}

	/// <summary>
	/// Central id-based opener that nearly every OpenWindow method uses: for Custom the caller's
	/// popup (with its own prefab) is used as given, for any other id a fresh popup is built from
	/// the looked-up prefab.
	/// </summary>
	public OBMEREX_Popup Open(BCR_CommonPopup _id, OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition, List<BCR_PopupButtonParam> _buttons, OBMEREX_PopupBackGround _background = OBMEREX_PopupBackGround.None)
	{
		// Stays false in this method, so centring here depends only on the locator notify and the
		// status bar, and the controller is told the same false value.
		bool _isForceCenter = false;
		// The caller's _openPosition is replaced before use, so position arguments passed to this
		// method do not decide where the popup opens.
		_openPosition = GetCenterPosition(_isForceCenter);
		if (_id != BCR_CommonPopup.Custom)
		{
			// SearchPopupPrefab checks the out-game prefab registry first and then this manager's
			// own list.
			GameObject _prefab = SearchPopupPrefab(_id);
			// A missing prefab only logs a warning; the popup is still built with a null prefab
			// and passed on to Open.
			if (_prefab == null)
			{
				Debug.LogWarning("BCR_PopupManager : not found popup prefab");
			}
			// The new popup copies forceClose, controller and animFinished from the passed one, so
			// flags set by the caller survive the prefab swap.
			_popup = new OBMEREX_Popup(_prefab) { forceClose = _popup.forceClose, controller = _popup.controller, animFinished = _popup.animFinished };
		}
		// Resolves to the six-argument Open override with null button callbacks, which re-anchors
		// the background and re-enables input before the base opens the popup; the buttons are
		// applied afterwards from the list.
		OBMEREX_Popup _result = Open(_popup, _mode, _stack, _openPosition, null, _background);
		// The controller is read from _popup (the passed or rebuilt object) after Open has run,
		// and must derive from BCR_PopupController for the button setup.
		BCR_PopupController _controller = _popup.GetController<BCR_PopupController>();
		// The list holds one entry per button slot; throughout this class a null entry leaves that
		// slot without parameters, and an entry without onClick has only its text.
		_controller.SetupButton(_buttons);
		_controller.SetForceStatusBarCetner(_isForceCenter);
		return _result;
	}

	/// <summary>
	/// Opens the shop on the given tab; the controller receives _onClose wrapped in an NGUI
	/// EventDelegate. pos is forwarded but the id-based Open recentres the popup.
	/// </summary>
	public BCR_Popup_Shop OpenWindow0002(Vector3 pos, EventDelegate.Callback _onClose, BCR_Popup_Shop.ShopTab tab = BCR_Popup_Shop.ShopTab.Gold)
	{
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.Shop);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		// Custom is passed with the already-resolved Shop prefab, so the id-based Open uses this
		// popup as is; the empty button list leaves the shop's buttons to its own controller.
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, pos, new List<BCR_PopupButtonParam>(), OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Shop _controller = _popup.GetController<BCR_Popup_Shop>();
		_controller.Setup(tab, new EventDelegate(_onClose));
		return _controller;
	}

	/// <summary>
	/// Opens the purchase history window on iOS players only.
	/// </summary>
	public void OpenWindow0002_iOSHistory(GameObject prefab, System.Action _onEnd)
	{
		// On any other platform nothing opens and _onEnd is not called, so callers must not depend
		// on it there.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, new List<BCR_PopupButtonParam>(), OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ShopTransaction _controller = _popup.GetController<BCR_Popup_ShopTransaction>();
		_controller.Setup(_onEnd);
	}

	/// <summary>
	/// Public entry for callers holding the OnClose2 delegate type; the other delegate slot is
	/// passed as null.
	/// </summary>
	public void OpenWindow0003(bool _other, BCR.Network.Task.UserDetail _userDetail, Vector3 pos, BCR_Popup_UserStatus.OnClose2 _onClose)
	{
		OpenWindow0003(_other, _userDetail, pos, null, _onClose);
	}

	/// <summary>
	/// Public entry for callers holding the OnClose delegate type; OnClose2 is passed as null so
	/// the controller receives exactly one of the two.
	/// </summary>
	public void OpenWindow0003(bool _other, BCR.Network.Task.UserDetail _userDetail, Vector3 pos, BCR_Popup_UserStatus.OnClose _onClose)
	{
		OpenWindow0003(_other, _userDetail, pos, _onClose, null);
	}
	
	/// <summary>
	/// Chooses the user status button layout and defers the actual opening to a coroutine.
	/// </summary>
	private void OpenWindow0003(bool _other, BCR.Network.Task.UserDetail _userDetail, Vector3 pos, BCR_Popup_UserStatus.OnClose _onClose, BCR_Popup_UserStatus.OnClose2 _onClose2)
	{
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.UserStatus);
		// With no UserStatus prefab the method returns silently: no popup opens and neither
		// callback is ever invoked.
		if(_prefab == null)
		{
			return;
		}
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = null;
		// _other selects the layout for another player's status; otherwise the second slot gets
		// the own-status text.
		if (_other)
		{
			// relation 0 adds a third-slot button with text key UI_Window_0003_Button3; any other
			// relation value leaves only the first slot.
			if (_userDetail.relation == 0)
			{
				_buttons = new List<BCR_PopupButtonParam>
				{
					new BCR_PopupButtonParam { text = string.Empty },
					null,
					new BCR_PopupButtonParam { text = GetButtonText(3, 3) }
				};
			}
			else
			{
				_buttons = new List<BCR_PopupButtonParam>
				{
					new BCR_PopupButtonParam { text = string.Empty },
					null,
					null
				};
			}
		}
		else
		{
			_buttons = new List<BCR_PopupButtonParam>
			{
				new BCR_PopupButtonParam { text = string.Empty },
				new BCR_PopupButtonParam { text = GetButtonText(3, 2) },
				null
			};
		}
		// The coroutine runs on this manager, so it is stopped if the manager's GameObject is
		// deactivated or destroyed during the wait, and the window then never opens.
		StartCoroutine(_OpenWindow0003(_popup, _buttons, _other, _userDetail, pos, _onClose, _onClose2));
	}

	/// <summary>
	/// Waits, opens through the id-based Open as Custom with the prepared button list, sets up the
	/// status controller and moves its hierarchy onto the OG_Popup layer.
	/// </summary>
	private IEnumerator _OpenWindow0003(OBMEREX_Popup _popup, List<BCR_PopupButtonParam> _buttons,bool _other, BCR.Network.Task.UserDetail _userDetail, Vector3 pos, BCR_Popup_UserStatus.OnClose _onClose, BCR_Popup_UserStatus.OnClose2 _onClose2)
	{
		// Everything below runs at least m_userStatusWindowWaitTime seconds after OpenWindow0003
		// returned, so the caller gets no controller back.
		yield return new WaitForSeconds(m_userStatusWindowWaitTime);

		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, pos, _buttons, OBMEREX_PopupBackGround.Enable);
		// GetComponent is used here instead of GetController, so the result depends on what the
		// returned OBMEREX_Popup's GetComponent resolves.
		BCR_Popup_UserStatus popCtr = _popup.GetComponent<BCR_Popup_UserStatus>();
		popCtr.Setup(_other, _userDetail, _onClose, _onClose2);
		// Puts every child of the status window onto the same layer that GetLayerMask reports.
		OBMEREX_Utility_Function.SetLayerInChildren(popCtr.gameObject, LayerMask.NameToLayer("OG_Popup"));
	}

	/// <summary>
	/// Opens the name-registration window from the given prefab with no stack push.
	/// </summary>
	public BCR_Popup_UserSignup OpenWindow0004(GameObject prefab, System.Action _onFinish)
	{
		// When already logged in, the tutorial state NameRegist is sent to the server before the
		// window is shown.
		if (OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn())
		{
			BCR_NetworkInterface.RequestUserTutorial(BCR_UserData_Status.TutorialState.NameRegist, false);
		}

		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_UserSignup _controller = _popup.GetController<BCR_Popup_UserSignup>();
		// _onFinish must be non-null, because its Invoke method is bound into an EventDelegate
		// callback here.
		_controller.Setup(new EventDelegate(new EventDelegate.Callback(_onFinish.Invoke)));
		return _controller;
	}

	/// <summary>
	/// Opens the config window from the given prefab; _onFinish becomes the first slot's click
	/// handler and in_active is handed to the controller.
	/// </summary>
	public BCR_Popup_Config OpenWindow0005(GameObject prefab, Vector3 _pos, GameObject in_active, System.Action _onFinish)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onFinish, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		// The controller is fetched with GetComponent here, as in several other Custom windows,
		// rather than GetController.
		BCR_Popup_Config _controller = _popup.GetComponent<BCR_Popup_Config>();
		_controller.Setup(in_active);
		return _controller;
	}

	/// <summary>
	/// Shows a small window with one button in the third slot, whose text comes from key
	/// UI_Window_0007_Button3 and which runs _onStore.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0007(System.Action _onStore)
	{
		// A null prefab is enough for built-in ids such as WindowS, since the id-based Open
		// replaces the popup with one built from the looked-up prefab.
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onStore, text = GetButtonText(7, 3) }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(7);
		// Title is the common title-name text and body is key UI_Window_0007_Body.
		_controller.Setup(GetTitleNameText(), _body);
		return _controller;
	}

	/// <summary>
	/// Two-button window: second slot runs _onInfo, third runs _onRetry, both labelled from window
	/// 8's button keys.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0008(System.Action _onInfo, System.Action _onRetry)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onInfo, text = GetButtonText(8, 2) },
			new BCR_PopupButtonParam { onClick = _onRetry, text = GetButtonText(8, 3) }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(8);
		_controller.Setup(GetTitleNameText(), _body);
		return _controller;
	}

	/// <summary>
	/// First slot runs _onBack with empty text, third runs _onReset; opened with no stack push and
	/// titled by the AssetReset mode text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0009(System.Action _onBack, System.Action _onReset)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = string.Empty },
			null,
			new BCR_PopupButtonParam { onClick = _onReset, text = GetButtonText(9, 3) }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("AssetReset"), GetBodyText(9));
		return _controller;
	}

	/// <summary>
	/// Purchase confirmation: the second slot runs _onNo and the third _onYes.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0010(string _buyName, int _gold, System.Action _onNo, System.Action _onYes, bool is_cash = false)//ショップ：消費
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(10);
		// is_cash swaps the body for the cash variant key; both variants go through the same
		// placeholder replacement below.
		if (is_cash)
			_body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0010_Body_Cash");
		// [VALUE1] is replaced first, so a _buyName that itself contains the text [VALUE2] would
		// also receive the formatted amount.
		_body = _body.Replace("[VALUE1]", _buyName).Replace("[VALUE2]", _gold.ToStringBCR());
		_controller.Setup(GetTitleText(10), _body);
		return _controller;
	}

	/// <summary>
	/// Plays the sys_money sound before the popup is opened, then shows a single OK button running
	/// _onYes.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0011(string _buyName, System.Action _onYes)//ショップ：購入成功
	{
		OBMEREX_AudioManager.Play("sys_money");

		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		// [VALUE] in key UI_Window_0011_Body becomes the bought item's name.
		string _body = GetBodyText(11).Replace("[VALUE]", _buyName);
		_controller.Setup(GetModeText("Shop"), _body);
		return _controller;
	}

	/// <summary>
	/// Single OK window with no stack push, showing _userName in place of [VALUE].
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0012(string _userName, System.Action _onOk)//ユーザー登録
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(12).Replace("[VALUE]", _userName);
		_controller.Setup(GetTitleText(12), _body);
		return _controller;
	}

	/// <summary>
	/// Long-text window with only a first-slot back button; the body text is passed in by the
	/// caller.
	/// </summary>
	public BCR_Popup_ScrollText OpenWindow0013(string body, System.Action _onBack)//利用規約
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.ScrollText, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		// The ScrollText controller is reached with GetComponent on the returned popup.
		BCR_Popup_ScrollText scrollText = _popup.GetComponent<BCR_Popup_ScrollText>();
		scrollText.Setup(GetModeText("UserPolicy"), body);
		return scrollText;
	}

	//称号選択
	public BCR_Popup_UserTitle OpenWindow0014(List<int> _titles, List<BCR.Network.Task.TitleProgress> _titleProgress, System.Action _onBack, System.Action _onDecide)
	{
		// Resolves the UserTitle prefab here and opens it as Custom, so the id-based Open does not
		// look it up again.
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.UserTitle);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		// Neither button has an onClick; _onBack and _onDecide are handed to the controller's
		// Setup instead.
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { text = string.Empty },
			null,
			new BCR_PopupButtonParam { text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_UserTitle _controller = _popup.GetComponent<BCR_Popup_UserTitle>();
		_controller.Setup(GetTitleText(14), _titles, _titleProgress, _onBack, _onDecide);
		return _controller;
	}

	//称号獲得
	public BCR_Popup_WindowS OpenWindow0015(string _titleName, System.Action _onOk)
	{
		// Single OK window with no stack push; [VALUE] in the body becomes the given title name.
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(15).Replace("[VALUE]", _titleName);
		_controller.Setup(GetTitleText(15), _body);
		return _controller;
	}

	//ユーザーポリシー確認
	public BCR_Popup_WindowS OpenWindow0017(System.Action _onBack)
	{
		// Back-only window titled with the UserPolicy mode text and body key UI_Window_0017_Body.
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("UserPolicy"), GetBodyText(17));
		return _controller;
	}

	/// <summary>
	/// No/Yes window titled with the AllDownload mode text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0018(System.Action _onNo, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("AllDownload"), GetBodyText(18));
		return _controller;
	}

	/// <summary>
	/// Like the No/Yes windows except the second slot reads UI_Common_Later instead of the No text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0019(System.Action _onNo, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Later") },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetTitleText(19), GetBodyText(19));
		return _controller;
	}

	/// <summary>
	/// Same title key as OpenWindow0019 but GetBodyText(19, 2) reads UI_Window_0019_Body2, with a
	/// single OK button.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0019_2(System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetTitleText(19), GetBodyText(19, 2));
		return _controller;
	}

	/// <summary>
	/// Generic small window: the caller supplies title, body, stack mode and buttons; many
	/// OpenWindow methods below only prepare texts and delegate here.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0510(string _title, string _body, OBMEREX_PopupStack _stack, Vector3 _openPosition, List<BCR_PopupButtonParam> _buttons)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, _stack, _openPosition, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(_title, _body);
		return _controller;
	}

	/// <summary>
	/// Same as OpenWindow0510 but uses the WindowL prefab and controller.
	/// </summary>
	public BCR_Popup_WindowL OpenWindow0511(string _title, string _body, OBMEREX_PopupStack _stack, Vector3 _openPosition, List<BCR_PopupButtonParam> _buttons)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		_popup = Instance.Open(BCR_CommonPopup.WindowL, _popup, OBMEREX_PopupOpenMode.Normal, _stack, _openPosition, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowL _controller = _popup.GetController<BCR_Popup_WindowL>();
		_controller.Setup(_title, _body);
		return _controller;
	}

	/// <summary>
	/// Same pattern for the ScrollText prefab, whose controller is taken with GetComponent.
	/// </summary>
	public BCR_Popup_ScrollText OpenWindow0512(string _title, string _body, OBMEREX_PopupStack _stack, Vector3 _openPosition, List<BCR_PopupButtonParam> _buttons)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		_popup = Instance.Open(BCR_CommonPopup.ScrollText, _popup, OBMEREX_PopupOpenMode.Normal, _stack, _openPosition, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ScrollText _controller = _popup.GetComponent<BCR_Popup_ScrollText>();
		_controller.Setup(_title, _body);
		return _controller;
	}

	/// <summary>
	/// Opens the WindowS_Btn prefab as Custom but drives it through the BCR_Popup_WindowS
	/// controller, so that prefab must carry that controller.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow0513(string _title, string _body, OBMEREX_PopupStack _stack, Vector3 _openPosition, List<BCR_PopupButtonParam> _buttons)
	{
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.WindowS_Btn);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, _stack, _openPosition, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(_title, _body);
		return _controller;
	}

	/// <summary>
	/// Back-only long-text window built on OpenWindow0512 with a Push stack.
	/// </summary>
	public BCR_Popup_ScrollText OpenWindow1001(string _title, string _body, Vector3 _pos, System.Action _onClose)//お知らせ情報
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>() { new BCR_PopupButtonParam{ onClick = _onClose, text = string.Empty }, null, null };
		return OpenWindow0512(_title, _body, OBMEREX_PopupStack.Push, _pos, _buttons);
	}

	//インフォメーション一覧
	public BCR_Popup_Information OpenWindow1002(List<BCR.Network.Task.Infomation> info, System.Action _onClose)
	{
		// Information prefab opened as Custom with no stack push; the first slot has no onClick
		// and _onClose goes to the controller's Setup.
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.Information);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Information _controller = _popup.GetComponent<BCR_Popup_Information>();
		_controller.Setup(info, _onClose);
		return _controller;
	}

	/// <summary>
	/// Friend window on the Friend tab; _onFinish must be non-null because its Invoke is bound into
	/// an EventDelegate.
	/// </summary>
	public BCR_Popup_Friend OpenWindow1004(Vector3 pos, System.Action _onFinish)//フレンド
	{
		// The prefab is taken straight from the BCR_PopupOutGamePrefab registry, skipping the
		// m_prefabs fallback of SearchPopupPrefab.
		GameObject _prefab = OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance.SearchPopupPrefab(BCR_CommonPopup.Friend);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Friend _controller = _popup.GetController<BCR_Popup_Friend>();
		_controller.Setup(BCR_Popup_Friend.Tab.Friend, new EventDelegate(new EventDelegate.Callback(_onFinish.Invoke)));
		return _controller;
	}

	/// <summary>
	/// Present box window; the first slot closes via _Close and the third has only the
	/// UI_Common_AllGet label, its action being left to the controller set up with presentNum.
	/// </summary>
	public BCR_Popup_PresentBox OpenWindow1006(GameObject prefab, int presentNum, Vector3 _pos, System.Action _Close)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _Close, text = string.Empty },
			null,
			new BCR_PopupButtonParam { text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_AllGet") }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_PresentBox _controller = _popup.GetComponent<BCR_Popup_PresentBox>();
		_controller.Setup(presentNum);
		return _controller;
	}

	/// <summary>
	/// Friend-titled OK window built through OpenWindow0510 with body key UI_Window_1009_Body.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1009(System.Action _onClose)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onClose, text = GetOkText() }
		};
		return OpenWindow0510(GetModeText("Friend"), GetBodyText(1009), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Friend confirmation window with No/Yes buttons in the second and third slots.
	/// </summary>
	public BCR_Popup_FriendAgree OpenWindow1010(Vector3 pos, BCR.Network.Task.SupportUser _supportUser, System.Action _onNo, System.Action _onYes, bool send = true)
	{
		// send true picks key UI_Window_1011_Body2, false picks UI_Window_1010_Body; the chosen
		// text goes to the controller rather than through a placeholder.
		string _body = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, send ? "UI_Window_1011_Body2" : "UI_Window_1010_Body");
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		GameObject _prefab = SearchPopupPrefab(BCR_CommonPopup.FriendAgree);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_FriendAgree _controller = _popup.GetController<BCR_Popup_FriendAgree>();
		_controller.Setup(_supportUser, _body);
		return _controller;
	}

	//プレゼントボックス受信結果
	public BCR_Popup_PresentBoxResponse OpenWindow1011(GameObject _prefab, List<BCR.Network.Task.Reward> _reciveRewards, System.Action _onYes)
	{
		// Present box receive result; the title is the PresentBox mode text and the list of
		// received rewards is passed to the controller.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_PresentBoxResponse _controller = _popup.GetComponent<BCR_Popup_PresentBoxResponse>();
		string _title = GetModeText("PresentBox");
		_controller.Setup(_title, _reciveRewards);
		return _controller;
	}

	/// <summary>
	/// No/Yes window titled with the PresentBox mode text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1012(System.Action _onNo, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("PresentBox"), GetBodyText(1012));
		return _controller;
	}

	/// <summary>
	/// No/Yes window titled with the Friend mode text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1013(System.Action _onNo, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("Friend"), GetBodyText(1013));
		return _controller;
	}

	/// <summary>
	/// Single OK window with title and body keys of window 1014.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1014(System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetTitleText(1014), GetBodyText(1014));
		return _controller;
	}

	/// <summary>
	/// Back-only Friend window; me true swaps the body for key UI_Window_1015_Body2.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1015(System.Action _onBack, bool me = false)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = me ? BCR_ParamMessageManager.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1015_Body2") : GetBodyText(1015);
		_controller.Setup(GetModeText("Friend"), _body);
		return _controller;
	}
	
	/// <summary>
	/// Single OK Friend window with body key UI_Window_1016_Body.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1016(System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetModeText("Friend"), GetBodyText(1016));
		return _controller;
	}

	/// <summary>
	/// Present box warning showing how much room is left before the limit.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1017(System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		int _max = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.LIMIT_PBOX);
		int _border = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.WARNING_PBOX);
		string _body = GetBodyText(1017);
		// [VALUE1] is limit minus warning border and [VALUE2] the limit, e.g. LIMIT_PBOX 100 and
		// WARNING_PBOX 20 give 80 and 100.
		_body = _body.Replace("[VALUE1]", (_max - _border).ToString()).Replace("[VALUE2]", _max.ToString());
		_controller.Setup(GetModeText("PresentBox"), _body);
		return _controller;
	}

	/// <summary>
	/// Bonus window: [VALUE1] to [VALUE3] take the day, this reward and the next reward, all
	/// formatted with ToStringBCR.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1018(System.Action _onYes, int _day, int _reward, int _next_reward)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		string _body = GetBodyText(1018).Replace("[VALUE1]", _day.ToStringBCR()).Replace("[VALUE2]", _reward.ToStringBCR()).Replace("[VALUE3]", _next_reward.ToStringBCR());
		BCR_Popup_WindowS _popup = OpenWindow0510(GetTitleText(1018), _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
		// The open audio id is set on the controller returned by OpenWindow0510, after the popup
		// has already been opened.
		_popup.SetOpenAudioId("sys_popup00");

		return _popup;
	}

	/// <summary>
	/// Armour over-capacity window with three action buttons labelled from the
	/// UI_Window_1019_Bottom1..3 keys.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1019(int _armourNum, int _armourMax, System.Action _onExtend, System.Action _onBuildup, System.Action _onSell, bool _isPBox)//防具所持数上限
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick = _onExtend, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1019_Bottom1") },
			new BCR_PopupButtonParam{ onClick = _onBuildup, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1019_Bottom2") },
			new BCR_PopupButtonParam{ onClick = _onSell, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1019_Bottom3") }
		};
		// How far the count exceeds capacity, e.g. 105 armours with capacity 100 give 5; it is
		// zero or negative when not over.
		int _num = _armourNum - _armourMax;
		string _body = string.Empty;
		string _title = string.Empty;
		// _isPBox selects Title2 and Body2 variants of window 1019; both variants fill the same
		// three placeholders.
		if (!_isPBox)
		{
			_title = GetTitleText(1019);
			_body = GetBodyText(1019).Replace("[VALUE1]", _num.ToStringBCR()).Replace("[VALUE2]", _armourNum.ToStringBCR()).Replace("[VALUE3]", _armourMax.ToStringBCR());
		}
		else
		{
			_title = GetTitleText2(1019);
			_body = GetBodyText(1019, 2).Replace("[VALUE1]", _num.ToStringBCR()).Replace("[VALUE2]", _armourNum.ToStringBCR()).Replace("[VALUE3]", _armourMax.ToStringBCR());
		}
		// Uses the WindowS_Btn prefab through OpenWindow0513.
		return OpenWindow0513(_title, _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Reads the current armour count and capacity from user data and binds this class's own
	/// extend, build-up and sell handlers, with the non-present-box texts.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1019()
	{
		BCR_UserData_ArmourList _armourList = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour();
		return OpenWindow1019(_armourList.GetArmours().Count, _armourList.GetCapacity(), _onWindow1019Extend, _onWindow1019Buildup, _onWindow1019Sell, false);
	}

	/// <summary>
	/// Closes the top popup, resets the customize data to armour build-up with no armour or loadout
	/// selected, then loads the customize scene; the reset must precede LoadLevel so that scene
	/// reads the new selection.
	/// </summary>
	public void _onWindow1019Buildup()
	{
		Instance.Close();
		BCF_OutGame_Database.Instance.InitializeCustomize();
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, BCF_OutGame_Database.Customize.Active.BUILD_UP);
		BCF_OutGame_Database.Instance.GetCustomize().SetArmour(null);
		BCF_OutGame_Database.Instance.GetCustomize().SetLoadout(null);
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
	}

	/// <summary>
	/// Like the build-up handler but selects SELL and keeps the existing armour and loadout
	/// selections.
	/// </summary>
	public void _onWindow1019Sell()
	{
		Instance.Close();
		BCF_OutGame_Database.Instance.InitializeCustomize();
		BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.ARMOUR, BCF_OutGame_Database.Customize.Active.SELL);
		OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.NORMAL_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
	}

	/// <summary>
	/// Closes the over-capacity window and opens the shop on its Item tab with a null close
	/// callback.
	/// </summary>
	private void _onWindow1019Extend()
	{
		Instance.Close();
		Instance.OpenWindow0002(Vector3.zero, null, BCR_Popup_Shop.ShopTab.Item);
	}

	/// <summary>
	/// Confirmation for buying extra armour capacity, showing current count, capacity and price.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1020(System.Action _onClose)//防具所持数拡張
	{
		int _max = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCapacity();
		int _cur = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count;
		string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1020_Title");
		string body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1020_Body");
		// Placeholders are replaced one by one; [VALUE] is not a substring of [VALUE1] or
		// [VALUE2], so the order of these calls does not mix them up.
		body = body.Replace("[VALUE2]", _max.ToString());
		body = body.Replace("[VALUE1]", _cur.ToString());
		List<BCR_List_Item> _items = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList();//アイテムのリストからぶち込む
		// List.Find returns null when no entry has the CAPACITY_UP type, so the item list must
		// contain one for the .gold read below to succeed.
		BCR_List_Item _item = _items.Find((BCR_List_Item c) => { return c.type == (int)BCR_UserData_Item.ItemType.CAPACITY_UP; });
		body = body.Replace("[VALUE]", _item.gold.ToString());
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			null,
			new BCR_PopupButtonParam{ onClick = _onWindow1020No, text = GetNoText() },
			new BCR_PopupButtonParam{ onClick = _onWindow1020Yes, text = GetYesText() }
		};
		return OpenWindow0510(title, body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// No button: just closes the top popup.
	/// </summary>
	private void _onWindow1020No()
	{
		Close();
	}

	/// <summary>
	/// Yes button: compares the capacity item's gold price with the player's gold before buying.
	/// </summary>
	private void _onWindow1020Yes()
	{
		//今のゴールドが足りてるかをチェック
		List<BCR_List_Item> _items = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList();//アイテムのリストからぶち込む
		BCR_List_Item _item = _items.Find((BCR_List_Item c) => { return c.type == (int)BCR_UserData_Item.ItemType.CAPACITY_UP; });
		// Only a price strictly above the gold held counts as short; e.g. price 500 with 500 gold
		// goes ahead with the purchase.
		if(_item.gold > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold())
		{
			// Opens the shortage window on top while the confirmation stays open.
			OpenWindow5101();
		}
		else
		{
			// The confirmation closes first, then the buy request is sent and input is blocked
			// until the complete or error callback turns it back on.
			Close();
			BCR_NetworkInterface.RequestShopItemBuy(_item.id, _onWindow1020YesComplete, _onWindow1020YesError);
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
		}
	}

	/// <summary>
	/// Success path: restores input and shows the completion window, whose OK button only closes
	/// it.
	/// </summary>
	private void _onWindow1020YesComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		OpenWindow1021(() => 
		{ 
			Close(); 
		});
	}

	/// <summary>
	/// Error path only restores input; no message window is opened here.
	/// </summary>
	private void _onWindow1020YesError(int code)
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
	}
	
	/// <summary>
	/// Completion window for the capacity extension, filled from user data after the purchase.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1021(System.Action _onClose)//防具所持数拡張完了
	{
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onClose, text = GetOkText() }
		};
		int _num = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCapacityExtendSize();
		int _size = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetCapacity();
		int _armours = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmours().Count;
		string title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1021_Title");
		string body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1021_Body");
		// [VALUE1] is the extension size, [VALUE2] the armour count and [VALUE3] the new capacity.
		body = body.Replace("[VALUE1]", _num.ToString());
		body = body.Replace("[VALUE3]", _size.ToString());
		body = body.Replace("[VALUE2]", _armours.ToString());
		return OpenWindow0510(title, body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// Single-button window whose label comes from key UI_Window_1022_Buttom.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1022(System.Action _onClose)//パーソナリティ変更
	{
		string _ok = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1022_Buttom");
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			null,
			null,
			new BCR_PopupButtonParam{onClick = _onClose, text = _ok}
		};
		string _title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1022_Title");
		string _body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1022_Body");
		return OpenWindow0510(_title, _body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// Single OK window with title and body from the 1023 keys.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1023(System.Action _onClose)//デバッグモード
	{
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			null,
			null,
			new BCR_PopupButtonParam{onClick = _onClose, text = GetOkText()}
		};
		string _title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1023_Title");
		string _body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_1023_Body");
		return OpenWindow0510(_title, _body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// Back-only window with title and body of window 1024.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow1024(System.Action _onClose)//要録画サイズ
	{
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			new BCR_PopupButtonParam{onClick = _onClose, text = string.Empty},
			null,
			null
		};
		return OpenWindow0510(GetTitleText(1024), GetBodyText(1024), OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// Loadout ability window: the first slot runs _onClose, the third carries only the OK label,
	/// and _onAcquire goes to the controller with the player's character.
	/// </summary>
	public BCR_Popup_LoadoutAbility OpenWindow2006(GameObject _prefab, BCR_UserData_Loadout _loadout, Vector3 _pos, System.Action _onClose, System.Action _onAcquire)//銃性能
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			null,
			new BCR_PopupButtonParam { text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutAbility _controller = _popup.GetComponent<BCR_Popup_LoadoutAbility>();
		BCR_UserData_Character _character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		string _title = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Loadout");
		_controller.Setup(_title, _loadout, _character, _onAcquire);
		return _controller;
	}

	//食い違えるので別のやつを作る
	public BCR_Popup_LoadoutAbility OpenWindow2007(GameObject _prefab, Vector3 _pos, System.Action _onClose, System.Action _onAcquire)//キャラ性能
	{
		// Same controller type as OpenWindow2006, but its Setup overload takes only the character,
		// and a second-slot label is added.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			new BCR_PopupButtonParam{ text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_CharacterChange_WatchStatus")	},
			new BCR_PopupButtonParam { text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutAbility _controller = _popup.GetComponent<BCR_Popup_LoadoutAbility>();
		BCR_UserData_Character _character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
		string _title = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_Physical");
		_controller.Setup(_title, _character, _onAcquire);
		return _controller;
	}

	//キャラ性能・フルサイズ
	public BCR_Popup_CharaStatus OpenWindow2008(GameObject _prefab, Vector3 _pos, System.Action _onClose, BCR_List_Character in_charaList, BCR_UserData_Character in_charaData )
	{
		// Full character status window with only a first-slot close button.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_CharaStatus _controller = _popup.GetComponent<BCR_Popup_CharaStatus>();
		// A null list shows the player's own character; otherwise the given list entry and
		// character data are shown.
		if (in_charaList == null)
		{
			BCR_UserData_Character _character = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character();
			_controller.Setup(_character);
		}
		else
		{
			_controller.Setup( in_charaList, in_charaData);
		}
		return _controller;
	}

	/// <summary>
	/// Cash-use confirmation whose third button gets its label, amount and icon from SetupGo rather
	/// than the button list.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2009(int _value, bool _isWarning, System.Action _onNo, System.Action _onYes)//ショップ：アクロスキャッシュ使用
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = string.Empty }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(2009);
		_controller.Setup(GetTitleText(2009), _body);

		string _constText = string.Empty;
		// In the warning case the amount is wrapped in the warning label tag and closed with [-],
		// NGUI's end-of-colour markup.
		if(_isWarning)
		{
			_constText = BCR_UI_DEFINE.LABEL_TAG_WARNNING + _value.ToString() + "[-]";
		}
		else
		{
			_constText = _value.ToString();
		}
		_controller.SetupGo( GetOkText(), _constText, BCR_UIIcon.Type.Cash );
		return _controller;
	}

	/// <summary>
	/// Generic info window: the caller's text replaces [VALUE] inside body key UI_Window_2010_Body.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2010(string _body, System.Action _onYes)//共通-情報表示
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string body = GetBodyText(2010);
		body = body.Replace("[VALUE]", _body);
		_controller.Setup(GetTitleText(2010), body);
		return _controller;
	}

	/// <summary>
	/// Loadout transfer window with no stack push; its only button is the first slot, labelled Yes
	/// and running _onBack.
	/// </summary>
	public BCR_Popup_LoadoutGet OpenWindow2011(GameObject _prefab, string _characterName, BCR_List_Loadout _loadout, Vector3 _pos, System.Action _onBack)//銃譲渡
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = GetYesText() },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutGet _controller = _popup.GetComponent<BCR_Popup_LoadoutGet>();
		_controller.Setup(GetTitleText(2011), _characterName, _loadout);
		return _controller;
	}

	/// <summary>
	/// Loadout transfer notice for a locked loadout id.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2012(int _lockLoadoutId, System.Action _onBack)//銃譲渡：未ロック銃
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onBack, text = string.Empty },
			null,
			null
		};
		BCR_List_Loadout _lock = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(_lockLoadoutId);
		// The name comes from the loadout referenced by the locked one's dev_loadout, while
		// [VALUE2] is the locked one's dev_ability.
		BCR_List_Loadout _ori = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout(_lock.dev_loadout);
		string _name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, _ori.name_key);
		// Built inline with a fresh null-prefab popup and no stack push instead of the
		// local-variable pattern used elsewhere.
		OBMEREX_Popup _popup = Instance.Open(BCR_CommonPopup.WindowS, new OBMEREX_Popup(null), OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(2012).Replace("[VALUE1]", _name).Replace("[VALUE2]", _lock.dev_ability.ToString());
		_controller.Setup(GetModeText("Loadout"), _body);
		return _controller;
	}

	/// <summary>
	/// Loadout add window titled with the stage name.
	/// </summary>
	public BCR_Popup_LoadoutAdd OpenWindow2013(GameObject _prefab, int _stageId, List<BCR_UserData_Loadout> _loadouts, System.Action _onOk)//銃追加
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		BCR_List_BattleStage _stage = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetStage(_stageId);
		// An unknown stage id returns null before any popup is opened.
		if(_stage == null)
		{
			return null;
		}
		string _stageName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Battle, _stage.name_key );
		string _title = GetTitleText(2013).Replace("[VALUE]", _stageName);
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutAdd _controller = _popup.GetComponent<BCR_Popup_LoadoutAdd>();
		_controller.Setup(_title, _stageId, _loadouts);
		return _controller;
	}

	/// <summary>
	/// Sort window opened with an empty button list, so SetupButton gets no entries; _onClose is
	/// not passed on, only the sort callbacks and category.
	/// </summary>
	public BCR_Popup_Sort_Customize OpenWindow2014(GameObject _prefab, Vector3 _pos, System.Action _onClose, System.Action _callback, System.Action<string> _callbackSort, int _category)//ソート
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Sort_Customize _controller = _popup.GetComponent<BCR_Popup_Sort_Customize>();
		_controller.Setup(_callback, _callbackSort, _category);
		return _controller;
	}

	/// <summary>
	/// Loadout shop sort window opened at the origin with no buttons; the current sort type and
	/// order go to the controller.
	/// </summary>
	public BCR_Popup_LoadoutShopSort OpenWindow2014_LoadoutShop(GameObject _prefab, BCR_Popup_LoadoutShopSort.SortCallback _callback, BCR_Popup_LoadoutShopSort.SORT_TYPE type,BCR_Popup_LoadoutShopSort.SORT_ORDER order)//ソート
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutShopSort _controller = _popup.GetComponent<BCR_Popup_LoadoutShopSort>();
		_controller.Setup(_callback, type, order);
		return _controller;
	}

	/// <summary>
	/// Second sort window with no buttons; _onClose is given to the controller and receives the
	/// chosen sort.
	/// </summary>
	public BCR_Popup_Sort OpenWindow2015(GameObject _prefab, Vector3 _pos, System.Action<BCR_Popup_Sort.Sort> _onClose)//ソート2
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Sort _controller = _popup.GetComponent<BCR_Popup_Sort>();
		_controller.Setup(_onClose);
		return _controller;
	}

	/// <summary>
	/// Sell confirmation; the third slot runs _onYes but is labelled with the OK text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2016(string _loadoutName, System.Action _onNo, System.Action _onYes)//防具売却
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(2016).Replace("[VALUE]", _loadoutName);
		_controller.Setup(GetTitleText(2016), _body);
		return _controller;
	}

	/// <summary>
	/// Back-only Loadout notice with no stack push.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2017(Vector3 _pos, System.Action _onClose)//売却不可
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			null,
			null
		};
		return OpenWindow0510(GetModeText("Loadout"), GetBodyText(2017), OBMEREX_PopupStack.None, _pos, _buttons);
	}

	/// <summary>
	/// Blueprint completion window with no buttons; title, body, character id, callback and loadout
	/// all go to the controller.
	/// </summary>
	public BCR_Popup_BlueprintComp OpenWindow2019(GameObject _prefab, int _charaID, BCR_List_Loadout _loadout, System.Action _callback)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable); ;
		BCR_Popup_BlueprintComp _controller = _popup.GetComponent<BCR_Popup_BlueprintComp>();
		_controller.Setup(GetTitleText(2019), GetBodyText(2019), _charaID, _callback, _loadout);
		return _controller;
	}

	/// <summary>
	/// The No button is bound to this manager's Close, so it only closes the top popup.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow2021(string _name, int _cash, System.Action _onYes)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = Close, text = GetNoText() },
			new BCR_PopupButtonParam() { onClick = _onYes, text = GetYesText() }
		};
		// The cash amount is first put into the UI_Window_0002_CashNum template, then that whole
		// string replaces [VALUE2] in the body.
		string _strCash = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_CashNum").Replace("[VALUE]", _cash.ToStringBCR());
		string _body = GetBodyText(2021).Replace("[VALUE1]", _name).Replace("[VALUE2]", _strCash);
		BCR_Popup_WindowS _controller = OpenWindow0510(GetTitleText(2021), _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
		return _controller;
	}

	/// <summary>
	/// Development-end window with a single OK button.
	/// </summary>
	public BCR_Popup_DevelopmentEnd OpenWindow2022(GameObject _prefab, string _name, BCR_List_Loadout _loadout, System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_DevelopmentEnd _controller = _popup.GetComponent<BCR_Popup_DevelopmentEnd>();
		// need_item must have at least one element; a positive first entry picks the first title
		// and body keys, otherwise the Title2 and Body2 keys are used.
		string _title = (_loadout.need_item[0] > 0) ? GetTitleText(2022) : GetTitleText2(2022);
		string _body = (_loadout.need_item[0] > 0) ? GetBodyText(2022).Replace("[VALUE]", _name) : GetBodyText2(2022).Replace("[VALUE]", _name);
		_controller.Setup(_title, _body, _loadout);
		return _controller;
	}

	/// <summary>
	/// Blueprint shortage window whose first slot is bound to Close.
	/// </summary>
	public BCR_Popup_BlueprintLess OpenWindow2023(GameObject _prefab, BCR_List_Loadout _loadout)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = Close, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_BlueprintLess _controller = _popup.GetComponent<BCR_Popup_BlueprintLess>();
		_controller.Setup(_loadout);
		return _controller;
	}



	/// <summary>
	/// Friend choice window; no Setup is called, so the caller configures the returned controller.
	/// </summary>
	public BCR_Popup_FriendChoice OpenWindow3001(GameObject _prefab, Vector3 _position, System.Action _onClick)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClick, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _position, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_FriendChoice _controller = _popup.GetComponent<BCR_Popup_FriendChoice>();
		return _controller;
	}

	//ゴールドエネミー戦の前画面
	public BCR_Popup_GoldEnemy OpenWindow3002(GameObject _prefab, int[] _goldEnemyGoal, int _goldEnemyKill,int _continueCredit, int _battleId, System.Action _onNo, System.Action _onYes)
	{
		// Pre-battle window for the gold enemy fight.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = null;

		// A positive continue credit adds the third-slot Yes button; zero or negative leaves only
		// the second-slot No button.
		if (_continueCredit > 0)
		{
			_buttons = new List<BCR_PopupButtonParam>{
				null,
				new BCR_PopupButtonParam { onClick = _onNo, text = GetButtonText(3002, 2) },
				new BCR_PopupButtonParam { onClick = _onYes, text = GetButtonText(3002, 3) }
			};
		}
		else
		{
			_buttons = new List<BCR_PopupButtonParam>{
				null,
				new BCR_PopupButtonParam { onClick = _onNo, text = GetButtonText(3002, 2) },
				null
			};
		}
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_GoldEnemy _controller = _popup.GetComponent<BCR_Popup_GoldEnemy>();
		// Two body keys are read, UI_Window_3002_Body2 and UI_Window_3002_Body6, plus the goal,
		// kill count, credit and battle id.
		_controller.Setup(GetTitleText(3002), GetBodyText(3002, 2), GetBodyText(3002, 6), _goldEnemyGoal, _goldEnemyKill, _continueCredit, _battleId);
		return _controller;
	}

	/// <summary>
	/// Gold enemy result window with a single OK button.
	/// </summary>
	public BCR_Popup_GoldEnemyResult OpenWindow3003(GameObject _prefab, int _resulLevel, string[] _body, BCR_UserData_Character _character, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onYes, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_GoldEnemyResult _controller = _popup.GetComponent<BCR_Popup_GoldEnemyResult>();
		// The body list starts with the level line from UI_Window_3002... key
		// UI_Window_3003_Body2, with _resulLevel in place of [VALUE].
		LinkedList<string> _list_body = new LinkedList<string>(new string[] { GetBodyText(3003, 2).Replace("[VALUE]", _resulLevel.ToString()) });
		// Each string of _body is then added after that first line.
		_body.ForEach((string tmp) =>
		{
			_list_body.AddLast(tmp);
		});
		_controller.Setup(GetTitleText(3003), GetBodyText(3003, 1), _list_body, _character);
		return _controller;
	}

	/// <summary>
	/// Points ranking window with no buttons; _onClose goes to the controller.
	/// </summary>
	public BCR_Popup_MBPtsRank OpenWindow3007(GameObject prefab, System.Action _onClose)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, new List<BCR_PopupButtonParam>(), OBMEREX_PopupBackGround.Enable);
		BCR_Popup_MBPtsRank _controller = _popup.GetController<BCR_Popup_MBPtsRank>();
		_controller.Setup(_onClose);
		return _controller;
	}

	/// <summary>
	/// Item shop window; the Yes button has only its label, and _onYes is handed to the controller
	/// with the item id.
	/// </summary>
	public BCR_Popup_ItemShop OpenWindow3010(GameObject _prefab, int _itemId,System.Action _onNo, System.Action _onYes)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ItemShop _controller = _popup.GetComponent<BCR_Popup_ItemShop>();
		_controller.Setup(GetTitleText( 3010 ) ,_itemId,_onYes);
		return _controller;
	}

	//クリアリザルト：報酬
	public BCR_Popup_ClearRewards OpenWindow3012(GameObject _prefab, List<BCR.Network.Task.Reward> _rewards, int _battlestar, int[] _rewardTime, System.Action _onClose)
	{
		// Clear rewards window; the first slot runs _onClose.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ClearRewards _controller = _popup.GetController<BCR_Popup_ClearRewards>();
		_controller.Setup(GetTitleText(3012), _rewards, _battlestar, _rewardTime);
		return _controller;
	}

	//チケットが足りない：チケットアイテム
	public BCR_Popup_Shortage_TicketItem OpenWindow3013(GameObject _prefab, int _ticketType, BCR_UserData_Character _character, System.Action _onNo, System.Action _onYes)
	{
		// Only ticket types 2, 3 and 4 are accepted; any other value logs an error and returns
		// null without opening a popup.
		if (_ticketType != 4 && _ticketType != 3 && _ticketType != 2)
		{
			Debug.LogError(" canoot open error. : OpenWindow3013" + _ticketType);
			return null;
		}
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onNo, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Shortage_TicketItem _controller = _popup.GetComponent<BCR_Popup_Shortage_TicketItem>();
		_controller.Setup(GetTitleText(3013), GetBodyText(3013, 1), _ticketType, _character, _onYes);
		return _controller;
	}

	//チケットが足りない：チケット
	public BCR_Popup_Shortage_Ticket OpenWindow3014(GameObject _prefab, int _ticketType, BCR_UserData_Character _character, System.Action _onNo, System.Action _onYes)
	{
		// Ticket shortage window; it reuses the title key of window 3013 and only the body comes
		// from 3014.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Shortage_Ticket _controller = _popup.GetComponent<BCR_Popup_Shortage_Ticket>();
		_controller.Setup(GetTitleText(3013), GetBodyText(3014), _ticketType, _character, _onYes);
		return _controller;
	}

	//チケット全快の確認
	public BCR_Popup_FullTicket OpenWindow3015(GameObject _prefab, int _ticketType, BCR_UserData_Character _character, System.Action _onNo, System.Action _onYes)
	{
		// Full-ticket confirmation; the OK button has no onClick and _onYes is passed to the
		// controller, while _onNo is not passed on.
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam {  text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_FullTicket _controller = _popup.GetComponent<BCR_Popup_FullTicket>();
		_controller.Setup(GetTitleText(3015), GetBodyText(3015), _ticketType, _character, _onYes);
		return _controller;
	}

	/// <summary>
	/// Sortie error window; the error kind and an optional limited loadout category (default 0) go
	/// to the controller.
	/// </summary>
	public BCR_Popup_SortieError OpenWindow3016(GameObject _prefab, System.Action _onOk, BCR_Popup_SortieError.SortieError _error, int _limitedLoadoutCategory = 0)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_SortieError _controller = _popup.GetComponent<BCR_Popup_SortieError>();
		_controller.Setup(GetTitleText(3016), _error, _limitedLoadoutCategory);
		return _controller;
	}

	/// <summary>
	/// Ranking window driven by a ranking info object, opened with no stack push.
	/// </summary>
	public BCR_Popup_MultiRanking OpenWindow3017(GameObject prefab, BCR.Network.Task.MbWeekRankingInfo in_Info, Vector3 _pos, System.Action _onFinish)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>{
			new BCR_PopupButtonParam { onClick = _onFinish, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal,OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_MultiRanking _controller = _popup.GetController<BCR_Popup_MultiRanking>();
		_controller.Setup(in_Info);
		return _controller;
	}

	/// <summary>
	/// Ranking window driven by border and reward ids and a points name, opened with a Push stack
	/// unlike the other overload.
	/// </summary>
	public BCR_Popup_MultiRanking OpenWindow3017(GameObject prefab, BCR.Network.Task.TaskMultiWeekRankingBorder.RANKING_ID _borderID, BCR.Network.Task.TaskMultiWeekRankingReward.RANKING_ID _rewardID,string _ptsName, Vector3 _pos, System.Action _onFinish)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>{
			new BCR_PopupButtonParam { onClick = _onFinish, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_MultiRanking _controller = _popup.GetController<BCR_Popup_MultiRanking>();
		_controller.Setup(_borderID,_rewardID, _ptsName);
		return _controller;
	}

	/// <summary>
	/// Character ranking window; _onFinish is the first slot's handler.
	/// </summary>
	public BCR_Popup_CharaRanking OpenWindow3018(GameObject prefab, Vector3 _pos,string _ptsName,System.Action _onFinish)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>{
			new BCR_PopupButtonParam { onClick = _onFinish, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_CharaRanking _controller = _popup.GetController<BCR_Popup_CharaRanking>();
		_controller.Setup(_ptsName);
		return _controller;
	}

	/// <summary>
	/// OK window showing the player's character name as [VALUE1] and the cash amount as [VALUE2].
	/// </summary>
	public BCR_Popup_WindowS OpenWindow3019(int _cash, System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>()
		{
			null,
			null,
			new BCR_PopupButtonParam(){onClick = _onOk, text = GetOkText()}
		};
		string _charaName = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetName();
		string _body = GetBodyText(3019);
		_body = _body.Replace("[VALUE1]", _charaName).Replace("[VALUE2]", _cash.ToString());
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		_controller.Setup(GetTitleText(3019), _body);
		return _controller;
	}

	/// <summary>
	/// Sell result window for one loadout sale.
	/// </summary>
	public BCR_Popup_LoadoutSell OpenWindow3020(GameObject _prefab, BCR.Network.Task.LoadoutSell _loadoutSell, System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_LoadoutSell _controller = _popup.GetComponent<BCR_Popup_LoadoutSell>();
		_controller.Setup(GetTitleText(3020), _loadoutSell);
		return _controller;
	}

	/// <summary>
	/// Opens one sell result window per entry in list order and returns their controllers in the
	/// same order.
	/// </summary>
	public List<BCR_Popup_LoadoutSell> OpenWindow3020(GameObject _prefab, List<BCR.Network.Task.LoadoutSell> _loadoutSells, System.Action _onEnd)
	{
		List<BCR_Popup_LoadoutSell> _controller = new List<BCR_Popup_LoadoutSell>();
		for (int i = 0; i < _loadoutSells.Count; i++)
		{
			// Only the last window gets _onEnd; earlier ones close on OK, e.g. three entries give
			// Close, Close, _onEnd. An empty list opens nothing and never calls _onEnd.
			if (_loadoutSells.Count - 1 == i)
			{
				_controller.Add(OpenWindow3020(_prefab, _loadoutSells[i], _onEnd));
			}
			else
			{
				_controller.Add(OpenWindow3020(_prefab, _loadoutSells[i], Close));
			}
		}
		return _controller;
	}


	//経験値獲得表示
	public BCR_Popup_ExpGet OpenWindow3021(GameObject _prefab,bool _multi , BCR_UserData_Character _from, BCR_UserData_Character _to, System.Action _onOk)
	{
		// With either character missing no window opens; _onOk, if given, runs at once and null is
		// returned.
		if (_from == null || _to == null)
		{
			if (_onOk != null)
			{
				_onOk();
			}
			return null;
		}
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		// The OK button has only its label; _onOk is handed to the controller instead.
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ExpGet _controller = _popup.GetComponent<BCR_Popup_ExpGet>();
		_controller.Setup(GetTitleText(3021),_multi,_from, _to, _onOk);
		return _controller;
	}

	public BCR_Popup_ResultRank OpenWindow3022(GameObject _prefab, List<BCR_UIResultRank.Data> _list, System.Action _onClose)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _onClose, text = string.Empty },
			new BCR_PopupButtonParam { text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Good") },
			new BCR_PopupButtonParam { text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0003_Button3") }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_ResultRank _controller = _popup.GetComponent<BCR_Popup_ResultRank>();
		_controller.Setup(GetTitleText(3022), _list);
		return _controller;
	}


	//イベントポイント獲得表示
	public BCR_Popup_EventPointsGet OpenWindow3023(GameObject _prefab, string _evPtsName, int _point, int _bonus, int _total, System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_EventPointsGet _controller = _popup.GetComponent<BCR_Popup_EventPointsGet>();
		_controller.Setup(_evPtsName, _point, _bonus, _total);
		return _controller;
	}

	public BCR_Popup_WindowS OpenWindow3024(string _battleName, System.Action _onOk)
	{
		// Plays jg_og01 before the window opens.
		OBMEREX.Audio.OBMEREX_AudioManager.Play("jg_og01");

		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		string _title = GetTitleText(3024);
		// [VALUE] in body key UI_Window_3024_Body becomes the battle name; opened with no stack
		// push.
		string _body = GetBodyText(3024).Replace("[VALUE]", _battleName);
		return OpenWindow0510(_title, _body, OBMEREX_PopupStack.None, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Character added window with a single OK button.
	/// </summary>
	public BCR_Popup_CharaAdd OpenWindow3027(GameObject prefab, int characterId, System.Action onOk)
	{
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = onOk, text = GetOkText() }
		};
		OBMEREX_Popup popup = new OBMEREX_Popup(prefab);
		popup = Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_CharaAdd controller = popup.GetComponent<BCR_Popup_CharaAdd>();

		controller.Setup(GetTitleText(3027), characterId);

		return controller;
	}

	/// <summary>
	/// Team window whose OK button runs CloseAll, clearing every popup rather than only this one.
	/// </summary>
	public BCR_PopupMassiveEVTeam OpenWindow3028(GameObject prefab, string _name, string _img, string _color)
	{
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = CloseAll, text = GetOkText() }
		};
		OBMEREX_Popup popup = new OBMEREX_Popup(prefab);
		popup = Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, buttons, OBMEREX_PopupBackGround.Enable);
		BCR_PopupMassiveEVTeam controller = popup.GetComponent<BCR_PopupMassiveEVTeam>();

		controller.Setup(_name, _img, _color);

		return controller;
	}

	/// <summary>
	/// Investment window with no buttons; weapon info, team cash, next weapon time and close
	/// callback go to the controller.
	/// </summary>
	public BCR_PopupEVInvestment OpenWindow3030(GameObject prefab, System.Collections.Generic.List<BCR.Network.Task.EventWarWeaponInfo> weaponInfo, ulong teamCash, int nextWeaponTime, System.Action OnClose)
	{
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>();
		OBMEREX_Popup popup = new OBMEREX_Popup(prefab);
		popup = Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, buttons, OBMEREX_PopupBackGround.Enable);
		BCR_PopupEVInvestment controller = popup.GetComponent<BCR_PopupEVInvestment>();

		controller.Setup(weaponInfo, teamCash, nextWeaponTime, OnClose);

		return controller;
	}


	// 大型イベントの軍事投資確認
	public BCR_Popup_WindowS OpenWindow3031(System.Action _onClose)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onClose, text = GetOkText() }
		};
		// The needed cash comes from the INVESTMENT_CASH constant; the money sound plays before
		// OpenWindow0510 opens the window.
		int _needCash = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.INVESTMENT_CASH);
		string title = GetTitleText(3031);
		string body = GetBodyText(3031).Replace("[VALUE]", _needCash.ToStringBCR());
		OBMEREX.Audio.OBMEREX_AudioManager.Play("sys_money");
		return OpenWindow0510(title, body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}
	
	/// <summary>
	/// Event ranking window: first slot closes and second runs callback; the controller is set up
	/// through EvSetup.
	/// </summary>
	public BCR_Popup_MultiRanking OpenWindow3032(GameObject prefab, string pointName,System.Action callback, System.Action onClose)
	{
		OBMEREX_Popup popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>{
			new BCR_PopupButtonParam { onClick = onClose, text = string.Empty },
			new BCR_PopupButtonParam { onClick = callback, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_WindowFotterBtn") },
			null
		};
		popup = Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_MultiRanking controller = popup.GetController<BCR_Popup_MultiRanking>();
		controller.EvSetup(pointName);
		return controller;
	}
	
	//ルーム番号入力	
	public BCR_PopupRoomCode OpenWindow3033(GameObject prefab, System.Action success)
	{
		// Room code input with no buttons; the OK label and success callback go to the controller.
		OBMEREX_Popup popup = new OBMEREX_Popup(prefab);
		// 使わないけど一応
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>
		{
		};
		popup = Instance.Open(BCR_CommonPopup.Custom, popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, buttons, OBMEREX_PopupBackGround.Enable);
		BCR_PopupRoomCode controller = popup.GetController<BCR_PopupRoomCode>();
		controller.Setup(this.GetOkText(),success);
		return controller;
	}

	/// <summary>
	/// Data setup window with no buttons; _onFinish is not passed on and Setup takes no arguments.
	/// </summary>
	public BCR_Popup_DataSetup OpenWindow5002(GameObject prefab, Vector3 _pos, System.Action _onFinish)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_DataSetup _controller = _popup.GetController<BCR_Popup_DataSetup>();
		_controller.Setup();
		return _controller;
	}

	/// <summary>
	/// Gacha window; returns null when armour capacity is already exceeded.
	/// </summary>
	public BCR_Popup_Gacha OpenWindow5003(Vector3 _pos, System.Action _onFinish, bool _top)//ガチャ
	{
		// Over capacity, the over-capacity window opens instead and the gacha is not shown.
		if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().IsCapacityOver() == true)
		{
			Instance.OpenWindow1019();
			return null;
		}
		// Static state on the result class, set before the gacha window opens.
		BCR_Popup_GachaResult.SetGoTop(_top);
		GameObject _prefab = OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance.SearchPopupPrefab(BCR_CommonPopup.Gacha);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>()
		{
			new BCR_PopupButtonParam { onClick = _onFinish, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Gacha _controller = _popup.GetController<BCR_Popup_Gacha>();
		_controller.Setup();
		return _controller;
	}

	/// <summary>
	/// Item purchase confirmation whose body depends on the purchase type.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5004(int _buyType, int _num, string _ticketName, System.Action _onNo, System.Action _onYes)//アイテム購入確認
	{
		var parammg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var msgSheet = BCR_ParamMessageManager.Sheet.UI;
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = string.Empty;
		// _buyType 0 uses the cash body, 1 the gold body and 2 the ticket body; any other value
		// leaves the body empty.
		if (_buyType == 0)
		{
			_body = parammg.GetMessage(msgSheet, "UI_Window_5004_Body_Cash").Replace("[VALUE]", _num.ToStringBCR());
		}
		else if (_buyType == 1)
		{
			_body = parammg.GetMessage(msgSheet, "UI_Window_5004_Body_Gold").Replace("[VALUE]", _num.ToStringBCR());
		}
		else if (_buyType == 2)
		{
			_body = parammg.GetMessage(msgSheet, "UI_Window_5004_Body_Ticket").Replace("[VALUE1]", _ticketName).Replace("[VALUE2]", _num.ToStringBCR());
		}
		_controller.Setup(GetTitleText(5004), _body);
		return _controller;
	}

	/// <summary>
	/// Gacha result window with no buttons; the stack mode defaults to Push and an empty body
	/// string is passed.
	/// </summary>
	public BCR_Popup_GachaResult OpenWindow5005(GameObject _prefab, Vector3 _pos, int _rewardID, System.Action _callback, OBMEREX_PopupStack _stack = OBMEREX_PopupStack.Push)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, _stack, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_GachaResult _controller = _popup.GetController<BCR_Popup_GachaResult>();
		string _body = string.Empty;
		_controller.Setup(_body, _rewardID, _callback);
		return _controller;
	}

	//デイリーミッション情報
	public BCR_Popup_DailyMission OpenWindow5006(Vector3 _pos, System.Action _close)
	{
		// The DailyMission prefab comes straight from the out-game prefab registry.
		GameObject _prefab = OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance.SearchPopupPrefab(BCR_CommonPopup.DailyMission);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam { onClick = _close, text = string.Empty },
			null,
			null
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_DailyMission _controller = _popup.GetController<BCR_Popup_DailyMission>();
		_controller.Setup();
		return _controller;
	}

	/// <summary>
	/// Not a popup: the URL and close callback are handed to the main system's web view.
	/// </summary>
	public void OpenWindow5007(string _url, System.Action _onClose)//Webview
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.OpenWebView(_url, _onClose);
	}

	/// <summary>
	/// OK window with no stack push; [VALUE] in the body becomes the cash amount.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5008(int _cash, System.Action _onOk)//ショップ（Docomo）
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		string _body = GetBodyText(5008).Replace("[VALUE]", _cash.ToString());
		_controller.Setup(GetTitleText(5008), _body);
		return _controller;
	}

	/// <summary>
	/// Data update window with no buttons; Setup gets the number 5014 with both callbacks.
	/// </summary>
	public BCR_Popup_DataUpdate OpenWindow5014(GameObject _Prefab, System.Action _OnClose, System.Action _onOk)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_Prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_DataUpdate _controller = _popup.GetController<BCR_Popup_DataUpdate>();

		_controller.Setup(5014, _OnClose, _onOk);
		return _controller;
	}

	/// <summary>
	/// Reuses window 5014's title with body 5015; the single OK-labelled button sits in the first
	/// slot.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5015(System.Action _onReturnTop)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick = _onReturnTop, text = GetOkText() },
			null,
			null
		};
		return OpenWindow0510(GetTitleText(5014),GetBodyText(5015), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Maintenance notice showing an end time from a Unix timestamp.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5016(int _unixTime, System.Action _onOk)//メンテナンス
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(null);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.WindowS, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.Push, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable); ;
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		System.DateTime _dt = OBMEREX_Utility_DateTime.GetLocalTime(_unixTime);
		// Replace is case-sensitive, so [MM] takes the month and [mm] the minute; each is
		// zero-padded, e.g. 3 January 09:05 local gives 01, 03, 09 and 05.
		string _body = GetBodyText(5016).Replace("[MM]", _dt.Month.ToString("00")).Replace("[DD]", _dt.Day.ToString("00")).Replace("[hh]", _dt.Hour.ToString("00")).Replace("[mm]", _dt.Minute.ToString("00"));
		_controller.Setup(GetTitleText(5016), _body);
		return _controller;
	}

	public BCR_Popup_WindowS OpenWindow5019(string _errorCode, System.Action _onOk)//サーバーエラー
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onOk, text = GetOkText() }
		};
		// Calling ToString on a string returns the same text, so the error code goes into [VALUE]
		// unchanged.
		return OpenWindow0510(GetTitleText(5019), GetBodyText(5019).Replace("[VALUE]", _errorCode.ToString()), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Network error with two choices: back to title in the second slot, retry in the third using
	/// window 8's retry label.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5020(string _errorCode, System.Action _onReturnTitle, System.Action _onRetry)//ネットワークエラー
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam { onClick = _onReturnTitle, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_BackTitle") },
			new BCR_PopupButtonParam { onClick = _onRetry, text = GetButtonText(8, 3) }
		};
		return OpenWindow0510(GetTitleText(5019), GetBodyText(5020).Replace("[VALUE]", _errorCode.ToString()), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Network error variant with a single back-to-top button in the third slot.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5020(string _errorCode, System.Action _onReturnTop)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onReturnTop, text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_BackTop") }
		};
		return OpenWindow0510(GetTitleText(5019), GetBodyText(5020).Replace("[VALUE]", _errorCode.ToString()), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Single OK window with window 5019's title and body 5021.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5021(System.Action _onReturnTop)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam { onClick = _onReturnTop, text = GetOkText() }
		};
		return OpenWindow0510(GetTitleText(5019), GetBodyText(5021), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Same title key as 5014 with body 5022; the open audio id is set after the window is opened.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5022(System.Action _onReturnTop)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onReturnTop, text = GetOkText() }
		};
		BCR_Popup_WindowS _res = OpenWindow0510(GetTitleText(5014), GetBodyText(5022), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
		_res.SetOpenAudioId("sys_popup00");

		return _res;
	}

	/// <summary>
	/// Serial window from the out-game prefab registry, opened with no buttons and set up with the
	/// serial id.
	/// </summary>
	public BCR_Popup_Serial OpenWindow5023(int in_serialID)
	{
		GameObject _prefab = OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance.SearchPopupPrefab(BCR_CommonPopup.Serial);
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_Serial _controller = _popup.GetController<BCR_Popup_Serial>();
		_controller.Setup(in_serialID);
		return _controller;
	}

	public BCR_Popup_WindowS OpenWindow5024(System.Action _onClose)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onClose, text = GetOkText() }
		};
		return OpenWindow0510(GetTitleText(5024), GetBodyText(5024), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Gacha all-results window with no buttons; the callback goes to the controller.
	/// </summary>
	public BCR_Popup_GachaAllResult OpenWindow5026(GameObject _prefab, Vector3 _pos, System.Action _callback)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>();
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, _pos, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_GachaAllResult _controller = _popup.GetController<BCR_Popup_GachaAllResult>();
		_controller.Setup(_callback);
		return _controller;
	}

	/// <summary>
	/// Opens the caller's prefab as Custom with an OK button and returns its WindowS controller
	/// without calling Setup, so the caller fills in the text.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5027(GameObject _prefab, System.Action _onClose)
	{
		OBMEREX_Popup _popup = new OBMEREX_Popup(_prefab);
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onClose, text = GetOkText() }
		};
		_popup = Instance.Open(BCR_CommonPopup.Custom, _popup, OBMEREX_PopupOpenMode.Normal, OBMEREX_PopupStack.None, Vector3.zero, _buttons, OBMEREX_PopupBackGround.Enable);
		BCR_Popup_WindowS _controller = _popup.GetController<BCR_Popup_WindowS>();
		return _controller;
	}

	/// <summary>
	/// Caller-supplied body with window 5028's title and a Yes-labelled button running _onClose.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5028(string _body, System.Action _onClose)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			null,
			new BCR_PopupButtonParam{ onClick = _onClose, text = GetYesText() }
		};
		return OpenWindow0510(GetTitleText(5028), _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	public BCR_Popup_WindowS OpenWindow5029(System.Action _onClose, System.Action _onYes)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam{ onClick = _onClose, text = GetNoText() },
			new BCR_PopupButtonParam{ onClick = _onYes, text = GetYesText() }
		};
		string _title = GetTitleText(5029);
		string _body = GetBodyText(5029);
		return OpenWindow0510(_title, _body,OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Cash shortage prompt with No/Yes; the stack mode defaults to Push.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5101(System.Action _onNo, System.Action _onYes, OBMEREX_PopupStack _popupStack = OBMEREX_PopupStack.Push)//共通-アクロスキャッシュ枯渇
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam{ onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam{ onClick = _onYes, text = GetYesText() }
		};
		return OpenWindow0510(GetTitleText(5101), GetBodyText(5101), _popupStack, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Binds this class's own handlers: No only closes, Yes closes and opens the shop.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5101()
	{
		return OpenWindow5101(_onWindow5101No, _onWindow5101Yes);
	}

	private void _onWindow5101No()
	{
		Close();
	}

	/// <summary>
	/// Closes the shortage prompt first, then opens the shop on the Gold tab with a null close
	/// callback.
	/// </summary>
	private void _onWindow5101Yes()
	{
		Close();
		OpenWindow0002(Vector3.zero, null, BCR_Popup_Shop.ShopTab.Gold);
	}

	/// <summary>
	/// Back-only window for an already-purchased item.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5102(System.Action _onNo)//すでに購入済み
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick =  _onNo, text = string.Empty },
			null,
			null
		};
		return OpenWindow0510(GetTitleText(5102), GetBodyText(5102), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Back-only Shop window with body key UI_Window_5103_Body.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5103(System.Action _onClose)//グーグルストア準備中
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick = _onClose, text = string.Empty },
			null,
			null
		};
		return OpenWindow0510(GetModeText("Shop"), GetBodyText(5103), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Back-only Shop window with body key UI_Window_5104_Body.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5104(System.Action _onClose)//ApollーストアIAP停止中
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick = _onClose, text = string.Empty },
			null,
			null
		};
		return OpenWindow0510(GetModeText("Shop"), GetBodyText(5104), OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Back-only window that uses the same fixed literal as both title and body instead of message
	/// keys.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5105(System.Action _onNo)//チケット購入ウィンドウ
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			new BCR_PopupButtonParam{ onClick = _onNo, text = string.Empty },
			null,
			null
		};
		string _body = "チケットが不足してます";
		return OpenWindow0510(_body, _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}

	/// <summary>
	/// Build-up confirmation; [VALUE] in the UI_Customize_W_BuildUp_Conf4 text becomes the
	/// formatted cost.
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5106(System.Action _onNo, System.Action _onYes, int _cost)//ウィペット強化確認ウィンドウ
	{
		var parammg = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var msgSheet = BCR_ParamMessageManager.Sheet.UI;
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			null,
			new BCR_PopupButtonParam { onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam { onClick = _onYes, text = GetYesText() }
		};
		string _title = parammg.GetMessage(msgSheet, "UI_Customize_W_BuildUp_Conf1");
		string _body = parammg.GetMessage(msgSheet, "UI_Customize_W_BuildUp_Conf4").Replace("[VALUE]", _cost.ToStringBCR());
		return OpenWindow0510(_title, _body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	/// <summary>
	/// Back-only Shop window showing _limit in place of [VALUE].
	/// </summary>
	public BCR_Popup_WindowS OpenWindow5107(System.Action _onClose, int _limit)
	{
		List<BCR_PopupButtonParam> _btns = new List<BCR_PopupButtonParam>()
		{
			new BCR_PopupButtonParam{ onClick = _onClose, text = string.Empty },
			null,
			null
		};
		string _body = GetBodyText(5107).Replace("[VALUE]", _limit.ToString());
		return OpenWindow0510(GetModeText("Shop"), _body, OBMEREX_PopupStack.Push, Vector3.zero, _btns);
	}

	//チュートリアル確認ポップアップ
	public BCR_Popup_WindowS OpenWindowTutorial(System.Action _onNo, System.Action _onYes)
	{
		List<BCR_PopupButtonParam> _buttons = new List<BCR_PopupButtonParam>
		{
			null,
			new BCR_PopupButtonParam{ onClick = _onNo, text = GetNoText() },
			new BCR_PopupButtonParam{ onClick = _onYes, text = GetYesText() }
		};
		string _body = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Tutorial, "Single_Ask");
		return OpenWindow0510("チュートリアル", _body, OBMEREX_PopupStack.Push, Vector3.zero, _buttons);
	}


	/// <summary>
	/// Equipment info for a loadout object; the window is created directly, outside the popup
	/// stack, and then set up.
	/// </summary>
	public void OpenWindowEquipInfoLoadout(GameObject prefab, BCR_UserData_Loadout in_loadout, System.Action _onClose, bool _equip, int _charaID)
	{
		var _controller = __OpenWindowEquipInfo(prefab);
		_controller.SetupLoadout( in_loadout,_onClose,_equip, _charaID);
	}
	/// <summary>
	/// Same as above but identified by loadout id.
	/// </summary>
	public void OpenWindowEquipInfoLoadout(GameObject prefab,int loadout_id, System.Action _onClose, bool _equip, int _charaID)
	{
		var _controller = __OpenWindowEquipInfo(prefab);
		_controller.SetupLoadout(loadout_id, _onClose,_equip, _charaID);
	}

	/// <summary>
	/// Equipment info for an armour object; equip defaults to false.
	/// </summary>
	public void OpenWindowEquipInfoArmour(GameObject prefab, BCR_UserData_Armour in_armour, System.Action _onClose, int _charaID, bool equip = false)
	{
		var _controller = __OpenWindowEquipInfo(prefab);
		_controller.SetupArmour(in_armour, _onClose, equip, _charaID);
	}

	/// <summary>
	/// Armour info identified by id.
	/// </summary>
	public void OpenWindowEquipInfoArmour(GameObject prefab, int armour_id, System.Action _onClose, int _charaID)
	{
		var _controller = __OpenWindowEquipInfo(prefab);
		_controller.SetupArmour(armour_id, _onClose, _charaID);
	}

	/// <summary>
	/// Armour info through the SetupArmourEx path, identified by id.
	/// </summary>
	public void OpenWindowEquipInfoArmourExPopup(GameObject prefab, int armour_id, System.Action _onClose)
	{
		var _controller = __OpenWindowEquipInfo(prefab);
		_controller.SetupArmourEx(armour_id, _onClose);
	}

	/// <summary>
	/// Instantiates the prefab under the popup parent without going through Open, so no background
	/// re-anchoring, input enabling or stack push happens.
	/// </summary>
	private BCR_Popup_EquipmentInfo __OpenWindowEquipInfo(GameObject prefab)
	{
		GameObject _go = Instantiate(prefab) as GameObject;
		_go.transform.parent = m_parentTransform;
		// x 0, y minus half the screen height and z -100 are passed; e.g. a 1136-pixel-high screen
		// gives y -568.
		_go.transform.SetLocalPosition(0, -Screen.height * 0.5f, -100);
		_go.transform.localScale = Vector3.one;
		// When a stacked popup is open the window goes onto the OG_Popup layer, otherwise onto UI.
		if (IsOpen())
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("OG_Popup"));
		}
		else
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("UI"));
		}
		// Returns null if the prefab lacks a BCR_Popup_EquipmentInfo component, and the callers'
		// Setup calls then fail.
		BCR_Popup_EquipmentInfo _control = _go.GetComponent<BCR_Popup_EquipmentInfo>();
		return _control;
	}

	/// <summary>
	/// Item info window, created directly by _OpenWindowItemInfo.
	/// </summary>
	public void OpenWindowItemInfo(GameObject _prefab, BCR_UserData_Item _item, System.Action _onClose)
	{
		var _controller = _OpenWindowItemInfo(_prefab);
		_controller.SetupItem(_item, _onClose);
	}

	/// <summary>
	/// Title info, using the same directly created item info window.
	/// </summary>
	public void OpenWindowTitleInfo(GameObject _prefab, BCR_List_Title _title, System.Action _onClose)
	{
		var _controller = _OpenWindowItemInfo(_prefab);
		_controller.SetupTitle(_title, _onClose);
	}

	/// <summary>
	/// Money info, using the same directly created item info window.
	/// </summary>
	public void OpenWindowMoneyInfo(GameObject _prefab, string _name, string _des, string _spriteName, System.Action _onClose)
	{
		var _controller = _OpenWindowItemInfo(_prefab);
		_controller.SetupMoney( _name, _des, _spriteName, _onClose);
	}

	/// <summary>
	/// Same instantiate-and-layer steps as the equipment variant, returning the BCR_Popup_ItemInfo
	/// component.
	/// </summary>
	private BCR_Popup_ItemInfo _OpenWindowItemInfo (GameObject prefab)
	{
		GameObject _go = Instantiate(prefab) as GameObject;
		_go.transform.parent = m_parentTransform;
		_go.transform.SetLocalPosition(0, -Screen.height * 0.5f, -100);
		_go.transform.localScale = Vector3.one;
		if (IsOpen())
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("OG_Popup"));
		}
		else
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("UI"));
		}
		BCR_Popup_ItemInfo _control = _go.GetComponent<BCR_Popup_ItemInfo>();
		return _control;
	}

	/// <summary>
	/// Level-up window, created directly like the info windows.
	/// </summary>
	public BCR_Popup_Lvup OpenWindowLvup(GameObject prefab, BCR_UserData_Character from, BCR_UserData_Character to, System.Action _onClose)
	{
		GameObject _go = Instantiate(prefab) as GameObject;
		_go.transform.parent = m_parentTransform;
		// Unlike the info windows this sets a world position, taken from GetCenterPosition(false).
		_go.transform.position = GetCenterPosition(false);
		_go.transform.localScale = Vector3.one;
		if (IsOpen())
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("OG_Popup"));
		}
		else
		{
			OBMEREX_Utility_Function.SetLayerInChildren(_go, LayerMask.NameToLayer("UI"));
		}

		BCR_Popup_Lvup _control = _go.GetComponent<BCR_Popup_Lvup>();
		_control.Setup(from, to, _onClose);
		return _control;
	}

	/// <summary>
	/// Keys follow UI_Window_ plus the id padded to four digits plus a suffix, e.g. 7 gives
	/// UI_Window_0007_Title; ids of four digits or more stay as they are.
	/// </summary>
	private string GetTitleText(int _id)
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Title");
    }

    private string GetTitleText2(int _id)
    {
        return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Title2");
    }
    /// <summary>
    /// e.g. 2009 gives UI_Window_2009_Body.
    /// </summary>
    private string GetBodyText(int _id)
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Body");
    }

    /// <summary>
    /// The numbered suffix is appended directly, e.g. (3002, 6) gives UI_Window_3002_Body6.
    /// </summary>
    private string GetBodyText(int _id, int _bodyId)
    {
        return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Body" + _bodyId.ToString());
    }

    private string GetBodyText2(int _id)
    {
        return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Body2");
    }

    /// <summary>
    /// e.g. (8, 3) gives UI_Window_0008_Button3.
    /// </summary>
    private string GetButtonText(int _id, int _btnId)
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_" + _id.ToString("0000") + "_Button" + _btnId.ToString());
    }

    private string GetOkText()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Ok");
    }

    private string GetYesText()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Yes");
    }

    private string GetNoText()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_No");
    }

    private string GetTitleNameText()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TitleName");
    }

    /// <summary>
    /// The mode name is appended to UI_Common_Mode_, e.g. Friend gives UI_Common_Mode_Friend.
    /// </summary>
    private string GetModeText(string mode)
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Mode_" + mode);
    }

    private string GetSettingText()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Setting");
    }


	/// <summary>
	/// Finds the prefab for a built-in popup id, or null.
	/// </summary>
	private GameObject SearchPopupPrefab(BCR_CommonPopup _id)
	{
		// Custom carries its prefab in the popup itself, so there is nothing to look up.
		if (_id == BCR_CommonPopup.Custom)
		{
			return null;
		}
		// An empty own list ends the lookup with an error even before the out-game registry is
		// asked.
		if (m_prefabs.IsNullOrEmpty() == true)
		{
			Debug.LogError("popup prefab list is empty!!");
			return null;
		}
		// The out-game registry wins when it has a prefab for the id; the own list is only the
		// fallback.
		if (OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance != null)
		{
			GameObject p = OBMEREX_SingletonMonoBehaviour<BCR_PopupOutGamePrefab>.Instance.SearchPopupPrefab(_id);
			if (p != null)
			{
				return p;
			}
		}
		// Matches the controller's GetId against the enum's integer value and returns the first
		// match.
		OBMEREX_PopupController _popup = m_prefabs.FirstOrDefault(c => c.GetId() == (int)_id);
		if (_popup == null)
		{
			return null; 
		}
		return _popup.gameObject;
	}

	/// <summary>
	/// Sizes and anchors the dim background before each open, in one of three ways.
	/// </summary>
	private void SetAnchorBackGround()
	{
		if (m_backGround != null)
		{
			if (m_popupLocatorNortify != null)
			{
				//背景ロケータがないときは全体
				if (m_popupLocatorNortify.GetTopBackgroundLocator().gameObject.activeInHierarchy)
				{
					// Anchored to the background locator at a fixed size, with its top offset from
					// the notify and its bottom anchor at -2048; OnUpdate keeps following the
					// locator every frame.
					m_backGround.SetAnchor(m_popupLocatorNortify.GetTopBackgroundLocator().gameObject, 0, 0, 0, 0);
					m_backGround.width = 2048;
					m_backGround.height = 2048;
					m_backGround.topAnchor.absolute = m_popupLocatorNortify.GetTopBackgroundOffset();
					m_backGround.bottomAnchor.absolute = -2048;
					m_backGround.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
				}
				else
				{
					// Clears the anchor target, centres the background at the origin and
					// re-evaluates anchors only on enable.
					m_backGround.SetAnchor(null, 0, 0, 0, 0);
					m_backGround.updateAnchors = UIRect.AnchorUpdate.OnEnable;
					m_backGround.transform.position = Vector3.zero;
					m_backGround.width = 2048;
					m_backGround.height = 2048;
				}
			}
			else
			{
				// Without a notify the background is reset to the origin at the fixed size.
				m_backGround.updateAnchors = UIRect.AnchorUpdate.OnEnable;
				m_backGround.transform.position = Vector3.zero;
				m_backGround.width = 2048;
				m_backGround.height = 2048;
				// If the status bar is visible, the top edge is tied to the mode title transform
				// with relative 1 and offset 0, and the other three sides are unanchored.
				if (BCF_OutGame_StatusBar.IsExist() && BCF_OutGame_StatusBar.Instance.gameObject.activeInHierarchy)
				{
					m_backGround.topAnchor.target = BCF_OutGame_StatusBar.Instance.GetModeTitleTransform();
					m_backGround.topAnchor.relative = 1;
					m_backGround.topAnchor.absolute = 0;
					m_backGround.bottomAnchor.target = null;
					m_backGround.leftAnchor.target = null;
					m_backGround.rightAnchor.target = null;
				}
			}
			// Applies the new anchor settings immediately so the background is right on the frame
			// the popup opens.
			m_backGround.ResetAndUpdateAnchors();
		}
	}

	/// <summary>
	/// Resets the popup's buttons to their starting state before the base open logic runs; popups
	/// without a BCR_PopupController skip the reset.
	/// </summary>
	protected override void OnOpenPopup(OBMEREX_Popup _popup)
	{
		BCR_PopupController _popupControl = _popup.GetController<BCR_PopupController>();
		if(_popupControl != null)
		{
			_popupControl.ResetToBeginnngButtonImmidiate();
		}
		base.OnOpenPopup(_popup);
	}

	/// <summary>
	/// False while the status bar menu is open.
	/// </summary>
	public bool CanOpenPopup()
	{
		return BCF_OutGame_StatusBar.IsOpenMenu() == false;
	}

	protected override void OnClosePopup(OBMEREX_Popup _popup)
	{
		base.OnClosePopup(_popup);
	}

	protected override void Update()
	{
		base.Update();
	}


	/// <summary>
	/// Each Open override re-anchors the background and turns input back on before the base opens
	/// the popup, so opening any popup this way also lifts an earlier InputEnable(false).
	/// </summary>
	public override OBMEREX_Popup Open(OBMEREX_Popup _popup)
	{
		SetAnchorBackGround();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		return base.Open(_popup);
	}

	public override OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack)
	{
		SetAnchorBackGround();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		return base.Open(_popup, _mode, _stack);
	}

	public override OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition)
	{
		SetAnchorBackGround();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		return base.Open(_popup, _mode, _stack, _openPosition);
	}

	/// <summary>
	/// Same as the next override but with the background fixed to Enable.
	/// </summary>
	public OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition, System.Action[] _buttonCallbacks)
	{
		SetAnchorBackGround();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		return base.Open(_popup, _mode, _stack, _openPosition, _buttonCallbacks, OBMEREX_PopupBackGround.Enable);
	}

	public override OBMEREX_Popup Open(OBMEREX_Popup _popup, OBMEREX_PopupOpenMode _mode, OBMEREX_PopupStack _stack, Vector3 _openPosition, System.Action[] _buttonCallbacks, OBMEREX_PopupBackGround _background)
	{
		SetAnchorBackGround();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		return base.Open(_popup, _mode, _stack,_openPosition, _buttonCallbacks, _background);
	}

	public override void Close()
	{
		base.Close();
	}
}
