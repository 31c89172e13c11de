/// <summary>
/// How a soldier holds a weapon; picks the upper body animation subset.
/// </summary>
public enum BCR_TPS_WeaponHoldType
{
	HandGun,
	AssaultRifle,
	Grenade,
	RoketLauncher1,
	RoketLauncher2,
	ShotGun1,
	ShotGun2,
	MachineGun,
	SubMachineGun,
	SniperRifle1,
	SniperRifle2,
	AntiTankGun,
	Vehicle,
}
