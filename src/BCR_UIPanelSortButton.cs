using System;
using UnityEngine;

/// <summary>
/// One sort key of the sort popups: its name and stat icon on a button that lights while the key
/// is chosen. In the customize popup a tap hands the popup the sort to run on decide (sort the
/// owned list, close, show the key's name, rebuild the list); in the shop popup a tap reports the
/// key and the popup lights the buttons.
/// </summary>
[RequireComponent(typeof(BCR_UIButton))]
public class BCR_UIPanelSortButton : MonoBehaviour
{
	[SerializeField]
	private OBMEREX_UILabel m_nameLabel;

	[SerializeField]
	private BCR_UIIcon m_icon;

	private BCR_UIButton m_button;

	private BCR_Popup_LoadoutShopSort.SORT_TYPE m_shopSortType;

	private Action m_sort;

	private Action<Action> m_setSort;

	private Action<BCR_Popup_LoadoutShopSort.SORT_TYPE> m_onShopSort;

	/// <summary>
	/// Armour sort key. _category 1 to 3 sorts that armour type's tab first; -1 sorts all.
	/// </summary>
	public void Setup(int _index, BCR_UserData_ArmourList.ArmourSort _sort, string _name, Action _callback, Action<string> _callbackSort, int _category, Action<Action> _setSort)
	{
		Setup(_name, BCR_UIIcon.Type.Invalid, _setSort, () =>
		{
			if (_category > 0)
			{
				BCR_UserData.Instance.Armour().Sort(_sort, _category);
			}
			else
			{
				BCR_UserData.Instance.Armour().Sort(_sort);
			}
			EndSort(_name, _callback, _callbackSort);
		});
		Select(BCR_UserData.Instance.Armour().GetSortType() == _sort);
	}

	/// <summary>
	/// Loadout sort key.
	/// </summary>
	public void Setup(int _index, BCR_Popup_Sort_Customize.SortLoadout _sort, Action _callback, Action<string> _callbackSort, Action<Action> _setSort)
	{
		Setup(_sort.sort_name, _sort.sort_icon ? _sort.sort_iconType : BCR_UIIcon.Type.Invalid, _setSort, () =>
		{
			BCR_UserData.Instance.Loadout().Sort(_sort.sort_id);
			EndSort(_sort.sort_name, _callback, _callbackSort);
		});
		Select(BCR_UserData.Instance.Loadout().GetSortType() == _sort.sort_id);
	}

	/// <summary>
	/// Loadout shop sort key. Invalid shows no icon.
	/// </summary>
	public void SetupShop(BCR_Popup_LoadoutShopSort.SORT_TYPE _type, string _name, BCR_UIIcon.Type _iconType, bool _select, Action<BCR_Popup_LoadoutShopSort.SORT_TYPE> _onClick)
	{
		m_shopSortType = _type;
		m_onShopSort = _onClick;
		Setup(_name, _iconType, null, null);
		Select(_select);
	}

	public BCR_Popup_LoadoutShopSort.SORT_TYPE GetShopSortType()
	{
		return m_shopSortType;
	}

	/// <summary>
	/// Lights the button while its key is chosen.
	/// </summary>
	public void Select(bool _select)
	{
		if (_select)
		{
			GetButton().DecidedTweenColor();
			GetButton().SetAutoAnimationReverseMode(false);
			// The key chosen when the popup opens is the one decide runs if no other is tapped.
			if (m_setSort != null)
			{
				m_setSort(m_sort);
			}
		}
		else
		{
			GetButton().DecidedTweenColorReverse();
			GetButton().SetAutoAnimationReverseMode(true);
		}
	}

	private BCR_UIButton GetButton()
	{
		if (m_button == null)
		{
			m_button = GetComponent<BCR_UIButton>();
		}
		return m_button;
	}

	private void Setup(string _name, BCR_UIIcon.Type _iconType, Action<Action> _setSort, Action _sort)
	{
		m_setSort = _setSort;
		m_sort = _sort;
		GetButton().onClickBCR = OnClickButton;
		if (m_nameLabel != null)
		{
			m_nameLabel.text = _name;
		}
		if (m_icon != null)
		{
			m_icon.SetActive(_iconType != BCR_UIIcon.Type.Invalid);
			m_icon.Setup(_iconType);
		}
	}

	private void EndSort(string _name, Action _callback, Action<string> _callbackSort)
	{
		BCR_PopupManager.Instance.Close();
		if (_callbackSort != null)
		{
			_callbackSort(_name);
		}
		if (_callback != null)
		{
			_callback();
		}
	}

	private void OnClickButton(BCR_UIButton _button)
	{
		if (m_onShopSort != null)
		{
			m_onShopSort(m_shopSortType);
			return;
		}
		// Only one key of the popup is lit at a time.
		foreach (BCR_UIPanelSortButton button in transform.parent.GetComponentsInChildren<BCR_UIPanelSortButton>())
		{
			button.Select(button == this);
		}
	}
}
