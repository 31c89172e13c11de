/// <summary>
/// Kind of ammo a weapon fires.
/// </summary>
public enum BCR_TPS_WeaponAmmoType
{
	Bullet,
	Grenade,
	Missile,
	DamageArea,
}
