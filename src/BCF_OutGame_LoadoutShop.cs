/*
 * Builds and runs the loadout shop screen. Start filters the loadout table, creates one list
 * button for each loadout that passes the development check, sorts the buttons and stacks them
 * vertically. The sort type and order live in two fields that only the sort popup callback
 * changes, and every re-sort also lays the buttons out again from their stored offset and height.
 * Clicking a button picks a purchase popup from the loadout's unlock costs and stores the button
 * and its row for the confirm, name and network callbacks to read later. A confirmed purchase
 * locks input, sends the unlock request and, on success, rebuilds that one button and re-sorts the
 * list.
 */
using System;
using System.Collections.Generic;
using OBMEREX;
using OBMEREX.Audio;

/// <summary>
/// The lifecycle overrides mostly forward to BCR_OutGame_Base. This screen's own setup happens in
/// Start and EndSceneMoveIn.
/// </summary>
public class BCF_OutGame_LoadoutShop : BCR_OutGame_Base
{
	/// <summary>
	/// CreateItem uses the M prefab for loadouts that have a sell_banner and the S prefab for those
	/// without one.
	/// </summary>
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_PrefabListItemM;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_PrefabListItemS;
	[UnityEngine.SerializeField] private UITable m_ListTable;
	[UnityEngine.SerializeField] private UIScrollView m_ScrollView;
	[UnityEngine.SerializeField] private UnityEngine.Transform m_ListItemParent;
	[UnityEngine.SerializeField] private BCR_UIIcon m_SortIcon;
	[UnityEngine.SerializeField] private OBMEREX_UILabel m_SortLabel;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_SortObj;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_labelEmpty;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_Window2014_Sort_prefab;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_Window2022_DevelopmentEnd_prefab;
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_Window2023_BlueprintLess_prefab;
    [UnityEngine.SerializeField] private UnityEngine.GameObject m_ButtonHome;
    /// <summary>
    /// CreateItem copies these per-type layout values onto each button and Sort reads them back.
    /// The offset shifts the button's own Y, and the height is how far the next button moves down.
    /// </summary>
    [UnityEngine.SerializeField] private float m_PrefabSizeOffsetM = 12.0f;
    [UnityEngine.SerializeField] private float m_PrefabSizeOffsetS = -74.0f;
    [UnityEngine.SerializeField] private float m_PrefabSizeHeightM = 280.0f;
    [UnityEngine.SerializeField] private float m_PrefabSizeHeightS = 170.0f;

	/// <summary>
	/// Holds the purchase in progress. Each non-blueprint-less click sets it, and the confirm
	/// popup, the name lookup and the network success callback read it, so a later click replaces
	/// it.
	/// </summary>
	private BCR_List_Loadout m_buy_loadout_param;
	private BCR_UIPanelShopLoadoutButton m_buy_loadout;
	/// <summary>
	/// Holds the buttons in display order after Sort. It contains only loadouts that passed the
	/// development check in CreateItem.
	/// </summary>
	private List<BCR_UIPanelShopLoadoutButton> m_list_loadouts = new List<BCR_UIPanelShopLoadoutButton>();
	/// <summary>
	/// Holds the loadout rows left after CreateParamList drops hidden and enemy-only entries. It is
	/// filled once, in Start.
	/// </summary>
	private List<BCR_List_Loadout> m_loadout_params;
	/// <summary>
	/// Starts at the enum's zero value. Only OnPopupCloseSort changes it, together with
	/// m_sortOrder.
	/// </summary>
	private BCR_Popup_LoadoutShopSort.SORT_TYPE m_sortType;
	private BCR_Popup_LoadoutShopSort.SORT_ORDER m_sortOrder = BCR_Popup_LoadoutShopSort.SORT_ORDER.Desc;
	/// <summary>
	/// When true, Start builds the list from a coroutine 0.2 seconds later instead of at once.
	/// </summary>
	private bool m_debug = false;


	protected override void _DebugOnBoot()
	{

	}


	protected override void Awake()
	{
		base.Awake();
	}


