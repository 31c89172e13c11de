/*
 * Static helpers for the out-of-game screens that read master data from the BCR_ParamManager
 * singleton, player state from BCR_UserData and BCR_LocalSaveManager, and UI templates from
 * BCR_ParamMessageManager, and turn them into numbers or display strings. The string builders
 * fetch a template and substitute its "[VALUE]", "[SKILL]" or "[VALUE1]"/"[VALUE2]" placeholders.
 * The level-up variants append an arrow and a projected value, computed as a base plus the
 * per-level increment times the level difference. Loadout development counting splits the loadout
 * list into item-gated entries (first need_item above zero) and the rest, drops hidden,
 * enemy-only, owned and locally flagged ones, and compares held item counts with item_value. The
 * class keeps no fields, so every result is computed fresh from the singletons.
 */
using System.Collections.Generic;
using System.Linq;

public static class BCF_OutGame_Utility
{
	/// <summary>
	/// Highest bulletCapacity over every loadout in the master list, hidden or enemy-only ones
	/// included. Enumerable.Max on an empty sequence of a value type throws
	/// InvalidOperationException, so the loadout list must not be empty.
	/// </summary>
	public static int GetLoadoutBulletCapacityMax()
	{
		int _value = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList().Select(c => c.bulletCapacity).Max();
		return _value;
	}


	/// <summary>
	/// Same scan as GetLoadoutBulletCapacityMax, over dispersion, with the same requirement that
	/// the loadout list is non-empty.
	/// </summary>
	public static float GetLoadoutBulletDispersionMax()
	{
		float _value = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList().Select(c => c.dispersion).Max();
		return _value;
	}


	/// <summary>
	/// Same scan over firingSpeed; an empty loadout list makes Max throw.
	/// </summary>
	public static float GetLoadoutFiringSpeedMax()
	{
		float _value = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList().Select(c => c.firingSpeed).Max();
		return _value;
	}


	/// <summary>
	/// Battle start cash for minus.
	/// </summary>
	public static int CalcBattleCash( BCR_UserData_Character _character, float _stageRate )
	{
		// Running total of cash costs; each loadout is truncated to int on its own before the
		// stage rate is applied to the sum.
		int loadoutCash = 0;
		List<BCR_UserData_Loadout> equipLoadouts = _character.GetEquiptLoadouts();
		for( int i = 0; i < equipLoadouts.Count; i++ )
		{
			// Empty equip slots come back as null entries and add nothing to the total.
			if( equipLoadouts[ i ] == null )
			{
				continue;
			}

			// A loadout with affinity for the character costs cash_cost scaled by the constant
			// rate. Example: cost 100 with rate 0.5 adds 50, while a 30-cost loadout without
			// affinity adds 30, for 80 in all.
			if( equipLoadouts[ i ].IsAffinity( _character.GetID() ) )
			{
				// The rate is looked up again for each loadout that has affinity, so a change to
				// the constant takes effect on the next call.
				float rateRate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValueFloat( BCR_Define_ConstValue.BATTLE_START_CASH_RATE_CHARA_LOADOUT );
				loadoutCash += (int)( equipLoadouts[ i ].GetParam().cash_cost * rateRate );
			}
			else
			{
				loadoutCash += equipLoadouts[ i ].GetParam().cash_cost;
			}
		}

		// The stage rate scales the whole sum and the cast truncates toward zero. Continuing the
		// example, 80 * 1.5 gives 120, and 80 * 1.55 = 124.0 also gives 124.
		loadoutCash = (int)( loadoutCash * _stageRate );

		return loadoutCash;
	}


	/// <summary>
	/// Unlike CalcBattleCash, no stage rate is applied here, so the two results match only when the
	/// stage rate is 1.
	/// </summary>
	public static int CalcLoadoutCash( int _characterId, BCR_UserData_Loadout _loadout )
	{
		// GetCashCost already applies the affinity rate, as the battle cash does.
		return _loadout.GetCashCost( _characterId );
	}


	/// <summary>
	/// Levels at or above the master max_lv show "MAX" instead of the number, and _isMax reports
	/// which branch ran so callers can style the label.
	/// </summary>
	public static string GetStringArmourLv( BCR_UserData_Armour _armour, out bool _isMax )
	{
		string value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourLv" );
		if( _armour.GetLevel() < _armour.GetParam().max_lv )
		{
			_isMax = false;

			return value.Replace( "[VALUE]", _armour.GetLevel().ToString() );
		}
		else
		{
			_isMax = true;

			return value.Replace( "[VALUE]", "MAX" );
		}
	}


