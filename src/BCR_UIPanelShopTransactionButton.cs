/*
 * Shows one gold product as a shop button. Setup stores the callback, the product record and a
 * purchase result, fills the title from the gold amounts and requests the icon. OnButtonCheck
 * forwards a tap to the callback, which can read the record and result back through the getters.
 */
using UnityEngine;
using System;

/// <summary>
/// 購入ボタン.
/// </summary>
[AddComponentMenu("BCR/UI/Button/BCR_UIPanelShopTransaction")]
public class BCR_UIPanelShopTransactionButton : MonoBehaviour
{
	[SerializeField]
	private OBMEREX_UILabel m_TitleLabel;								///< 商品名表示.

	[SerializeField]
	private OBMEREX_UILabel m_HelpLabel;								///< ヘルプ表示.

	[SerializeField]
	private BCR_UIRequestImage m_IconRequest;						///< 品物アイコン.

	/// <summary>
	/// ボタン選択時のデリゲート.
	/// </summary>
	public delegate void OnButton( BCR_UIPanelShopTransactionButton btn);
	private OnButton m_onButtonChoice = null;											///< ボタン時の動き.

	BCR_List_ShopGold m_param_gold = null;											//	Listのパラメーター置き場.

	/// <summary>
	/// Stored by Setup and only returned by GetResult.
	/// </summary>
	private OBMEREX_InAppPurchaseManager.PurchaseResultiOS m_result;						///< 購入の結果.

	/// <summary>
	/// パラメーターを取得する.
	/// </summary>
	public BCR_List_ShopGold GetParamGold()
	{
		return m_param_gold;
	}

	/// <summary>
	/// 戻り値を取得する.
	/// </summary>
	/// <returns>The result.</returns>
	public OBMEREX_InAppPurchaseManager.PurchaseResultiOS GetResult()
	{
		return m_result;
	}


	/// <summary>
	/// ボタンセットアップ.
	/// </summary>
	public void Setup(OnButton _onButtonChoice, BCR_List_ShopGold param , OBMEREX_InAppPurchaseManager.PurchaseResultiOS result )
	{
		m_onButtonChoice = _onButtonChoice;
		m_param_gold = param;
		m_result = result;
		m_TitleLabel.text = GetGoldProductName( m_param_gold );

		// m_HelpLabel may be unassigned; when present, it is cleared.
		if( m_HelpLabel != null ) m_HelpLabel.text = string.Empty;
		
		m_IconRequest.Request( param.icon_atlas, param.icon );
		
	}

	/// <summary>
	/// ゴールドのプロダクト名取得処理.
	/// </summary>
	private string GetGoldProductName(BCR_List_ShopGold _param_gold){	//	255.shop_goldのパラメータを受けて名前を置換 ShopGold
		BCR_ParamMessageManager pmm = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		string param = string.Empty;
		
		// With bonus gold, the two-value template gets the base and free amounts. Otherwise the
		// single-value template gets only the base amount; for example, gold 100 with gold_free 0
		// uses the second key.
		if (_param_gold.gold_free > 0)
		{
			param = pmm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_GoldNum");
			param = param.Replace("[VALUE1]", _param_gold.gold.ToStringBCR());
			param = param.Replace("[VALUE2]", _param_gold.gold_free.ToStringBCR());
			
		}else{
			param = pmm.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_0002_GoldNum2");
			param = param.Replace("[VALUE]", _param_gold.gold.ToStringBCR());
		}
		return param;
	}

	/// <summary>
	/// ボタンをタップしたときにだ
	/// </summary>
	public void OnButtonChoice()
	{

	}

	public void OnButtonCheck()
	{
		// Taps are ignored when Setup has not supplied a callback.
		if( m_onButtonChoice != null ) {
			m_onButtonChoice( this );
		}
	}
}
