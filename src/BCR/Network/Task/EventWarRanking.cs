/*
 * Holds one player row of an event war ranking: rank and points, plus the profile fields shown
 * with them, serialized to JSON by ToString.
 */
using LitJson;

using P31RestKit;

namespace BCR.Network.Task
{
	public class EventWarRanking
	{
		public int rank;
		public int point;
		
		public int uid;
		public string name;
		public int title;
		public int chara;
		public int lv;
		public string message;
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
