using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Gold: free and purchased, counted apart.
	/// </summary>
	public class UserGold
	{
		public int free;
		public int purchase;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
