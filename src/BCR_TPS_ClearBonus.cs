/// <summary>
/// Clear bonuses. The values index BCR_TPS_ResultMain.ClearBonusContentsTable and
/// BCR_TPS_UIPlayBonusNotice.ClearBonusToIconType, and are the ClearBonus parameter ids.
/// </summary>
public enum BCR_TPS_ClearBonus
{
	HandGunMaster,
	AssaultRifleMaster,
	MachineGunMaster,
	SubMachineGunMaster,
	SniperRifleMaster,
	ShotGunMaster,
	RocketLauncherMaster,
	GrenadeMaster,
	NoDamageClear,
	SkullFullComplete,
	DemolitionMan,
	Terminator,
	ComboMaster,
	Assassin,
}