	protected override void Start()
	{
		base.Start();
		CreateParamList();
		// In the delayed path, SetSortTypeLabel and ResetPosition below run before any button
		// exists.
		if (m_debug)
		{
			StartCoroutine(DebugStart());
		}
		else
		{
			for (int index = 0; index < m_loadout_params.Count; ++index)
			{
				CreateItem(m_loadout_params[index]);
			}
			Sort();
		}
		SetSortTypeLabel();
		// Resets the scroll view only after the buttons have been placed.
		m_ScrollView.ResetPosition();
        // The home button is hidden when the previous scene is TOP2, which is where Back already
        // leads in that case.
        m_ButtonHome.SetActive(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId() != BCR_SceneManager.SCENE_ID.TOP2);
    }
	/// <summary>
	/// Re-checks the home button on each enable, so it follows the scene manager's current
	/// previous-scene ID.
	/// </summary>
	private void OnEnable()
	{
        m_ButtonHome.SetActive(OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId() != BCR_SceneManager.SCENE_ID.TOP2);



    }

	private System.Collections.IEnumerator DebugStart()
	{
		yield return new UnityEngine.WaitForSeconds(0.2f);
		{
			for (int index = 0; index < m_loadout_params.Count; ++index)
			{
				CreateItem(m_loadout_params[index]);
			}
			Sort();
		}
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();
	}


	/// <summary>
	/// Copies the param manager's loadout list into a new list, skipping rows whose hidden or
	/// enemy_only flag is nonzero. Source order is kept, and an empty source gives an empty list.
	/// </summary>
	void CreateParamList()
	{
		List<BCR_List_Loadout> loadout_list = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();
		m_loadout_params = new List<BCR_List_Loadout>(); 
		for (int index = 0; index < loadout_list.Count; ++index)
		{
			if (loadout_list[index].hidden != 0) continue;
			if (loadout_list[index].enemy_only != 0) continue;
			m_loadout_params.Add(loadout_list[index]);
		}
	}


