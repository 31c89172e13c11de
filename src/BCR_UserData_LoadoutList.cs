/*
 * Holds the player's owned loadouts as received from the server. It also keeps the categories seen
 * among them, the ids newly unlocked by stage progress, and the current sort key and direction.
 * Receive rebuilds the list from network records and re-sorts it. OnProgress compares
 * parameter-table entries against the old and new progress and queues new unlocks until
 * ClearNewUnlocks is called. Sort dispatches on the key and on m_order to one of two comparator
 * sets; each dispatcher first caches the active character's id in m_sort_chara_id so the
 * character-dependent comparators can read it during List.Sort.
 */
using UnityEngine;
using System.Collections.Generic;

using BCR.Network;
using BCR.Network.Task;

// -------------------------------------------------------------------------
// Class - BCR_UserData_LoadoutList
// -------------------------------------------------------------------------
public class BCR_UserData_LoadoutList
{
	/// <summary>
	/// Owned loadouts; GetLoadouts() returns this same list object, so a caller that adds, removes
	/// or reorders entries changes the stored state.
	/// </summary>
	private List<BCR_UserData_Loadout>	m_loadouts		= new List<BCR_UserData_Loadout>();
	/// <summary>
	/// Distinct category values seen across received loadouts, in first-seen order; entries are
	/// only ever added, so categories from earlier Receive calls stay listed.
	/// </summary>
	private List<int>					m_category		= new List<int>();
	/// <summary>
	/// Ids unlocked by progress since the last ClearNewUnlocks, kept free of duplicates.
	/// </summary>
	private List<int>					m_unlock		= new List<int>();
	/// <summary>
	/// Key stored by Sort(sort) and reused by Receive when it re-sorts the rebuilt list.
	/// </summary>
	private LoadoutSort					m_sort			= LoadoutSort.Time;
	/// <summary>
	/// Direction applied by both Sort overloads; Receive does not consult it.
	/// </summary>
	private LoadoutOrder				m_order			= LoadoutOrder.DESC;
	/// <summary>
	/// Current character id, cached by _Sort and _Sort_Asc right before List.Sort and read by the
	/// Battle, Personal, Cost and Damage comparators.
	/// </summary>
	private int							m_sort_chara_id;

	/// <summary>
	/// Both dispatchers handle every member; an int cast to this type that matches no member hits
	/// no case and leaves the list order unchanged.
	/// </summary>
	public enum LoadoutSort
	{
		Time		= 1,
		Category	= 3,
		Battle		= 2,
		Level		= 4,
		Rank		= 5,
		Personal	= 6,
		Cost		= 8,
		Damage		= 9,
		Accuracy	= 10,
		Range		= 11,
		Capacity	= 12,
		Dispersion	= 13,
		Firing		= 14,
		Explosion	= 15,
	};

	public enum LoadoutOrder
	{
		ASC		= 0,
		DESC	= 1,
	}

	// -------------------------------------------------------------------------
	// constructor

	public BCR_UserData_LoadoutList()
	{
	}
	
	// -------------------------------------------------------------------------
	// interface

	public List<BCR_UserData_Loadout>	GetLoadouts()
	{
		return m_loadouts;
	}

	/// <summary>
	/// Builds a new list of loadouts whose category equals loadoutCate, empty when none match.
	/// </summary>
	public List<BCR_UserData_Loadout>	GetLoadouts( int loadoutCate )
	{
		return m_loadouts.FindAll( c => c.GetCategory() == loadoutCate );
	}

	public BCR_UserData_Loadout			GetLoadout( int loadoutId )
	{
		// Returns the first loadout with that id, or null when none is owned.
		return m_loadouts.Find( c => c.GetID() == loadoutId );
	}

	public bool							HasLoadout( int loadoutId )
	{
		return m_loadouts.Exists( c => c.GetID() == loadoutId );
	}

	/// <summary>
	/// Returns the stored list itself, in first-seen order.
	/// </summary>
	public List<int>					GetLoadoutCategoryList()
	{
		return m_category;
	}

