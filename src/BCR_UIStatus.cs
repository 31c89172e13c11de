/*
 * A Unity component that fills one status row of a menu with a loadout stat, an ability name and
 * icon, or free text, and fades the row with an alpha tween. Setup with a loadout and a Loadout
 * kind picks the source per stat: some stats write the bare number to m_label, some fill a
 * localized message by replacing "[VALUE]", and Explosion shows or hides the whole object. The two
 * ability overloads forward to one shared method with the other source passed as null. m_label is
 * written without a null check on every value path, so it must be assigned in the inspector.
 */
using UnityEngine;

/// <summary>
/// BCR UISTATUS
/// </summary>
public class BCR_UIStatus : MonoBehaviour 
{

	#region Enum

	/////
	// Type 追加する場合は、BCR_MenuStatusの同名のenum値を変更しないと不具合の元になります
	/////
	
	public enum Loadout
	{
		LifeDamage,		//攻撃力
		BulletCapacity,	//最大携帯弾数
		Dispersion,		//拡散
		FiringSpeed,	//射速
		Accuracy,		//命中率
		Range,			//射程
		Explosion,		//爆発範囲
	}

	/// <summary>
	/// Display style of the row; it is stored in m_type and handed out by GetStatusType, and no
	/// method here branches on it.
	/// </summary>
	public enum Type
	{
		Gauge,	//ゲージ表記
		Num,		//数値表記
		Attribute,	//文章表記
	}

	#endregion

	#region Variable

	/////
	// inspecter
	/////
	
	public Type m_type;

	[SerializeField] OBMEREX_UILabel m_label = null;
	/// <summary>
	/// SetupEmpty writes this label without a null check, while SetAbility checks it first.
	/// </summary>
	[SerializeField] OBMEREX_UILabel m_nameLabel = null;
	/// <summary>
	/// Only used as the object on which SetAbility looks up the BCR_UIIcon component.
	/// </summary>
	[SerializeField] UISprite m_icon = null;
	[SerializeField] UISlider m_sliderUp = null;

	/// <summary>
	/// Template for a raised value: the gift tag, then "[VALUE]", then "[-]"; ReplaceStringUp fills
	/// it.
	/// </summary>
	public static string StringUp = BCR_UI_DEFINE.LABEL_TAG_GIFT + "[VALUE][-]";

	/////
	// For Tween.
	/////
	TweenAlpha m_tweenAlpha = null;

	/////
	// For Ability.
	/////	
	BCR_UIIcon m_abilityIcon = null;

	#endregion

	#region Get&Set

	public BCR_UIStatus.Type GetStatusType(){return m_type;}

	#endregion
	
	#region Setup

	public void Setup(BCR_UserData_Loadout _loadout, BCR_UIStatus.Loadout _type)
	{
		// 上昇分のゲージは現状ゲージのみ表示を行える。
		if( m_sliderUp != null )
		{
			// The raised-value gauge is cleared on every Setup, whichever stat kind follows.
			m_sliderUp.value = 0.0f;
		}

		switch(_type)
		{
			case BCR_UIStatus.Loadout.LifeDamage:
			{
				// Life damage depends on the current character, so its ID is read from the
				// user-data singleton before asking the loadout.
				int id = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Character().GetID();
				int value = _loadout.GetLifeDamage(id);

				//値を表示。
				m_label.text = value.ToString();
			}
				break;

			case BCR_UIStatus.Loadout.BulletCapacity:
			{
				int value = _loadout.GetBulletCapacity();
				int valueMax = BCF_OutGame_Utility.GetLoadoutBulletCapacityMax();
				// value is an int, so the int overload is chosen; the maximum is cast only to
				// match that overload's float parameter.
				Setup(value, (float)valueMax);				
			}
				break;
					
			case BCR_UIStatus.Loadout.FiringSpeed:
			{
				float value = _loadout.GetFiringSpeed();
				float valueMax = BCF_OutGame_Utility.GetLoadoutFiringSpeedMax();
				Setup(value, valueMax);
			}
				break;

			case BCR_UIStatus.Loadout.Dispersion:
			{
				float value = _loadout.GetDispersion();
				float valueMax = BCF_OutGame_Utility.GetLoadoutBulletDispersionMax();
				Setup(value, valueMax);
			}
				break;

			case BCR_UIStatus.Loadout.Accuracy:
			{
				// The percent template is looked up by key and its "[VALUE]" is replaced with the
				// accuracy, so the unit text comes from the message sheet.
				string mes = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Percent");
				m_label.text = mes.Replace("[VALUE]", _loadout.GetAccuracy().ToString());
			}
				break;
				
			case BCR_UIStatus.Loadout.Range:
			{
				string mes = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
				m_label.text = mes.Replace("[VALUE]", _loadout.GetRange().ToString());
			}
				break;

			case BCR_UIStatus.Loadout.Explosion:
			{
				bool active = _loadout.IsExplosion();
				// With no explosion the whole GameObject is hidden rather than just a gauge.
				SetActiveGauge( active );

				// ゲージ表示は出来ない。

				if( active == true ){
					// The label is only written when active, so a hidden row keeps whatever text
					// it had before.
					Setup( _loadout.GetExplosionRange().ToString() );
				}
			}
				break;
		}
	}

	/// <summary>
	/// Clears both labels and hides the ability icon, but leaves the object's active state and the
	/// up slider untouched.
	/// </summary>
	public void SetupEmpty()
	{
		m_label.text = string.Empty;
		m_nameLabel.text = string.Empty;

		// NoneAbility用の初期化
		if( m_abilityIcon != null ){
			m_abilityIcon.SetActive(false);
		}
	}

