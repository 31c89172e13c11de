/*
 * Shows a user's profile popup: name, title, sortie counts, message, character icon, name and
 * level, and an equipment box. Setup must run first. It stores the detail and callbacks, wires the
 * close, title and decide buttons, fills the labels, spawns the equipment box and enters Idle.
 * m_state gates every button. A handler acts only in Idle, and it moves to a network or Close
 * state while a request or child window is pending. Error callbacks return the popup to Idle.
 * Title progress is fetched once and cached, and m_send reports to m_onClose2 whether a friend
 * request went through.
 */
using UnityEngine;
using BCR;
using BCR.Network;
using BCR.Network.Task;
using OBMEREX.Network.Task;
using OBMEREX.Network;

public class BCR_Popup_UserStatus : MonoBehaviour
{
	public delegate void OnClose();

	public delegate void OnClose2( bool bFriendRequest );

	/// <summary>
	/// Only Idle accepts button input. Close is terminal once the callbacks have fired.
	/// </summary>
	public enum State
	{
		NetworkFriend = 0,
		NetworkMessage,
		NetworkUserTitleProgress, /// プログレス取得中

		WindowFriendAgree, /// フレンド申請確認

		Idle, /// 入力待ち

		Close, /// 閉じている
	}

	[SerializeField] protected BCR_Popup_WindowL m_windowL;

	[SerializeField] protected OBMEREX_UILabel m_titleLabel;
	[SerializeField] protected OBMEREX_UILabel m_sortieSingleLabel;
	[SerializeField] protected OBMEREX_UILabel m_sortieMultiLabel;
	[SerializeField] protected UIInput m_messageInput;
	[SerializeField] protected BCR_UIIcon m_messageIcon;

	[SerializeField] protected BCR_UIRequestImage m_charaIconSprite;
	[SerializeField] protected OBMEREX_UILabel m_charaNameLabel;
	[SerializeField] protected OBMEREX_UILabel m_charaLvLabel;
	[SerializeField] protected BCR_UIEquipmentBox m_equipmentBoxPrefab;
	[SerializeField] protected Transform m_equipmentBoxLocator;///< 装備箱表示位置

	/// <summary>
	/// When true, the message field takes no taps, its icon is hidden, and closing never sends a
	/// message.
	/// </summary>
	bool m_other;
	BCR.Network.Task.UserDetail m_userDetail;
	BCR_UserData_Armour[] m_armours;

	BCR_UIWindowBlackButton m_blackButton;

	State m_state;
	/// <summary>
	/// Message as loaded in Setup. OnButtonClose compares the input against it to decide whether to
	/// send an update.
	/// </summary>
	string m_message; ///< メッセージ
	OnClose m_onClose;
	OnClose2 m_onClose2;
	/// <summary>
	/// Set after a successful friend request and passed to m_onClose2 when the popup closes.
	/// </summary>
	bool m_send;

	BCR_UIButton m_decidedButton;

	BCR_UIEquipmentBox m_equipmentBox;

	/// <summary>
	/// Cached on the first fetch, so later presses of the title button open the window without a
	/// new request.
	/// </summary>
	BCR.Network.Task.TaskUserTitleProgress.HttpResponseParam m_titleProgressRes; ///< @brief TitleProgress取得レスポンス

	public bool IsIdle()
	{
		return m_state == State.Idle;
	}

	public bool IsWindowFriendAgree()
	{
		return m_state == State.WindowFriendAgree;
	}

	public bool IsNetworkFriend()
	{
		return m_state == State.NetworkFriend;
	}

	public bool IsNetworkMessage()
	{
		return m_state == State.NetworkMessage;
	}

	public void Setup( bool _other, UserDetail _userDetail, OnClose _onClose, OnClose2 _onClose2 )
	{
		m_other = _other;
		m_userDetail = _userDetail;
		m_onClose = _onClose;
		m_onClose2 = _onClose2;
		
		m_windowL.SetupTitle( m_userDetail.name );

		// Window button slots: 0 is close, 1 is the black title button, and 2 is the decide button
		// that sends a friend request.
		BCR_UIButton _closeButton = m_windowL.GetButton<BCR_UIButton>(0);
		{
			_closeButton.onClickBCR = OnButtonClose;
		}

		m_blackButton = m_windowL.GetButton<BCR_UIWindowBlackButton>(1);
		m_blackButton.GetButton().onClickBCR = OnButtonTitle;
		m_blackButton.GetButton().SetClickAudio(BCR_UIButton.Audio.Select);

		m_decidedButton = m_windowL.GetButton<BCR_UIButton>(2);
		m_decidedButton.onClickBCR = OnButtonNetworkFriend;

		// 出撃数
		m_sortieSingleLabel.text = m_userDetail.single.ToString();
		m_sortieMultiLabel.text = m_userDetail.multi.ToString();
		
		// Runs only after m_blackButton is assigned, because SetupUserTitle writes the
		// unread-title count into it.
		SetupUserTitle( m_userDetail.title );

		// Message
		if( m_userDetail.message == null )
		{
			// A null message is normalized to empty, so the input fields and the later CompareTo
			// in OnButtonClose never see null.
			m_userDetail.message = string.Empty;
		}
		m_message = m_userDetail.message;
		m_messageInput.value = m_userDetail.message;
		m_messageInput.defaultText = m_userDetail.message;
		m_messageInput.collider.enabled = !_other;
		m_messageInput.characterLimit = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_USER_MESSAGE );
		m_messageIcon.SetActive( !m_other );

