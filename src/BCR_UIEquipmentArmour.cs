/*
 * Drives an armour detail panel built from four serialized groups of UI widgets: level label and
 * sliders, effect labels, burst gauge and description, and power. Setter methods fill these
 * widgets directly. SetExpInfo starts an experience animation that Update advances each frame
 * through ExpGaugeUp until the shown experience reaches the armour's stored value. IsSkipBuildup
 * can end that animation early on a mouse release, and LevelUpFalse hides the level-up effects.
 * SetArmourPower stores the affinity flag that SetBuildUpPoint reuses when formatting power, so it
 * has to run first for the tag to appear.
 */
using System;
using UnityEngine;
using OBMEREX.Audio;
using BCR.Network;
using BCR.Network.Task;

public class BCR_UIEquipmentArmour : MonoBehaviour
{
	[SerializeField]
	private BCR_UIEquipmentArmour.ArmourLv m_lv;

	[SerializeField]
	private BCR_UIEquipmentArmour.ArmourEffect m_eff;

	[SerializeField]
	private BCR_UIEquipmentArmour.ArmourBurst m_burst;

	[SerializeField]
	private BCR_UIEquipmentArmour.ArmourPower m_power;

	[SerializeField]
	private GameObject m_lvUpParticle;

	[SerializeField]
	private GameObject m_lvUp;

	[SerializeField]
	private GameObject m_lvUpTex;

	[SerializeField]
	private GameObject m_lvUpCenter;

	/// <summary>
	/// True while the experience animation runs. SetExpInfo sets it, and it is cleared when the
	/// target is reached, the armour is at max level, the label is missing, or the animation is
	/// skipped.
	/// </summary>
	private bool m_isBuildUp;

	/// <summary>
	/// Experience of the armour before build-up; together with m_buildExp it fixes the animation
	/// speed.
	/// </summary>
	private float m_nowExp;

	/// <summary>
	/// Sum of the level thresholds already crossed during the animation, so m_plusExp + m_nextExp
	/// is the total shown experience counted from the start of the starting level.
	/// </summary>
	private float m_nextExp;

	/// <summary>
	/// Target total in the same measure: the stored experience after build-up plus each threshold
	/// between the old and new level.
	/// </summary>
	private float m_buildExp;

	/// <summary>
	/// Experience shown within the level currently being animated; it resets to zero on each level
	/// crossing.
	/// </summary>
	private float m_plusExp;

	public OBMEREX_UILabel armourName;

	public BCR_UIRequestImage image;

	private BCR_UserData_Armour m_armour;

	private OBMEREX_UILabel m_expLabel;

	/// <summary>
	/// Affinity flag from SetArmourPower, reused by SetBuildUpPoint to wrap the power number in the
	/// correction tag.
	/// </summary>
	private bool m_affinity;

	/// <summary>
	/// Sound started by SetExpInfo, kept so IsSkipBuildup can stop it.
	/// </summary>
	private string m_seName;

	private bool m_isLevelUp;

	/// <summary>
	/// The animation only advances here, so it pauses while the component is disabled.
	/// </summary>
	private void Update()
	{
		if (this.m_isBuildUp)
		{
			this.ExpGaugeUp();
		}
	}

	public void SetLevelActive(bool _active)
	{
		this.m_lv.lvObj.SetActive(_active);
	}

	public void SetLevel(string _label, float _slider, string _exp, string _expMax)
	{
		this.SetLevelActive(true);
		this.m_lv.lvLabel.text = _label;
		this.m_lv.lvSlider.value = _slider;
		// The number labels are children of the level label; without Label_XPNum the experience
		// texts stay unchanged.
		Transform transform = this.m_lv.lvLabel.gameObject.transform.Find("Label_XPNum");
		if (transform == null)
		{
			return;
		}
		OBMEREX_UILabel component = transform.gameObject.GetComponent<OBMEREX_UILabel>();
		OBMEREX_UILabel component2 = this.m_lv.lvLabel.gameObject.transform.Find("Label_XPNumMAX").gameObject.GetComponent<OBMEREX_UILabel>();
		if (component != null)
		{
			component.text = _exp;
		}
		if (component2 != null)
		{
			// The max label comes from a message template whose [EXP] placeholder is replaced by
			// _expMax.
			component2.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_BuildUp_EXPMAX").Replace("[EXP]", _expMax);
		}
		if (this.m_lv.lvSliderNext != null)
		{
			// Clears the build-up preview slider so no pending gain is shown.
			this.m_lv.lvSliderNext.value = 0f;
		}
	}

