/*
 * A room-code entry popup. Setup builds cancel and OK buttons, creates a number-pad text box
 * limited to six characters, and keeps OK disabled until exactly six characters are present. Each
 * edit parses the text into m_code. OK sends the selected character, weapon, free-mode flag and
 * code to the WebSocket manager to join a room, and m_connect blocks a second send while one is
 * pending. On success the popup closes and the success callback runs once the popup manager stops
 * reporting a close in progress. On error the popup closes and the guard is cleared.
 */
#region Namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBMEREX;
using OBMEREX.Network.Task;
using BCR.Network.Task;

#endregion Namespaces

/// <summary>
/// 部屋番号入力ウィンドウ.
/// </summary>
public class BCR_PopupRoomCode : BCR_PopupController
{
	#region Serialize Fields

	/// <summary>
	/// テキストボックスプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject	m_prefabTextBox;
	/// <summary>
	/// テキストボックスの親.
	/// </summary>
	[SerializeField]
	private Transform	m_parentTextBox;
	/// <summary>
	/// ボディのラベル.
	/// </summary>
	[SerializeField]
	private OBMEREX_UILabel	m_labelBody;

	#endregion Serialize Fields

	#region Private Fields

	/// <summary>
	/// 入力ボックス.
	/// </summary>
	private UIInput		m_input;
	/// <summary>
	/// 成功時のコールバック.
	/// </summary>
	private Action		m_callbackSuccess;
	/// <summary>
	/// 現在のコード.
	/// </summary>
	private int			m_code;
	/// <summary>
	/// 送信中.
	/// </summary>
	private bool		m_connect;

	/// <summary>
	/// 入力上限.
	/// </summary>
	private readonly int	INPUT_MAX	= 6;

	#endregion Private Fields

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="okText">OKボタンのテキスト.</param>
	/// <param name="callback">主にWebSocket成功コールバック.</param>
	public void Setup( string okText, Action callback )
	{
		List<BCR_PopupButtonParam>	myList	= new List<BCR_PopupButtonParam>();
		myList.Add( new BCR_PopupButtonParam()	{ onClick = this.PopupClose,	text = string.Empty });
		// The null entry leaves the middle button slot empty. Index 2 is the OK button, which
		// Setup and OnInputChange enable and disable by that index.
		myList.Add( null );
		myList.Add( new BCR_PopupButtonParam()	{ onClick = this.OnButtonOk,	text = okText });

		SetupButton( myList );

		// Both submit and change go to OnInputChange, so pressing enter only re-checks the input
		// and does not press OK.
		var	submit				= new EventDelegate( this, "OnInputChange" );
		var	change				= new EventDelegate( this, "OnInputChange" );
		GameObject	text_box	= (GameObject)GameObject.Instantiate( m_prefabTextBox );
		text_box.transform.parent			= m_parentTextBox.transform;
		text_box.transform.localPosition	= Vector3.zero;
		text_box.transform.localScale		= new Vector3( 1.0f, 1.0f, 1.0f );
		m_input 							= text_box.GetComponent<UIInput>();
		m_input.characterLimit				= INPUT_MAX;
		m_input.onSubmit.Add( submit );
		m_input.onChange.Add( change );
		m_input.defaultText 				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_0004_Input" );
		m_input.keyboardType				= UIInput.KeyboardType.NumberPad;

		m_code 			= 0;
		m_callbackSuccess	= callback;
		m_connect		= false;

		// ボディのテキスト
		m_labelBody.text	= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_3033_Body" );
		// OK starts disabled because the new text box starts empty.
		m_buttons[2].buttonInstance.enabled	= false;
	}

	/// <summary>
	/// ポップアップを閉じる.
	/// </summary>
	private void PopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}

	/// <summary>
	/// テキストボックスの入力が変わった場合
	/// </summary>
	private void OnInputChange()
	{
		string	inputCode	= m_input.value;
		// TryParse writes 0 to m_code when parsing fails, for example on empty text, and
		// OnButtonOk later replaces that 0.
		int.TryParse( inputCode, out m_code );

		// Enabling depends only on length, not on parse success, so "000012" enables OK with
		// m_code 12.
		m_buttons[2].buttonInstance.enabled	= inputCode.Length == INPUT_MAX;
	}

	/// <summary>
	/// OKが押された場合.
	/// </summary>
	private void OnButtonOk()
	{
		if( m_connect )
		{
			return;
		}

		// For example, input "000001" parses to 1 and is replaced by 9999999, a value with more
		// digits than the six-character limit allows.
		if( m_code == 0 || m_code == 1 || m_code == 2 )
		{
			// 0,1,2は受信専用となるので、他のコードを入力させる.
			m_code	= 9999999;
		}

		m_connect	= true;
		int		uniquePartyCharaID	= BCF_OutGame_Database.Instance.GetMBData().GetIDSelect();
		int		uniquePartyWeponID	= BCF_OutGame_Database.Instance.GetMBData().GetIDWeapon();
		bool	freeMode			= BCF_OutGame_Database.Instance.GetMBData().GetFree();	// false=0,true=1

		// The error callback is registered before ConnectJoinRoom, so a failure from this
		// connection reaches EndNetworkMBError.
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.SetErrorCallback( this.EndNetworkMBError );
		OBMEREX_SingletonMonoBehaviour<BCR_WebSocketManager>.Instance.ConnectJoinRoom( uniquePartyCharaID, uniquePartyWeponID, freeMode, m_code, this.EndNetworkMBStart );
	}

	/// <summary>
	/// ソケットWeb成功後.
	/// </summary>
	private void EndNetworkMBStart()
	{
		PopupClose();

		StartCoroutine( WaitClose() );
	}

	/// <summary>
	/// 閉じるのを待つコルーチン
	/// </summary>
	private IEnumerator	WaitClose()
	{
		// ポップアップが削除されるまで待つ
		while( BCR_PopupManager.Instance.IsClose() )
		{
			yield return new WaitForEndOfFrame();
		}

		// コールバック
		if( m_callbackSuccess != null )
		{
			m_callbackSuccess();
		}
	}

	/// <summary>
	/// Socket失敗時.
	/// </summary>
	private void EndNetworkMBError()
	{
		Debug.Log( "失敗" );
		PopupClose();

		// Clearing the guard after a failure lets OK send again. On success the guard stays set.
		m_connect	= false;
	}
}