		// キャラ
		BCR_List_Character _character = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetCharacter( m_userDetail.chara );
		// An unknown character id only logs. The icon and name label stay unset, and the rest of
		// the popup is still filled.
		if( _character != null )
		{
			m_charaIconSprite.Request( _character.icon_atlas, _character.icon );	
		}
		else
		{
			Debug.LogError( "Invalid character id = " + m_userDetail.chara );
		}

		// キャラ名
		if( _character != null )
		{
			m_charaNameLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Character, _character.key_name );
		}

		// レベル
		int _charaLv = m_userDetail.lv;
		string _messageLv = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv" );
		// [VALUE] in the localized template is replaced by the level. For example, a template
		// "Lv.[VALUE]" with lv 12 reads "Lv.12".
		m_charaLvLabel.text = _messageLv.Replace( "[VALUE]", _charaLv.ToString() );

		// 装備箱
		m_equipmentBox = OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.Instantiate<BCR_UIEquipmentBox>( m_equipmentBoxPrefab.gameObject );
		GameObject _equipmentBoxObject = m_equipmentBox.gameObject;
		Transform _equipmentBoxTransform = _equipmentBoxObject.GetComponent<Transform>();
		// Passing false keeps the box in the locator's local space. Position and scale are then
		// reset so it sits at the locator at unit size.
		_equipmentBoxTransform.SetParent( m_equipmentBoxLocator, false );
		_equipmentBoxTransform.localPosition = Vector3.zero;
		_equipmentBoxTransform.localScale = Vector3.one;
		
		m_equipmentBox.Setup( m_userDetail.chara, m_userDetail.eq_loadouts, m_userDetail.eq_armours, false, true );

		m_state = State.Idle;
	}

	/// <summary>
	/// If the id is unknown, the error is logged and the previous label text stays. The unread
	/// count comes from the local user data, not from the shown profile.
	/// </summary>
	void SetupUserTitle( int _titleID )
	{
		BCR_List_Title _title = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle( _titleID );
		if( _title == null )
		{
			Debug.LogError( "titleID is not found. id=" + _titleID );
		}
		else
		{
			m_titleLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Title, _title.name_key );
		}

		int _unreadNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetNewTitleNum();

		m_blackButton.Setup( _unreadNum );
	}
	
	/// <summary>
	/// Submit handler. Text that fails IsCheckStr is reverted to defaultText, the last accepted
	/// value. Text that passes becomes the new defaultText, so a later revert returns to it.
	/// </summary>
	public void OnSubmit()
	{
		if( BCF_OutGame_Utility.IsCheckStr( m_messageInput.value ) == false ) //> 不適切な文言が使われていたので、単純回復してもらう
		{
			m_messageInput.value = m_messageInput.defaultText;
		}
		else
		{
			m_messageInput.defaultText = m_messageInput.value;
		}
	}

	public void OnChange()
	{
	}

	/// <summary>
	/// Acts only from Idle with no request in flight. A non-empty message that differs from
	/// m_message on an editable profile is sent first, and the popup closes in
	/// NetworkUserMessageComplete. If that message fails IsCheckStr, it is reverted and the popup
	/// stays open for another press. An emptied or unchanged message closes at once without a
	/// request.
	/// </summary>
	private void OnButtonClose( BCR_UIButton btn )
	{
		if( m_state != State.Idle )
		{
			return;
		}

		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}

		if( m_other == false && string.IsNullOrEmpty( m_messageInput.value ) == false && m_message.CompareTo( m_messageInput.value ) != 0 )
		{
			if( BCF_OutGame_Utility.IsCheckStr(m_messageInput.value) == false ) //> 不適切な文言が使われていたので、ユーザーメッセージを破棄して終了
			{
				m_messageInput.value = m_messageInput.defaultText;
			}
			else
			{
				m_state = State.NetworkMessage;
				BCR_NetworkInterface.RequestUserMessage( m_messageInput.value, new TaskBase.CallbackComplete( NetworkUserMessageComplete ), new TaskBase.CallbackError( NetworkUserMessageError ) );
			}
		}
		else
		{
			// Both callbacks fire if set. m_onClose2 also learns whether a friend request was
			// sent.
			m_state = State.Close;
			if( m_onClose != null )
			{
				m_onClose();
			}
			if( m_onClose2 != null )
			{
				m_onClose2( m_send );
			}
		}
	}
	
	private void NetworkUserMessageComplete( HttpConnection.ResponseParamBase res )
	{
		m_state = State.Close;
		if( m_onClose != null )
		{
			m_onClose();
		}
		if( m_onClose2 != null )
		{
			m_onClose2( m_send );
		}
	}
	
	/// <summary>
	/// On failure the popup returns to Idle and stays open. The typed text is kept, so the next
	/// close press sends it again.
	/// </summary>
	private void NetworkUserMessageError( int _error )
	{
		m_state = State.Idle;
	}

	void OnButtonTitle( BCR_UIButton btn )
	{
		if( m_state != State.Idle )
		{
			return;
		}

		BeginNetworkUserTitleProgress();
	}

	/// @brief 称号獲得概要画面が閉じた
	void OnCloseWindow0014()
	{
		m_blackButton.GetButton().UnLock();
		SetupUserTitle( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetTitleId() );

		BCR_PopupManager.Instance.Close();

		m_state = State.Idle;
	}

	void OnButtonNetworkFriend( BCR_UIButton btn )
	{
		if( m_state != State.Idle )
		{
			return;
		}

		m_state = State.NetworkFriend;
		// The friend request targets the shown user's uid. State stays NetworkFriend until the
		// confirmation window closes or the request fails.
		BCR_NetworkInterface.RequestFriendRequest( m_userDetail.uid, new TaskBase.CallbackComplete( NetworkFriendComplete ), new TaskBase.CallbackError( NetworkFriendError ) );
	}
	
	private void NetworkFriendComplete( HttpConnection.ResponseParamBase res )
	{
		// On success the state is left at NetworkFriend. OnCloseFriendRequestEnd returns it to
		// Idle when the confirmation window closes.
		BCR_PopupManager.Instance.OpenWindow1009( OnCloseFriendRequestEnd );
	}
	
	private void NetworkFriendError( int _error )
	{
		BCR_PopupManager.Instance.Close();

		m_state = State.Idle;
	}

	private void OnCloseFriendRequestEnd()
	{
		// Popup閉じる
		BCR_PopupManager.Instance.Close();

		m_state = State.Idle;
		// Disabling the decide button stops a second request. m_send records the success for
		// m_onClose2.
		m_decidedButton.Disable();
		m_send = true;
	}

	void BeginNetworkUserTitleProgress()
	{
		// 称号リスト取得
		if( m_state == State.NetworkUserTitleProgress )
		{
			return;
		}
		m_state = State.NetworkUserTitleProgress;

		// The title button stays locked until OnCloseWindow0014 or the error handler unlocks it.
		m_blackButton.GetButton().Lock( true );

		// Once progress has been fetched, it is reused for the life of the popup and no network
		// call is made.
		if (m_titleProgressRes != null)
		{
			EndNetworkUserTitleProgress(m_titleProgressRes.title_progress);
		}
		else
		{
			BCR_NetworkInterface.RequestUserTitleProgress(new TaskBase.CallbackComplete(NetworkUserTitleProgressComplete), new TaskBase.CallbackError(NetworkUserTitleProgressError));
		}
	}

	void NetworkUserTitleProgressComplete(HttpConnection.ResponseParamBase res)
	{
		m_titleProgressRes = (BCR.Network.Task.TaskUserTitleProgress.HttpResponseParam)res;
		EndNetworkUserTitleProgress(m_titleProgressRes.title_progress);
	}

	private void NetworkUserTitleProgressError(int _error)
	{
		m_blackButton.GetButton().UnLock();
		// The error path turns global input back on and returns to Idle so the title button can be
		// pressed again.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
		m_state = State.Idle;
	}

	void EndNetworkUserTitleProgress( System.Collections.Generic.List<BCR.Network.Task.TitleProgress> _titleProgress )
	{
		// 取得済み称号リスト
		System.Collections.Generic.List<int> _titles = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetTitles();
		
		// The same handler is passed for both window callbacks, so closing and deciding both
		// restore this popup.
		BCR_PopupManager.Instance.OpenWindow0014( _titles, _titleProgress, OnCloseWindow0014, OnCloseWindow0014 );
	}

	// MonoBehaviour
	void OnDestroy()
	{
		// The box exists only if Setup ran. It is reset with Pool and returned to the out-game
		// manager's pool.
		if( m_equipmentBox != null )
		{
			m_equipmentBox.Pool();
			OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.Pool( m_equipmentBox.gameObject );
		}
	}
}