	public bool							HasLoadoutCategory( int loadoutCategory )
	{
		// Category 0 is accepted unconditionally, before the stored categories are consulted.
		if ( loadoutCategory == 0 )
		{
			return true;
		}
		return m_category.Contains( loadoutCategory );
	}

	/// <summary>
	/// Returns the stored list, which keeps growing across OnProgress calls until ClearNewUnlocks
	/// empties it.
	/// </summary>
	public List<int>					GetNewUnlocks()
	{
		return m_unlock;
	}

	public void							ClearNewUnlocks()
	{
		m_unlock.Clear();
	}

	public bool							IsUnlock( int loadoutId )
	{
		// Owned loadouts count as unlocked. Otherwise the parameter table's unlock_stage for the
		// id is checked against progress with >=, so a stage of 3 is unlocked once progress
		// reaches 3.
		if ( HasLoadout( loadoutId ) )
		{
			return true;
		}

		BCR_List_Loadout loadoutParam = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout( loadoutId );
		return OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Status().IsProgress( loadoutParam.unlock_stage );
	}

	public void							Sort( LoadoutSort sort )
	{
		// Stores the key first, so GetSortType and later Receive calls use it, then sorts the
		// owned list in place in the current direction.
		m_sort = sort;
		
		if ( m_order == LoadoutOrder.DESC )
		{
			_Sort( m_sort, m_loadouts );
		}
		else
		{
			_Sort_Asc( m_sort, m_loadouts );
		}
	}

	public void							Sort( LoadoutSort sort, List<BCR_UserData_Loadout> list )
	{
		// Sorts a caller-supplied list in place in the current direction without changing the
		// stored key.
		if ( m_order == LoadoutOrder.DESC )
		{
			_Sort( sort, list );
		}
		else
		{
			_Sort_Asc( sort, list );
		}
	}

	public LoadoutSort					GetSortType()
	{
		return m_sort;
	}

	public LoadoutOrder					GetLoadoutOrder()
	{
		return m_order;
	}

	public void							SetLoadoutOrder( LoadoutOrder _order )
	{
		// Only records the direction; no list is re-sorted until Sort is called.
		m_order = _order;
	}

	public void							OnParamReload()
	{
		// Lets each owned loadout refresh its own parameter data.
		m_loadouts.ForEach( c => c.OnParamReload() );
	}

	public void							OnProgress( int progress, int prev_progress )
	{
		// progress is the new value and prev_progress the old one; unlocks are queued for stages
		// crossed between the two.
		UpdateUnlockList( progress, prev_progress );
	}

	public void							Receive( List<UserLoadout> loadouts )
	{
		UpdateLoadouts( loadouts );
	}

	// -------------------------------------------------------------------------
	// logic

	private void						UpdateLoadouts( List<UserLoadout> loadouts )
	{
		// The loadout list is rebuilt from scratch, while m_category is left as is and only
		// extended below.
		m_loadouts.Clear();
		for ( int loop = 0;loop < loadouts.Count;++loop )
		{
			// Null records are skipped, so the rebuilt list can be shorter than the input.
			if ( loadouts[ loop ] == null )
			{
				continue;
			}

			BCR_UserData_Loadout loadout = new BCR_UserData_Loadout( loadouts[loop], null );
			m_loadouts.Add( loadout );

			if ( !m_category.Contains( loadout.GetCategory() ) )
			{
				m_category.Add( loadout.GetCategory() );
			}
		}

		// Re-sorts descending by the stored key whatever m_order holds.
		_Sort( m_sort, m_loadouts );
	}

