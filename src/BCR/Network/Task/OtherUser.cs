using LitJson;

namespace BCR.Network.Task
{
	/// <summary>
	/// Another user in the friend lists.
	/// </summary>
	public class OtherUser
	{
		public int uid;
		public string name;
		public int title;
		public int chara;
		public int lv;
		public int login;
		public UserArmour eq_armour_body;
		public string message;

		public override string ToString ()
		{
			return JsonMapper.ToJson (this);
		}
	}
}
