/*
 * Stores enemy AI tuning rows in a ScriptableObject list keyed by ai_id. Most values are ints, and
 * a few are floats or arrays whose lengths come from the data.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_TPS_EnemyAI

[System.Serializable]
public class BCR_List_TPS_EnemyAI
{
	public int ai_id;
	/// <summary>
	/// loadout_use_ratio, loadout_shoot_delay and loadout_shoot_count are separate arrays, and
	/// nothing here keeps their lengths equal.
	/// </summary>
	public int[] loadout_use_ratio;
	/// <summary>
	/// The field is spelled acction_ratio_move, and assets store it under that exact name.
	/// </summary>
	public int acction_ratio_move;
	public int action_ratio_cover;
	public int action_ratio_stand;
	public int action_ratio_attack;
	public float stay_duration;
	public float[] loadout_shoot_delay;
	public int[] loadout_shoot_count;
	public int reload_rate;
	public int hit_rate;
	public int move_attack;
	public int reaction_move_rate;
	public int avoid_rate;
	public float view_distance;
	public float view_angle;
	public int[] charge_attack;
	public float target_choice_range_unit;
}

#endregion

#region class BCR_List_TPS_EnemyAIData

public class BCR_List_TPS_EnemyAIData : ScriptableObject
{
	public List<BCR_List_TPS_EnemyAI>  list;
}

#endregion // class BCR_List_TPS_EnemyAIData
