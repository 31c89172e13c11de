/// <summary>
/// Loadout definitions used by the customize screens.
/// </summary>
public static class BCR_Loadout
{
	/// <summary>
	/// Sort directions of the owned loadout list, in the type the list keeps them in, so they can
	/// be compared with BCR_UserData_LoadoutList.GetLoadoutOrder(). MIN_MAX is ascending.
	/// </summary>
	public static class ORDER
	{
		public const BCR_UserData_LoadoutList.LoadoutOrder MIN_MAX = BCR_UserData_LoadoutList.LoadoutOrder.ASC;
	}
}
