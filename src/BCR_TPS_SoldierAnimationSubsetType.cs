/// <summary>
/// Animation subsets of a soldier: the lower body, and one upper body set per weapon hold type.
/// The values index the subset table of BCR_TPS_SoldierAnimationParameter, whose size is the
/// number of names here, so they run from 0 without gaps.
/// </summary>
public enum BCR_TPS_SoldierAnimationSubsetType
{
	Lower,
	UpperHG,
	UpperAR,
	UpperGR,
	UpperRL1,
	UpperRL2,
	UpperSG1,
	UpperSG2,
	UpperMG,
	UpperSMG,
	UpperSR1,
	UpperSR2,
	UpperATG,
}
