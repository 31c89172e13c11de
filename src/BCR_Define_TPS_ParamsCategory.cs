/// <summary>
/// Category of the TPS parameter table (BCR_List_TPS_Params.category).
/// </summary>
public enum BCR_Define_TPS_ParamsCategory
{
	KillBonus	= 1,
	ClearBonus	= 2,
}
