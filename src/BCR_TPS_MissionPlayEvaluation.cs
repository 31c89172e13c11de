/// <summary>
/// Rating of a cleared battle. The value is the number of stars the result gives (1 to 3).
/// </summary>
public enum BCR_TPS_MissionPlayEvaluation
{
	Bad		= 1,
	Normal	= 2,
	Good	= 3,
}
