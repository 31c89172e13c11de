/*
 * Fills a character status button's labels and sliders from a character's data, and blanks or
 * restores them when the button is locked or unlocked. Awake caches the required button component.
 * Setup stores the character and calls SetupInfo, which writes name, battle type, total power,
 * level, HP and, for the Normal type only, endurance and move speed, skipping any unassigned
 * widget. Lock disables the button, clears the labels and hides the sliders and icon. UnLock
 * re-enables it and reruns SetupInfo on the stored character, so Setup must have succeeded before
 * UnLock is called.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelCharaStatusButton : MonoBehaviour
{
	public enum ButtonType
	{
		Mini,
		Normal
	}

	/// <summary>
	/// Pairs a label showing a stat's value with a slider showing its gauge; either may be left
	/// unassigned.
	/// </summary>
	[Serializable]
	public struct Info
	{
		public OBMEREX_UILabel label;

		public UISlider slider;
	}

	[SerializeField]
	private OBMEREX_UILabel m_nameLabel;

	[SerializeField]
	private OBMEREX_UILabel m_typeLabel;

	[SerializeField]
	private OBMEREX_UILabel m_powerLabel;

	[SerializeField]
	private OBMEREX_UILabel m_powerNumLabel;

	[SerializeField]
	private BCR_UIIcon m_icon;

	[SerializeField]
	private Info m_levelInfo;

	[SerializeField]
	private Info m_hpInfo;

	[SerializeField]
	private Info m_downInfo;

	[SerializeField]
	private Info m_speedInfo;

	[SerializeField]
	private GameObject m_levelCapObj;

	private BCR_UIButton m_button;

	private BCR_UserData_Character m_character;

	/// <summary>
	/// With Mini, SetupInfo leaves the endurance and speed rows untouched, though Lock still clears
	/// them.
	/// </summary>
	[SerializeField]
	private ButtonType m_buttonType = ButtonType.Normal;

	private void Awake()
	{
		this.m_button = base.GetComponent<BCR_UIButton>();
	}

	/// <summary>
	/// True sets opaque white; false uses the shared warning color.
	/// </summary>
	public void SetPowerNumColor(bool _bool)
	{
		if (_bool)
		{
			this.m_powerNumLabel.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			this.m_powerNumLabel.color = BCR_UI_DEFINE.LABEL_COLOR_WARNNING;
		}
	}

	public void Setup(BCR_UserData_Character _character)
	{
		// A null character leaves the stored character and every display unchanged.
		if (_character == null)
		{
			return;
		}
		this.m_character = _character;
		this.SetupInfo();
	}

	/// <summary>
	/// Reads m_character without a null check, so it relies on an earlier successful Setup.
	/// </summary>
	private void SetupInfo()
	{
		if (this.m_nameLabel != null)
		{
			this.m_nameLabel.text = this.m_character.GetName();
		}
		if (this.m_typeLabel != null)
		{
			this.m_typeLabel.text = this.m_character.GetBattleType();
		}
		if (this.m_powerLabel != null)
		{
			// This label gets a localized caption, not a number; the figure goes into
			// m_powerNumLabel.
			this.m_powerLabel.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TotalPower");
		}
		if (this.m_powerNumLabel != null)
		{
			this.m_powerNumLabel.text = this.m_character.GetBattlePower().ToString();
		}
		if (this.m_levelInfo.label != null)
		{
			string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lv");
			// The template's "[VALUE]" placeholder is replaced by the level, so level 12 fills it
			// with "12".
			this.m_levelInfo.label.text = message.Replace("[VALUE]", this.m_character.GetLevel().ToString());
		}
		if (this.m_levelInfo.slider != null)
		{
			// Reactivating here undoes the hiding done by Lock, which matters when UnLock reruns
			// this method.
			this.m_levelInfo.slider.gameObject.SetActive(true);
			if (!this.m_character.IsLevelMax())
			{
				this.m_levelInfo.slider.value = this.m_character.GetExpGauge();
				if (this.m_levelCapObj != null)
				{
					this.m_levelCapObj.SetActive(false);
				}
			}
			else
			{
				// At max level the gauge is emptied and the cap object is shown in place of
				// experience progress.
				this.m_levelInfo.slider.value = 0f;
				if (this.m_levelCapObj != null)
				{
					this.m_levelCapObj.SetActive(true);
				}
			}
		}
		if (this.m_hpInfo.label != null)
		{
			this.m_hpInfo.label.text = this.m_character.GetLifeParameter().ToString();
		}
		if (this.m_hpInfo.slider != null)
		{
			this.m_hpInfo.slider.gameObject.SetActive(true);
			// The gauge is passed straight to the slider without clamping.
			float lifeGauge = this.m_character.GetLifeGauge();
			this.m_hpInfo.slider.value = lifeGauge;
		}
		if (this.m_buttonType == ButtonType.Normal)
		{
			if (this.m_downInfo.label != null)
			{
				this.m_downInfo.label.text = this.m_character.GetEnduranceParameter().ToString();
			}
			if (this.m_downInfo.slider != null)
			{
				this.m_downInfo.slider.gameObject.SetActive(true);
				this.m_downInfo.slider.value = this.m_character.GetEnduranceGauge();
			}
			if (this.m_speedInfo.label != null)
			{
				this.m_speedInfo.label.text = this.m_character.GetMoveSpeedParameter().ToString();
			}
			if (this.m_speedInfo.slider != null)
			{
				this.m_speedInfo.slider.gameObject.SetActive(true);
				this.m_speedInfo.slider.value = this.m_character.GetMoveSpeedGauge();
			}
		}
		// Only the icon's visibility is restored; its image is not changed here.
		if (this.m_icon != null)
		{
			this.m_icon.gameObject.SetActive(true);
		}
	}

	public void Lock()
	{
		if (this.m_button != null)
		{
			this.m_button.Lock(true);
		}
		// Clears every label, whatever the button type.
		if (this.m_nameLabel != null)
		{
			this.m_nameLabel.text = string.Empty;
		}
		if (this.m_typeLabel != null)
		{
			this.m_typeLabel.text = string.Empty;
		}
		if (this.m_powerLabel != null)
		{
			this.m_powerLabel.text = string.Empty;
		}
		if (this.m_powerNumLabel != null)
		{
			this.m_powerNumLabel.text = string.Empty;
		}
		if (this.m_levelInfo.label != null)
		{
			this.m_levelInfo.label.text = string.Empty;
		}
		if (this.m_levelInfo.slider != null)
		{
			this.m_levelInfo.slider.gameObject.SetActive(false);
		}
		if (this.m_hpInfo.label != null)
		{
			this.m_hpInfo.label.text = string.Empty;
		}
		if (this.m_hpInfo.slider != null)
		{
			this.m_hpInfo.slider.gameObject.SetActive(false);
		}
		if (this.m_downInfo.label != null)
		{
			this.m_downInfo.label.text = string.Empty;
		}
		if (this.m_downInfo.slider != null)
		{
			this.m_downInfo.slider.gameObject.SetActive(false);
		}
		if (this.m_speedInfo.label != null)
		{
			this.m_speedInfo.label.text = string.Empty;
		}
		if (this.m_speedInfo.slider != null)
		{
			this.m_speedInfo.slider.gameObject.SetActive(false);
		}
		if (this.m_icon != null)
		{
			this.m_icon.gameObject.SetActive(false);
		}
	}

	public void UnLock()
	{
		if (this.m_button != null)
		{
			this.m_button.UnLock();
		}
		// Refills the displays from the character last passed to Setup.
		this.SetupInfo();
	}
}
