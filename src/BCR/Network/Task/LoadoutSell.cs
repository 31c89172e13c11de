using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A loadout that was sold off on receipt, and the cash it gave.
	/// </summary>
	public class LoadoutSell
	{
		public int id;
		public int cash;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