	/// <summary>
	/// Walks every parameter-table loadout and queues its id when unlock_stage lies in the range
	/// (prev_progress, progress] and the entry is not empty, locked, enemy-only, owned or already
	/// queued. Example: prev_progress 3 and progress 5 queue stages 4 and 5, skip stage 3 as
	/// already reached and skip stage 6 as not yet reached.
	/// </summary>
	private void						UpdateUnlockList( int progress, int prev_progress )
	{
		foreach ( BCR_List_Loadout loadoutParam in OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList() )
		{
			if ( loadoutParam.id == BCR_UserData_Loadout.EmptyId )
			{
				// なし状態

				continue;
			}
			if ( loadoutParam.id == BCR_UserData_Loadout.LockId )
			{
				// 禁止状態

				continue;
			}

			if ( loadoutParam.enemy_only == 1 )
			{
				// 非表示状態

				continue;
			}

			if ( HasLoadout( loadoutParam.id ) )
			{
				// 保有済み

				continue;
			}

			// Entries with unlock_stage 0 are never queued.
			if ( loadoutParam.unlock_stage == 0 )
			{
				continue;
			}

			if ( loadoutParam.unlock_stage <= prev_progress )
			{
				// すでに達成されている

				continue;
			}
			if ( loadoutParam.unlock_stage > progress )
			{
				// 未達成

				continue;
			}

			// Prevents duplicates when OnProgress runs again before ClearNewUnlocks.
			if ( m_unlock.Contains( loadoutParam.id ) )
			{
				// 登録済み

				continue;
			}

			m_unlock.Add( loadoutParam.id );
		}
	}

	// -------------------------------------------------------------------------
	// sort

	private void						_Sort( LoadoutSort sort, List<BCR_UserData_Loadout> list )
	{
		// Cached once before sorting so every comparison in this pass uses the same character id.
		m_sort_chara_id = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();

		switch ( sort )
		{
		case LoadoutSort.Time:
			list.Sort( _Sort_Time );
			break;
		case LoadoutSort.Category:
			list.Sort( _Sort_Category );
			break;
		case LoadoutSort.Battle:
			list.Sort( _Sort_Battle );
			break;
		case LoadoutSort.Level:
			list.Sort( _Sort_Level );
			break;
		case LoadoutSort.Rank:
			list.Sort( _Sort_Rank );
			break;
		case LoadoutSort.Personal:
			list.Sort( _Sort_Personal );
			break;
		case LoadoutSort.Cost:
			list.Sort( _Sort_Cost );
			break;
		case LoadoutSort.Damage:
			list.Sort( _Sort_Damage );
			break;
		case LoadoutSort.Accuracy:
			list.Sort( _Sort_Accuracy );
			break;
		case LoadoutSort.Range:
			list.Sort( _Sort_Range );
			break;
		case LoadoutSort.Capacity:
			list.Sort( _Sort_Capacity );
			break;
		case LoadoutSort.Dispersion:
			list.Sort( _Sort_Dispersion );
			break;
		case LoadoutSort.Firing:
			list.Sort( _Sort_Firing );
			break;
		case LoadoutSort.Explosion:
			list.Sort( _Sort_Explosion );
			break;
		}
	}

	private void						_Sort_Asc( LoadoutSort sort, List<BCR_UserData_Loadout> list )
	{
		// Mirrors _Sort with the ascending comparators and refreshes the cached character id the
		// same way.
		m_sort_chara_id = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();

		switch ( sort )
		{
		case LoadoutSort.Time:
			list.Sort( _Sort_Time_Asc );
			break;
		case LoadoutSort.Category:
			list.Sort( _Sort_Category_Asc );
			break;
		case LoadoutSort.Battle:
			list.Sort( _Sort_Battle_Asc );
			break;
		case LoadoutSort.Level:
			list.Sort( _Sort_Level_Asc );
			break;
		case LoadoutSort.Rank:
			list.Sort( _Sort_Rank_Asc );
			break;
		case LoadoutSort.Personal:
			list.Sort( _Sort_Personal_Asc );
			break;
		case LoadoutSort.Cost:
			list.Sort( _Sort_Cost_Asc );
			break;
		case LoadoutSort.Damage:
			list.Sort( _Sort_Damage_Asc );
			break;
		case LoadoutSort.Accuracy:
			list.Sort( _Sort_Accuracy_Asc );
			break;
		case LoadoutSort.Range:
			list.Sort( _Sort_Range_Asc );
			break;
		case LoadoutSort.Capacity:
			list.Sort( _Sort_Capacity_Asc );
			break;
		case LoadoutSort.Dispersion:
			list.Sort( _Sort_Dispersion_Asc );
			break;
		case LoadoutSort.Firing:
			list.Sort( _Sort_Firing_Asc );
			break;
		case LoadoutSort.Explosion:
			list.Sort( _Sort_Explosion_Asc );
			break;
		}
	}

