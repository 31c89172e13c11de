/// <summary>
/// Character animation ids. Each value indexes BCR_Character's animation property list, and the
/// names are parsed from data strings, so both the names and the order matter. Usual is 0 and the
/// next eight follow BCR_Character_FacialAnimation.Expression.
/// </summary>
public enum BCR_Character_AnimationId
{
	Usual,
	Joy,
	Angry,
	Sad,
	Surprised,
	Trouble,
	Disgusted,
	Ashamed,
	Annoyed,
	Yes,
	No,
	FoldingArms,
	HandHips,
	BackHands,
	Usual2,
	Usual3,
	Usual4,
	Usual5,
}
