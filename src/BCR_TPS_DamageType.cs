/// <summary>
/// How the damage was dealt.
/// </summary>
public enum BCR_TPS_DamageType
{
	Gunshot,
	Explosion,
	Collision,
}
