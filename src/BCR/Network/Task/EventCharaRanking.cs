/*
 * Holds one character's entry in an event ranking, with the player's own rank and range alongside
 * it; ToString renders it as JSON with LitJson.
 */
using System;

using LitJson;

using P31RestKit;

namespace BCR.Network.Task
{
	public class EventCharaRanking
	{
		public int chara; 
		public int rank; 
		public UInt64 point;
		public int my_rank;
		public int my_range;
		
		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
