using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Status of the user.
	/// </summary>
	public class UserStatus
	{
		public int cash;
		public UserGold gold;
		public int progress;
		public int title;
		public int tutorial_state;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
