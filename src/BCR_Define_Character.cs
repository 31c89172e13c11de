/// <summary>
/// Type numbers of the character master data, read from its int columns. One number can have
/// several names: armour types (BCR_List_Armour.type, 1 head, 2 body, 3 accessory, the order of the
/// armour frame labels), ability types (BCR_List_Ability.type) and material types
/// (BCR_List_Armour.material_type). The ability switches read 1 to 4 through the armour names.
/// </summary>
public enum BCR_Define_Character
{
	// アーマー種別
	ARMOUR_TYPE_head					= 1,
	ARMOUR_TYPE_body					= 2,
	ARMOUR_TYPE_acces					= 3,

	// 素材種別
	Normal								= 1,
	Strength							= 2,
	Evolution							= 3,
	Sale								= 4,
	ARMOUR_MATERIAL_TYPE_Sale			= 4,

	// アビリティ種別 (1 属性, 2 攻撃力, 3 耐久力, 4 防御力)
	ABILITY_TYPE_speed					= 5,
	ABILITY_TYPE_reload					= 6,
	ABILITY_TYPE_loadout_slot			= 7,
	ABILITY_TYPE_magazine				= 8,
	ABILITY_TYPE_range					= 9,
	ABILITY_TYPE_firingspeed			= 10,
	ABILITY_TYPE_dispersion				= 11,
	ABILITY_TYPE_move_shot				= 12,
	ABILITY_TYPE_move_reload			= 13,
	ABILITY_TYPE_multibattle_bonus		= 14,
	ABILITY_TYPE_lockback				= 15,
	ABILITY_TYPE_explosion_range		= 16,
}
