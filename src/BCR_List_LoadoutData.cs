/*
 * Stores loadout rows in a ScriptableObject list that Unity serializes as an asset. Each row
 * combines display keys, unlock and price values, several int arrays and weapon numbers. Fields
 * use int or float as declared, so changing a field's type breaks values already saved in assets.
 * The rows hold no logic, and any checks on these values happen elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_Loadout

[System.Serializable]
public class BCR_List_Loadout
{
	public int id;
	public string gm_name;
	public string name_key;
	public string help_key;
	public string asset_id;
	public string asset_icon_atlas;
	public string asset_icon;
	public int rank;
	public int hidden;
	public int priority;
	public int category;
	public int enemy_only;
	/// <summary>
	/// affinity_chara and personal_Chara are int arrays whose lengths are set by the data, and
	/// either may be empty.
	/// </summary>
	public int[] affinity_chara;
	public int[] personal_Chara;
	public int cash_cost;
	public int unlock_stage;
	public string sell_banner;
	public int unlock_gold;
	public int unlock_cash;
	public int sell_cash;
	public string get_stage_1;
	public string get_stage_2;
	public int[] get_stage_blueprint_1;
	public int[] get_stage_blueprint_2;
	/// <summary>
	/// need_item and item_value are declared as separate arrays, and nothing here keeps their
	/// lengths equal.
	/// </summary>
	public int[] need_item;
	public int[] item_value;
	public int limit_time;
	public int dev_loadout;
	public int dev_ability;
	/// <summary>
	/// The five ability_line arrays are independent fields, so adding a sixth line means adding a
	/// new field, not growing an array.
	/// </summary>
	public int[] ability_line_1;
	public int[] ability_line_2;
	public int[] ability_line_3;
	public int[] ability_line_4;
	public int[] ability_line_5;
	public int burstNum;
	public int shotNum;
	public float firingSpeed;
	public float burstInterval;
	public float bulletSpeed;
	public float range;
	public int lifeDamage;
	public int[] attribute_arms;
	public float accuracy;
	public int enduranceDamage;
	public float dispersion_start;
	public float dispersion;
	public int bulletCapacity;
	public float reloadTime;
	public float guided_start;
	public float guided;
	public float changeSpeed;
	/// <summary>
	/// An int rather than a bool, so any non-zero test is up to the reader.
	/// </summary>
	public int isExplosionEnable;
	public float explosionRadius;
	public float explosionDuration;
	public int Suppressor;
}

#endregion

#region class BCR_List_LoadoutData

public class BCR_List_LoadoutData : ScriptableObject
{
	public List<BCR_List_Loadout>  list;
}

#endregion // class BCR_List_LoadoutData
