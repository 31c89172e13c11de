/// <summary>
/// What dealt the damage.
/// </summary>
public enum BCR_TPS_DamageFactor
{
	Bullet,
	Grenade,
	Missile,
	Vehicle,
	Breakable,
	BreakParts,
	Skill,
	System,
}