	private int							_Sort_Time( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		// Descending comparators return b's key minus a's, so the larger value comes first, and
		// equal keys fall back to ascending id. Example: a.GetTime() 10 and b.GetTime() 20 give 20
		// - 10 = 10 > 0, placing b first.
		return ( a.GetTime() == b.GetTime() ) ? ( a.GetID() - b.GetID() ) : ( b.GetTime() - a.GetTime() );
	}

	private int							_Sort_Category( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetCategory() == b.GetCategory() ) ? ( a.GetID() - b.GetID() ) : ( b.GetCategory() - a.GetCategory() );
	}

	private int							_Sort_Battle( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetBattlePower( m_sort_chara_id ) == b.GetBattlePower( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( b.GetBattlePower( m_sort_chara_id ) - a.GetBattlePower( m_sort_chara_id ) );
	}

	private int							_Sort_Level( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		// The Level key orders by ability count.
		return ( a.GetAbilityCount() == b.GetAbilityCount() ) ? ( a.GetID() - b.GetID() ) : ( b.GetAbilityCount() - a.GetAbilityCount() );
	}

	private int							_Sort_Rank( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetRank() == b.GetRank() ) ? ( a.GetID() - b.GetID() ) : ( b.GetRank() - a.GetRank() );
	}

	private int							_Sort_Personal( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		// Ties on the personal key fall back to higher battle power first rather than to id, so
		// loadouts equal on both compare as equal and List.Sort may leave them in any order.
		return ( a.GetSortPersonal( m_sort_chara_id ) == b.GetSortPersonal( m_sort_chara_id ) ) ?
				( b.GetBattlePower( m_sort_chara_id ) - a.GetBattlePower( m_sort_chara_id ) ) : ( b.GetSortPersonal( m_sort_chara_id ) - a.GetSortPersonal( m_sort_chara_id ) );
	}

	private int							_Sort_Cost( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetCashCost( m_sort_chara_id ) == b.GetCashCost( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( b.GetCashCost( m_sort_chara_id ) - a.GetCashCost( m_sort_chara_id ) );
	}

	private int							_Sort_Damage( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetLifeDamage( m_sort_chara_id ) == b.GetLifeDamage( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( b.GetLifeDamage( m_sort_chara_id ) - a.GetLifeDamage( m_sort_chara_id ) );
	}

	private int							_Sort_Accuracy( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortAccuracy() == b.GetSortAccuracy() ) ? ( a.GetID() - b.GetID() ) : ( b.GetSortAccuracy() - a.GetSortAccuracy() );
	}

	private int							_Sort_Range( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortRange() == b.GetSortRange() ) ? ( a.GetID() - b.GetID() ) : ( b.GetSortRange() - a.GetSortRange() );
	}

	private int							_Sort_Capacity( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetBulletCapacity() == b.GetBulletCapacity() ) ? ( a.GetID() - b.GetID() ) : ( b.GetBulletCapacity() - a.GetBulletCapacity() );
	}

	private int							_Sort_Dispersion( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortDispersion() == b.GetSortDispersion() ) ? ( a.GetID() - b.GetID() ) : ( b.GetSortDispersion() - a.GetSortDispersion() );
	}

	private int							_Sort_Firing( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortFiringSpeed() == b.GetSortFiringSpeed() ) ? ( a.GetID() - b.GetID() ) : ( b.GetSortFiringSpeed() - a.GetSortFiringSpeed() );
	}

	private int							_Sort_Explosion( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortExplosionRange() == b.GetSortExplosionRange() ) ? ( a.GetID() - b.GetID() ) : ( b.GetSortExplosionRange() - a.GetSortExplosionRange() );
	}

	private int							_Sort_Time_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		// Ascending comparators return a's key minus b's; ties still fall back to ascending id.
		return ( a.GetTime() == b.GetTime() ) ? ( a.GetID() - b.GetID() ) : ( a.GetTime() - b.GetTime() );
	}

	private int							_Sort_Category_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetCategory() == b.GetCategory() ) ? ( a.GetID() - b.GetID() ) : ( a.GetCategory() - b.GetCategory() );
	}

	private int							_Sort_Battle_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetBattlePower( m_sort_chara_id ) == b.GetBattlePower( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( a.GetBattlePower( m_sort_chara_id ) - b.GetBattlePower( m_sort_chara_id ) );
	}

	private int							_Sort_Level_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetAbilityCount() == b.GetAbilityCount() ) ? ( a.GetID() - b.GetID() ) : ( a.GetAbilityCount() - b.GetAbilityCount() );
	}

	private int							_Sort_Rank_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetRank() == b.GetRank() ) ? ( a.GetID() - b.GetID() ) : ( a.GetRank() - b.GetRank() );
	}

	private int							_Sort_Personal_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		// Only the primary key is reversed here, and ties still order by battle power descending,
		// as in _Sort_Personal.
		return ( a.GetSortPersonal( m_sort_chara_id ) == b.GetSortPersonal( m_sort_chara_id ) ) ?
				( b.GetBattlePower( m_sort_chara_id ) - a.GetBattlePower( m_sort_chara_id ) ) : ( a.GetSortPersonal( m_sort_chara_id ) - b.GetSortPersonal( m_sort_chara_id ) );
	}

	private int							_Sort_Cost_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetCashCost( m_sort_chara_id ) == b.GetCashCost( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( a.GetCashCost( m_sort_chara_id ) - b.GetCashCost( m_sort_chara_id ) );
	}

	private int							_Sort_Damage_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetLifeDamage( m_sort_chara_id ) == b.GetLifeDamage( m_sort_chara_id ) ) ?
				( a.GetID() - b.GetID() ) : ( a.GetLifeDamage( m_sort_chara_id ) - b.GetLifeDamage( m_sort_chara_id ) );
	}

	private int							_Sort_Accuracy_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortAccuracy() == b.GetSortAccuracy() ) ? ( a.GetID() - b.GetID() ) : ( a.GetSortAccuracy() - b.GetSortAccuracy() );
	}

	private int							_Sort_Range_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortRange() == b.GetSortRange() ) ? ( a.GetID() - b.GetID() ) : ( a.GetSortRange() - b.GetSortRange() );
	}

	private int							_Sort_Capacity_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetBulletCapacity() == b.GetBulletCapacity() ) ? ( a.GetID() - b.GetID() ) : ( a.GetBulletCapacity() - b.GetBulletCapacity() );
	}

	private int							_Sort_Dispersion_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortDispersion() == b.GetSortDispersion() ) ? ( a.GetID() - b.GetID() ) : ( a.GetSortDispersion() - b.GetSortDispersion() );
	}

	private int							_Sort_Firing_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortFiringSpeed() == b.GetSortFiringSpeed() ) ? ( a.GetID() - b.GetID() ) : ( a.GetSortFiringSpeed() - b.GetSortFiringSpeed() );
	}

	private int							_Sort_Explosion_Asc( BCR_UserData_Loadout a, BCR_UserData_Loadout b )
	{
		return ( a.GetSortExplosionRange() == b.GetSortExplosionRange() ) ? ( a.GetID() - b.GetID() ) : ( a.GetSortExplosionRange() - b.GetSortExplosionRange() );
	}
}
