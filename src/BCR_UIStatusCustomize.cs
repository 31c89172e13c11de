/*
 * Fills one loadout stat row. Setup picks a formatter from the Loadout value, reads that stat from
 * the loadout data and writes it to the serialized label. Some stats are written as plain numbers,
 * and others go through UI message templates whose "[VALUE]" placeholder is replaced. The SetLabel
 * overloads instead write numbers passed in by the caller, prefixed with the gift label tag.
 */
using UnityEngine;

public class BCR_UIStatusCustomize : MonoBehaviour
{
	/// <summary>
	/// Template meant for the SetLabel overloads that take a string, where "[VALUE]" is swapped for
	/// the number.
	/// </summary>
	static public string StringUp = BCR_UI_DEFINE.LABEL_TAG_GIFT + "[VALUE][-]";

    public enum Loadout
	{
		LifeDamage = 0,
		BulletCapacity,
		Dispersion,
		FiringSpeed,
		Accuracy,
		Range,
		Explosion,
		ATTRIBUTE,
		NONE,
	}

	[SerializeField]
	private OBMEREX_UILabel m_label;

	[SerializeField]
    private UISprite m_icon;

	private TweenAlpha m_tweenAlpha;
	private BCR_UIIcon m_abilityIcon;

    /// <summary>
    /// ATTRIBUTE and NONE have no case here, so for them the label keeps whatever text it already
    /// had.
    /// </summary>
    public void Setup(BCR_UserData_Loadout _loadout, Loadout _type)
    {
		switch(_type)
		{
		case Loadout.LifeDamage:
			InitLifeDamage(_loadout);
			break;
		case Loadout.BulletCapacity:
			InitCapacity(_loadout);
			break;
		case Loadout.FiringSpeed:
			InitFiringSpeed(_loadout);
			break;
		case Loadout.Dispersion:
			InitDispersion(_loadout);
			break;
		case Loadout.Accuracy:
			InitAccuracy(_loadout);
			break;
		case Loadout.Range:
			InitRange(_loadout);
			break;

		case Loadout.Explosion:
			InitExplosion(_loadout);
			break;
		}
    }

	public void SetLabel(int _data)
	{
		m_label.text = BCR_UI_DEFINE.LABEL_TAG_GIFT + _data.ToString();
	}

	public void SetLabel(float _data)
	{
		m_label.text = BCR_UI_DEFINE.LABEL_TAG_GIFT + _data.ToString();
	}

	/// <summary>
	/// Only the "[VALUE]" placeholder in _str is substituted, and the gift tag is prepended in
	/// front of the result.
	/// </summary>
	public void SetLabel(int _data, string _str)
	{
		m_label.text = BCR_UI_DEFINE.LABEL_TAG_GIFT + _str.Replace("[VALUE]", _data.ToString());
	}

	public void SetLabel(float _data, string _str)
	{
		m_label.text = BCR_UI_DEFINE.LABEL_TAG_GIFT + _str.Replace("[VALUE]", _data.ToString());
	}

	public void InitLifeDamage( BCR_UserData_Loadout _data )
	{
		int damage = _data.GetLifeDamage( -1 );
		m_label.text = damage.ToString();
	}

	public void InitCapacity( BCR_UserData_Loadout _data )
	{
		int capacity = _data.GetBulletCapacity();
		m_label.text = capacity.ToString();
	}

	public void InitFiringSpeed( BCR_UserData_Loadout _data )
	{
		// With a capacity of one bullet or fewer, the row shows a fixed UI message instead of a
		// speed number.
		if( _data.GetBulletCapacity() <= 1 )
		{
			m_label.text = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Customize_W_BuildUp_No");
		}
		else
		{
			float firingSpeed = _data.GetFiringSpeed();
			m_label.text = firingSpeed.ToString();
		}
	}

	public void InitDispersion( BCR_UserData_Loadout _data )
	{
		m_label.text = _data.GetDispersionString();
	}

	public void InitAccuracy( BCR_UserData_Loadout _data )
	{
		// The template text comes from the UI message sheet, and its "[VALUE]" is replaced by the
		// accuracy.
		string parse = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_Percent");
		m_label.text = parse.Replace("[VALUE]", _data.GetAccuracy().ToString());

	}

	public void InitRange( BCR_UserData_Loadout _data )
	{
		string parse = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
		m_label.text = parse.Replace("[VALUE]", _data.GetRange().ToString());
	}

	/// <summary>
	/// Toggles this row's whole GameObject, so a loadout without explosion hides the row, and the
	/// text is only written when the row is shown.
	/// </summary>
	public void InitExplosion( BCR_UserData_Loadout _data )
	{
		bool explosion = _data.IsExplosion();

		gameObject.SetActive( explosion );

		if( explosion == true )
		{
			string parse = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_LoadoutStatus_UnitMeter");
			m_label.text = parse.Replace("[VALUE]", _data.GetExplosionRange().ToString());
		}
	}
}
