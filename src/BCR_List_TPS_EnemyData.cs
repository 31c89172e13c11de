/*
 * Keeps enemy rows in a ScriptableObject list keyed by enemyId, with an AI int and arrays for
 * weaponId and the attribute lists. Like the other rows, it only holds data.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_TPS_Enemy

[System.Serializable]
public class BCR_List_TPS_Enemy
{
	public int enemyId;
	public string modelId;
	public int AI;
	public int sex;
	public int score;
	public int life;
	public int endurance;
	public int burst_guage;
	public int headShot;
	public int dauntless;
	public float moveSpeed;
	public int attackAccuracy;
	/// <summary>
	/// weaponId is an int array, so one enemy can list several entries, and its length is set by
	/// the data.
	/// </summary>
	public int[] weaponId;
	public int[] weak_attribute;
	public float weak_value;
	public int[] resist_attribute;
	public float resist_value;
	public int friendly_fire;
	public int charge_time;
	public int charge_endurance;
	public string name;
}

#endregion

#region class BCR_List_TPS_EnemyData

public class BCR_List_TPS_EnemyData : ScriptableObject
{
	public List<BCR_List_TPS_Enemy>  list;
}

#endregion // class BCR_List_TPS_EnemyData
