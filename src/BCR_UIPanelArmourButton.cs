/*
 * Drives one armour icon panel in the equipment, customize, sell, strengthen and set-list screens:
 * each Setup variant loads the icon, picks the label text, badges and rank effect, and decides
 * whether the panel looks enabled. Taps and holds are then routed on the state those calls left
 * behind. m_setListMode and m_click decide which path a tap takes, and m_selectNum and m_selectFlg
 * track where the panel sits in the shared selection list of up to 12 entries. In the selection
 * flow, panels renumber one another and dim or undim every other panel in the scene, so each
 * panel's select state must stay in step with the customize screen's list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BCR_UIPanelArmourButton : MonoBehaviour
{
	/// <summary>
	/// Alpha for a dimmed panel. SetEffect treats any alpha below 1 as dimmed and hides the rank
	/// effects, so this must stay under 1.
	/// </summary>
	private const float DisableAlpha = 0.23529412f;

	[SerializeField]
	private PanelArmourIcon m_icon;
	[SerializeField]
	private CardEffect m_effect;
	[SerializeField]
	private BCR_UIButton m_button;
	[SerializeField]
	private UISprite m_sprite;
	[SerializeField]
	private GameObject m_equipmentInfo;
	/// <summary>
	/// Armour shown by this panel. It may be null after a Setup call, in which case only the
	/// generic state is applied.
	/// </summary>
	private BCR_UserData_Armour m_armourData;

	/// <summary>
	/// One-based position of this panel in the selection list, or 0 after SetupInit or
	/// SelectNumReset.
	/// </summary>
	private int m_selectNum;
	private bool m_selectFlg;
	/// <summary>
	/// Value added to or removed from the sell total. It is the armour's buy_cache, except in
	/// SetupEx where it is the combine material cost.
	/// </summary>
	private int m_cash;
	private int m_id = 0;
	private int m_dbID;
	private int m_point;
	/// <summary>
	/// When true, a tap invokes m_setListTapCall instead of the customize selection logic.
	/// </summary>
	private bool m_setListMode = false;
	/// <summary>
	/// Zero-based slot index passed to m_setListTapCall; the set-list Setup overloads subtract 1
	/// from their argument.
	/// </summary>
	private int m_setListID;
	private Action<int> m_setListTapCall;
	private bool m_equip;
	/// <summary>
	/// True after Enable and false after Disable. OnTapPanel only runs the selection logic when it
	/// is true.
	/// </summary>
	private bool m_click = false;

	private int m_charaID;

	[Serializable]
	private class PanelArmourIcon
	{
		public GameObject m_locked;
		public GameObject m_ad;
		public GameObject m_new;
		public GameObject m_event;
		public UISprite m_num1;
		public UISprite m_num2;
		public GameObject m_caution;
		public GameObject m_num;
		public OBMEREX_UILabel m_label;
		public GameObject m_frame;
		public OBMEREX_UILabel m_labelFrame;
	}

	[Serializable]
	private class CardEffect
	{
		public GameObject rank3;
		public GameObject rank4;
		public GameObject rank5;
	}

	public BCR_UIButton GetButton()
	{
		return m_button;
	}

	public UISprite GetSprite()
	{
		return m_sprite;
	}

	/// <summary>
	/// Fully active look and behaviour: the normal click sound, automatic colouring and full alpha.
	/// </summary>
	private void Enable()
	{
		m_button.Enable();
		m_button.SetClickAudio(BCR_UIButton.Audio.Select);
		m_click = true;
		m_button.SetAutoColorMode(true);
		m_sprite.alpha = 1.0f;
	}

	/// <summary>
	/// Leaves the underlying button enabled but switches it to the error sound and dims the sprite.
	/// Clearing m_click makes OnTapPanel skip selection for this panel.
	/// </summary>
	private void Disable()
	{
		m_button.SetClickAudio(BCR_UIButton.Audio.Error);
		m_click = false;
		m_sprite.alpha = DisableAlpha;
	}

	/// <summary>
	/// Set-list variant. Showing a pressed tint with auto colour off keeps that tint until
	/// SelectSetListMode reverses it.
	/// </summary>
	public void Setup(int in_num, BCR_UserData_Armour in_armour, Action<int> in_callback)
	{
		m_setListMode = true;
		Enable();
		m_button.PressedTweenColor();
		m_button.SetAutoColorMode(false);
		m_icon.m_num.SetActive(false);
		// For example, in_num 1 gives slot index 0 in the callback.
		m_setListID = in_num - 1;
		m_setListTapCall = in_callback;
		m_charaID = BCR_UserData.Instance.Character().GetID();
		m_armourData = in_armour;
		if (in_armour != null)
		{
			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			m_cash = in_armour.GetParam().buy_cache;
			m_point = in_armour.GetBattlePower(BCR_UserData.Instance.Character().GetID());
			// Rank 3 and above shows the caution badge.
			if(in_armour.GetRank() >= 3)
				m_icon.m_caution.SetActive(true);
			else
				m_icon.m_caution.SetActive(false);

			m_armourData = in_armour;
			CheckEvent();

			SetTextHeadIcon(in_armour, BCR_UserData.Instance.Character ().GetID());

			SetEffect();
		}
	}

	/// <summary>
	/// Set-list variant for combining materials. The label shows available copies against how many
	/// times this armour id already appears in _list.
	/// </summary>
	public void SetupEx(int in_num, BCR_UserData_Armour in_armour, Action<int> in_callback, List<int> _list, int _dbID)
	{
		m_setListMode = true;
		Enable();
		m_icon.m_num.SetActive(false);
		m_setListID = in_num - 1;
		m_setListTapCall = in_callback;
		m_charaID = BCR_UserData.Instance.Character().GetID();
		m_icon.m_label.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		m_armourData = in_armour;
		if (in_armour != null)
		{
			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			// Combine cost replaces buy_cache here, so GetCash returns a different kind of value
			// for panels set up this way.
			m_cash = in_armour.GetCombineMaterialCash();
			m_point = in_armour.GetBattlePower(BCR_UserData.Instance.Character().GetID());
			int num = BCR_UserData.Instance.Armour().GetArmourByIdCount(in_armour.GetID(), _dbID);
			// The base itself (_dbID) is not counted as owned, so it is not counted as equipped either.
			int equip = BCR_UserData.Instance.Armour().GetArmourEquipCount(in_armour.GetID(), _dbID);
			// Counts how many entries in _list hold this armour id.
			int listCount = 0;
			for(int i = 0; i < _list.Count; i++)
			{
				if(in_armour.GetID () == _list[i])
					listCount++;
			}
			// Equipped copies are not available. For example, 3 owned and 1 equipped gives num 2;
			// if _list holds the id 3 times, listCount is 3 and the panel is dimmed.
			num = num - equip;
			string text = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_SelectNumEx");
			text = text.Replace("[VALUE1]", num.ToString()).Replace("[VALUE2]", listCount.ToString());
			m_icon.m_label.text = text;
			// Dimming only lowers alpha. m_click stays true from Enable, so the panel can still be
			// tapped.
			if(num < listCount)
			{
				m_sprite.alpha = DisableAlpha;
				m_button.PressedTweenColorReverse();
			}
			else
			{
				m_button.PressedTweenColor();
			}

			m_button.SetAutoColorMode(false);

			if(in_armour.GetRank() >= 3)
				m_icon.m_caution.SetActive(true);
			else
				m_icon.m_caution.SetActive(false);

			m_armourData = in_armour;
			CheckEvent();

			// Runs after the alpha is decided, so a dimmed panel gets no rank effect.
			SetEffect();
		}
	}

	/// <summary>
	/// Plain list variant. The label uses the given character id, not the current character, and
	/// Enable only runs when armour data is present.
	/// </summary>
	public void Setup(int in_id, BCR_UserData_Armour in_armour, bool in_equip, int _charaID = 1)
	{
		gameObject.SetActive(true);
		m_setListMode = false;
		m_id = in_id;

		m_armourData = in_armour;
		m_charaID = _charaID;

		if(m_armourData != null)
		{
			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			m_cash = m_armourData.GetParam().buy_cache;
			m_dbID = m_armourData.GetDBID();
			m_equip = in_equip;
			Enable();
			CheckEvent();
			SetTextHeadIcon(m_armourData, _charaID);
			SetEffect();
		}

		SetupInit();
		if (m_icon.m_num != null)
			m_icon.m_num.SetActive(false);

		m_button.SetAutoAnimationReverseMode(true);
	}

	/// <summary>
	/// Variant for wrap scroll lists in the customize screen. Every later step may dim or disable
	/// the panel, so Enable comes first.
	/// </summary>
	public void SetupWrapScroll(int in_id, BCR_UserData_Armour in_armour, bool in_active)
	{		
		gameObject.SetActive(true);
		m_setListMode = false;
		Enable();
		m_id = in_id;
		if (m_icon.m_num != null)
			m_icon.m_num.SetActive(false);

		m_button.SetAutoAnimationReverseMode(true);
		m_button.SetAutoColorMode(true);
		m_charaID = BCR_UserData.Instance.Character().GetID();

		m_armourData = in_armour;
		if(m_armourData != null)
		{
			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			m_cash = m_armourData.GetParam().buy_cache;
			m_dbID = m_armourData.GetDBID();
			SetupSort(m_armourData);
			SetupFrameLabel(in_active);
			CheckNewActive();
			CheckEvent();

			// With in_active set, armour already at its maximum level cannot be chosen and is
			// shown disabled.
			if (in_active && in_armour.GetLevel() >= in_armour.GetLevelMax())
			{
				Disable();
				m_button.SetAutoColorMode(false);
			}

			// When the customize screen already holds the maximum selection, freshly recycled
			// panels must look dimmed like the others that SelectList dimmed.
			var game = gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
			if(game != null)
			{
				if(game.IsSelectCountMax())
					GetSprite().alpha = DisableAlpha;
			}

			SetEffect();
		}
		SetupInit();

		// Deactivating and reactivating the object re-runs OnDisable and OnEnable on its
		// components after the changes above.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Marks the panel as already selected at position _selectCount, as SelectAdd does, but with
	/// pressed tint instead of auto colour. Armour data is left untouched.
	/// </summary>
	public void Setup(int _selectCount)
	{
		m_selectNum = _selectCount;
		Enable();
		m_icon.m_num.SetActive(true);
		m_icon.m_num.transform.Find("Label").gameObject.GetComponent<OBMEREX_UILabel>().text = m_selectNum.ToString();
		m_button.PressedTweenColor();
		m_button.SetAutoColorMode(false);
		m_selectFlg = true;
		m_charaID = BCR_UserData.Instance.Character().GetID();
	}

	/// <summary>
	/// Equip list variant. The new badge here depends on the GachaArmour save flag, not on
	/// HasArmour as in CheckNewActive.
	/// </summary>
	public void SetupEquip(int in_id, BCR_UserData_Armour in_armour, bool in_equip)
	{
		gameObject.SetActive(true);
		m_setListMode = false;
		m_id = in_id;
		m_charaID = BCR_UserData.Instance.Character().GetID();

		m_armourData = in_armour;
		if(m_armourData != null)
		{
			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			m_cash = m_armourData.GetParam().buy_cache;
			m_dbID = m_armourData.GetDBID();
			SetupSort(m_armourData);

			CheckEvent();
			m_equip = in_equip;

			if(!BCR_LocalSaveManager.Instance.GachaArmour(m_armourData.GetID()) )
				m_icon.m_new.SetActive(true);
			else
				m_icon.m_new.SetActive(false);

			SetEffect();
		}
		SetupInit();
		if (m_icon.m_num != null)
			m_icon.m_num.SetActive(false);

		m_button.SetAutoAnimationReverseMode(true);
	}

	/// <summary>
	/// Shows an equipped frame. If the current character wears this armour, the frame shows its
	/// type; otherwise, if anyone else wears it, the frame shows the other-character message. With
	/// _active false, either case also disables the panel.
	/// </summary>
	private void SetupFrameLabel(bool _active)
	{
		int id = BCR_UserData.Instance.Character().GetID();

		var message = BCR_ParamMessageManager.Instance;
		var sheet = BCR_ParamMessageManager.Sheet.UI;

		//装備しているキャラがいるかチェック
		var charaList = GetArmourData().GetEqChara();
		m_icon.m_frame.SetActive(false);
		// A null list means nobody equips it. The frame stays hidden.
		if (charaList == null)
			return;

		// Returns at the first match with the current character, so reaching the second loop means
		// the current character does not wear it.
		for (int i = 0; i < m_armourData.GetEqChara().Count; i++)
		{
			if (id == m_armourData.GetEqChara()[i])
			{
				m_icon.m_frame.SetActive(true);
				SetupFrameLabel(m_armourData.GetArmourType() - 1);
				if (!_active)
				{
					Disable();
					m_button.SetAutoColorMode(false);
				}
				return;
			}
			else
			{
				m_icon.m_frame.SetActive(false);
			}
		}

		//装備しているキャラがいるかチェック
		for (int i = 0; i < charaList.Count; i++)
		{
			if (charaList[i] != id)
			{
				m_icon.m_frame.SetActive(true);
				m_icon.m_labelFrame.text = message.GetMessage(sheet, "UI_Customize_NowEquipOther");
				if (!_active)
				{
					Disable();
					m_button.SetAutoColorMode(false);
				}
				return;
			}
			else
			{
				m_icon.m_frame.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Armour slot change variant. It starts enabled, then the frame, type and personal checks can
	/// each disable the panel, so their order only adds restrictions.
	/// </summary>
	public void SetupArmour(int in_id, BCR_UserData_Armour in_armour, int in_type)
	{
		gameObject.SetActive(true);
		Enable();
		m_setListMode = false;
		m_id = in_id;
		m_charaID = BCR_UserData.Instance.Character().GetID();

		m_armourData = in_armour;
		if(m_armourData != null)
		{
			m_dbID = m_armourData.GetDBID();
			SetupSort(m_armourData);
			SetupFrameLabelArmour();
			SetupTypeArmour(in_type);
			CheckNewActive();
			CheckEvent();
			SetupIsPersonal();

			SetEffect();

			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
		}

		SetupInit();
		if (m_icon.m_num != null)
			m_icon.m_num.SetActive(false);

		m_button.SetAutoAnimationReverseMode(true);

		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Disables the panel when the current character already wears this armour. Entries checked
	/// before a match re-enable it, but a match always ends with Disable.
	/// </summary>
	private void SetupFrameLabelArmour()
	{
		int id = BCR_UserData.Instance.Character().GetID();

		//装備しているキャラがいるかチェック
		var charaList = GetArmourData().GetEqChara();
		if (charaList == null)
		{
			return;
		}

		for (int i = 0; i < charaList.Count; i++)
		{
			if (id == charaList[i])
			{
				m_icon.m_frame.SetActive(true);
				SetupFrameLabel(m_armourData.GetArmourType() - 1);
				Disable();
				m_button.SetAutoColorMode(false);
				break;
			}
			else
			{
				Enable();
				m_icon.m_frame.SetActive(false);
			}
		}
	}

	/// <summary>
	/// _type is zero-based and the armour type one-based: _type 0 matches type 1. Any other type
	/// disables the panel.
	/// </summary>
	public void SetupTypeArmour(int _type)
	{
		if (_type + 1 != GetArmourData().GetArmourType())
		{
			Disable();
			m_button.SetAutoColorMode(false);
		}
	}

	/// <summary>
	/// The panel is disabled only when both personal checks are false.
	/// </summary>
	private void SetupIsPersonal()
	{
		int id = BCR_UserData.Instance.Character().GetID();

		if (!m_armourData.IsPersonal() && !m_armourData.IsPersonal(id))
		{
			Disable();
			m_button.SetAutoColorMode(false);
		}
	}

	/// <summary>
	/// _index is the armour type minus 1 and must be 0 to 2: type 1 gives the helmet text, 2
	/// clothes and 3 accessory.
	/// </summary>
	public void SetupFrameLabel(int _index)
	{
		var message = BCR_ParamMessageManager.Instance;
		var sheet = BCR_ParamMessageManager.Sheet.UI;

		List<string> armourType = new List<string>() { "UI_Common_Helmet", "UI_Common_Clothes", "UI_Common_Accessory" };

		m_icon.m_frame.SetActive(true);
		m_icon.m_labelFrame.text = message.GetMessage(sheet, armourType[_index]);
	}

	public void SetupFrameLabelOff()
	{
		m_icon.m_frame.SetActive(false);
		Enable();
	}

	/// <summary>
	/// Strengthen variant. Armour that cannot evolve is dimmed but still clickable.
	/// </summary>
	public void SetupBuildUpEx(int in_id, BCR_UserData_Armour in_armour)
	{
		SetupInit();
		m_setListMode = false;
		Enable();
		m_id = in_id;
		m_charaID = BCR_UserData.Instance.Character().GetID();

		m_armourData = in_armour;
		if(m_armourData != null)
		{
			m_point = m_armourData.GetBattlePower(BCR_UserData.Instance.Character().GetID());
			m_dbID = m_armourData.GetDBID();
			if(!BCR_UserData.Instance.Armour().CanEvolution(in_armour))
			{
				m_sprite.alpha = DisableAlpha;
			}

			var armour = BCR_ParamManager.Instance.GetArmour (in_armour.GetID ());
			m_sprite.gameObject.GetComponent<BCR_UIRequestImage> ().Request (armour.icon_atlas, armour.icon);
			m_icon.m_label.text = m_point.ToStringBCR();
			// SetupSort runs after the battle power text and sets the label for each sort type it
			// handles.
			SetupSort(m_armourData);
			// Passing true means the frame is shown without disabling the panel.
			SetupFrameLabel(true);
			CheckNewActive();
			CheckEvent();
			SetEffect();
		}

		gameObject.SetActive(false);
		gameObject.SetActive(true);

	}

	/// <summary>
	/// Clears only the selection counters. The number badge and tint are left to the caller.
	/// </summary>
	private void SetupInit()
	{
		m_selectNum = 0;
		m_selectFlg = false;
	}

	/// <summary>
	/// Shows at most one rank effect (ranks 3, 4 or 5) and none for dimmed panels, so callers run
	/// it after any alpha change.
	/// </summary>
	private void SetEffect()
	{
		if(m_sprite.alpha < 1f)
		{
			m_effect.rank3.SetActive(false);
			m_effect.rank4.SetActive(false);
			m_effect.rank5.SetActive(false);
			return;
		}

		if(m_armourData.GetRank() == 3)
		{
			m_effect.rank3.SetActive(true);
			m_effect.rank4.SetActive(false);
			m_effect.rank5.SetActive(false);
		}
		else if(m_armourData.GetRank() == 4)
		{
			m_effect.rank3.SetActive(false);
			m_effect.rank4.SetActive(true);
			m_effect.rank5.SetActive(false);
		}
		else if(m_armourData.GetRank() == 5)
		{
			m_effect.rank3.SetActive(false);
			m_effect.rank4.SetActive(false);
			m_effect.rank5.SetActive(true);
		}
		else
		{
			m_effect.rank3.SetActive(false);
			m_effect.rank4.SetActive(false);
			m_effect.rank5.SetActive(false);
		}
	}

	/// <summary>
	/// The label follows the list's current sort: battle power, type icons, level, evolution or
	/// sell price. Rank sort leaves it empty, and a sort type not listed leaves the previous text.
	/// </summary>
	private void SetupSort(BCR_UserData_Armour _data)
	{
		int id = BCR_UserData.Instance.Character().GetID();

		switch(BCR_UserData.Instance.Armour().GetSortType())
		{
		case BCR_UserData_ArmourList.ArmourSort.Battle:
			SetTextBattlePower(_data, id);
			break;
		case BCR_UserData_ArmourList.ArmourSort.Category:
			SetTextHeadIcon(_data, id);
			break;
		case BCR_UserData_ArmourList.ArmourSort.Rank:
			m_icon.m_label.text = string.Empty;
			break;
		case BCR_UserData_ArmourList.ArmourSort.Level:
			m_icon.m_label.text = _data.GetLevel().ToString();
			break;
		case BCR_UserData_ArmourList.ArmourSort.Personal:
			SetTextHeadIcon(_data, id);
			break;

		case BCR_UserData_ArmourList.ArmourSort.Evolution:
			m_icon.m_label.text = _data.GetEvolution().ToString();
			break;

		case BCR_UserData_ArmourList.ArmourSort.Time:
			SetTextHeadIcon(_data, id);
			break;
		case BCR_UserData_ArmourList.ArmourSort.Sell:
			m_icon.m_label.text = _data.GetParam().buy_cache.ToString();
			break;
		}

	}


	private void SetTextBattlePower(BCR_UserData_Armour _data, int _id)
	{
		m_icon.m_label.text = _data.GetBattlePower(_id).ToString();
		if(_data.IsAffinity(_id))
			m_icon.m_label.color = BCR_UI_DEFINE.LABEL_COLOR_CORRECTION;
		else
			m_icon.m_label.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// Head armour with a positive resist_value lists one icon message per resist attribute. With
	/// resist_value 0 the label keeps its previous text. Other armour shows battle power, tinted
	/// when IsAffinity is true.
	/// </summary>
	private void SetTextHeadIcon(BCR_UserData_Armour _data, int _id)
	{
		if (_data.IsHead())
		{
			if(_data.GetParam().resist_value > 0)
			{
				string text = string.Empty;
				for (int i = 0; i < _data.GetParam().resist_attribute.Length; i++)
				{
					text += BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Helmet_Icon_" + (_data.GetParam().resist_attribute[i]).ToString());
				}
				m_icon.m_label.text = text;
				m_icon.m_label.color = Color.white;
			}
			else
			{
				Debug.LogWarning("resist_value == 0");
			}
		}
		else
		{
			m_icon.m_label.text = _data.GetBattlePower(_id).ToString();
			if(_data.IsAffinity(_id))
				m_icon.m_label.color = BCR_UI_DEFINE.LABEL_COLOR_CORRECTION;
			else
				m_icon.m_label.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
	}

	private void CheckNewActive()
	{
		// The new badge is shown until the id is stored in local save, which SelectList and
		// OnListHold do.
		bool result = BCR_LocalSaveManager.Instance.HasArmour(m_armourData.GetID());
		m_icon.m_new.SetActive(!result);
	}

	/// <summary>
	/// Shows the event badge as two digit sprites. For ep 5 the sprites are 1 and 0. For ep 125, ep
	/// / 100 + 1 gives 2 and (ep / 10) % 10 gives 2.
	/// </summary>
	private void CheckEvent()
	{
		int ep = BCR_UserData.Instance.Armour().GetArmourEp(m_armourData.GetID());
		if(ep > 0)
		{
			int tensPlace = 1;
			int placeValue = 0;
			if (ep >= 10)
			{
				tensPlace = (ep / 100) + 1;
				placeValue = (ep / 10) % 10;
			}

			m_icon.m_event.gameObject.SetActive(true);
            m_icon.m_num1.spriteName = "UIIcon_EVIcon_" + tensPlace.ToString();
            m_icon.m_num2.spriteName = "UIIcon_EVIcon_" + placeValue.ToString();
		}
		else
		{
			m_icon.m_event.gameObject.SetActive(false);
		}
	}

	public int GetCash()
	{
		return m_cash;
	}

	public int GetID()
	{
		return m_id;
	}

	public int GetDBID()
	{
		return m_dbID;
	}

	public bool GetSelect()
	{
		return m_selectFlg;
	}

	public int GetSelectNum()
	{
		return m_selectNum;
	}

	public BCR_UserData_Armour GetArmourData()
	{
		return m_armourData;
	}

	/// <summary>
	/// Taps are ignored while a network request is running. Outside the customize screen a tap only
	/// opens the info popup.
	/// </summary>
	public void OnTapPanel()
	{
		if(BCR_NetworkInterface.IsBusy())
		{
			return;
		}

		var game = gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
		if(game == null)
		{
			BCR_PopupManager.Instance.OpenWindowEquipInfoArmour(m_equipmentInfo, m_armourData, null, m_charaID, m_equip);
			return;
		}

		//カスタマイズ関連ならガード
		if(!m_click)
		{
			if(game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE))
				game.ListTapGlayOut(m_armourData.GetArmourType() - 1);
		}
		else if(m_setListMode)
		{
			SelectSetListMode();
		}
		else
		{
			SelectList(game);
		}
	}

	/// <summary>
	/// Resets the tint, hides badges and disables the button, so the set-list panel takes one tap
	/// before the callback gets its slot index.
	/// </summary>
	private void SelectSetListMode()
	{
		m_button.PressedTweenColorReverse();
		m_button.SetAutoColorMode(true);
		m_button.Disable();
		m_icon.m_num.SetActive(false);
		m_icon.m_caution.SetActive(false);
		m_setListTapCall(m_setListID);
	}

	/// <summary>
	/// In strengthen confirm and sell states a tap toggles selection. In any other state it marks
	/// the armour as seen and makes it the single current selection. A locked panel does nothing.
	/// </summary>
	private void SelectList(BCF_OutGame_Customize _game)
	{
		if(m_icon.m_locked.activeInHierarchy)
		{
			return;
		}

		if(_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_STRENGTH)
		   || _game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_SELL))
		{
			if(!m_selectFlg)
			{
				// Capacity is 12, and the new entry's count becomes this panel's one-based number.
				if(_game.m_selectDataArmour.Count() < 12)
				{
					_game.m_selectDataArmour.SetData(GetID(), GetDBID(), GetArmourData(), gameObject.GetComponent<BCR_UIPanelArmourButton>());
					SelectAdd(_game.m_selectDataArmour.Count());
					if(_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_SELL))
					{
						_game.SellAdd(m_cash);
					}
					// At the maximum, every unselected panel in the scene is dimmed so it looks
					// unavailable.
					if(_game.IsSelectCountMax())
					{
						BCR_UIPanelArmourButton[] list =  FindObjectsOfType(typeof(BCR_UIPanelArmourButton)) as BCR_UIPanelArmourButton[] ;
						foreach( BCR_UIPanelArmourButton obj in list )
						{
							if(!obj.GetSelect())
							{
								obj.GetSprite().alpha = DisableAlpha;
							}
						}
					}
				}
				else
				{
					// With the list already full, the panel returns to auto colour and is not
					// added.
					m_button.SetAutoColorMode(true);
				}
			}
			else
			{
				SelectSub(_game.m_selectDataArmour);
				if(_game.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_SELL))
				{
					_game.SellSub(m_cash);
				}
			}
		}
		else
		{
			BCR_LocalSaveManager.Instance.AddArmour(m_armourData.GetID());
			m_icon.m_new.SetActive(false);
			_game.m_selectDataArmour.SetData(GetID(), GetDBID(), GetArmourData(), this);
		}
		_game.ArmourListTap();
	}

	/// <summary>
	/// _selectCount is the list count after adding, so the first pick shows 1.
	/// </summary>
	private void SelectAdd(int _selectCount)
	{
		m_selectNum = _selectCount;
		m_icon.m_num.SetActive(true);
		m_icon.m_num.transform.Find("Label").gameObject.GetComponent<OBMEREX_UILabel>().text = m_selectNum.ToStringBCR();
		m_button.SetAutoColorMode(false);
		m_selectFlg = true;
	}

	/// <summary>
	/// Removes this panel's entry and renumbers the other selected panels to close the gap.
	/// </summary>
	private void SelectSub(SelectDataArmour _selectList)
	{
		// The count of 12 is checked before removal, because leaving a full list must undim every
		// unselected panel.
		if(_selectList.Count() == 12)
		{
			BCR_UIPanelArmourButton[] list =  FindObjectsOfType(typeof(BCR_UIPanelArmourButton)) as BCR_UIPanelArmourButton[] ;
			foreach( BCR_UIPanelArmourButton obj in list )
			{
				if(!obj.GetSelect())
				{
					obj.GetSprite().alpha = 1.0f;
				}
			}
		}

		SetRemoveInit();
		// m_selectNum is one-based, so position 3 removes index 2. m_selectNum keeps its value so
		// the loop below can compare against it.
		_selectList.RemoveData(m_selectNum-1);

		int count = 0;
		// Picks with lower numbers keep them and later picks move down by one. For example,
		// deselecting 2 of 1, 2, 3, 4 turns 3 into 2 and 4 into 3.
		for(int i = 0; i < _selectList.GetDataSetList().Count; i++)
		{
			if(_selectList.GetDataSetList(i).GetSelect())
			{
				// Stops once as many selected panels as the list now holds have been renumbered.
				if(count >= _selectList.Count())
					return;

				if(m_selectNum >= _selectList.GetDataSetList(i).GetSelectNum())
				{
					_selectList.GetDataSetList(i).SetRemoveList(_selectList.GetDataSetList(i).GetSelectNum());
				}
				else
				{
					_selectList.GetDataSetList(i).SetRemoveList(_selectList.GetDataSetList(i).GetSelectNum()-1);
				}
				count++;
			}
		}
	}

	public void SelectNumReset()
	{
		m_button.SetAutoColorMode(true);
		m_button.PressedTweenColorReverse();
		m_selectNum = 0;
		m_selectFlg = false;

		m_icon.m_num.SetActive(false);
	}

	/// <summary>
	/// Only updates the number and its badge text. Called on other panels from SelectSub.
	/// </summary>
	private void SetRemoveList(int _listNum)
	{
		m_selectNum = _listNum;

		m_icon.m_num.transform.Find("Label").gameObject.GetComponent<OBMEREX_UILabel>().text = _listNum.ToStringBCR();
	}

	/// <summary>
	/// Clears the selected look and flag but keeps m_selectNum, which SelectSub needs for
	/// renumbering.
	/// </summary>
	public void SetRemoveInit()
	{
		m_icon.m_num.SetActive(false);
		m_button.SetAutoColorMode(true);
		m_button.PressedTweenColorReverse();
		m_selectFlg = false;
	}

	/// <summary>
	/// Hold opens a detail popup. Set-list panels show it by armour id. Unequipped armour is marked
	/// as seen first, and equipped armour only opens the popup inside the customize screen.
	/// </summary>
	public void OnListHold()
	{
		if(BCR_NetworkInterface.IsBusy())
		{
			return;
		}

		if(m_setListMode)
		{
			if(m_armourData != null)
				BCR_PopupManager.Instance.OpenWindowEquipInfoArmourExPopup(m_equipmentInfo, m_armourData.GetID(), null);
			return;
		}
		else if(!m_equip)
		{
			if (m_icon.m_new != null) {
				BCR_LocalSaveManager.Instance.AddArmour(m_armourData.GetID());
				m_icon.m_new.SetActive(false);
			}
			BCR_PopupManager.Instance.OpenWindowEquipInfoArmour(m_equipmentInfo, m_armourData, null, m_charaID, m_equip);
		}
		else if(m_equip)
		{
			var game = gameObject.transform.root.gameObject.GetComponent<BCF_OutGame_Customize>();
			if(game != null)
			{
				BCR_PopupManager.Instance.OpenWindowEquipInfoArmour(m_equipmentInfo, m_armourData, null, m_charaID, m_equip);
			}
		}

	}
}
