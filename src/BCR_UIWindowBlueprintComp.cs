using System;
using System.Collections.Generic;
using UnityEngine;
using BCR.Network.Task;

/// <summary>
/// After rewards are received, opens the development window (2019) of each loadout whose
/// blueprints the rewards have just completed and which the player does not own yet, one after
/// another; the end callback runs when the last one is closed, or at once when there is none.
/// </summary>
public class BCR_UIWindowBlueprintComp
{
	private List<BCR_List_Loadout> m_loadouts = new List<BCR_List_Loadout>();
	private GameObject m_prefab;
	private Action m_onEnd;

	/// <summary>
	/// With _battle, blueprints that were complete before the battle (the battle data keeps them)
	/// are left out, as the result screen's reward list does.
	/// </summary>
	public void Open(List<Reward> _rewards, GameObject _prefab, bool _battle, Action _onEnd)
	{
		m_prefab = _prefab;
		m_onEnd = _onEnd;
		m_loadouts.Clear();
		BCR_ParamManager param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance;
		foreach (Reward reward in _rewards)
		{
			if (reward.type != (int)BCR_UIReward.Type.Item)
			{
				continue;
			}
			BCR_List_Item item = param.GetItem(reward.value);
			if (item == null || item.type != (int)BCR_List_Item.Type.Blueprint)
			{
				continue;
			}
			if (_battle && BCF_OutGame_Database.Instance.GetBattle().IsCompleteBlueprint(item.id))
			{
				continue;
			}
			// A blueprint item's rank is the id of the loadout it builds.
			BCR_List_Loadout loadout = param.GetLoadout(item.rank);
			if (loadout != null && !m_loadouts.Contains(loadout)
				&& !OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().HasLoadout(loadout.id)
				&& BCF_OutGame_Utility.IsLoadoutBlueprintComp(loadout))
			{
				m_loadouts.Add(loadout);
			}
		}
		OpenNext();
	}

	private void OpenNext()
	{
		if (m_loadouts.Count == 0)
		{
			Action onEnd = m_onEnd;
			m_onEnd = null;
			if (onEnd != null)
			{
				onEnd();
			}
			return;
		}
		BCR_List_Loadout loadout = m_loadouts[0];
		m_loadouts.RemoveAt(0);
		int charaId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		BCR_PopupManager.Instance.OpenWindow2019(m_prefab, charaId, loadout, OnClose);
	}

	/// <summary>
	/// Called by the window's OK, or after a development by the finished window's OK.
	/// </summary>
	private void OnClose()
	{
		BCR_PopupManager.Instance.Close();
		OpenNext();
	}
}
