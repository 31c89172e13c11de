using System;
using System.Collections.Generic;
using UnityEngine;
using BCR.Network.Task;

/// <summary>
/// Shows, one after another, the gacha result window (5005) of each armour among the rewards that
/// the player gets for the first time, and records it as seen. The owner calls Update every frame
/// while this runs; the end callback runs once the last window has closed, or at once when there
/// is none.
/// </summary>
public class BCR_UIWindowGachaResult
{
	private List<Reward> m_rewards;
	private GameObject m_prefab;
	private Action m_onEnd;
	private int m_index;
	private bool m_waitClose;

	public void Open(List<Reward> _rewards, GameObject _prefab, Action _onEnd)
	{
		m_rewards = _rewards;
		m_prefab = _prefab;
		m_onEnd = _onEnd;
		m_index = 0;
		m_waitClose = false;
		OpenNext();
	}

	/// <summary>
	/// Opens the next window once the one closed before has gone.
	/// </summary>
	public void Update()
	{
		if (m_waitClose && BCR_PopupManager.Instance.IsClose())
		{
			m_waitClose = false;
			OpenNext();
		}
	}

	private void OpenNext()
	{
		while (m_rewards != null && m_index < m_rewards.Count)
		{
			Reward reward = m_rewards[m_index];
			m_index++;
			// Checked when shown, so an armour listed twice is shown once.
			if (BCF_OutGame_Utility.IsNewArmour(reward))
			{
				OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddArmourGacha(reward.value);
				BCR_PopupManager.Instance.OpenWindow5005(m_prefab, Vector3.zero, reward.value, OnClose);
				return;
			}
		}
		Action onEnd = m_onEnd;
		m_onEnd = null;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	private void OnClose()
	{
		BCR_PopupManager.Instance.Close();
		m_waitClose = true;
	}
}
