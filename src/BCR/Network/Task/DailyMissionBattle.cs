using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Daily mission state of a battle.
	/// </summary>
	public class DailyMissionBattle
	{
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
