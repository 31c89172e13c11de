/*
 * Stores wave rows in a ScriptableObject list. Each row holds several int arrays, whose lengths
 * are set per row by the asset rather than by this type.
 */
using UnityEngine;
using System.Collections.Generic;

#region class BCR_List_BattleWave

[System.Serializable]
public class BCR_List_BattleWave
{
	public int id;
	public int[] enemy_id;
	public int[] enemy_freq;
	public int spawn_max;
	public int goldenemy_id;
	/// <summary>
	/// The goldenemy arrays are declared separately, so matching their lengths is left to the data.
	/// </summary>
	public int[] goldenemy_freq;
	public int[] goldenemy_count;
	public int[] goldenemy_goal;
	public int[] goldenemy_oddstable;
}

#endregion

#region class BCR_List_BattleWaveData

public class BCR_List_BattleWaveData : ScriptableObject
{
	public List<BCR_List_BattleWave>  list;
}

#endregion // class BCR_List_BattleWaveData
