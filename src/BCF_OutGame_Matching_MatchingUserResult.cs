/*
 * Extends the matching-user panel for the result screen. Setup runs the shared base setup and then
 * shows the rank sprite, crown, MB points and battle power. For other players it also shows the
 * good, character-detail and friend-request buttons. Those buttons become usable once the position
 * tween finishes and OnFinishTweenPosition enables them. Update polls the WebSocket database each
 * frame to show the good balloon. The button handlers start network requests that turn off global
 * input until their success or error callback turns it back on.
 */
using UnityEngine;
using OBMEREX.Network;
using BCR.WS;
using BCR.Network;
using BCR.Network.WsTask;

public class BCF_OutGame_Matching_MatchingUserResult : BCF_OutGame_Matching_MatchingUserCommon
{
	/// <summary>
	/// MBポイント.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel	m_MbPointLabel;
	/// <summary>
	/// ランクアイコン.
	/// </summary>
	[SerializeField]
	UISprite m_RankIcon;
	/// <summary>
	/// 王冠.
	/// </summary>
	[SerializeField]
	GameObject m_RankCrown;
	/// <summary>
	/// いいね！.
	/// </summary>
	[SerializeField]
	GameObject m_GoodBalloon;
	/// <summary>
	/// いいね！
	/// </summary>
	[SerializeField]
	BCR_UIButton m_GoodButton;
	/// <summary>
	/// キャラアイコン
	/// </summary>
	[SerializeField]
	BCR_UIButton m_CharaButton;
	/// <summary>
	/// フレンドボタン
	/// </summary>
	[SerializeField]
	BCR_UIButton m_FriendButton;
	/// <summary>
	/// バトルパワー.
	/// </summary>
	[SerializeField]
	OBMEREX_UILabel m_BattlePower;
	

	// 情報.
	WsMbMatchingUser m_user;
	/// <summary>
	/// This class keeps its own user and result references, separate from the base class's private
	/// user field; Update matches results by m_result.uid.
	/// </summary>
	WsMbResultUser m_result;

	// アニメーション終了しているか.
	bool m_isFinishTween;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="user">User.</param>
	public void Setup( WsMbMatchingUser user,WsMbResultUser result,bool point_flag )
	{
		m_user = user;
		m_result = result;
		
		// 共通設定.
		SetupCommon( user );

		// ランク.
		if( m_RankIcon != null )
		{
			// Sprite names are built from the rank number, so rank 2 selects "UIEffect_Rank2".
			m_RankIcon.spriteName = "UIEffect_Rank" + result.rank;
		}

		// 王冠.
		if( m_RankCrown != null )
		{
			m_RankCrown.SetActive( result.rank == 1 );
		}

		// MBポイント.
		m_MbPointLabel.gameObject.SetActive( point_flag );
		if( point_flag == true)
		{
			string igText = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI,"UI_Common_MBPts");
			m_MbPointLabel.text = igText.Replace("[VALUE]",result.point.ToStringBCR());
		}
	
		// バトルパワー.
		m_BattlePower.text = m_user.GetBattlePower().ToString();
		
		bool isMine = (user.uid == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId() );
		
		// いいねボタン.
		m_GoodButton.gameObject.SetActive( !isMine );
		
		// キャラアイコンボタン.
		m_CharaButton.gameObject.SetActive( !isMine );
		
		// フレンドボタン.
		m_FriendButton.gameObject.SetActive( !isMine );
		// The friend button is disabled when the user is not a Guest, or when GetFriendRequest
		// reports that a request was already made.
		if( m_user.relation != (int)BCR_ViewParam.User_Relation.Guest ||
		    m_user.GetFriendRequest() == true )
		{
			SetButtonEnable( m_FriendButton,false );
		}

