using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Event points of a single battle.
	/// </summary>
	public class EPResult
	{
		public int point;
		public int special;
		public int total;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