	public void SetExpInfo(BCR_UserData_Armour _armour)
	{
		string seName = string.Empty;
		this.m_isBuildUp = true;
		this.m_nowExp = (float)_armour.GetExp();
		this.m_nextExp = 0f;
		this.m_plusExp = this.m_nowExp;
		// _armour is the snapshot from before build-up, while the copy held by user data already
		// carries the new level and experience.
		BCR_UserData_Armour armour = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(_armour.GetDBID());
		this.m_buildExp = (float)armour.GetExp();
		if (_armour.GetLevel() < armour.GetLevel())
		{
			// Adds the threshold of each level from the old level up to one below the new one; for
			// example, going from level 3 to 5 adds the thresholds of levels 3 and 4. Only id and
			// level are set, because the object serves only to read that threshold.
			for (int i = 1; i <= armour.GetLevel() - _armour.GetLevel(); i++)
			{
				UserArmour ua = new UserArmour
				{
					id = _armour.GetID(),
					lv = _armour.GetLevel() + i - 1
				};
				BCR_UserData_Armour bcr_UserData_Armour = new BCR_UserData_Armour(ua);
				this.m_buildExp += (float)bcr_UserData_Armour.GetExpNextLevel();
			}
			if (this.m_lvUp != null)
			{
				this.m_lvUp.SetActive(true);
			}
			this.m_isLevelUp = true;
			seName = "sys_armour_up03";
		}
		else
		{
			if (this.m_lvUpParticle != null)
			{
				this.m_lvUpParticle.SetActive(true);
			}
			this.m_isLevelUp = false;
			seName = "sys_armour_up01";
		}
		// Without the experience label there is nothing to animate, so the flag set above is
		// cleared again.
		Transform transform = this.m_lv.lvLabel.gameObject.transform.Find("Label_XPNum");
		if (transform == null)
		{
			this.m_isBuildUp = false;
			return;
		}
		this.m_expLabel = transform.gameObject.GetComponent<OBMEREX_UILabel>();
		this.m_armour = _armour;
		OBMEREX_AudioManager.Play(seName);
		this.m_seName = seName;
	}

	private void ExpGaugeUp()
	{
		// Speed in experience per second, set to half the total gain, so a full run takes roughly
		// two seconds; for example, from 20 to a target of 120 it rises 50 per second.
		float num = (this.m_buildExp - this.m_nowExp) * 0.5f;
		// The ratio is taken before this frame's increase, so the slider trails the number label
		// by one frame.
		float num2 = this.m_plusExp / (float)this.m_armour.GetExpNextLevel();
		this.m_lv.lvSlider.value = num2;
		// At max level there are no further thresholds, so the gauge is filled and the stored
		// experience is shown at once.
		if (this.m_armour.GetLevel() >= this.m_armour.GetLevelMax())
		{
			BCR_UserData_Armour armour = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(this.m_armour.GetDBID());
			this.m_expLabel.text = armour.GetExp().ToString();
			this.m_lv.lvSlider.value = 1f;
			this.m_isBuildUp = false;
			return;
		}
		this.m_plusExp += Time.deltaTime * num;
		this.m_expLabel.text = this.m_plusExp.ToString();
		// Crossing the threshold moves the animation to a new armour object one level higher. The
		// in-level count restarts at zero and the crossed threshold is banked in m_nextExp.
		if (this.m_plusExp >= (float)this.m_armour.GetExpNextLevel())
		{
			UserArmour ua = new UserArmour
			{
				dbid = this.m_armour.GetDBID(),
				id = this.m_armour.GetID(),
				lv = this.m_armour.GetLevel() + 1,
				evo = this.m_armour.GetEvolution()
			};
			BCR_UserData_Armour armour2 = new BCR_UserData_Armour(ua);
			this.m_plusExp = 0f;
			this.m_nextExp += (float)this.m_armour.GetExpNextLevel();
			this.m_armour = armour2;
			// Turning it off and then on restarts the level-up texture effect on every crossing.
			if (this.m_lvUpTex != null)
			{
				this.m_lvUpTex.SetActive(false);
				this.m_lvUpTex.SetActive(true);
			}
		}
		// Ends once the total shown reaches the target, then shows the exact stored experience in
		// place of the accumulated float.
		if (this.m_plusExp + this.m_nextExp >= this.m_buildExp)
		{
			BCR_UserData_Armour armour3 = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(this.m_armour.GetDBID());
			this.m_lv.lvSlider.value = num2;
			this.m_expLabel.text = armour3.GetExp().ToString();
			this.m_isBuildUp = false;
		}
	}

