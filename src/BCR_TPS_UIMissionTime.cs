/*
 * Shows a seconds value as minutes, a colon and seconds, coloring all three parts with the alert
 * color once the value is at or below m_alertTime.
 */
using UnityEngine;

public class BCR_TPS_UIMissionTime : MonoBehaviour {
	[SerializeField]
	private BCR_TPS_UIDigitArray m_minuteDisplay		;
	[SerializeField]
	private BCR_TPS_UIDigitArray m_secondDisplay		;
	[SerializeField]
	private OBMEREX_MeshModifier m_colonDisplay				;

	[SerializeField]
	private Color m_normalColor	= Color.white			;
	[SerializeField]
	private Color m_alertColor	= Color.red				;
	[SerializeField]
	private int m_alertTime		= 10					;
	
	/// <summary>
	/// Starts at 0, so a first SetTime(0) returns early and the displays keep whatever they showed.
	/// </summary>
	private int m_second								;

	public void SetVisible(bool a_visible)
	{
		gameObject.SetActive(a_visible)			;
	}

	public void SetTime(int a_second)
	{
		if(a_second == m_second){
			return			;
		}
		m_second = a_second	;
		Color color = (m_second > m_alertTime)? m_normalColor : m_alertColor;
		m_minuteDisplay.SetColor(color)			;
		m_secondDisplay.SetColor(color)			;
		m_colonDisplay.SetColor(color)			;

		// For example, 125 gives minutes 2 and seconds 5.
		m_minuteDisplay.SetNumber(m_second/60)	;
		m_secondDisplay.SetNumber(m_second%60)	;
	}

}
