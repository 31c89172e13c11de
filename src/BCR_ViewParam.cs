/// <summary>
/// Values of server data fields that the views tell apart.
/// </summary>
public class BCR_ViewParam
{
	/// <summary>
	/// Relation of another user to the player. 0 is a user who is not a friend yet, to whom a
	/// friend request can be sent.
	/// </summary>
	public enum User_Relation
	{
		Guest		= 0,
	}

	/// <summary>
	/// Armour type (BCR_List_Armour.type). The accessory, type 3, carries the burst skill.
	/// </summary>
	public enum Armour
	{
		Skill		= 3,
	}
}
