using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// How the player fought, sent with a battle result.
	/// </summary>
	public class BattleAI
	{
		public int atk;
		public int avg;
		public int hide;
		public int idle;
		public int mov;
		public int reload;
		public List<BattleAILoadout> loadouts;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
