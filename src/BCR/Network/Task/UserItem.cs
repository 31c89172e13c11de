using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// An item kind the user owns and how many.
	/// </summary>
	public class UserItem
	{
		public int id;
		public int num;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
