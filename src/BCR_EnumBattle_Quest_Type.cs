/// <summary>
/// Quest type of a multi battle (BCR_List_BattleMulti.type). A STORY battle ends after a fixed
/// number of kills; every type but NORMAL has a boss.
/// </summary>
public enum BCR_EnumBattle_Quest_Type
{
	NORMAL	= 0,
	STORY	= 1,
}
