using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Armours that get a bonus (per, percent) in an event.
	/// </summary>
	public class EventSpecialEffect
	{
		public List<int> armours;
		public int per;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
