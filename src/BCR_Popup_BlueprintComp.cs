/*
 * A popup for a loadout build that can be developed. Setup fills the title, a loadout preview
 * button, the cash price on the develop button and per-slot blueprint counts, then stores the
 * loadout. Pressing develop opens a confirmation window. Confirming closes it, and a coroutine
 * checks gold and then cash: it either shows a shortage popup or sends the unlock request with
 * input disabled. On success input is restored and the completion window opens with the callback
 * Setup received. On error only input is restored.
 */
#region Namespaces

using System.Collections;
using UnityEngine;
using OBMEREX;
using OBMEREX.Network.Task;
using BCR.Network.Task;

#endregion Namespaces

/// <summary>
/// ラボビルド購入ポップアップ.
/// </summary>
public class BCR_Popup_BlueprintComp : MonoBehaviour
{
	#region Serialize Classes

	/// <summary>
	/// Pairs a blueprint slot's root object with its count label. Slot i shows requirement i of the
	/// loadout.
	/// </summary>
	[System.Serializable]
	private struct Blueprint
	{
		public GameObject	root;
		public OBMEREX_UILabel	label;
	}

	#endregion Serialize Classes

	#region Serialize Fields

	[SerializeField]
	private BCR_Popup_WindowS					m_windowS;
	[SerializeField]
	private BCR_UIPanelLoadoutButton			m_buttonLoadout;
	[SerializeField]
	private System.Collections.Generic.List<Blueprint>	m_blueprintList;

	/// <summary>
	/// 2022ウィンドウのプレハブ.
	/// </summary>
	[SerializeField]
	private GameObject		m_Window2022_DevelopmentEnd_prefab;

	#endregion Serialize Fields

	#region Private Fields

	/// <summary>
	/// 開発できたのコールバック.
	/// </summary>
	private System.Action					m_developmentCallback;

	/// <summary>
	/// ラボビルド情報.
	/// </summary>
	private BCR_List_Loadout				m_loadout;

	#endregion Private Fields

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="_title"></param>
	/// <param name="_body"></param>
	/// <param name="_charaID"></param>
	public void	Setup( string _title, string _body, int _charaID, System.Action _callback, BCR_List_Loadout _loadout )
	{
		// 国際化
		var	msgManager				= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		var	sheet					= BCR_ParamMessageManager.Sheet.UI;

		m_windowS.SetupTitle( _title );

		m_developmentCallback		= _callback;
		var		okString			= msgManager.GetMessage( sheet, "UI_Window_2019_Button2" );
		var		developmentString	= msgManager.GetMessage( sheet, "UI_Window_2019_Button3" );

		// ポップアップに乗せるボタンの情報を記述していく
		var		myList	= new System.Collections.Generic.List<BCR_PopupButtonParam>();
		// Slot 0 is left empty. Index 2 is the develop button, which SetButtonDevelopment fetches
		// by that index.
		myList.Add( null );
		// OK runs the caller's callback directly. The same callback is later passed to the
		// completion window.
		myList.Add( new BCR_PopupButtonParam()	{ onClick = _callback,						text = okString } );
		myList.Add( new BCR_PopupButtonParam()	{ onClick = this.DevelopmentLoadout,		text = developmentString } );
		m_windowS.SetupButton( myList );

		// The preview is built from a new UserLoadout that carries only the loadout id, with null
		// as the second constructor argument.
		var loadoutTask		= new UserLoadout();
		loadoutTask.id		= _loadout.id;
		BCR_UserData_Loadout	loadoutData = new BCR_UserData_Loadout( loadoutTask, null );
		m_buttonLoadout.Setup( loadoutData, false, _charaID );

		// ボタンの値段にテキストを設定
		this.SetButtonDevelopment( _loadout );

		// ビルド数
		this.SetBlueprint( _loadout );

		// The helpers above take the loadout as a parameter. DevelopmentLoadout and the later
		// steps read it from this field.
		m_loadout					= _loadout;

		// 音
		OBMEREX.Audio.OBMEREX_AudioManager.Play( "jg_og01" );
	}

	/// <summary>
	/// 開発ボタンの設定.
	/// </summary>
	/// <param name="_loadout"></param>
	private void	SetButtonDevelopment( BCR_List_Loadout _loadout )
	{
		int			cash				= _loadout.unlock_cash;
		Color		color;

		// 現金が足りてるかどうか
		if( cash > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetCash() )
		{
			// The label turns red when the price exceeds current cash, for example a price of 500
			// with 300 in hand. Equal amounts stay white.
			color	= BCR_UI_DEFINE.LABEL_COLOR_WARNNING;	// 赤色
		}
		else
		{
			color	= new Color( 1, 1, 1, 1 );				// 白色
		}

		m_windowS.GetButton<BCR_UIWindowGoButton>( 2 ).SetupIconLabel( cash.ToStringBCF_M(), BCR_UIIcon.Type.Cash,  color );
	}

