using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Login bonus of the day.
	/// </summary>
	public class LoginBonus
	{
		public int day;
		public Reward reward;
		public Reward next_reward;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
