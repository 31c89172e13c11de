/// <summary>
/// Ability types as the build-up window names them, cast from BCR_List_Ability.type. The numbers
/// are those of BCR_Define_Character's ability types: FIRE is type 1 (adds an attribute, read as
/// ARMOUR_TYPE_head there), ATTACK_POWER 2, MAGAZINE_SIZE 8 and so on. ATTRIBUTE_CHANGE, which the
/// window shows like FIRE, has no entry there and follows the last one.
/// </summary>
public enum ABILITY_TYPE
{
	FIRE						= 1,
	ATTACK_POWER				= 2,
	MAGAZINE_SIZE				= 8,
	SHOOTING_RANGE_DISTANCE		= 9,
	RESPONSIVENESS				= 10,
	ACCURACY					= 11,
	EXPLOSION					= 16,
	ATTRIBUTE_CHANGE			= 17,
}
