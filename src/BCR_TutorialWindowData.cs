/*
 * ScriptableObject asset that pairs tutorial window ids with window GameObjects. GetDataPopup
 * hands callers the stored list itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class BCR_TutorialWindowData : ScriptableObject
{
	/// <summary>
	/// Values count up from 0, so INGAME_AVOID is 42 and MAX is 43, the number of ids. Unity
	/// serializes enums as integers, so an entry inserted in the middle shifts the m_id of saved
	/// entries.
	/// </summary>
	public enum	TutorialWindowID
	{
		INGAME_SHOT = 0,
		INGAME_MOVE,
		INGAME_RELOAD,
		INGAME_CHANGE_LOADOUT,
		INGAME_BURST,
		INGAME_AUTO_MOVE,
		INGAME_ITEM,
		INGAME_RESULT,
		SINGLE_YES_NO,
		SINGLE_BATTLE_TAP,
		SINGLE_BATTLE_SELECT,
		SINGLE_BATTLE_HELPER,
		SINGLE_BATTLE_SORTIE,
		TOP,
		TOP_TO_BATTLE,
		GACHA_FIRST,
		LOADOUT_FIRST,
		LOADOUT_GET,
		LOADOUT_CHANGE,
		LOADOUT_BUILD_UP,
		LOADOUT_END,
		ARMOUR_FIRST,
		ARMOUR_GET,
		ARMOUR_CHANGE,
		ARMOUR_BUILD_UP,
		ARMOUR_SELL,
		ARMOUR_END,
		ARMOUR_CHANGE_FIRST,
		ARMOUR_CHABGE_LIST_PUNCTUATE,
		ARMOUR_BUILD_FIRST,
		LOADOUT_CHANGE_FIRST,
		LOADOUT_CHABGE_LIST_PUNCTUATE,
		LOADOUT_BUILD_FIRST,
		MULTIBATTLE_OPEN,
		LOADOUT_SHOP_FIRST,
		BATTLE_DAILY,
		BATTLE_MARSHALING_COST,
		BATTLE_MARSHALING_TICKET,
		BATTLE_MISSION_CHECK,
		INGAME_LIFE,
		TOP_CHARA_AVAILABLE,
		TOP_CHARA_CHANGE,
		INGAME_AVOID,
		MAX
	};
	/// <summary>
	/// These start at 100, so they sit outside the range of TutorialWindowID.
	/// </summary>
	public enum TutorialSpecialID { CONTENTS_OPEN_MULTI = 100, BATTLE_DAILY = 101 };
	
	[System.Serializable]
	public class BCR_TutorialWindowDataPopup
	{
		public	TutorialWindowID	m_id;
		public	GameObject			m_tutorialWindow;
	};

	[SerializeField]
	List<BCR_TutorialWindowDataPopup>	m_tutorialWindowList = null;
	
	/// <summary>
	/// Returns the field itself, not a copy, so changes made by callers change the asset's list.
	/// </summary>
	public List<BCR_TutorialWindowDataPopup>
	GetDataPopup()
	{
		return m_tutorialWindowList;
	}
};
