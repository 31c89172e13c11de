/*
 * Holds single-battle rows in a ScriptableObject list that Unity saves as an asset. The row class
 * only carries data, and all of its public fields are serialized by name. Any meaning of the int
 * flags and keys comes from the code that reads them.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_BattleSingle

[System.Serializable]
public class BCR_List_BattleSingle
{
	public int id;
	public string gm_name;
	public int stage_id;
	public int unlock_id;
	public int unlock_star_flag;
	public string name_key;
	public string help_key;
	public string detail_key;
	public string mission_key;
	public int difficult;
	public string atlas;
	public string icon;
	public int button_mission;
	public int campain;
	public string button_color;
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
	public int progress;
	/// <summary>
	/// reward_time and reward_id are independent arrays, and nothing here forces them to match in
	/// length.
	/// </summary>
	public int[] reward_time;
	public int[] reward_id;
	public string scene_env;
	public string scene_ld;
	public string scene_demo;
	public int start_demo;
	public int end_demo;
	public string[] audio;
	public string[] audio_cutscene;
	public int type;
	public int timeout;
	public int killvalue;
	public int[] wave_id;
	public int[] wave_freq;
	public int night_flag;
	public int reward_first;
	public string scenario;
}

#endregion

#region class BCR_List_BattleSingleData

public class BCR_List_BattleSingleData : ScriptableObject
{
	/// <summary>
	/// The list keeps rows in the order the asset stores them, and duplicate ids are not rejected.
	/// </summary>
	public List<BCR_List_BattleSingle>  list;
}

#endregion // class BCR_List_BattleSingleData