	/////
	// Ability
	/////
	public void Setup(BCR_UserData_Loadout _loadout, BCR_List_Ability _abilityParam)
	{
		// Loadout abilities pass null for the character.
		SetupAbility(_loadout, null, _abilityParam);
	}
		
	public void Setup(BCR_UserData_Character _character, BCR_List_Ability _abilityParam)
	{
		// Character abilities pass null for the loadout.
		SetupAbility(null, _character, _abilityParam);
	}
	
	void SetupAbility(BCR_UserData_Loadout _loadout, BCR_UserData_Character _character, BCR_List_Ability _abilityParam)
	{
	}	

	public static string ReplaceStringUp(string _value)
	{
		// Example: "12" gives LABEL_TAG_GIFT + "12[-]".
		return StringUp.Replace("[VALUE]", _value);
	}

	#endregion

	#region Tween

	public void Play(bool forward)
	{
		// The tween is fetched from this GameObject on first Play and then kept.
		if(m_tweenAlpha == null)
		{
			m_tweenAlpha = GetComponent<TweenAlpha>();
		}
		
		if(m_tweenAlpha==null)
		{
			// Without a TweenAlpha the call does nothing.
			return;
		}
		
		m_tweenAlpha.Play(forward);
	}
	
	public bool IsPlaying()
	{
		if(m_tweenAlpha == null)
		{
			// Returns false until Play has run once, because only Play fills m_tweenAlpha.
			return false;
		}
		
		// Counts as playing while the tween component is enabled.
		return m_tweenAlpha.enabled;
	}

	#endregion

	#region Common

	void Setup(int _value, float _max)
	{
		// Only the value's text reaches the label; the maximum does not change it.
		m_label.text = _value.ToString();
	}

	void Setup(float _value, float _max)
	{
		m_label.text = _value.ToString();
	}

	#endregion

	/////
	// Public.
	/////

	public void Setup(string _text)
	{
		m_label.text = _text;
	}

	public void SetActive(bool _active)
	{
		// Toggles the whole GameObject, which also stops its tween from updating.
		gameObject.SetActive( _active );
	}
	
	public void SetActiveGauge(bool _active)
	{
		// Same effect as SetActive: the whole row is shown or hidden.
		gameObject.SetActive( _active );
	}

	/////
	// 文字列編集。
	/////
	string GetStringUnitMeter(string _value, string _valueUp)
	{
		// Both the unit template and the arrow text come from the UI message sheet.
		string mesMeter = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
		string mesArrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow");

		string txtUp = mesMeter.Replace("[VALUE]", _valueUp.ToString());
		string txtValue = mesMeter.Replace("[VALUE]", _value.ToString());

		// Result is the old value in the unit template, the arrow, then the gift tag, the new
		// value in the same template and "[-]"; for "10" and "12" that is unit(10) + arrow + tag +
		// unit(12) + "[-]".
		return txtValue + mesArrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + txtUp + "[-]";
	}

	string GetStringPercent (string _value, string _valueUp)
	{
		// Same layout as GetStringUnitMeter, using the percent template instead of the meter one.
		string mesMeter = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Percent");
		string mesArrow = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Arrow");
		
		string txtUp = mesMeter.Replace("[VALUE]", _valueUp.ToString());
		string txtValue = mesMeter.Replace("[VALUE]", _value.ToString());
		
		return txtValue + mesArrow + BCR_UI_DEFINE.LABEL_TAG_GIFT + txtUp + "[-]";
	}

	/////
	// For Ability
	/////
	void SetAbility(BCR_List_Ability abilityParam)
	{
		// Abilityのためのデータ編集を行う。
		if( m_icon != null && m_abilityIcon == null ){
			// The icon component is looked up once and cached for later calls.
			m_abilityIcon = m_icon.GetComponent<BCR_UIIcon>();
		}
		
		if( m_abilityIcon != null ){
			m_abilityIcon.SetActive(true);
		}

		string name = string.Empty;

		// The ability type is a plain integer code; each listed code picks an icon kind and a name
		// key from the message sheet.
		switch(abilityParam.type)
		{
			// Code 1 sets neither icon nor name, so the name label is cleared.
			case 1:
				// 追加レーキの配置がない
				break;
			case 2:
				m_abilityIcon.Setup(BCR_UIIcon.Type.LifeDamage);				
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_LifeDamage");
				break;
			case 3:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Life);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Life");
				break;
			case 5:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Speed);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Speed");
				break;
			case 4:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Endurance);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Endurance");
				break;
			case 6:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Reload);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Reload");
				break;
			case 7:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Loadout);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Loadout_slot");
				break;
			case 8:
				m_abilityIcon.Setup(BCR_UIIcon.Type.BulletCapacity);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Bulletcapacity");
				break;
			// Code 9 sets a name but leaves the icon as it was.
			case 9:
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Range");
				break;
			case 10:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Firingspeed);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Firingspeed");
				break;
			case 11:
				m_abilityIcon.Setup(BCR_UIIcon.Type.Dispersion);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Dispersion");
				break;
			case 12:
			case 13:
			case 14:
				// Codes 12 to 14, and any code not listed, leave the name empty.
				name = string.Empty;
				break;
			case 15:
				// Code 15 sets a name but leaves the icon as it was.
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_CharaInfo_Lockback");
				break;

			case 16:
				m_abilityIcon.Setup(BCR_UIIcon.Type.ExplosionRadius);
				name = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Explosionradius");
				break;
		}
		
		if( m_nameLabel != null ){
			// The name is written last, after the switch has chosen it.
			m_nameLabel.text  = name;
		}  
	}	
}