	/// <summary>
	/// ビルド数を設定する.
	/// </summary>
	/// <param name="_loadout"></param>
	private void	SetBlueprint( BCR_List_Loadout _loadout )
	{
		int		itemNum		= 0;
		int		needItem	= 0;
		string	text		= string.Empty;

		for( int i = 0; i < m_blueprintList.Count; i++ )
		{
			// Slots beyond the length of need_item are hidden. A zero item id keeps the slot
			// visible and leaves its label unchanged.
			if( _loadout.need_item.Length > i )
			{
				if( _loadout.need_item[i] != 0 )
				{
					// アイテムテーブルのIDから所持数を取る.
					itemNum		= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( _loadout.need_item[i] );

					// 必要な数を取る.
					needItem	= _loadout.item_value[i];

					text		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_LoDev_BlueprintNum" );

					// 大きい値は直された.
					if( itemNum > needItem )
					{
						// The owned count is capped at the requirement. For example, 7 owned of 5
						// needed fills both [VALUE1] and [VALUE2] with 5.
						itemNum		= needItem;
					}

					m_blueprintList[i].label.text	= text.Replace( "[VALUE1]", itemNum.ToString() ).Replace( "[VALUE2]", needItem.ToString() );
				}
			}
			else
			{
				// 必要ビルド数がないレベルまで.
				m_blueprintList[i].root.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 開発してみるボタン.
	/// 「開発ありますか」に遷移.
	/// </summary>
	private void	DevelopmentLoadout()
	{
		// Presses are ignored while any network request is in progress.
		if( BCR_NetworkInterface.IsBusy() )
		{
			return;
		}

		// The callback is later handed to the completion window, so development is refused without
		// one.
		if( m_developmentCallback == null )
		{
			Debug.LogWarning( "m_developmentCallback == NULL" );
			return;
		}

		// 国際化.
		var		name		= GetBuyingLoadoutName();

		BCR_PopupManager.Instance.OpenWindow2021( name, m_loadout.unlock_cash, this.RunDevelopment );
	}

	/// <summary>
	/// ラボビルド開発.
	/// </summary>
	private void	RunDevelopment()
	{
		// The confirmation closes before the coroutine starts. Its close animation is awaited only
		// on the path that sends the request.
		BCR_PopupManager.Instance.Close();

		StartCoroutine( WaitPopupClose() );
	}

	/// <summary>
	/// ラボビルド開発の実行.
	/// </summary>
	private IEnumerator	WaitPopupClose()
	{
		// ビルド代の方が足りてない.
		if( m_loadout.unlock_gold > 0 && GetMyGold() < m_loadout.unlock_gold )
		{
			// Gold is checked before cash, and only when unlock_gold is positive. This popup
			// offers a route to the gold shop through OnPopupCloseToGold.
			BCR_PopupManager.Instance.OpenWindow5101( OnPopupClose,  OnPopupCloseToGold, OBMEREX_PopupStack.Push );
		}
		// 現金が足りてない.
		else if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetCash() < m_loadout.unlock_cash )
		{
			BCR_PopupManager.Instance.OpenWindow5102( OnPopupClose );
		}
		else
		{
			// サウンド.
			OBMEREX.Audio.OBMEREX_AudioManager.Play( "sys_money" );

			// ポップアップが削除されるまで待つ.
			while( BCR_PopupManager.Instance.IsCloseAnimation() )
			{
				yield return new WaitForEndOfFrame();
			}

			// The request is sent after the close animation ends. Input stays disabled until
			// either result handler re-enables it.
			BCR_NetworkInterface.RequestCharaUnlockLoadout( m_loadout.id, this.OnNetworkLoadoutComplete, this.OnNetworkLoadoutError );
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( false );
		}
	}

	/// <summary>
	/// ビルド名取得.
	/// </summary>
	/// <returns></returns>
	private string	GetBuyingLoadoutName()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Loadout, m_loadout.name_key );
	}

	/// <summary>
	/// 所持ゴールド取得.
	/// </summary>
	/// <returns></returns>
	private int	GetMyGold()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
	}

	/// <summary>
	/// 開発完了.
	/// </summary>
	/// <param name="_res"></param>
	private void	OnNetworkLoadoutComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		// The top popup closes before the completion window opens with the stored name, loadout
		// and callback.
		BCR_PopupManager.Instance.Close();
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );

		BCR_PopupManager.Instance.OpenWindow2022( m_Window2022_DevelopmentEnd_prefab, GetBuyingLoadoutName(), m_loadout, m_developmentCallback );
	}

	/// <summary>
	/// 開発通信エラー.
	/// </summary>
	/// <param name="code"></param>
	private void	OnNetworkLoadoutError( int code )
	{
		// On error input is re-enabled, but no popup is closed or opened.
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable( true );
	}

	/// <summary>
	/// ゴールドが足りない.
	/// </summary>
	private void	OnPopupCloseToGold()
	{
		BCR_PopupManager.Instance.Close();
		// Opens the shop on its gold tab at the origin with no callback.
		BCR_PopupManager.Instance.OpenWindow0002( Vector3.zero, null, BCR_Popup_Shop.ShopTab.Gold );
	}

	/// <summary>
	/// 閉じるだけのポップアップ.
	/// </summary>
	private void	OnPopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}
}
