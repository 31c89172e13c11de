/// <summary>
/// Kill bonuses. A value is a bit of the kill bonus mask that BCR_TPS_Manager builds from
/// BCR_TPS_ResultMain.ScoreType, so each value equals the ScoreType of the same bonus, and the
/// bonus slot and KillBonus parameter id it reads. The ten bits below 10 are the ones
/// BCR_TPS_UIScorePopup shows (mask 1023); HeadShot is 0, as the result tables assume.
/// </summary>
public enum BCR_TPS_KillBonus
{
	HeadShot,
	Explosion,
	LongShot,
	Dive,
	Headcase,
	FallOff,
	GrenadeKill,
	BreakShot,
	Stealth,
	DangerOverhead,
}
