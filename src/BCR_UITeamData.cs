/*
 * Shows one team's name, image and occupancy share as a colored slider plus percentage text. A
 * non-AUTO Setup writes all values at once and records them as the current state. An AUTO Setup
 * only stores the starting values and the difference to the new occupancy. Update then animates
 * the slider and the text toward the new value frame by frame until both are reported complete.
 */
using UnityEngine;

public class BCR_UITeamData : MonoBehaviour
{
	[System.Serializable]
	private struct Team
	{
		public OBMEREX_UILabel name;
		public BCR_UIRequestImage image;
	}
	[System.Serializable]
	private struct MassiveSlide
	{
		public UISlider slider;
		public UISprite colorSlider;
		public UISprite colorForeGround;
		public OBMEREX_UILabel occupancy;
	}

	[SerializeField]
	private Team m_team;
	[SerializeField]
	private MassiveSlide m_massive;

	private bool m_isAuto = false;
	private bool m_isValue = false;
	private bool m_isOcupancy = false;
	private float m_valueNow = 0;
	private float m_valueUpdate = 0;
	private float m_ocupancyNow = 0;
	private float m_ocupancyUpdate = 0;
	private float m_ocupancySave = 0;

	public void Setup(string _name, string _img, Color _color, float _ocupancy, BCF_OutGame_BattleEvEntrance.State _state)
	{
		BCR_ParamMessageManager mesManager = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		// AUTO changes only the slider and the percentage, so name, color and image stay from the
		// earlier Setup, and m_ocupancyNow must already hold the current percentage. For example,
		// going from 40 to 55 gives m_valueUpdate 0.15 and m_ocupancyUpdate 15.
		if (_state == BCF_OutGame_BattleEvEntrance.State.AUTO)
		{
			m_valueNow = m_massive.slider.value;
			m_valueUpdate = _ocupancy / 100 - m_massive.slider.value;
			m_ocupancyUpdate = _ocupancy - m_ocupancyNow;
			m_ocupancySave = m_ocupancyNow;

			m_isAuto = true;
			m_isValue = false;
			m_isOcupancy = false;
		}
		else
		{
			m_team.name.text = mesManager.GetMessage(BCR_ParamMessageManager.Sheet.Battle, _name);
			m_team.name.color = _color;
			m_team.image.RequestTexture(_img);
			// Occupancy arrives as a percentage, while the slider takes a value from 0 to 1.
			m_massive.slider.value = _ocupancy / 100;
			m_massive.colorSlider.color = _color;
			m_massive.colorForeGround.color = _color;
			m_massive.occupancy.text = mesManager.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_Per" ).Replace( "[VALUE]", _ocupancy.ToString() );

			m_ocupancyNow = _ocupancy;
			m_valueNow = m_massive.slider.value;

			m_isAuto = false;
		}
	}

	private void Update()
	{
		if (m_isAuto == false) return;

		if (BCF_OutGame_Utility.IsMassiveUpdateComplete(m_valueNow, m_massive.slider.value, m_valueUpdate) == true)
		{
			m_isValue = true;
		}
		else
		{
			// Each frame adds the full difference times deltaTime*2.5, so the whole change takes
			// about 0.4 seconds.
			m_massive.slider.value += m_valueUpdate * (Time.deltaTime * 2.5f);
		}
		if (BCF_OutGame_Utility.IsMassiveUpdateComplete(m_ocupancySave, m_ocupancyNow, m_ocupancyUpdate) == true)
		{
			m_isOcupancy = true;
		}
		else
		{
			// The shown counter is rounded and can be off target, which the final text below
			// corrects.
			m_ocupancyNow += m_ocupancyUpdate * (Time.deltaTime * 2.5f);
			m_massive.occupancy.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_Per").Replace("[VALUE]", Mathf.Round(m_ocupancyNow).ToString());
		}

		if (m_isValue == true && m_isOcupancy == true)
		{
			m_isAuto = false;
			m_isValue = false;
			m_isOcupancy = false;

			// The saved start plus the difference equals the occupancy passed to Setup, for
			// example 40 + 15 = 55.
			m_massive.occupancy.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_MassiveEV_Per").Replace("[VALUE]", (m_ocupancyUpdate + m_ocupancySave).ToString());
		}
	}
}
