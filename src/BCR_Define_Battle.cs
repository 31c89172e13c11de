/// <summary>
/// Battle type of the battle tables (BCR_List_BattleSingle.type, BCR_List_BattleMulti.type). A
/// multi battle of type 0 plays to the time limit and one of type 1 counts kills, as
/// BCR_TPS_GameMode_MultiBattle checks.
/// </summary>
public enum BCR_Define_Battle
{
	SB_TYPE_Standard		= 0,
	SB_TYPE_Survival		= 1,
	SB_TYPE_Destroy			= 2,
	SB_TYPE_Infiltration	= 3,
}
