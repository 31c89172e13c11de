using System.Collections.Generic;
using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Ability lines of a character.
	/// </summary>
	public class UserPhysical
	{
		public int id;
		public List<int> abilitys;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
