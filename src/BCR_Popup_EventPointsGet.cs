/*
 * Fills an event points popup. The title and total label show the total-points message with the
 * point name inserted, and the three number labels show points earned, bonus and total through one
 * shared format message. Each message comes from the UI sheet, and its "[VALUE]" marker is filled
 * by plain string replacement.
 */
using UnityEngine;

public class BCR_Popup_EventPointsGet : MonoBehaviour
{
	[SerializeField]
	private BCR_Popup_WindowS	m_windowS;
	
	[SerializeField]
	private OBMEREX_UILabel			m_nameLabel;
	
	[SerializeField]
	private OBMEREX_UILabel			m_numLabel;
	
	[SerializeField]
	private OBMEREX_UILabel			m_bonusLabel;
	
	[SerializeField]
	private OBMEREX_UILabel			m_bonusNumLabel;
	
	[SerializeField]
	private OBMEREX_UILabel			m_totalLabel;
	
	[SerializeField]
	private OBMEREX_UILabel			m_totalNumLabel;
	
	[SerializeField]
	private BCR_UIRequestImage	m_pointImage;
	
	public void Setup(string _pointName, int _point, int _bonus, int _total)
	{
		// ポイント名は外部ファイルから持ってくる
		var pointName = _pointName;
		
		// ポイントのメッセージ
		var pointStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_MBPts");
		
		// ウィンドウSカレントポイント
		var currentPoint = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3023_TotalMBPts");
		
		// currentPoint is reused unchanged for the total label below, so the title and the total
		// label read the same.
		currentPoint = currentPoint.Replace("[VALUE]",pointName);
		
		m_windowS.SetupTitle(currentPoint);
		
		// ゲットポイント
		var getPoint = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3023_GetMBPts");
		
		// ポイント名持ってくる
		getPoint = getPoint.Replace("[VALUE]", _pointName);
		
		m_nameLabel.text = getPoint;

		// For example, with _point 150 the label becomes the format message with "[VALUE]"
		// replaced by "150".
		m_numLabel.text = pointStr.Replace("[VALUE]", _point.ToString());
		
		// ボーナスポイント
		m_bonusNumLabel.text = pointStr.Replace("[VALUE]", _bonus.ToString());
		
		// 合計ポイント
		m_totalLabel.text = currentPoint;
		
		m_totalNumLabel.text = pointStr.Replace("[VALUE]", _total.ToString());
		
		// テクスチャセット
		m_pointImage.Request();
	}
}
