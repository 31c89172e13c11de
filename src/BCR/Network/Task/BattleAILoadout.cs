using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// How one loadout was used in a battle.
	/// </summary>
	public class BattleAILoadout
	{
		public int hit;
		public int shot;
		public int use;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
