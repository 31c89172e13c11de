/// <summary>
/// What the player has to do to clear the battle.
/// </summary>
public enum BCR_TPS_MissionGoal
{
	KillingBoss,
	Survival,
	Destroy,
	Timeout,
	KillEnemyOfFix,
}
