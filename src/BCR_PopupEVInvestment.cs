/*
 * Shows a popup where the player donates a fixed cash amount, read from a constant table, to a
 * shared team total, next to a scrolling list of weapon entries and the time until the next
 * weapon. Setup must run first: it stores the weapon list and team cash, builds the window
 * buttons, fills the labels and starts the scroll view. Tapping the donation button runs
 * OnInvestment, which checks the player's cash and sends a donation request. A successful request
 * opens a result window, and closing that window adds the donation to the local team total and
 * refreshes the display. The m_investment flag blocks a second request while one is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BCR.Define;
using BCR.ParamMaster;
using BCR.ParamMaster.ParamMasterData;
using BCR.Network;
using BCR.Network.Task;
using OBMEREX;
using OBMEREX.Network;

/// <summary>
/// <class name="BCR_PopupEVInvestment"/>
/// </summary>
public class BCR_PopupEVInvestment : MonoBehaviour
{
	[SerializeField]						private BCR_Popup_WindowL		m_windowL;
	[SerializeField]						private BCR_UIScrollViewWrap	m_scrollview;
	[SerializeField]						private OBMEREX_UILabel				m_labelAllCash;
	[SerializeField]						private	OBMEREX_UILabel				m_labelTime;
											private	bool					m_investment = false; // 投資中フラグ
	/// <summary>
	/// Local copy of the team total. After each successful donation it grows by the donation
	/// amount, so the label updates without fetching the total again.
	/// </summary>
	private ulong m_teamCash;
	///@―――――――――――――――――――――――――――――――――――――
	///	メンバ変数
	///@―――――――――――――――――――――――――――――――――――――
	private List<EventWarWeaponInfo> m_weaponInfo = new List<EventWarWeaponInfo>(); // 武器情報


	///@―――――――――――――――――――――――――――――――――――――
	///	関数
	///@―――――――――――――――――――――――――――――――――――――

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
	}

	public void Setup(List<EventWarWeaponInfo> weaponInfo, ulong teamCash, int nextWeaponTime, Action OnClose)
	{
		var paramMessageManager = BCR_ParamMessageManager.Instance;
		var sheet = BCR_ParamMessageManager.Sheet.UI;

		// 引数をメンバに聞く
		m_weaponInfo.Clear();
		m_weaponInfo = weaponInfo;

		// 戻るボタン
		var backText = paramMessageManager.GetMessage(sheet, "UI_MassiveEV_Investment");

		// The window reads buttons by slot index, and slot 1 is left empty. SetupButtonInvestment
		// fetches slot 2 by index, so this order must stay the same.
		List<BCR_PopupButtonParam> buttons = new List<BCR_PopupButtonParam>()
			{
				new BCR_PopupButtonParam() { onClick = OnClose, text = ""},
				null,
				new BCR_PopupButtonParam() { onClick = OnInvestment, text = backText},
			};
		m_windowL.SetupButton(buttons);

		SetupButtonInvestment();

		BCR_UserData_Time.Time time = BCR_UserData.Instance.Time().GetEndTime(nextWeaponTime);
		string text0 = paramMessageManager.GetMessage(sheet, "UI_Window_3030_Next");
		// Only the minutes field of the computed end time is put in place of [VALUE].
		string text1 = paramMessageManager.GetMessage(sheet, "UI_Common_OneHourOrLess").Replace("[VALUE]", time.minutes.ToString());
		string time_text = text0 + " " + text1;
		m_labelTime.text = time_text;

		m_labelAllCash.text = teamCash.ToStringBCR();
		m_teamCash = teamCash;
		// The scroll view is told the item count and calls OnInitializeItem with each index. Each
		// index is read from m_weaponInfo, which is the same list as weaponInfo.
		m_scrollview.Initialize(weaponInfo.Count, OnInitializeItem);
	}

	void SetupButtonInvestment()
	{
		var investmentCash = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.INVESTMENT_CASH);
		Color color;
		// When the price is above the player's cash, it is drawn in the warning colour, otherwise
		// in white. This runs again after a donation so the colour matches the new balance.
		if (investmentCash > BCR_UserData.Instance.GetCash())
		{
			color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
		}
		else
		{
			color = new Color(1, 1, 1, 1);
		}
		m_windowL.GetButton<BCR_UIWindowGoButton>(2).SetupIconLabel(investmentCash.ToStringBCF_M(), BCR_UIIcon.Type.Cash, color);
	}

	void OnInitializeItem(BCR_UIButton btn, int index)
	{
		// 情報取得
		BCR_UIEvWeapon uiEvWeapon = btn.GetComponent<BCR_UIEvWeapon>();
		uiEvWeapon.Setup(m_weaponInfo[index]);
	}
	// ポップアップ開閉
	void OnPopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}

	//---------------------------------------------
	//	投資
	//---------------------------------------------
	void OnInvestment()
	{
		// Taps are ignored while the popup manager is playing an open animation.
		if (BCR_PopupManager.Instance.IsOpenAnimation()) { return; }

		if (m_investment)
		{
			return;
		}

		// 投資額を取ってくる
		int investment = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.INVESTMENT_CASH);
		// 所持金チェック
		if (investment > BCR_UserData.Instance.GetCash())
		{
			// With too little cash, no request is sent. Window 5102 opens instead, and
			// OnPopupClose closes it.
			BCR_PopupManager.Instance.OpenWindow5102(new System.Action(OnPopupClose));

		}
		else
		{
			// The flag is set before the request goes out. It is cleared in InvenstmentClose,
			// or in the network error callback.
			m_investment = true;
			BCR_NetworkInterface.RequestEventWarDonation(investment,
													OnNetworkSuccessEventWarDonation,
													OnNetworkErrorEventWarDonation);
		}
	}
	/// <summary>
	/// ネットワーク成功コールバック
	/// </summary>
	void OnNetworkSuccessEventWarDonation(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		BCR_PopupManager.Instance.OpenWindow3031(InvenstmentClose);
	}
	/// <summary>
	/// ネットワーク失敗コールバック
	/// </summary>
	/// <param name="code"></param>
	void OnNetworkErrorEventWarDonation(int code)
	{
		Debug.LogError("error : " + code);
		m_investment = false;
	}

	void InvenstmentClose()
	{
		m_investment = false;
		// The constant is cast to ulong and added. For example, a team total of 1000 and a
		// constant of 100 gives 1100.
		m_teamCash += (ulong)BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.INVESTMENT_CASH);
		m_labelAllCash.text = m_teamCash.ToStringBCR();
		SetupButtonInvestment();
		BCR_PopupManager.Instance.Close();
	}
}