		// ボタン.
		m_GoodButton.onClick.Add( new EventDelegate( this,"OnButtonGood" ) );
		// These handlers are bound by method name, so renaming OnButtonGood, OnButtonCharaIcon or
		// OnButtonRequestFriend breaks the bindings.
		m_CharaButton.onClick.Add( new EventDelegate( this,"OnButtonCharaIcon" ) );
		m_FriendButton.onClick.Add( new EventDelegate( this,"OnButtonRequestFriend" ) );
	}
	

	/// <summary>
	/// ボタンの無効化.
	/// </summary>
	void SetButtonEnable( BCR_UIButton _button,bool _flag )
	{
		_button.isEnabled = _flag;
		// Disabled buttons are drawn at half alpha and enabled ones at full alpha.
		_button.SetAlpfa(  (_flag == true)? 1.0f : 0.5f );
	}
	
	/// <summary>
	/// 移動アニメーション完了.
	/// </summary>
	override protected void OnFinishTweenPosition()
	{
		m_isFinishTween = true;
		
		// The local player's own entry leaves its buttons untouched; Setup has already hidden
		// them.
		if( m_user.uid == OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetUserId() ){
			// 自分のはない.
			return;
		}
		
		SetButtonEnable( m_GoodButton,true );
		SetButtonEnable( m_CharaButton,true );
		
		// フレンドは表示されているかチェックする.
		if( m_user.relation == (int)BCR_ViewParam.User_Relation.Guest ){
			// The friend button is re-enabled only for Guest users.
			SetButtonEnable( m_FriendButton,true );
		}
	}
	
	
	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// いいね！チェック.
		if( m_isFinishTween == true &&
		    OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() == true )
		{
			BCR_WebSocketDatabase igDB = OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.GetDatabase();
			if( igDB == null )
			{
				return;
			}
			
			// The database list is searched each frame for the entry with this panel's result uid.
			// The balloon appears once that entry's good value is anything other than No, and
			// nothing changes when no entry is found.
			WsMbResultUser igResult = igDB.m_result_users.Find( (c) => { return c.uid == m_result.uid; } );
			if( igResult != null ){
				m_GoodBalloon.SetActive( igResult.good != (int)WsMbResultUser.IsGood.No );
			}
		}
	}
	
	/********************************
	 * ボタン.
	 ********************************/
	/// <summary>
	/// いいねボタン.
	/// </summary>
	public void OnButtonGood()
	{
		if( OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.IsConnect() == true )
		{
			// いいね！する.
			OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SendResult_Good( m_user.uid );
		}
		
		// The button is disabled even when the socket is not connected, so a good can be attempted
		// only once per panel.
		SetButtonEnable( m_GoodButton,false );
	}
	
	/// <summary>
	/// フレンド申請.
	/// </summary>
	public void OnButtonRequestFriend()
	{
		// 通信中は押せない.
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		BCR_NetworkInterface.RequestFriendRequest( m_user.uid , OnNetworkCompleteFriend,OnNetworkError );
		// Global input stays off until OnNetworkCompleteFriend or OnNetworkError turns it back on.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
		SetButtonEnable( m_FriendButton,false );
	}
	
	/// <summary>
	/// キャラユーザ詳細ボタン.
	/// </summary>
	public void OnButtonCharaIcon()
	{
		// 通信中は押せない.
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}
		
		BCR_NetworkInterface.RequestUserDetail( m_user.uid,OnNetworkComplete,OnNetworkError );
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
	}
	
	
	/// <summary>
	/// フレンド申請完了.
	/// </summary>
	/// <param name="_res">Res.</param>
	void OnNetworkCompleteFriend( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		BCR_PopupManager.Instance.OpenWindow1009( OnClosePopup );
	}

	/// <summary>
	/// ユーザー詳細完了.
	/// </summary>
	void OnNetworkComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		
		// 開く.
		BCR.Network.Task.TaskUserDetail.HttpResponseParam igRes = ( BCR.Network.Task.TaskUserDetail.HttpResponseParam )_res;
		// The response is cast to the user-detail type, so this callback is only valid for
		// RequestUserDetail. The popup opens anchored at the user icon's position.
		BCR_PopupManager.Instance.OpenWindow0003( true, igRes.user,m_userIcon.transform.position, OnCloseUserStatusWindow);
	}
	
	/// <summary>
	/// 通信エラーが発生しました.
	/// </summary>
	void OnNetworkError(int _code)
	{
		// An error only restores input; buttons disabled before the request stay disabled.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
	}
	
	/// <summary>
	/// ユーザーステータス閉じた.
	/// </summary>
	void OnCloseUserStatusWindow(bool _send)
	{
		BCR_PopupManager.Instance.Close();
		// When the window reports _send as true, this panel's friend button is disabled as well.
		if( _send )
		{
			SetButtonEnable( m_FriendButton,false );
		}
	}
	
	
	void OnClosePopup()
	{
		BCR_PopupManager.Instance.Close();
	}
}
