using System;
using UnityEngine;

/// <summary>
/// Equipment information panel of the customize screens and their popups. The armour side is a
/// BCR_UIEquipmentArmour: name, image, level and experience, power, effects or burst, the build-up
/// preview and its level-up animation. The loadout side shows the loadout's name, image, category,
/// power, cost, attributes and stats, one BCR_UIStatusCustomize per stat, and on the build-up
/// screen the ability chosen to learn with the stat it would change.
/// </summary>
public class BCR_UIEquipmentInfo : MonoBehaviour
{
	[Serializable]
	private class LoadoutInfo
	{
		public GameObject root;
		public GameObject emptyObj;
		public OBMEREX_UILabel nameLabel;
		public OBMEREX_UILabel categoryLabel;
		public OBMEREX_UILabel powerLabel;
		public OBMEREX_UILabel costLabel;
		public OBMEREX_UILabel attributeLabel;
		public BCR_UIRequestImage image;

		/// <summary>
		/// Indexed by BCR_UIStatusCustomize.Loadout, LifeDamage to Explosion.
		/// </summary>
		public BCR_UIStatusCustomize[] status;

		/// <summary>
		/// Captions of the stats, in the same order.
		/// </summary>
		public OBMEREX_UILabel[] captions;
	}

	[Serializable]
	private class AbilityInfo
	{
		public GameObject root;
		public GameObject lockObj;
		public OBMEREX_UILabel nameLabel;
		public OBMEREX_UILabel helpLabel;
	}

	/// <summary>
	/// Caption keys of the loadout stats, indexed by BCR_UIStatusCustomize.Loadout; accuracy has
	/// none.
	/// </summary>
	private static readonly string[] StatusCaptionKeys =
	{
		"UI_Common_LoadoutStatus_LifeDamage",
		"UI_Common_LoadoutStatus_Bulletcapacity",
		"UI_Common_LoadoutStatus_Dispersion",
		"UI_Common_LoadoutStatus_Firingspeed",
		null,
		"UI_Common_LoadoutStatus_Range",
		"UI_Common_LoadoutStatus_Explosionradius",
	};

	[SerializeField]
	private BCR_UIEquipmentArmour m_armour;

	[SerializeField]
	private LoadoutInfo m_loadout;

	[SerializeField]
	private AbilityInfo m_ability;

	[SerializeField]
	private OBMEREX_UILabel m_powerCaption;

	/// <summary>
	/// Button whose colour tweens light the panel when its equipment is picked.
	/// </summary>
	[SerializeField]
	private BCR_UIButton m_frameButton;

	private BCR_UserData_Loadout m_currentLoadout;

	public void ActiveArmour(bool _active)
	{
		if (m_armour != null)
		{
			m_armour.gameObject.SetActive(_active);
		}
	}

	public void ActiveLoadout(bool _active)
	{
		if (m_loadout.root != null)
		{
			m_loadout.root.SetActive(_active);
		}
	}

	public void ActiveFalseAll()
	{
		ActiveArmour(false);
		ActiveLoadout(false);
	}

	/// <summary>
	/// Writes the captions of the power and of the loadout stats.
	/// </summary>
	public void SetLabelDetails()
	{
		BCR_ParamMessageManager message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		if (m_powerCaption != null)
		{
			m_powerCaption.text = message.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TotalPower");
		}
		for (int i = 0; m_loadout.captions != null && i < m_loadout.captions.Length && i < StatusCaptionKeys.Length; i++)
		{
			if (m_loadout.captions[i] != null && StatusCaptionKeys[i] != null)
			{
				m_loadout.captions[i].text = message.GetMessage(BCR_ParamMessageManager.Sheet.UI, StatusCaptionKeys[i]);
			}
		}
	}

	//----------------------------------------------------------------------
	// アーマー

	public void SetSelectPanelInfoArmour(BCR_UserData_Armour _armour, int _charaId)
	{
		SetArmour(_armour, _charaId);
		if (!_armour.HasBurst())
		{
			m_armour.SetEffect(BCF_OutGame_Utility.GetStringArmourReload(_armour), BCF_OutGame_Utility.GetStringArmourAttribute(_armour), BCF_OutGame_Utility.GetStringArmourLife(_armour));
		}
	}

