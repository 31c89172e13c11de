/*
 * A sort-choice popup. Setup titles the window and wires the window's first button to OnClose, and
 * every button in the inspector-built table to OnDecide. The caller's callback receives the Sort
 * mapped to the pressed button, or None when the popup is closed or the button is not in the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BCR_Popup_Sort : MonoBehaviour
{
	[SerializeField]
	private BCR_Popup_WindowS m_windowS;

	[SerializeField]
	private BCR_Popup_Sort.SortTable m_sortTable;

	private Action<BCR_Popup_Sort.Sort> m_onClose = null;

	public BCR_Popup_Sort()
	{
	}

	/// <summary>
	/// The callback must be supplied here, since every handler reports through it. Buttons set up
	/// earlier are rebound on each call.
	/// </summary>
	public void Setup(Action<BCR_Popup_Sort.Sort> _onClose)
	{
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Sort");
		this.m_windowS.SetupTitle(message);
		this.m_onClose = _onClose;
		BCR_UIButton component = this.m_windowS[0].buttonInstance.GetComponent<BCR_UIButton>();
		if (component != null)
		{
			component.onClickBCR = new Action<BCR_UIButton>(this.OnClose);
		}
		foreach (KeyValuePair<BCR_Popup_Sort.Sort, BCR_UIButton> current in this.m_sortTable.GetTable())
		{
			current.Value.onClickBCR = new Action<BCR_UIButton>(this.OnDecide);
		}
	}

	private void OnClose(BCR_UIButton _btn)
	{
		if (this.m_onClose != null)
		{
			this.m_onClose(BCR_Popup_Sort.Sort.None);
		}
	}

	/// <summary>
	/// Finds the table pair whose button is the one pressed. When no pair matches, FirstOrDefault
	/// returns a default pair with a null Value, and None is reported.
	/// </summary>
	private void OnDecide(BCR_UIButton _btn)
	{
		KeyValuePair<BCR_Popup_Sort.Sort, BCR_UIButton> keyValuePair = Enumerable.FirstOrDefault<KeyValuePair<BCR_Popup_Sort.Sort, BCR_UIButton>>(this.m_sortTable.GetTable(), (KeyValuePair<BCR_Popup_Sort.Sort, BCR_UIButton> c) => c.Value == _btn);
		if (keyValuePair.Value != null)
		{
			if (this.m_onClose != null)
			{
				this.m_onClose(keyValuePair.Key);
			}
		}
		else if (this.m_onClose != null)
		{
			this.m_onClose(BCR_Popup_Sort.Sort.None);
		}
	}

	[Serializable]
	public class SortTable : OBMEREX_SerializableDictionary.TableBase<BCR_Popup_Sort.Sort, BCR_UIButton, BCR_Popup_Sort.SortPair>
	{
		public SortTable()
		{
		}
	}

	[Serializable]
	public class SortPair : OBMEREX_SerializableDictionary.KeyAndValue<BCR_Popup_Sort.Sort, BCR_UIButton>
	{
		public SortPair(BCR_Popup_Sort.Sort key, BCR_UIButton value) : base(key, value)
		{
		}
	}

	/// <summary>
	/// None tells the caller that no order was chosen.
	/// </summary>
	public enum Sort
	{
		None,
		ID,
		Rank,
		Get
	}
}
