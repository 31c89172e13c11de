/// <summary>
/// Kind of a timed actor enhancement.
/// </summary>
public enum BCR_TPS_ActorEnhanceType
{
	None,
	MoveSpeed,
	Attack,
	FiringSpeed,
	Dispersion,
	Reload,
	Range,
	Penetration,
	Dauntless,
	DamageDisable,
}