	/// <summary>
	/// Fills the template with the master max_lv, whatever the armour's current level is.
	/// </summary>
	public static string GetStringArmourLvMax( BCR_UserData_Armour _armour )
	{
		string value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourLvMax" );

		return value.Replace( "[VALUE]", _armour.GetParam().max_lv.ToString() );

	}


	/// <summary>
	/// Life depends on the character, so the value is computed for whichever character BCR_UserData
	/// currently holds, not for one passed in.
	/// </summary>
	public static string GetStringArmourLife( BCR_UserData_Armour _armour )
	{
		int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int armourLife = _armour.GetLifeValue( characterId );
		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Life" );
		value = message.Replace( "[VALUE]", armourLife.ToString() );

		return value;
	}


	/// <summary>
	/// Shows the current life, an arrow, then the life GetLifeValue reports for the same character
	/// at _level. The line ends with "\n" so several level-up rows can be concatenated.
	/// </summary>
	public static string GetStringArmourLifeLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int armourLife = _armour.GetLifeValue( characterId );
		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Life" );
		value = message.Replace( "[VALUE]", armourLife.ToString() );

		string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + _armour.GetLifeValue( characterId, _level );
		value += addValue;

		return value + "\n";
	}


	/// <summary>
	/// Current reload value formatted with float.ToString, so the decimal separator follows the
	/// current culture.
	/// </summary>
	public static string GetStringArmourReload( BCR_UserData_Armour _armour )
	{
		float currentReload = _armour.GetReloadValue();
		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Reload" );
		value = message.Replace( "[VALUE]", currentReload.ToString() );

		return value;
	}


	/// <summary>
	/// The projection is linear. With current reload 2.0, reload_lvup 0.5, current level 3 and
	/// _level 5, difLevel is 2 and the arrow shows 3.
	/// </summary>
	public static string GetStringArmourReloadLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		float currentReload = _armour.GetReloadValue();
		float reloadLvup = _armour.GetParam().reload_lvup;
		// difLevel is negative when _level is below the armour's level, which projects a lower
		// value rather than clamping.
		float difLevel = _level - _armour.GetLevel();

		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Reload" );
		value = message.Replace( "[VALUE]", currentReload.ToString() );

		string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( currentReload + ( reloadLvup * difLevel ) );
		value += addValue;

		return value + "\n";
	}


	/// <summary>
	/// Current range value formatted with float.ToString.
	/// </summary>
	public static string GetStringArmourRange( BCR_UserData_Armour _armour )
	{
		float currentRange = _armour.GetRangeValue();
		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Range" );
		value = message.Replace( "[VALUE]", currentRange.ToString() );

		return value;
	}


	/// <summary>
	/// Same linear projection as the reload variant, using range_lvup from the master data: current
	/// + range_lvup * (_level - current level).
	/// </summary>
	public static string GetStringArmourRangeLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		float currentRange = _armour.GetRangeValue();
		float rangeLvup = _armour.GetParam().range_lvup;
		float difLevel = _level - _armour.GetLevel();

		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Correction_Range" );
		value = message.Replace( "[VALUE]", currentRange.ToString() );

		string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( currentRange + ( rangeLvup * difLevel ) );
		value += addValue;

		return value + "\n";
	}


	/// <summary>
	/// Current automatic burst gauge value placed into the UI_Common_ArmourSkill_3 template.
	/// </summary>
	public static string GetStringArmourBurstguageAuto( BCR_UserData_Armour _armour )
	{
		float currentBurstguageAuto = _armour.GetBurstguageAutoValue();
		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_3" );
		value = message.Replace( "[VALUE]", currentBurstguageAuto.ToString() );

		return value;
	}


	/// <summary>
	/// Projects the automatic burst gauge with burstguage_auto_lvup per level, in the same way as
	/// the reload and range variants.
	/// </summary>
	public static string GetStringArmourBurstguageAutoLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		float currentBurstguageAuto = _armour.GetBurstguageAutoValue();
		float burstguageAutoLvup = _armour.GetParam().burstguage_auto_lvup;
		float difLevel = _level - _armour.GetLevel();

		string value = string.Empty;
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_3" );
		value = message.Replace( "[VALUE]", currentBurstguageAuto.ToString() );

		string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( currentBurstguageAuto + ( burstguageAutoLvup * difLevel ) );
		value += addValue;

		return value + "\n";
	}


	/// <summary>
	/// One line per weak attribute. Each line pairs the localized attribute name with the same
	/// master weak_value, which does not change with level.
	/// </summary>
	public static string GetStringArmourWeak( BCR_UserData_Armour _armour )
	{
		int[] WeakAttributes = _armour.GetParam().weak_attribute;
		int weakValue = _armour.GetParam().weak_value;

		string weak = string.Empty;
		for( int i = 0; i < WeakAttributes.Length; i++ )
		{
			// An attribute id missing from the master data is logged and skipped, so the output
			// can have fewer lines than the array has entries.
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( WeakAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + WeakAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_5" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", weakValue.ToString() );
				weak += messege;

				// Lines are separated, not terminated, by "\n", so a single attribute yields no
				// newline.
				if( i < WeakAttributes.Length - 1 )
				{
					weak += "\n";
				}
			}
		}
		

		return weak;
	}


	/// <summary>
	/// Lists every other-resist attribute with the armour's current value from GetOtherValue; the
	/// same value is shown for each attribute.
	/// </summary>
	public static string GetStringArmourOther( BCR_UserData_Armour _armour )
	{
		int[] OtherAttributes = _armour.GetParam().other_resist_attribute;
		float otherValue = _armour.GetOtherValue();

		string other = string.Empty;
		for( int i = 0; i < OtherAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( OtherAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + OtherAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_4" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", otherValue.ToString() );
				other += messege;

				if( i < OtherAttributes.Length - 1 )
				{
					other += "\n";
				}
			}
		}

		return other;
	}


	/// <summary>
	/// Unlike GetStringArmourOther, the shown value is the master base other_resist_value, not
	/// GetOtherValue. The projection is that base plus other_resist_value_levelup times the level
	/// difference.
	/// </summary>
	public static string GetStringArmourOtherLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		int[] OtherAttributes = _armour.GetParam().other_resist_attribute;
		float otherValue = _armour.GetParam().other_resist_value;
		float levelupOtherValue = _armour.GetParam().other_resist_value_levelup;

		string value = string.Empty;
		float difLevel = _level - _armour.GetLevel();

		for( int i = 0; i < OtherAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( OtherAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + OtherAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_4" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", otherValue.ToString() );

				// The projected text is built every time, but it is appended only when the target
				// level differs from the current one, so an equal level shows the plain value
				// without an arrow.
				string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( otherValue + ( levelupOtherValue * difLevel ) ).ToString() + "[-]";
				if( _armour.GetLevel() != _level )
				{
					messege += addValue;
				}

				value += messege;

				if( i < OtherAttributes.Length - 1 )
				{
					value += "\n";
				}
			}
		}

		// The trailing "\n" is added even when no attribute was found, so the result is never an
		// empty string.
		return value + "\n";
	}


	/// <summary>
	/// Lists each power attribute with the armour's current power from GetPowerValue.
	/// </summary>
	public static string GetStringArmourPowerToLoadout( BCR_UserData_Armour _armour )
	{
		int[] PowerAttributes = _armour.GetParam().power_attribute;
		float power = _armour.GetPowerValue();

		string powerToLoadout = string.Empty;
		for( int i = 0; i < PowerAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( PowerAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + PowerAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_2" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", power.ToString() );
				powerToLoadout += messege;

				if( i < PowerAttributes.Length - 1 )
				{
					powerToLoadout += "\n";
				}
			}
		}

		return powerToLoadout;
	}


	/// <summary>
	/// Uses the master base power and power_lvup rather than GetPowerValue. With power 10,
	/// power_lvup 2 and a level difference of 3, the arrow shows 16.
	/// </summary>
	public static string GetStringArmourPowerToLoadoutLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		int[] PowerAttributes = _armour.GetParam().power_attribute;
		float power = _armour.GetParam().power;
		float powerLvup = _armour.GetParam().power_lvup;

		string value = string.Empty;
		float difLevel = _level - _armour.GetLevel();

		for( int i = 0; i < PowerAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( PowerAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + PowerAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill_2" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", power.ToString() );

				string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( power + ( powerLvup * difLevel ) ).ToString() + "[-]";
				if( _armour.GetLevel() != _level )
				{
					messege += addValue;
				}
				
				value += messege;

				if( i < PowerAttributes.Length - 1 )
				{
					value += "\n";
				}
			}
		}

		return value + "\n";
	}


	/// <summary>
	/// Resist values depend on the character, so the current BCR_UserData character is used, as in
	/// GetStringArmourLife.
	/// </summary>
	public static string GetStringArmourAttribute( BCR_UserData_Armour _armour )
	{
		int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int[] ResistAttributes = _armour.GetParam().resist_attribute;
		int attributeValue = _armour.GetResistAttributeValue( characterId );

		string attribute = string.Empty;
		for( int i = 0; i < ResistAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( ResistAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + ResistAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", attributeValue.ToString() );
				attribute += messege;

				if( i < ResistAttributes.Length - 1 )
				{
					attribute += "\n";
				}
			}
		}


		return attribute;
	}


	/// <summary>
	/// The base here is the character-specific GetResistAttributeValue, and the increment is added
	/// in integer arithmetic. With base 5, resist_value_levelup 2 and a difference of 2, the arrow
	/// shows 9.
	/// </summary>
	public static string GetStringArmourAttributeLevelUp( BCR_UserData_Armour _armour, int _level )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		int characterId = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
		int[] ResistAttributes = _armour.GetParam().resist_attribute;
		int attributeValue = _armour.GetResistAttributeValue( characterId );
		int levelupAttributeValue = _armour.GetParam().resist_value_levelup;

		string value = string.Empty;
		// Declared int, unlike the float difference in the other level-up builders, so no
		// fractional projection can appear here.
		int difLevel = _level - _armour.GetLevel();
		for( int i = 0; i < ResistAttributes.Length; i++ )
		{
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( ResistAttributes[ i ] );
			if( addAttribute == null )
			{
				UnityEngine.Debug.LogWarning( "Not found parameter attributeID=" + ResistAttributes[ i ] );
			}
			else
			{
				string messege = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourSkill" );
				string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
				messege = messege.Replace( "[SKILL]", skillName ).Replace( "[VALUE]", attributeValue.ToString() );

				string addValue = arrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + ( attributeValue + ( levelupAttributeValue * difLevel ) ).ToString() + "[-]";
				if( _armour.GetLevel() != _level )
				{
					messege += addValue;
				}


				value += messege;

				if( i < ResistAttributes.Length - 1 )
				{
					value += "\n";
				}
			}
		}


		return value + "\n";
	}

	/// <summary>
	/// -1 is the sentinel for "no preview attribute" and is what the three-argument overload checks
	/// for.
	/// </summary>
	public static string GetStringLoadoutAttribute( BCR_UserData_Loadout _loadout, int _horizonNum )
	{
		return GetStringLoadoutAttribute( _loadout, _horizonNum, -1 );
	}


	/// <summary>
	///  _addAttributeId を _loadout に加えたときの属性
	/// </summary>
	public static string GetStringLoadoutAttribute( BCR_UserData_Loadout _loadout, int _horizonNum, int _addAttributeId )
	{
		// Builds the loadout's attribute names into rows of _horizonNum. With names A to E and
		// _horizonNum 2 the result is A|B, newline, C|D, newline, E, where | is the partition
		// message.
		string message = string.Empty;
		int count = 0;

		// The attribute list is copied into a new List so adding the preview id never changes the
		// loadout's own list.
		List<int> attributeids = new List<int>( _loadout.GetAttributeList() );
		if( _addAttributeId != -1 )
		{
			attributeids.Add( _addAttributeId );
		}

		int maxValue = attributeids.Count;


		for( int index = 0; index < maxValue; index++ )
		{
			int value = attributeids[ index ];
			BCR_List_Attribute addAttribute = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( value );

			// The preview attribute is always the last entry, so only that entry is wrapped in the
			// BCR_UIStatus.StringUp template before its name is filled in.
			if( ( _addAttributeId != -1 ) && ( maxValue - 1 == index ) )
			{
				message += BCR_UIStatus.StringUp;
				message = message.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name ) );
			}
			else
			{
				message += OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, addAttribute.key_name );
			}

			// count tracks entries on the current row and drops back to 0 after each line break.
			count++;

			// No separator follows the final entry. With _horizonNum zero or negative, count never
			// equals it, so every entry stays on one row.
			if( ( maxValue - 1 ) != index )
			{
				if( _horizonNum == count )
				{
					message += "\n";
					count = 0;
				}
				else
				{
					message += OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Partition" );
				}
			}
		}

		return message;
	}

	/// <summary>
	/// Wraps a single attribute's localized name in the UI_Customize_Attribute template.
	/// </summary>
	public static string LoadoutAttribute( int _id )
	{
		BCR_List_Attribute add = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( _id );
		string value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Attribute" );

		return value.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, add.key_name ) );
	}

	/// <summary>
	/// Same as LoadoutAttribute, but with BCR_UI_DEFINE.LABEL_TAG_GIFT put in front of the
	/// template.
	/// </summary>
	public static string LoadoutAttributeSelect( int _id )
	{
		BCR_List_Attribute add = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( _id );
		string value = BCR_UI_DEFINE.LABEL_TAG_GIFT + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_Attribute" );

		return value.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, add.key_name ) );
	}


	/// <summary>
	/// Same lookup, placed into the UI_Customize_AttributeGet template.
	/// </summary>
	public static string LoadoutAttributeGet( int _id )
	{
		BCR_List_Attribute add = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( _id );
		string value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_AttributeGet" );

		return value.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, add.key_name ) );
	}


	/// <summary>
	/// Same lookup, placed into the UI_Customize_AttributeLearn template.
	/// </summary>
	public static string LoadoutAttributeLearn( int _id )
	{
		BCR_List_Attribute add = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetAttribute( _id );
		string value = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_AttributeLearn" );

		return value.Replace( "[VALUE]", OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Attribute, add.key_name ) );
	}


	/// <summary>
	/// The burst name comes from the Skill sheet, not the UI or Attribute sheets used by the other
	/// builders.
	/// </summary>
	public static string GetStringBurstName( BCR_List_Burst _burst )
	{
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourBurst" );
		string skillName = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, _burst.key_name );

		return message.Replace( "[VALUE]", skillName );
	}


	/// <summary>
	/// Shows the armour's current gauge from GetBurstGuage.
	/// </summary>
	public static string GetStringBurstGauge( BCR_UserData_Armour _armour )
	{
		string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourBurstGuage" );

		return message.Replace( "[VALUE]", _armour.GetBurstGuage().ToString() );
	}


	/// <summary>
	/// Joins a padded arrow and the update template into one string, then fills "[VALUE]" with the
	/// master burstguage value rather than the armour's current gauge.
	/// </summary>
	public static string GetStringBurstGaugeUpgrade( BCR_UserData_Armour _armour )
	{
		string arrow = "  " + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );
		arrow += "  " + OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_ArmourBurstGuageUpdate" );

		return arrow.Replace( "[VALUE]", _armour.GetParam().burstguage.ToString() );
	}

	/// <summary>
	/// Returns only the arrow and the gauge value, with no label, for display after a separately
	/// built label.
	/// </summary>
	public static string GetStringBurstGaugeCustomize( BCR_UserData_Armour _armour )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );
		arrow += BCR_UI_DEFINE.LABEL_TAG_GIFT + _armour.GetBurstGuage();

		return arrow;
	}


	public static string GetStringBurstHelp( BCR_List_Burst _burst )
	{
		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.Skill, _burst.key_help );
	}


	/// <summary>
	/// Repeats the rank symbol _rank times; zero or a negative rank gives an empty string.
	/// </summary>
	public static string GetStringRank(int _rank)
	{
		string starStr = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI,"UI_Common_Rank" );	// ★
		string buffer = string.Empty;

		for(int loopCount=0; loopCount<_rank; loopCount++)
		{
			buffer += starStr;
		}

		return buffer;
	}


	/// <summary>
	/// _type is 1-based: 1, 2 and 3 pick the three keys in order. Any other value makes the list
	/// indexer throw ArgumentOutOfRangeException.
	/// </summary>
	public static string GetStringTypeArmour(int _type)
	{
		List<string> typeMessageKey = new List<string>()
		{
			"UI_Common_Helmet",
			"UI_Common_Clothes",
			"UI_Common_Accessory",
		};

		return OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI,typeMessageKey[_type-1]);
	}

	/// <summary>
	/// Fills the UI_Customize_LV template with the current and maximum level.
	/// </summary>
	public static string GetLevelBuildUp(int _nowLevel,int _maxLevel)
	{
		string mes = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_LV" ).Replace("[VALUE1]", _nowLevel.ToString( )).Replace( "[VALUE2]", _maxLevel.ToString( ) );

		return mes;
	}
	/// <summary>
	/// Builds the current-level text, an arrow, and the next level against the same maximum from
	/// UI_Customize_BuildLV.
	/// </summary>
	public static string GetLevelBuildUp( int _nowLevel, int _nextLevel, int _maxLevel )
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		// 現在
		string now = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_LV" ).Replace( "[VALUE1]", _nowLevel.ToString( ) ).Replace( "[VALUE2]", _maxLevel.ToString( ) );

		// 次
		string next = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_BuildLV" ).Replace( "[VALUE1]", _nextLevel.ToString( ) ).Replace( "[VALUE2]", _maxLevel.ToString( ) );

		string mes = now + arrow + next;

		return mes;
	}

	/// <summary>
	/// The right side keeps the current level but shows the new maximum _maxLevelnext, for a change
	/// in the maximum rather than in the level.
	/// </summary>
	public static string GetLevelBuildUpEx( int _nowLevel, int _maxLevel, int _maxLevelnext)
	{
		string arrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow" );

		// 現在
		string now = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_LV" ).Replace( "[VALUE1]", _nowLevel.ToString( ) ).Replace( "[VALUE2]", _maxLevel.ToString( ) );

		// 次
		string next = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Customize_EXBuildLV" ).Replace( "[VALUE1]", _nowLevel.ToString( ) ).Replace( "[VALUE2]", _maxLevelnext.ToString( ) );

		string mes = now + arrow + next;

		return mes;
	}

	/// <summary>
	/// Distinct non-zero categories from the loadout master list, sorted ascending; category 0 is
	/// left out.
	/// </summary>
	public static List<int> GetParamLoadoutCategoryList()
	{
		// The HashSet removes duplicate categories before the list is sorted.
		HashSet<int> categoryHash = new HashSet<int>();

		foreach( var loadoutParam in OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList() )
		{
			if( loadoutParam.category != 0 )
			{
				categoryHash.Add( loadoutParam.category );
			}
		}

		var returnList = categoryHash.ToList();
		returnList.Sort( (x,y) => x - y );

		return returnList;
	}


	/// <summary>
	/// Only rewards whose type is 4 can count as new; the local save is then asked whether that
	/// value has been seen through GachaArmour.
	/// </summary>
	public static bool IsNewArmour( BCR.Network.Task.Reward _reward )
	{		
		if( _reward.type == 4 )
		{
			if( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.GachaArmour( _reward.value ) == false )
			{
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// System.Environment.NewLine is "\r\n" on Windows and "\n" elsewhere, so what counts as a
	/// newline depends on the platform.
	/// </summary>
	public static bool IsContainsNewLine( string _value )
	{
		return _value.Contains( System.Environment.NewLine );
	}


	/// <summary>
	/// A string with fewer text elements than UTF-16 chars holds surrogate pairs or combining
	/// sequences. Either one returns true, so a letter with a combining accent is also rejected.
	/// </summary>
	public static bool IsConstainsEmoji( string _value )
	{
		var s = new System.Globalization.StringInfo( _value );
		// Surrogatペアを考慮
		if( s.LengthInTextElements < _value.Length ) return true;

		// "一応サロゲートペアexists"
		for( int i = 0; i < _value.Length; i++ )
		{
			// This loop catches lone surrogates that StringInfo may count as separate elements, so
			// the first test alone would pass them.
			if( char.IsSurrogate( _value[ i ] ) ) return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false after opening the 5028 error popup, and the popup's callback closes it. The
	/// newline check runs first, so a string that breaks both rules shows only the newline error.
	/// </summary>
	public static bool IsCheckStr( string _str )
	{
		// change line check
		if( IsContainsNewLine(_str))
		{
			string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_5028_TextBoxError3" );
			BCR_PopupManager.Instance.OpenWindow5028( message, () => BCR_PopupManager.Instance.Close() );

			return false;
		}


		// check emoji
		if( IsConstainsEmoji(_str))
		{
			string message = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage( BCR_ParamMessageManager.Sheet.UI, "UI_Window_5028_TextBoxError4" );
			BCR_PopupManager.Instance.OpenWindow5028( message, () => BCR_PopupManager.Instance.Close() );

			return false;
		}

		return true;
	}

	/// <summary>
	/// True once the saved and current values are at least _update apart in either direction. With
	/// save 10, now 13.5 and update 3 the difference 3.5 passes.
	/// </summary>
	public static bool IsMassiveUpdateComplete( float _save, float _now, float _update )
	{
		if( UnityEngine.Mathf.Abs( _save - _now ) >= _update )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Collects every loadout whose first required item id is positive, the item-gated ones, with
	/// no hidden, enemy-only or ownership filtering. need_item must have at least one entry.
	/// </summary>
	public static List<BCR_List_Loadout> GetLoadoutDevelopment()
	{
		List<BCR_List_Loadout> param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();
		List<BCR_List_Loadout> returnBuffer = new List<BCR_List_Loadout>();

		for( int i = 0 ; i < param.Count ; i++ )
		{
			if( param[i].need_item[0] > 0 )
			{
				returnBuffer.Add( param[i] );
			}
		}
		
		return returnBuffer;
	}

	/// <summary>
	/// Counts item-gated loadouts that the player could develop now: not hidden, not enemy-only,
	/// not owned, not flagged in the local save, and with every required item held in sufficient
	/// amount.
	/// </summary>
	public static int GetLoadoutBlueprintComp()
	{
		List<BCR_List_Loadout> param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();

		int completedNum = 0;
		int hasitemNum = 0;
		int consumeitemNum = 0;
		bool isBlueprintComp = true;

		for(int index = 0; index<param.Count; index++)
		{
			if( param[index].need_item[0] <= 0 )
			{
				continue;
			}

			// 隠しロードアウト除外
			if( param[ index ].hidden != 0 )
			{
				continue;
			}

			// 敵限定ロードアウト除外
			if( param[ index ].enemy_only != 0 )
			{
				continue;
			}

			if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().HasLoadout( param[ index ].id ) )
			{
				continue;
			}
			if( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsDevelopmentLoadoutID( param[ index ].id ) )
			{
				continue;
			}

			// need_item and item_value are read as parallel arrays, so item_value must be at least
			// as long as need_item.
			for( int itemNum = 0; itemNum<param[index].need_item.Length; itemNum++ )
			{
				hasitemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( param[index].need_item[itemNum] );
				consumeitemNum = param[index].item_value[itemNum];
				// One short item is enough to fail the loadout, and the break skips the remaining
				// items.
				if( consumeitemNum > hasitemNum )
				{
					isBlueprintComp = false;
					break;
				}
			}
			if( isBlueprintComp )
			{
				completedNum++;
			}
			else
			{
				// The flag is reset for the next loadout because it is declared outside the outer
				// loop.
				isBlueprintComp = true;
			}
		}
		
		return completedNum;
	}

	/// <summary>
	/// Counts loadouts that need no items (first need_item at or below zero) and are not hidden,
	/// enemy-only, owned, timed out or flagged in the local save.
	/// </summary>
	public static int GetLoadoutDevelopmentCash()
	{
		List<BCR_List_Loadout> param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();

		int completedNum = 0;

		for( int index = 0 ; index < param.Count ; index++ )
		{
			// 隠しロードアウト除外
			if( param[ index ].hidden != 0 )
			{
				continue;
			}

			// 敵限定ロードアウト除外
			if( param[ index ].enemy_only != 0 )
			{
				continue;
			}

			// 持ってる場合は除外
			if( OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Loadout().HasLoadout( param[ index ].id ) )
			{
				continue;
			}

			if( param[ index ].need_item[ 0 ] > 0 ) //  IDチケットの必要数
			{
				continue;
			}

			if( IsLoadoutDevelopmentTimeOut( param[ index ] ) )
			{
				continue;
			}

			if( OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsDevelopmentLoadoutID( param[ index ].id ) )
			{
				continue;
			}

			completedNum++;
		}

		return completedNum;

	}

	/// <summary>
	/// The two counts cannot overlap, because one takes only need_item[0] &gt; 0 and the other only
	/// need_item[0] &lt;= 0.
	/// </summary>
	public static int GetLoadoutDevelopmentNum()
	{
		return GetLoadoutBlueprintComp() + GetLoadoutDevelopmentCash();
	}

	/// <summary>
	/// Returns the list of visible item-gated loadouts, not a number, where the player holds at
	/// least one unit of any required item.
	/// </summary>
	public static List<BCR_List_Loadout> GetHaveBlueprintNum()
	{
		List<BCR_List_Loadout> param = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadoutList();
		List<BCR_List_Loadout> returnBuffer = new List<BCR_List_Loadout>();

		int HasitemNum = 0;
		for( int index = 0 ; index < param.Count ; index++ )
		{
			if( param[ index ].need_item[ 0 ] <= 0 )
			{
				continue;
			}

			// 隠しロードアウト除外
			if( param[ index ].hidden != 0 )
			{
				continue;
			}

			// 敵限定ロードアウト除外
			if( param[ index ].enemy_only != 0 )
			{
				continue;
			}

			for( int itemNum = 0 ; itemNum < param[ index ].need_item.Length ; itemNum++ )
			{
				HasitemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( param[ index ].need_item[ itemNum ] );
				// Holding any amount of any one required item is enough; the loop stops at the
				// first match.
				if( HasitemNum > 0 )
				{
					returnBuffer.Add( param[ index ] );
					break;
				}
			}
		}
		
		return returnBuffer;
	}

	/// <summary>
	/// True when the loadout is neither hidden nor enemy-only and the player holds at least one
	/// unit of any id in need_item.
	/// </summary>
	public static bool IsHaveBluePrint( BCR_List_Loadout param )
	{
		// 隠しロードアウト除外
		if( param.hidden != 0 )
		{
			return false;
		}

		// 敵限定ロードアウト除外
		if( param.enemy_only != 0 )
		{
			return false;
		}

		int hasitemNum = 0;
		bool isHaveBlueprint = false;

		for( int itemIdx = 0 ; itemIdx < param.need_item.Length ; itemIdx++ )
		{
			if( param.hidden != 0 )
			{
				continue;
			}

			if( param.enemy_only != 0 )
			{
				continue;
			}

			hasitemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( param.need_item[ itemIdx ] );

			if( hasitemNum > 0 )
			{
				isHaveBlueprint = true;
				break;
			}
		}

		return isHaveBlueprint;
	}


	/// <summary>
	/// True only when every required item is held in at least its item_value amount; an empty
	/// need_item array gives true.
	/// </summary>
	public static bool IsLoadoutBlueprintComp( BCR_List_Loadout param )
	{
		bool isBlueprintComp = true;

		int hasitemNum = 0;
		int consumeitemNum = 0;

		for( int itemNum = 0 ; itemNum < param.need_item.Length ; itemNum++ )
		{
			hasitemNum = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.GetItemNum( param.need_item[ itemNum ] );
			consumeitemNum = param.item_value[ itemNum ];
			if( consumeitemNum > hasitemNum )
			{
				isBlueprintComp = false;
				break;
			}
		}

		return isBlueprintComp;
	}

	/// <summary>
	/// A limit_time of 0 means no limit. Otherwise the loadout times out once GetRealTime reaches
	/// limit_time, and an equal time already counts as timed out.
	/// </summary>
	public static bool IsLoadoutDevelopmentTimeOut( BCR_List_Loadout param )
	{
		if( param.limit_time == 0 )
		{
			return false;
		}

		if( param.limit_time > OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetRealTime() )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// After the time limit, only a loadout whose items are fully collected stays active. Before
	/// it, holding any required item, or needing none (first need_item exactly 0), is enough.
	/// </summary>
	public static bool IsLoadoutDevelopmentActive( BCR_List_Loadout param )
	{
		if( IsLoadoutDevelopmentTimeOut( param ) )
		{
			if( IsLoadoutBlueprintComp( param ) )
			{
				return true;
			}
			return false;
		}

		if( IsHaveBluePrint( param ) )
		{
			return true;
		}
		if( param.need_item[ 0 ] == 0 )
		{
			return true;
		}

		return false;
	}


}