	public void AnimationBuildUpCenter()
	{
		// Only plays when SetExpInfo detected a level gain.
		if (this.m_isLevelUp)
		{
			OBMEREX_AudioManager.Play("sys_armour_up03_center");
			this.m_lvUpCenter.SetActive(true);
		}
	}

	public void LevelUpFalse()
	{
		if (this.m_lvUpParticle != null)
		{
			this.m_lvUpParticle.SetActive(false);
		}
		if (this.m_lvUp != null)
		{
			this.m_lvUp.SetActive(false);
		}
		if (this.m_lvUpTex != null)
		{
			this.m_lvUpTex.SetActive(false);
		}
		if (this.m_lvUpCenter != null)
		{
			this.m_lvUpCenter.SetActive(false);
		}
	}

	public bool IsBuildUpFlg()
	{
		return this.m_isBuildUp;
	}

	/// <summary>
	/// Fills the build-up preview with arrows from current to projected values. With no points it
	/// shows base values only. A gain within the same level previews experience only, and a level
	/// gain also previews power, burst gauge and level. For example, _exp 30, _buildUpPoint 50 and
	/// _expNext 100 set the preview slider to 0.8.
	/// </summary>
	public void SetBuildUpPoint(int _exp, int _expNext, int _buildUpPoint, int _power, int _buildUpPower, string _baseGauge, string _buildUpGauge, int _lv, int _nextLv, int _maxLv)
	{
		Transform transform = this.m_lv.lvLabel.gameObject.transform.Find("Label_XPNum");
		if (transform == null)
		{
			return;
		}
		OBMEREX_UILabel component = transform.gameObject.GetComponent<OBMEREX_UILabel>();
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow");
		string text = _power.ToString();
		// m_affinity holds the value from the latest SetArmourPower call.
		if (this.m_affinity)
		{
			text = BCR_UI_DEFINE.LABEL_TAG_CORRECTION + text + "[-]";
		}
		if (component != null)
		{
			if (_buildUpPoint <= 0)
			{
				component.text = _exp.ToString();
				this.m_power.powerNum.text = text;
				this.m_burst.burstGauge.text = _baseGauge;
				if (this.m_lv.lvSliderNext != null)
				{
					this.m_lv.lvSliderNext.value = 0f;
				}
				this.m_lv.lvLabel.text = BCF_OutGame_Utility.GetLevelBuildUp(_lv, _maxLv);
			}
			else if (_lv == _nextLv)
			{
				component.text = string.Concat(new string[]
				{
					_exp.ToString(),
					message,
					BCR_UI_DEFINE.LABEL_TAG_GIFT,
					(_exp + _buildUpPoint).ToString()
				});
				this.m_power.powerNum.text = text.ToString();
				this.m_burst.burstGauge.text = _baseGauge.ToString();
				this.m_lv.lvLabel.text = BCF_OutGame_Utility.GetLevelBuildUp(_lv, _maxLv);
				if (this.m_lv.lvSliderNext != null)
				{
					this.m_lv.lvSliderNext.value = (float)(_exp + _buildUpPoint) / (float)_expNext;
				}
			}
			else
			{
				component.text = string.Concat(new string[]
				{
					_exp.ToString(),
					message,
					BCR_UI_DEFINE.LABEL_TAG_GIFT,
					(_exp + _buildUpPoint).ToString()
				});
				this.m_power.powerNum.text = string.Concat(new string[]
				{
					text,
					message,
					BCR_UI_DEFINE.LABEL_TAG_GIFT,
					_buildUpPower.ToString()
				});
				this.m_burst.burstGauge.text = _baseGauge + _buildUpGauge;
				this.m_lv.lvLabel.text = BCF_OutGame_Utility.GetLevelBuildUp(_lv, _nextLv, _maxLv);
				if (this.m_lv.lvSliderNext != null)
				{
					this.m_lv.lvSliderNext.value = (float)(_exp + _buildUpPoint) / (float)_expNext;
				}
			}
		}
	}

