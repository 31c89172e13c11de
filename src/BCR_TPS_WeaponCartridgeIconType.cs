/// <summary>
/// Ammo icon of the HUD. The value indexes BCR_TPS_PlayerController.BulletIconInfoList, whose row 0
/// has no icon and row 2 is the grenade model.
/// </summary>
public enum BCR_TPS_WeaponCartridgeIconType
{
	HandGun	= 1,
	Grenade	= 2,
}
