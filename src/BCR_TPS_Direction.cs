/// <summary>
/// Move direction on the path. The order Forward, Back, Right, Left is fixed: BCR_TPS_PathNode's
/// tables are indexed by these values, and stage scripts store them as ints.
/// </summary>
public enum BCR_TPS_Direction
{
	Forward,
	Back,
	Right,
	Left,
}
