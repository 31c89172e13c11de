/*
 * Stores battle entries as serializable rows inside a ScriptableObject asset, which other code
 * reads through the list field. Unity serializes every public field of the row class into the
 * asset. Renaming or retyping a field therefore drops the values already saved under the old name.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_BattleMulti

[System.Serializable]
public class BCR_List_BattleMulti
{
	public int id;
	public int type;
	public string gm_name;
	public int stage_id;
	public int unlock_id;
	public string name_key;
	public string kind_key;
	public string title_key;
	public string subtitle_key;
	public string help_key;
	public string mission_key;
	public int difficult;
	public string atlas;
	public string assets;
	public string reward_atlas;
	public string reward_assets;
	public string webview;
	public int reward_type;
	public int reward_value;
	public int priority;
	public int need_power_min;
	public int need_power_max;
	public int ticket_cost;
	public float cash_cost;
	public int loadout_category_limit;
	public int loadout_num_limit;
	public int[] id_item;
	public int cash_reward;
	public int exp_reward;
	public int score_star_terms;
	public string scene_env;
	public string scene_ld;
	public string[] audio;
	public int timeout;
	public int bossenemy;
	public int boss_spawn_time;
	public int commander_num;
	public int killvalue;
	public string[] war_enemy_models;
	/// <summary>
	/// wave_id and wave_freq are separate arrays, and nothing here keeps their lengths equal. Code
	/// that pairs them by index has to check both lengths.
	/// </summary>
	public int[] wave_id;
	public int[] wave_freq;
	public int odd_flag;
	public int[] oddstable;
}

#endregion

#region class BCR_List_BattleMultiData

public class BCR_List_BattleMultiData : ScriptableObject
{
	/// <summary>
	/// Rows stay in asset order. No lookup by id is defined here, so readers scan the list, and
	/// nothing prevents two rows from sharing an id.
	/// </summary>
	public List<BCR_List_BattleMulti>  list;
}

#endregion // class BCR_List_BattleMultiData