	/// <summary>
	/// For the EX build-up: the level shows the maximum it would reach after the next evolution.
	/// </summary>
	public void SetSelectPanelInfoArmourEx(BCR_UserData_Armour _armour, int _charaId)
	{
		SetSelectPanelInfoArmour(_armour, _charaId);
		m_armour.SetBuildUpEx(_armour.GetLevel(), _armour.GetLevelMax(), _armour.GetLevelMaxEvo());
	}

	/// <summary>
	/// The EX view for a popup, for the current character.
	/// </summary>
	public void SetSelectPanelInfoArmourExPopup(BCR_UserData_Armour _armour)
	{
		SetSelectPanelInfoArmourEx(_armour, OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID());
	}

	/// <summary>
	/// _armour is the armour before the build-up, while the user data already holds it after: the
	/// experience gauge fills up from one to the other and the effects show the new level.
	/// </summary>
	public void SetSelectPanelInfoArmourLevelUp(BCR_UserData_Armour _armour, int _charaId)
	{
		SetArmour(_armour, _charaId);
		BCR_UserData_Armour after = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Armour().GetArmour(_armour.GetDBID());
		if (!_armour.HasBurst() && after != null)
		{
			m_armour.SetEffectLevelUp(after.GetStringEffectLevelUpDo());
		}
		m_armour.SetExpInfo(_armour);
	}

	/// <summary>
	/// Shows the build-up preview of the experience, power, burst gauge and level.
	/// </summary>
	public void SetBuildUpArmour(int _exp, int _expNext, int _buildUpPoint, int _power, int _buildUpPower, string _baseGauge, string _buildUpGauge, int _lv, int _nextLv, int _maxLv)
	{
		m_armour.SetBuildUpPoint(_exp, _expNext, _buildUpPoint, _power, _buildUpPower, _baseGauge, _buildUpGauge, _lv, _nextLv, _maxLv);
	}

	/// <summary>
	/// Shows the effects the armour would have at _level, e.g. "10 → 16"; a level not above the
	/// armour's shows its effects as they are. Burst armour shows its gauge instead, through
	/// SetBuildUpArmour.
	/// </summary>
	public void SetBuildUpArmourEffect(BCR_UserData_Armour _armour, int _level)
	{
		if (_armour.HasBurst())
		{
			return;
		}
		if (_level <= _armour.GetLevel())
		{
			m_armour.SetEffect(BCF_OutGame_Utility.GetStringArmourReload(_armour), BCF_OutGame_Utility.GetStringArmourAttribute(_armour), BCF_OutGame_Utility.GetStringArmourLife(_armour));
			return;
		}
		BCR_List_Armour param = _armour.GetParam();
		string text = string.Empty;
		if (0 < param.resist_value_levelup)
		{
			text += BCF_OutGame_Utility.GetStringArmourAttributeLevelUp(_armour, _level);
		}
		if (0 < param.reload_lvup)
		{
			text += BCF_OutGame_Utility.GetStringArmourReloadLevelUp(_armour, _level);
		}
		if (0 < param.range_lvup)
		{
			text += BCF_OutGame_Utility.GetStringArmourRangeLevelUp(_armour, _level);
		}
		if (0 < param.life_lvup)
		{
			text += BCF_OutGame_Utility.GetStringArmourLifeLevelUp(_armour, _level);
		}
		if (0 < param.other_resist_value_levelup)
		{
			text += BCF_OutGame_Utility.GetStringArmourOtherLevelUp(_armour, _level);
		}
		if (0 < param.power_lvup)
		{
			text += BCF_OutGame_Utility.GetStringArmourPowerToLoadoutLevelUp(_armour, _level);
		}
		if (0 < param.burstguage_auto_lvup)
		{
			text += BCF_OutGame_Utility.GetStringArmourBurstguageAutoLevelUp(_armour, _level);
		}
		m_armour.SetEffectLevelUp(text);
	}

	public void SetArmourBurstPanelDepth(int _depth)
	{
		m_armour.SetBurstPanelDepth(_depth);
	}

	public void AnimationBuildUpCenter()
	{
		m_armour.AnimationBuildUpCenter();
	}

