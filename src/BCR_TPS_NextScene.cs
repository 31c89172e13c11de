/// <summary>
/// Scene to go to when the battle ends.
/// </summary>
public enum BCR_TPS_NextScene
{
	None,
	Result,
	BattleSelect,
	Armour,
	Loadout,
	LoadoutShop,
	Gacha,
}