	public void SetBuildUpEx(int _lv, int _max, int _nextMax)
	{
		this.m_lv.lvLabel.text = BCF_OutGame_Utility.GetLevelBuildUpEx(_lv, _max, _nextMax);
	}

	public void SetArmourPower(string _name, string _power, bool _affinity)
	{
		this.m_power.powerName.text = _name;
		this.m_affinity = _affinity;
		if (_affinity)
		{
			this.m_power.powerNum.text = BCR_UI_DEFINE.LABEL_TAG_CORRECTION + _power + "[-]";
		}
		else
		{
			this.m_power.powerNum.text = _power;
		}
	}

	public void SetEffect(string _reload, string _special, string _life)
	{
		// Effects and burst share one area: SetEffect and SetEffectLevelUp show the effects and
		// hide the burst, and SetBurst does the reverse.
		this.m_burst.burstObj.SetActive(false);
		this.m_eff.effObj.SetActive(true);
		this.m_eff.effReload.height = 72;
		this.m_eff.effReload.text = _reload;
		this.m_eff.effSpecial.text = _special;
		this.m_eff.effLife.text = _life;
	}

	/// <summary>
	/// Unlike SetEffect, this leaves the special and life labels as they were.
	/// </summary>
	public void SetEffectLevelUp(string _label)
	{
		this.m_burst.burstObj.SetActive(false);
		this.m_eff.effObj.SetActive(true);
		this.m_eff.effReload.height = 72;
		this.m_eff.effReload.text = _label;
	}

	public void SetBurst(string _name, string _gauge, string _help)
	{
		this.m_burst.burstObj.SetActive(true);
		this.m_eff.effObj.SetActive(false);
		this.m_burst.burstName.text = _name;
		this.m_burst.burstGauge.text = _gauge;
		this.m_burst.burstDescription.Setup(_help);
	}

	public void SetBurstPanelDepth(int depth)
	{
		this.m_burst.burstDescriptionPanel.depth = depth;
	}

	/// <summary>
	/// Meant to be polled. While the animation runs and the primary mouse button is released, it
	/// jumps the slider to stored experience over the stored level's threshold and sets the labels
	/// to their final values. It then hides the level-up effects, stops the sound and returns true.
	/// </summary>
	public bool IsSkipBuildup()
	{
		if (this.IsBuildUpFlg() && Input.GetMouseButtonUp(0))
		{
			BCR_UserData_Armour armour = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(this.m_armour.GetDBID());
			this.m_lv.lvSlider.value = (float)armour.GetExp() / (float)armour.GetExpNextLevel();
			this.m_expLabel.text = armour.GetExp().ToString();
			OBMEREX_UILabel component = this.m_lv.lvLabel.gameObject.transform.Find("Label_XPNumMAX").gameObject.GetComponent<OBMEREX_UILabel>();
			if (component != null)
			{
				component.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_BuildUp_EXPMAX").Replace("[EXP]", armour.GetExpNextLevel().ToString());
			}
			this.m_isBuildUp = false;
			this.LevelUpFalse();
			OBMEREX_AudioManager.Stop(this.m_seName);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Widget groups assigned in the inspector; lvSliderNext is the optional preview slider that
	/// the setters null-check.
	/// </summary>
	[Serializable]
	private class ArmourLv
	{
		public GameObject lvObj;
		public OBMEREX_UILabel lvLabel;
		public UISlider lvSlider;
		public UISlider lvSliderNext;
	}

	[Serializable]
	private class ArmourEffect
	{
		public GameObject effObj;
		public OBMEREX_UILabel effReload;
		public OBMEREX_UILabel effSpecial;
		public OBMEREX_UILabel effLife;
	}

	[Serializable]
	private class ArmourBurst
	{
		public GameObject burstObj;
		public OBMEREX_UILabel burstName;
		public OBMEREX_UILabel burstGauge;
		public BCR_UIScrollText burstDescription;
		public UIPanel burstDescriptionPanel;
	}

	[Serializable]
	private class ArmourPower
	{
		public OBMEREX_UILabel powerName;
		public OBMEREX_UILabel powerNum;
	}
}