	/// <summary>
	/// True while the experience gauge of SetSelectPanelInfoArmourLevelUp is filling.
	/// </summary>
	public bool IsLevelUpFlg()
	{
		return m_armour.IsBuildUpFlg();
	}

	/// <summary>
	/// A tap while the gauge fills ends it at once; true on that tap.
	/// </summary>
	public bool IsSkipBuildUp()
	{
		return m_armour.IsSkipBuildup();
	}

	public void LevelUpFalse()
	{
		m_armour.LevelUpFalse();
	}

	private void SetArmour(BCR_UserData_Armour _armour, int _charaId)
	{
		BCR_List_Armour param = _armour.GetParam();
		m_armour.armourName.text = _armour.GetName();
		m_armour.image.Request(param.icon_atlas, param.icon);

		int expNext = _armour.GetExpNextLevel();
		bool max = _armour.GetLevel() >= _armour.GetLevelMax() || expNext <= 0;
		m_armour.SetLevel(BCF_OutGame_Utility.GetLevelBuildUp(_armour.GetLevel(), _armour.GetLevelMax()), max ? 1f : (float)_armour.GetExp() / expNext, _armour.GetExp().ToString(), expNext.ToString());

		string powerName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_TotalPower");
		m_armour.SetArmourPower(powerName, _armour.GetBattlePower(_charaId).ToString(), _armour.IsAffinity(_charaId));

		if (_armour.HasBurst())
		{
			BCR_List_Burst burst = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst(_armour.GetBurstId());
			if (burst != null)
			{
				m_armour.SetBurst(BCF_OutGame_Utility.GetStringBurstName(burst), BCF_OutGame_Utility.GetStringBurstGauge(_armour), BCF_OutGame_Utility.GetStringBurstHelp(burst));
			}
		}
	}

	//----------------------------------------------------------------------
	// ロードアウト

	/// <summary>
	/// Shows the loadout, or the empty frame for null. _now marks the panel of what is equipped,
	/// which never shows the pick highlight.
	/// </summary>
	public void SetSelectPanelInfoLoadout(BCR_UserData_Loadout _loadout, bool _now, int _charaId)
	{
		if (_now && m_frameButton != null)
		{
			m_frameButton.ResetToBeginning();
		}
		if (_loadout == null || _loadout.GetParam() == null)
		{
			SetEmpty();
			return;
		}
		m_currentLoadout = _loadout;
		SetActive(m_loadout.emptyObj, false);
		SetText(m_loadout.nameLabel, _loadout.GetName());
		SetText(m_loadout.categoryLabel, BCR_UserData_Loadout.GetLoadoutCategoryName(_loadout.GetCategory()));
		SetText(m_loadout.powerLabel, _loadout.GetBattlePower(_charaId).ToString());
		SetText(m_loadout.costLabel, _loadout.GetCashCost(_charaId).ToString());
		if (m_loadout.image != null)
		{
			m_loadout.image.Request(_loadout.GetParam().asset_icon_atlas, _loadout.GetParam().asset_icon);
		}
		BuildupLoadoutBaseReturn();
	}

