using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Counters toward titles, sent with a battle result.
	/// </summary>
	public class TitleAchievement
	{
		public int kill_bom;
		public int kill_gre;
		public int kill_hs;
		public int kill_ls;
		public int kill_move;
		public int obj_bom;
		public int burst;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
