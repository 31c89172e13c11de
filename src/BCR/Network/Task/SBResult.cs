using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Result of a single battle, sent by the client.
	/// </summary>
	public class SBResult
	{
		public int kill;
		public int rate;
		public int score;
		public int shot;
		public int star;
		public int dm_kill;
		public int gold_enemy;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