	/// <summary>
	/// Orders m_list_loadouts with the comparator for the current type and order, then assigns each
	/// button's local Y. A sort type not listed in the switch leaves the order unchanged but still
	/// runs the layout pass.
	/// </summary>
	void Sort()
	{
		// Ascending comparators build keys with reverse=true and compare a-b, while descending
		// ones use reverse=false and compare b-a. In both orders a larger GetSortValue moves a
		// button earlier: ascending puts smaller keys first and subtracts the value, descending
		// puts larger keys first and adds it.
		if (m_sortOrder == BCR_Popup_LoadoutShopSort.SORT_ORDER.Asc)
		{
			switch (m_sortType)
			{
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.PRIORITY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortProgress(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.COMBAT_POWER: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortBattle(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.TYPE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortCategory(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.RANK: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortRank(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.PRICE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortPrice(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.POWER: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortDamage(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.ACCURACY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortAccuracy(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.RANGE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortRange(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.BULLET_CAPACITY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortCapacity(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.DISPERSION: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortDispersion(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.FIRING_SPEED: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortFiring(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.EXPLOSION_RADIUS: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortExplosion(a, b); }); break;
			}
		}
		else
		{
			switch (m_sortType)
			{
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.PRIORITY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortProgressDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.COMBAT_POWER: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortBattleDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.TYPE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortCategoryDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.RANK: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortRankDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.PRICE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortPriceDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.POWER: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortDamageDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.ACCURACY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortAccuracyDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.RANGE: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortRangeDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.BULLET_CAPACITY: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortCapacityDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.DISPERSION: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortDispersionDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.FIRING_SPEED: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortFiringDesc(a, b); }); break;
				case BCR_Popup_LoadoutShopSort.SORT_TYPE.EXPLOSION_RADIUS: m_list_loadouts.Sort(delegate (BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b) { return SortExplosionDesc(a, b); }); break;
			}
		}
		// Each button sits at the running total plus its own offset, and the total then drops by
		// its height alone, because the offset is added and then taken back. Example, an M then an
		// S: 0+12 gives Y 12 and the total becomes 12-(280+12) = -280. Next, -280-74 gives Y -354
		// and the total becomes -354-(170-74) = -450, the sum of both heights.
		float ofs = 0;
		for (int index = 0; index < m_list_loadouts.Count; ++index)
		{
			var prefabSizeOffset = m_list_loadouts[index].GetSizeOffset();
			var prefabSizeHeight = m_list_loadouts[index].GetSizeHeight();

			ofs += prefabSizeOffset;
			m_list_loadouts[index].transform.SetLocalPositionY(ofs);
			ofs -= prefabSizeHeight + prefabSizeOffset;
		}
	}


    // 2013 : ソート判定をまとめる
    private int _GetSortPriority(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        // The key is GetSortValue, negated when reverse is true, plus the row's priority. Every
        // comparator below uses it as the tie-break key.
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetParam().priority;
    }
    private int _GetSortBattle(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortBattlePower();
    }
    private int _GetSortCategory(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetParam().category;
    }
    private int _GetSortRank(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetParam().rank;
    }
    private int _GetSortPrice(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        // The price key comes from the button's GetSortPriceValue, not from the row's unlock
        // fields.
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortPriceValue();
    }
    private int _GetSortDamage(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetParam().lifeDamage;
    }
    private int _GetSortAccuracy(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortAccuracy();
    }
    private int _GetSortRange(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortRange();
    }
    private int _GetSortCapacity(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetParam().bulletCapacity;
    }
    private int _GetSortDispersion(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortDispersion();
    }
    private int _GetSortFiring(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortFiringSpeed();
    }
    private int _GetSortExplosion(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortExplosionRange();
    }
    private int _GetSortProgress(BCR_UIPanelShopLoadoutButton a, bool reverse)
    {
        return (reverse ? -a.GetSortValue() : +a.GetSortValue()) + a.GetSortDevelopmentProgress();
    }

    private int SortProgress(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        // Compares the progress keys and falls back to the priority keys when they are equal. Both
        // keys use reverse=true, so a larger GetSortValue gives a smaller key and sorts first.
        // Example: key 5 with value 0 against key 3 with value 10 becomes 5 against -7, so the
        // second button comes first.
        return (_GetSortProgress(a, true) == _GetSortProgress(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortProgress(a, true) - _GetSortProgress(b, true));
    }
    /// <summary>
    /// The remaining ascending comparators have the same shape as SortProgress. List&lt;T&gt;.Sort
    /// is not stable, so buttons equal on both keys may land in either order.
    /// </summary>
    private int SortBattle(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortBattle(a, true) == _GetSortBattle(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortBattle(a, true) - _GetSortBattle(b, true));
    }
    private int SortCategory(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortCategory(a, true) == _GetSortCategory(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortCategory(a, true) - _GetSortCategory(b, true));
    }
    private int SortRank(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortRank(a, true) == _GetSortRank(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortRank(a, true) - _GetSortRank(b, true));
    }
    private int SortPrice(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortPrice(a, true) == _GetSortPrice(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortPrice(a, true) - _GetSortPrice(b, true));
    }
    private int SortDamage(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortDamage(a, true) == _GetSortDamage(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true)))  :
                (_GetSortDamage(a, true) - _GetSortDamage(b, true));
    }
    private int SortAccuracy(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortAccuracy(a, true) == _GetSortAccuracy(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortAccuracy(a, true) - _GetSortAccuracy(b, true));
    }
    private int SortRange(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortRange(a, true) == _GetSortRange(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortRange(a, true) - _GetSortRange(b, true));
    }
    private int SortCapacity(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortCapacity(a, true) == _GetSortCapacity(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true)))  :
                (_GetSortCapacity(a, true) - _GetSortCapacity(b, true));
    }
    private int SortDispersion(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortDispersion(a, true) == _GetSortDispersion(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortDispersion(a, true) - _GetSortDispersion(b, true));
    }
    private int SortFiring(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortFiring(a, true) == _GetSortFiring(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortFiring(a, true) - _GetSortFiring(b, true));
    }
    private int SortExplosion(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortExplosion(a, true) == _GetSortExplosion(b, true)) ? ((_GetSortPriority(a, true) - _GetSortPriority(b, true))) :
                (_GetSortExplosion(a, true) - _GetSortExplosion(b, true));
    }

    private int SortProgressDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        // Descending mirror of SortProgress: the arguments are swapped to b-a and the keys use
        // reverse=false, so the larger key comes first. Ties again fall to the priority key, now
        // highest first.
        return (_GetSortProgress(b, false) == _GetSortProgress(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortProgress(b, false) - _GetSortProgress(a, false));
    }
    private int SortBattleDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortBattle(b, false) == _GetSortBattle(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortBattle(b, false) - _GetSortBattle(a, false));
    }
    private int SortCategoryDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortCategory(b, false) == _GetSortCategory(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortCategory(b, false) - _GetSortCategory(a, false));
    }
    private int SortRankDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortRank(b, false) == _GetSortRank(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortRank(b, false) - _GetSortRank(a, false));
    }
    private int SortPriceDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortPrice(b, false) == _GetSortPrice(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortPrice(b, false) - _GetSortPrice(a, false));
    }
    private int SortDamageDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortDamage(b, false) == _GetSortDamage(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortDamage(b, false) - _GetSortDamage(a, false));
    }
    private int SortAccuracyDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortAccuracy(b, false) == _GetSortAccuracy(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortAccuracy(b, false) - _GetSortAccuracy(a, false));
    }
    private int SortRangeDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortRange(b, false) == _GetSortRange(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortRange(b, false) - _GetSortRange(a, false));
    }
    private int SortCapacityDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortCapacity(b, false) == _GetSortCapacity(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortCapacity(b, false) - _GetSortCapacity(a, false));
    }
    private int SortDispersionDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortDispersion(b, false) == _GetSortDispersion(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortDispersion(b, false) - _GetSortDispersion(a, false));
    }
    private int SortFiringDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortFiring(b, false) == _GetSortFiring(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortFiring(b, false) - _GetSortFiring(a, false));
    }
    private int SortExplosionDesc(BCR_UIPanelShopLoadoutButton a, BCR_UIPanelShopLoadoutButton b)
    {
        return (_GetSortExplosion(b, false) == _GetSortExplosion(a, false)) ? ((_GetSortPriority(b, false) - _GetSortPriority(a, false))) : 
                (_GetSortExplosion(b, false) - _GetSortExplosion(a, false));
    }

	void CreateItem(BCR_List_Loadout param)
	{
		// A null or empty sell_banner selects the small S layout; anything else selects M.
		var listItemType = string.IsNullOrEmpty(param.sell_banner) ? BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.S : BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.M;
        // A loadout that fails this check gets no button, so it never appears in m_list_loadouts
        // or in any sort.
        if (!BCF_OutGame_Utility.IsLoadoutDevelopmentActive(param)) { return; } // ディスプレイ非表示なら何もしない
        
		var prefab    = (listItemType == BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.S) ? m_PrefabListItemS : m_PrefabListItemM;
		var obj       = UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject;
        // The button is parented under m_ListItemParent at scale 1 and X 318. Its Y stays 0 until
        // Sort assigns one, so each CreateItem call must be followed by Sort.
        obj.transform.parent = m_ListItemParent;
		obj.transform.SetLocalScale(1, 1, 1);
		obj.transform.SetLocalPosition(318, 0, 0);
		obj.name = param.priority.ToString();

		BCR_UIPanelShopLoadoutButton btn = obj.GetComponent<BCR_UIPanelShopLoadoutButton>();
		// OnButtonListItemLoadout is the click callback for every button and receives the button
		// and its blueprint-less flag.
		btn.Setup(new BCR_UIPanelShopLoadoutButton.OnButton(OnButtonListItemLoadout), param, listItemType);

        var prefabSizeOffset = (listItemType == BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.M) ? m_PrefabSizeOffsetM : m_PrefabSizeOffsetS;
        var prefabSizeHeight = (listItemType == BCR_UIPanelShopLoadoutButton.PREFAB_TYPE.M) ? m_PrefabSizeHeightM : m_PrefabSizeHeightS;
        // Stored on the button so Sort reads layout values per button rather than per type.
        btn.SetSizeOffset(prefabSizeOffset);
        btn.SetSizeHeight(prefabSizeHeight);
		
		m_list_loadouts.Add(btn);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
	}


	/// <summary>
	/// 戻るボタンがクリックされた時に呼ばれます.
	/// </summary>
	public void OnButtonBack()
	{
		// Coming from TOP2, this animates back there. Otherwise it resets the customize data,
		// preselects the loadout entry on its top view and loads the CUSTOMIZE scene through the
		// scene manager.
		if (OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetPreSceneId() == BCR_SceneManager.SCENE_ID.TOP2)
		{
			BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
		}
		else
		{
			BCF_OutGame_Database.Instance.InitializeCustomize();
			BCF_OutGame_Database.Instance.GetCustomize().SetSelect(BCF_OutGame_Database.Customize.SelectCustomize.LOADOUT, BCF_OutGame_Database.Customize.Active.TOP);
			OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.LoadLevel(BCR_SceneManager.SCENE_ID.CUSTOMIZE, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
		}
	}
    /// <summary>
    /// ホームボタンがクリックされた時に呼ばれます.
    /// </summary>
    public void OnButtonHome()
    {
        // Always goes to TOP2, whatever the previous scene was.
        BeginSceneMoveOut(BCR_SceneManager.SCENE_ID.TOP2, BCR_SceneManager.SCENE_ANIM_TYPE.BACK_MOVE, BCR_SceneManager.OUTGAME_SCENE_CACHE.DESTROY);
    }

    /// <summary>
    /// ソートボタン.
    /// </summary>
    public void OnButtonSort()
	{
		// Opens the sort popup preset with the current type and order; its callback
		// OnPopupCloseSort applies the chosen ones.
		BCR_PopupManager.Instance.OpenWindow2014_LoadoutShop(m_Window2014_Sort_prefab, new BCR_Popup_LoadoutShopSort.SortCallback(OnPopupCloseSort), m_sortType, m_sortOrder);
	}
	private void OnPopupCloseSort(BCR_Popup_LoadoutShopSort.SORT_TYPE type, BCR_Popup_LoadoutShopSort.SORT_ORDER order)
	{
		m_sortType = type;
		m_sortOrder = order;
		// Re-sorts and relabels right after the fields change, so the list and the header show the
		// same choice.
		Sort();
		SetSortTypeLabel();
	}
	void SetSortTypeLabel()
	{
		// The label text comes from the popup's name lookup. The icon shows up for ascending and
		// down for descending.
		m_SortLabel.text = BCR_Popup_LoadoutShopSort.GetSortName(m_sortType);
		string icon_name = string.Empty;
		if (m_sortOrder == BCR_Popup_LoadoutShopSort.SORT_ORDER.Asc)
		{
			icon_name = "UIBtn_PanelIcon_SortUp";
		}
		else
		{
			icon_name = "UIBtn_PanelIcon_SortDown";
		}
		m_SortIcon.Setup(icon_name);
	}

	private void OnButtonListItemLoadout(BCR_UIPanelShopLoadoutButton btn, bool less)
	{
		// Clicks are ignored while a network request is in flight.
		if (BCR_NetworkInterface.IsBusy()) return;
        
        // The less flag opens the blueprint-shortage window and leaves the stored purchase
        // untouched.
        if (less)
        {
            BCR_PopupManager.Instance.OpenWindow2023(m_Window2023_BlueprintLess_prefab, btn.GetParam());
        }
        else
        {
            // Stored before any popup opens, because the yes callback and GetBuyingLoadoutName
            // read these fields rather than the button.
            m_buy_loadout = btn;
            m_buy_loadout_param = btn.GetParam();

            // Picks the popup. When the first required item is 0, window 0010 opens with the cash
            // price and a cancel callback. Otherwise a positive unlock_gold opens 2021 with the
            // gold price, else 2021 opens with unlock_cash.
            if (m_buy_loadout_param.need_item[0] == 0)
            {
                // 解放にアイテムが要らない
                BCR_PopupManager.Instance.OpenWindow0010(GetBuyingLoadoutName(), m_buy_loadout_param.unlock_cash, OnPopupClose, OnPopupClose_BuyLoadoutYes, true);
            }
            else if (m_buy_loadout_param.unlock_gold > 0)
            {
                // ゴールド購入
                BCR_PopupManager.Instance.OpenWindow2021(GetBuyingLoadoutName(), m_buy_loadout_param.unlock_gold, OnPopupClose_BuyLoadoutYes);
            }
            else
            {
                BCR_PopupManager.Instance.OpenWindow2021(GetBuyingLoadoutName(), m_buy_loadout_param.unlock_cash, OnPopupClose_BuyLoadoutYes);
            }
        }
	}
	/// <summary>
	/// Runs when the player confirms. Every BCR_UIButton in the scene is locked while the purchase
	/// request runs.
	/// </summary>
	private void OnPopupClose_BuyLoadoutYes()
	{
		// Closes the confirm popup before any follow-up window opens.
		BCR_PopupManager.Instance.Close();


		// ゴールド判定
		if (m_buy_loadout_param.unlock_gold > 0 && (GetMyGold() < m_buy_loadout_param.unlock_gold))
		{
			// Window 5101 offers OnPopupCloseToGold, which opens the gold shop. When the gold is
			// enough or unlock_gold is 0, the cash test still runs, so a row with both costs needs
			// enough of each; a zero unlock_cash always passes it.
			BCR_PopupManager.Instance.OpenWindow5101(OnPopupClose, OnPopupCloseToGold, OBMEREX_PopupStack.Push);
		}
		else if (OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetCash() < m_buy_loadout_param.unlock_cash)
		{
			// GSM判定
			BCR_PopupManager.Instance.OpenWindow5102(OnPopupClose);
		}
		else
		{
			// ボタン操作ロック
			var btns = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
			// Only active BCR_UIButton objects are found; both network callbacks repeat the same
			// search to unlock them.
			foreach (var btn in btns)
			{
				btn.Lock(true);
			}
			OBMEREX_AudioManager.Play("sys_money");
			// Sends the stored row's id. OnNetworkLoadoutComplete or OnNetworkLoadoutError later
			// turn input back on and unlock the buttons.
			BCR_NetworkInterface.RequestCharaUnlockLoadout(m_buy_loadout_param.id, OnNetworkLoadoutComplete, OnNetworkLoadoutError);
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);	// ネットワーク処理中は入力判定を待つ必要あり
		}
	}


	string GetBuyingLoadoutName()
	{
		// Looks up the localized name of the loadout stored by the last purchase click.
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Loadout, m_buy_loadout_param.name_key);
	}


	int GetMyGold()
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().GetGold();
	}

	private void OnNetworkLoadoutComplete(OBMEREX.Network.HttpConnection.ResponseParamBase _res)
	{
		// 入力判定施錠解除
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		// ボタン操作ロック解除
		var btns = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
		foreach (var btn in btns)
		{
			btn.UnLock();
		}
		// 購入成功
		BCR_PopupManager.Instance.OpenWindow2022(m_Window2022_DevelopmentEnd_prefab, GetBuyingLoadoutName(), m_buy_loadout_param, OnPopupClose);

		// リスト再構築
		m_list_loadouts.Remove(m_buy_loadout);
		// Detached first because Destroy takes effect only at the end of the frame; until then the
		// object would still sit under m_ListItemParent.
		m_buy_loadout.gameObject.transform.parent = null;
		UnityEngine.Object.Destroy(m_buy_loadout.gameObject);
        CreateItem(m_buy_loadout_param);
        // Every button, including the new one, runs ReSetup before the layout is redone.
        m_list_loadouts.ForEach(c =>
            {
                c.ReSetup();
            });
		// Sort is required here because CreateItem appended the new button at the end with Y 0.
		Sort();
	}
	/// <summary>
	/// The error path turns input back on and unlocks all buttons.
	/// </summary>
	private void OnNetworkLoadoutError(int code)
	{
		// 入力判定施錠解除
		OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
		// ボタン操作ロック解除
		var btns = FindObjectsOfType(typeof(BCR_UIButton)) as BCR_UIButton[];
		// No popup opens and the list stays as it was; m_buy_loadout keeps this selection until
		// the next click.
		foreach (var btn in btns)
		{
			btn.UnLock();
		}
	}
	private void OnPopupCloseToGold()
	{
		BCR_PopupManager.Instance.Close();
		// Opens the shop popup on its Gold tab at the origin, with no callback.
		BCR_PopupManager.Instance.OpenWindow0002(UnityEngine.Vector3.zero, null, BCR_Popup_Shop.ShopTab.Gold);
	}

	private void OnPopupClose()
	{
		BCR_PopupManager.Instance.Close();
	}


	public override bool IsInitialized()
	{
		// Reports ready at once; the list is built in Start.
		return true;
	}


	protected override void EndSceneMoveIn()
	{
		base.EndSceneMoveIn();
		// チュートリアル起動
		if (!OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsEndTutorial(34))
		{
            // Tutorial 34 runs only while it is not yet recorded as ended. Input stays off until
            // the tutorial window's callback turns it back on.
            OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(false);
			OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartCallback(BCR_TutorialWindowData.TutorialWindowID.LOADOUT_SHOP_FIRST,
				() =>
				{
					OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.InputEnable(true);
				}
			);
			// The ID is saved right after the window starts, not when it closes, so leaving
			// mid-tutorial still marks it as done.
			OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.AddTutorialID(34);
		}
	}
	protected override void EndSceneMoveOut()
	{
		base.EndSceneMoveOut();
	}
}