	/// <summary>
	/// Shows the ability chosen to learn. An ability not learned yet shows on its stat the value
	/// the loadout would have with _prebSum, the values of the abilities up to it, added.
	/// _possible tells whether it is the next one to learn; the others show a lock.
	/// </summary>
	public void SetLoadoutAbility(BCR_UserData_Loadout _loadout, BCR_List_Ability _ability, bool _learned, bool _possible, float _prebSum)
	{
		m_currentLoadout = _loadout;
		SetStatus(_loadout);
		BCR_ParamMessageManager message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		SetActive(m_ability.root, true);
		SetActive(m_ability.lockObj, !_learned && !_possible);
		SetText(m_ability.nameLabel, message.GetMessage(BCR_ParamMessageManager.Sheet.Ability, _ability.key_name));
		SetText(m_ability.helpLabel, message.GetMessage(BCR_ParamMessageManager.Sheet.Ability, _ability.key_help));
		if (_learned)
		{
			return;
		}

		BCR_UserData_Ability now = _loadout.GetAbility();
		string meter = message.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
		switch ((ABILITY_TYPE)_ability.type)
		{
		case ABILITY_TYPE.FIRE:
		case ABILITY_TYPE.ATTRIBUTE_CHANGE:
			SetText(m_loadout.attributeLabel, BCF_OutGame_Utility.GetStringLoadoutAttribute(_loadout, 2, (int)_ability.type_value));
			break;
		case ABILITY_TYPE.ATTACK_POWER:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.LifeDamage, _loadout.LifeDamage(now.attackPower + _prebSum, -1), null);
			break;
		case ABILITY_TYPE.MAGAZINE_SIZE:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.BulletCapacity, _loadout.BulletCapacity(now.bulletCapacity + (int)_prebSum), null);
			break;
		case ABILITY_TYPE.SHOOTING_RANGE_DISTANCE:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.Range, _loadout.Range(now.range + _prebSum), meter);
			break;
		case ABILITY_TYPE.RESPONSIVENESS:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.FiringSpeed, _loadout.Firingspeed(now.firingspeed + _prebSum), null);
			break;
		case ABILITY_TYPE.ACCURACY:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.Dispersion, _loadout.DispersionEquipment(_prebSum), null);
			break;
		case ABILITY_TYPE.EXPLOSION:
			SetStatusLabel(BCR_UIStatusCustomize.Loadout.Explosion, _loadout.ExplosionRange(now.explosionRange + _prebSum), meter);
			break;
		}
	}

	/// <summary>
	/// Leaves the ability view: the stats show the loadout as it is.
	/// </summary>
	public void BuildupLoadoutBaseReturn()
	{
		SetActive(m_ability.root, false);
		if (m_currentLoadout != null)
		{
			SetStatus(m_currentLoadout);
		}
	}

	/// <summary>
	/// Empty loadout frame.
	/// </summary>
	public void SetEmpty()
	{
		m_currentLoadout = null;
		SetActive(m_loadout.emptyObj, true);
		SetActive(m_ability.root, false);
		SetText(m_loadout.nameLabel, string.Empty);
		SetText(m_loadout.categoryLabel, string.Empty);
		SetText(m_loadout.powerLabel, string.Empty);
		SetText(m_loadout.costLabel, string.Empty);
		SetText(m_loadout.attributeLabel, string.Empty);
		if (m_loadout.image != null)
		{
			m_loadout.image.Clear();
		}
	}

	/// <summary>
	/// Empties the armour side as well as the loadout frame.
	/// </summary>
	public void SetEmptyAll()
	{
		SetEmpty();
		m_armour.armourName.text = string.Empty;
		m_armour.image.Clear();
		m_armour.SetLevelActive(false);
	}

	/// <summary>
	/// Lights the panel when its equipment is picked from the list.
	/// </summary>
	public void PressTweenColor()
	{
		if (m_frameButton != null)
		{
			m_frameButton.PressedTweenColor();
		}
	}

	public void DecidedTweenColorReverse()
	{
		if (m_frameButton != null)
		{
			m_frameButton.DecidedTweenColorReverse();
		}
	}

	private void SetStatus(BCR_UserData_Loadout _loadout)
	{
		for (int i = 0; m_loadout.status != null && i < m_loadout.status.Length; i++)
		{
			if (m_loadout.status[i] != null)
			{
				m_loadout.status[i].Setup(_loadout, (BCR_UIStatusCustomize.Loadout)i);
			}
		}
		SetText(m_loadout.attributeLabel, BCF_OutGame_Utility.GetStringLoadoutAttribute(_loadout, 2));
	}

	private void SetStatusLabel(BCR_UIStatusCustomize.Loadout _type, float _value, string _format)
	{
		int index = (int)_type;
		if (m_loadout.status == null || index >= m_loadout.status.Length || m_loadout.status[index] == null)
		{
			return;
		}
		if (_format != null)
		{
			m_loadout.status[index].SetLabel(_value, _format);
		}
		else
		{
			m_loadout.status[index].SetLabel(_value);
		}
	}

	private static void SetText(OBMEREX_UILabel _label, string _text)
	{
		if (_label != null)
		{
			_label.text = _text;
		}
	}

	private static void SetActive(GameObject _obj, bool _active)
	{
		if (_obj != null)
		{
			_obj.SetActive(_active);
		}
	}
}
