using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// A loadout the user owns.
	/// </summary>
	public class UserLoadout
	{
		public int id;
		public List<int> abilitys;
		public int time;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
