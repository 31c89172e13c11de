using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// One reward: type (BCR_Define_Task.REWARD_TYPE) and value.
	/// </summary>
	public class Reward
	{
		public int type;
		public int value;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
