/// <summary>
/// Armour definitions used by the customize screens.
/// </summary>
public static class BCR_Armour
{
	/// <summary>
	/// Sort directions of the owned armour list, in the type the list keeps them in, so they can
	/// be compared with BCR_UserData_ArmourList.GetArmourOrder(). MIN_MAX is ascending.
	/// </summary>
	public static class ORDER
	{
		public const BCR_UserData_ArmourList.ArmourOrder MIN_MAX = BCR_UserData_ArmourList.ArmourOrder.Asc;
	}
}
