using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A battle open to the user: state, stars won, limit (unix time it closes) and user.
	/// </summary>
	public class Battle
	{
		public enum State
		{
			New		= 0,	// 未確認
			Open	= 1,
			Cleared	= 2,
		}

		public int id;
		public int state;
		public int star;
		public int limit;
		public int user;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
