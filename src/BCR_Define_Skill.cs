/// <summary>
/// Skill type of the skill table (BCR_List_Skill.type).
/// </summary>
public enum BCR_Define_Skill
{
	SKILLTYPE_atk					= 1,
	SKILLTYPE_recovery				= 2,
	SKILLTYPE_def					= 3,
	SKILLTYPE_stun					= 4,
	SKILLTYPE_bullettime			= 5,
	SKILLTYPE_move_up				= 6,
	SKILLTYPE_atk_up				= 7,
	SKILLTYPE_firing_speed_up		= 8,
	SKILLTYPE_dispersion_up			= 9,
	SKILLTYPE_reload_down			= 10,
	SKILLTYPE_range_up				= 11,
	SKILLTYPE_penetration			= 12,
	SKILLTYPE_dauntless				= 13,
}
