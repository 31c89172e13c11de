/*
 * Runs the loadout shop's sort-settings popup. Setup stores the current sort type, order and
 * result callback, wires the window's close and decide buttons, lights the current order and
 * builds one toggle button per sort type. Clicks on the order buttons and type buttons only change
 * the pending m_sortType and m_sortOrder. OnSort hands those values to the callback and closes the
 * popup, while OnClose closes it without reporting them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BCR_Popup_LoadoutShopSort : MonoBehaviour
{
	#region INSPECTOR PARAMS

	[SerializeField]
	private BCR_Popup_WindowL		m_windowL;

	[SerializeField]
	private GameObject				m_sortPrefab;

	[SerializeField]
	private GameObject				m_parent;

	[SerializeField]
	private BCR_UIButton			m_buttonAsc;

	[SerializeField]
	private BCR_UIButton			m_buttonDesc;
	#endregion

	#region PROPERTIES

	public enum SORT_ORDER
	{
		Asc,
		Desc,
	}

	public enum SORT_TYPE
	{
		PRIORITY,
		COMBAT_POWER,
		TYPE,
		RANK,			// rarelity
		PRICE,
		POWER,
		ACCURACY,
		RANGE,
		BULLET_CAPACITY,
		DISPERSION,
		FIRING_SPEED,
		EXPLOSION_RADIUS,

		/// <summary>
		/// Count marker, not a sort: CreateSortButtons makes one button for each value below it, 12
		/// in all, so a new type must go before MAX and needs a label case in GetSortName.
		/// </summary>
		MAX
	}

	public delegate void SortCallback(SORT_TYPE type, SORT_ORDER order);

	/// <summary>
	/// Pending choices, seeded by Setup and changed by the button callbacks; only OnSort reports
	/// them.
	/// </summary>
	private SORT_TYPE						m_sortType;

	private SORT_ORDER						m_sortOrder;

	private SortCallback					m_sortCallback;
	
	#endregion

	/// <summary>
	/// Filled by CreateSortButtons and walked by OnCallbackSortButton to move the selection between
	/// buttons.
	/// </summary>
	private List<BCR_UIPanelSortButton> m_sortButtons = new List<BCR_UIPanelSortButton>();

	public void Setup(SortCallback _callback, SORT_TYPE type, SORT_ORDER order)
	{
		m_sortType = type;
		m_sortOrder = order;
		m_sortCallback = _callback;

		// Three button slots: slot 0 closes without sorting, slot 1 stays null, slot 2 reports the
		// choice through OnSort.
		var list = new List<BCR_PopupButtonParam>();
		list.Add(new BCR_PopupButtonParam {
			onClick = OnClose,
			text = string.Empty,
		});
		list.Add(null);
		list.Add(new BCR_PopupButtonParam {
			onClick = OnSort,
			text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Sort_Decide"),
		});
		m_windowL.SetupButton(list);

		// Lights the button for the order passed in, so the popup opens showing the caller's
		// current setting.
		if (m_sortOrder == SORT_ORDER.Asc)
		{
			LightAsc();
		}
		else if(m_sortOrder == SORT_ORDER.Desc)
		{
			LightDesc();
		}


		CreateSortButtons();
	}

	private void CreateSortButtons()
	{
		int count = (int)SORT_TYPE.MAX;

		for(int i = 0; i < count; ++i)
		{
			var go = GameObject.Instantiate(m_sortPrefab) as GameObject;
			OBMEREX_Utility_Function.SetLayerInChildren(go,gameObject.layer);

			go.transform.parent = m_parent.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			BCR_UIPanelSortButton sortButton = go.GetComponent<BCR_UIPanelSortButton>();
			// Types without a case below (PRIORITY, COMBAT_POWER, TYPE, RANK, PRICE) keep the
			// Invalid icon.
			BCR_UIIcon.Type t = BCR_UIIcon.Type.Invalid;
			SORT_TYPE	st	 = (SORT_TYPE)i;
			string		s	 = GetSortName(st);

			switch (st)
			{
			default:
				break;

			case SORT_TYPE.POWER:
				t = BCR_UIIcon.Type.LifeDamage;
				break;
			case SORT_TYPE.ACCURACY:
				t = BCR_UIIcon.Type.Accuracy;
				break;
			case SORT_TYPE.RANGE:
				t = BCR_UIIcon.Type.Range;
				break;

			case SORT_TYPE.BULLET_CAPACITY:
				t= BCR_UIIcon.Type.BulletCapacity;
				break;

			case SORT_TYPE.DISPERSION:
				t = BCR_UIIcon.Type.Dispersion;
				break;

			case SORT_TYPE.FIRING_SPEED:
				t = BCR_UIIcon.Type.Firingspeed;
				break;

			case SORT_TYPE.EXPLOSION_RADIUS:
				t = BCR_UIIcon.Type.ExplosionRadius;
				break;
			}

			// Only the button whose type equals the incoming m_sortType starts selected, and each
			// button reports its clicks back to OnCallbackSortButton.
			sortButton.SetupShop(st, s, t, m_sortType == st, OnCallbackSortButton);

			m_sortButtons.Add(sortButton);
		}
	}

	/// <summary>
	/// Static so other code can label a sort type: it maps the type to a message key and looks that
	/// key up on the UI sheet, and a value with no case, such as MAX, is looked up with an empty
	/// key.
	/// </summary>
	public static string GetSortName(SORT_TYPE sort)
	{
		string label = string.Empty;

		switch(sort)
		{
		case SORT_TYPE.PRIORITY:
			label = "UI_Common_Sort_Order19"; 
			break;
			
		case SORT_TYPE.COMBAT_POWER:
			label = "UI_Common_Sort_Order2"; 
			break;
		case SORT_TYPE.TYPE:
			label = "UI_Common_Sort_Order3"; 
			break;
		case SORT_TYPE.RANK:
			label = "UI_Common_Sort_Order5";
			break;
		case SORT_TYPE.PRICE:
			label = "UI_Common_Sort_Order18";
			break;
		case SORT_TYPE.POWER:
			label = "UI_Common_Sort_Order9";
			break;
		case SORT_TYPE.ACCURACY:
			label = "UI_Common_Sort_Order10";
			break;
		case SORT_TYPE.RANGE:
			label = "UI_Common_Sort_Order11";
			break;

		case SORT_TYPE.BULLET_CAPACITY:
			label = "UI_Common_Sort_Order12";
			break;
			
		case SORT_TYPE.DISPERSION:
			label = "UI_Common_Sort_Order13";
			break;
			
		case SORT_TYPE.FIRING_SPEED:
			label = "UI_Common_Sort_Order14";
			break;
			
		case SORT_TYPE.EXPLOSION_RADIUS:
			label = "UI_Common_Sort_Order15";
			break;
		}
		
		var text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, label);

		return text;
	}

	/// <summary>
	/// The chosen order button plays its decided tween in normal auto-animation mode while the
	/// other one is reversed; LightDesc mirrors this.
	/// </summary>
	private void LightAsc()
	{
		m_buttonAsc.DecidedTweenColor();
		m_buttonAsc.SetAutoAnimationReverseMode(false);
		
		m_buttonDesc.DecidedTweenColorReverse();
		m_buttonDesc.SetAutoAnimationReverseMode(true);
	}

	private void LightDesc()
	{
		m_buttonDesc.DecidedTweenColor();
		m_buttonDesc.SetAutoAnimationReverseMode(false);
		
		m_buttonAsc.DecidedTweenColorReverse();
		m_buttonAsc.SetAutoAnimationReverseMode(true);
	}

	#region PREFAB CALLBACKS

	/// <summary>
	/// Bound from the prefab; only the pending order and the highlight change, and nothing is
	/// reported until OnSort.
	/// </summary>
	public void OnButtonAsc()
	{
		m_sortOrder = SORT_ORDER.Asc;
		LightAsc();
	}

	public void OnButtonDesc()
	{
		m_sortOrder = SORT_ORDER.Desc;
		LightDesc();
	}

	#endregion

	/// <summary>
	/// Selects only the buttons whose type matches the clicked one, so clicking RANGE deselects
	/// whichever type was chosen before.
	/// </summary>
	private void OnCallbackSortButton(SORT_TYPE type)
	{
		m_sortType = type;

		for(int i = 0; i < m_sortButtons.Count; ++i)
		{
			m_sortButtons[i].Select(m_sortType == m_sortButtons[i].GetShopSortType());
		}
	}
	
	/// <summary>
	/// Reports the pending type and order before closing; with a null callback it just closes.
	/// </summary>
	private void OnSort()
	{
		if( m_sortCallback != null ) m_sortCallback(m_sortType, m_sortOrder);
		
		BCR_PopupManager.Instance.Close();
	}

	private void OnClose()
	{
		BCR_PopupManager.Instance.Close();
	}

}
