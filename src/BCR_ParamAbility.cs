/// <summary>
/// Ability parameter kinds of BCR_List_Ability.type that the screens tell apart.
/// </summary>
public class BCR_ParamAbility
{
	/// <summary>
	/// LoadOut_Replace replaces the loadout's attribute with the one in type_value instead of
	/// adding to a value, so its type_value is never summed. It is ABILITY_TYPE.ATTRIBUTE_CHANGE.
	/// </summary>
	public enum Type
	{
		LoadOut_Replace		= 17,
	}
}
