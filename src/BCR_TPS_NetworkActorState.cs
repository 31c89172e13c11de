/// <summary>
/// Actor state sent to and received from the other players of a multi battle as an int.
/// </summary>
public enum BCR_TPS_NetworkActorState
{
	Stand,
	Cover,
	WeaponChange,
	Reload,
	Move,
	MoveAttack,
	MoveAttack_Miss,
	Attack,
	Attack_Miss,
	ChargeAttack,
}
