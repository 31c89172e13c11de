/// <summary>
/// Where a soldier hangs a weapon that is not in the hands.
/// </summary>
public enum BCR_TPS_SoldierWeaponHangerType
{
	Back,
	Waist,
}
