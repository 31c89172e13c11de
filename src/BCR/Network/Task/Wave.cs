/*
 * Holds the enemy lists and counts of one battle; ToString renders all its public fields as JSON
 * through LitJson.
 */
using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Enemies of a single battle.
	/// </summary>
	public class Wave
	{
		public List<int> enemy_id;
		public List<int> enemy_freq;
		public int spawn_max;
		public List<int> gold_enemy;
		public int gold_enemy_id;
		public List<int> goldenemy_goal;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
