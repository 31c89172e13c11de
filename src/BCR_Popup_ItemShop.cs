/*
 * Runs a confirmation popup for buying one shop item with gold. Setup binds button 2 of the window
 * to OnButtonYes and fills name, count, description, icon and price from the item's parameters.
 * OnButtonYes checks item capacity, then login and gold, and either sends a buy request or opens a
 * follow-up window. The capacity, success, error and not-logged-in paths end in EndNetworkItemBuy.
 */
using UnityEngine;

/// <summary>
/// アイテム購入に関するポップアップ
/// </summary>
public class BCR_Popup_ItemShop : MonoBehaviour
{
	#region SerializeField
	[SerializeField]
	private BCR_Popup_WindowS m_windowS;

	[SerializeField]
	private UISprite m_itemIcon;

	[SerializeField]
	private OBMEREX_UILabel m_itemNameLabel;

	[SerializeField]
	private OBMEREX_UILabel m_itemNumLabel;

	[SerializeField]
	private OBMEREX_UILabel m_descriptionLabel;

	#endregion

	BCR_List_Item	m_item;
	BCR_UIWindowGoButton	m_button;

	System.Action m_onYes;

	/// <summary>
	/// Lets OnEnable recolor only after an actual disable.
	/// </summary>
	bool	m_disable = false;

	void OnDisable()
	{
		m_button = m_windowS.GetButton< BCR_UIWindowGoButton >( 2 );
		m_button.GetButton().ResetToBegginningImmidiate();
		m_disable = true;
	}
	
	void OnEnable()
	{
		if( m_disable == true )
		{
			// Gold may have changed while the popup was hidden, so the button color is recomputed.
			SetupButtonColor();
			m_disable = false;
		}
	}

	#region UI操作
	public void Setup( string _title , int _itemId , System.Action _onYes )
	{
	m_windowS.SetupTitle( _title );
		m_onYes = _onYes;

		m_button = m_windowS.GetButton< BCR_UIWindowGoButton >( 2 );
		m_button.GetButton().onClickBCR = OnButtonYes;
		m_button.SetupText( OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI  , "UI_Common_Yes" ) );
		SetupItemNum( _itemId );
	}
	#endregion

	#region 内部処理
	void SetupItemNum( int _itemId )
	{
		m_item = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItemList().Find( c=>c.id == _itemId );
		// With an unknown id the method stops after logging, leaving the labels, price and icon
		// unchanged and m_item null.
		if( m_item == null )
		{
			Debug.LogError("not found parameter itemId=" + _itemId );
			return;
		}

		m_button.SetupIconLabel( m_item.gold.ToStringBCF_M() , BCR_UIIcon.Type.Gold );
		
		SetupButtonColor();

		// 所持数.
		m_itemNameLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill , m_item.key_name );
		
		BCR_UserData_Item haveData =  OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItem( m_item.id ); 
		int	haveNum = 0;
		if( haveData != null )
		{
			haveNum = haveData.GetNum();
		}

		string txt = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_ItemNum2" );
		
		int	itemMax = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue( BCR_Define_ConstValue.LIMIT_ITEM );

		m_itemNumLabel.text = txt.Replace( "[VALUE1]" , haveNum.ToString() ).Replace( "[VALUE2]" , itemMax.ToString() );

		// Red when none are owned, gray from one upward.
		if( haveNum < 1 )
		{
			// 足りない.
			m_itemNumLabel.color = new Color( 1f , 0.11764706f , 0.11764706f , 1f );
		}
		else
		{
			// 足りてる.
			m_itemNumLabel.color = new Color( 0.7058824f , 0.7058824f , 0.7058824f , 1f );
		}

		// 説明.
		m_descriptionLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill , m_item.key_help );

		// アイコン作る
		BCR_UIRequestImage	request = m_itemIcon.GetComponent< BCR_UIRequestImage >();
		request.Request( m_item.icon_atlas , m_item.icon );
	}
	
	void SetupButtonColor()
	{
		int	userGold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
		int	needGold = m_item.gold;
		// Example: 50 gold against a price of 100 shows the warning color; equal amounts count as
		// affordable.
		if( userGold < needGold )
		{
			m_button.SetupButtonLabelColor( BCR_UI_DEFINE.LABEL_COLOR_WARNNING );
		}
		else
		{
			m_button.SetupButtonLabelColor( Color.white );
		}
	}

	void OnButtonYes( BCR_UIButton _btn )
	{
		// 所持数.
		if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.IsItemCapacityOver( m_item.id , 1 /* 追加数 */ ) )
		{
			BCR_PopupManager.Instance.Close();
			// アイテムを持ちすぎ.
			BCR_PopupManager.Instance.OpenWindow5103( EndNetworkItemBuy );

			return;
		}

		if( OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.IsLoggedIn() )
		{
			int	userGold = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
			int	needGold = m_item.gold;
			if( userGold >= needGold )
			{
				// 購入リクエスト.
				BCR_NetworkInterface.RequestShopItemBuy( m_item.id , NetworkItemBuyComplete , NetworkItemUseError );
				// Input stays off until the success window's callback or the error handler reaches
				// EndNetworkItemBuy.
				BCR_PopupManager.Instance.InputEnable( false );
			}
			else
			{
				// ゴールドが足りない.
				BCR_PopupManager.Instance.Close();

				// The first callback only closes; the second opens the shop's gold tab, and
				// closing that re-runs SetupItemNum so the count and button color reflect the new
				// gold.
				BCR_PopupManager.Instance.OpenWindow5101(
					()=>
					{
						BCR_PopupManager.Instance.Close();
						},
					()=>
					{ 
						BCR_PopupManager.Instance.Close();
						BCR_PopupManager.Instance.OpenWindow0002( Vector3.zero , ()=>
							{
								BCR_PopupManager.Instance.Close();

								SetupItemNum( m_item.id );
							},
							BCR_Popup_Shop.ShopTab.Gold );
					} ,
					OBMEREX_PopupStack.ClosePush );
			}
		}
		else
		{
			// Without login no request is sent, but the flow still ends normally.
			EndNetworkItemBuy();
		}
	}

	void NetworkItemBuyComplete( OBMEREX.Network.HttpConnection.ResponseParamBase res )
	{
		BCR_PopupManager.Instance.Close();

		string	itemName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill , m_item.key_name );
		BCR_PopupManager.Instance.OpenWindow0011( itemName , EndNetworkItemBuy );
	}

	void NetworkItemUseError( int _error )
	{
		// Handled like the local capacity check, opening the same window; any other code ends the
		// flow directly.
		if( _error == 804010 )
		{
			// アイテム所持数オーバー.
			BCR_PopupManager.Instance.Close();
			BCR_PopupManager.Instance.OpenWindow5103( EndNetworkItemBuy );
		}
		else
		{
			EndNetworkItemBuy();
		}
	}

	void EndNetworkItemBuy()
	{
		// Runs the yes callback on every path that reaches here, so it marks the end of the flow
		// rather than a completed purchase.
		OnCloseFullTieckt();
		BCR_PopupManager.Instance.InputEnable( true );
	}

	void	OnCloseFullTieckt()
	{
		if( m_onYes != null )
		{
			m_onYes();
		}
	}
	#endregion

}
