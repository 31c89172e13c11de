/*
 * Fills an armour info panel from a user armour record: name, level, max level, rank, and one
 * type-specific section. Head and body armour show the helmet section with an attribute string.
 * Accessories show the accessory section with a burst name, gauge and scrolling help text, with
 * the burst looked up by id in the singleton param manager. A second Setup overload previews an
 * upgrade, so its gauge combines current and upgraded values. The serialized fields must be wired
 * in the inspector before Setup is called.
 */
using UnityEngine;

public class BCR_UIArmourInfo : MonoBehaviour
{
	#region SerializeField

	[SerializeField]
	private BCR_UIIcon			m_icon;
	[SerializeField]
	private OBMEREX_UILabel			m_nameLabel;
	[SerializeField]
	private OBMEREX_UILabel			m_levelLabel;
	[SerializeField]
	private OBMEREX_UILabel			m_maxLevelLabel;
	[SerializeField]
	private OBMEREX_UILabel			m_rankLabel;

	/// <summary>
	/// Groups the widgets used only by accessory armour; toggling root hides or shows the whole
	/// section at once.
	/// </summary>
	[System.Serializable]
	public class Accessory
	{
		public GameObject		root;
		public OBMEREX_UILabel		burstLabel;
		public OBMEREX_UILabel		gaugeLabel;
		public BCR_UIScrollText	scrollText;
	}
	[SerializeField]
	private	Accessory			m_accessory;

	/// <summary>
	/// Holds the section used for both head and body armour, not only helmets.
	/// </summary>
	[System.Serializable]
	public class Helmet
	{
		public GameObject		root;
		public OBMEREX_UILabel		effectLabel;
	}
	[SerializeField]
	private Helmet				m_helmet;

	#endregion


	public void Setup( BCR_UserData_Armour _armour )
	{
		if( _armour == null )
		{
			Debug.LogError( "armour is null" ); return;
		}

		// param supplies the rank and burst_id used by the lookups below.
		BCR_List_Armour param = _armour.GetParam();

		// name
		m_nameLabel.text	= _armour.GetName();

		// lv
		bool bMaxLevel		= false;
		m_levelLabel.text	= BCF_OutGame_Utility.GetStringArmourLv( _armour, out bMaxLevel );
		// At max level the max-level label is cleared, so no cap is shown beside the level.
		if( bMaxLevel == false )
		{
			m_maxLevelLabel.text	= BCF_OutGame_Utility.GetStringArmourLvMax( _armour );
		}
		else
		{
			m_maxLevelLabel.text = string.Empty;
		}

		// rank
		m_rankLabel.text	= BCF_OutGame_Utility.GetStringRank( param.rank );

		// setup
		if( _armour.IsHead() || _armour.IsBody() )
		{
			// Exactly one section root is made active. Armour that is none of head, body or
			// accessory leaves both roots as the previous call set them.
			m_accessory.root.SetActive( false );
			m_helmet.root.SetActive( true );

			// 兜パラメータ
			m_helmet.effectLabel.text	= BCF_OutGame_Utility.GetStringArmourAttribute( _armour );
		}
		else if( _armour.IsAccessory() )
		{
			m_accessory.root.SetActive( true );
			m_helmet.root.SetActive( false );

			// アクセサリパラメータ
			BCR_List_Burst burst	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst( param.burst_id );
			if( burst == null )
			{
				Debug.LogError( "not found burst parameter : " + param.burst_id );
			}

			m_accessory.burstLabel.text		= BCF_OutGame_Utility.GetStringBurstName( burst );
			m_accessory.gaugeLabel.text		= BCF_OutGame_Utility.GetStringBurstGauge( _armour );
			string help						= BCF_OutGame_Utility.GetStringBurstHelp( burst );
			// scrollText takes the full help string and handles its own scrolling display.
			m_accessory.scrollText.Setup( help );
		}
	}

	/// <summary>
	/// Upgrade preview: name, level, rank, attribute and burst all come from _upgrade_armour, while
	/// the gauge starts from the current _armour.
	/// </summary>
	public void Setup( BCR_UserData_Armour _armour, BCR_UserData_Armour _upgrade_armour )
	{
		if( _armour == null )
		{
			Debug.LogError( "armour is null" ); return;
		}

		BCR_List_Armour upgrade_param = _upgrade_armour.GetParam();

		// name
		m_nameLabel.text	= _upgrade_armour.GetName();

		// lv
		bool bMaxLevel		= false;
		m_levelLabel.text	= BCF_OutGame_Utility.GetStringArmourLv( _upgrade_armour, out bMaxLevel );
		if( bMaxLevel == false )
		{
			m_maxLevelLabel.text	= BCF_OutGame_Utility.GetStringArmourLvMax( _upgrade_armour );
		}
		else
		{
			m_maxLevelLabel.text = string.Empty;
		}

		// rank
		m_rankLabel.text	= BCF_OutGame_Utility.GetStringRank( upgrade_param.rank );

		// setup
		if( _upgrade_armour.IsHead() || _upgrade_armour.IsBody() )
		{
			m_accessory.root.SetActive( false );
			m_helmet.root.SetActive( true );

			// 兜パラメータ
			m_helmet.effectLabel.text	= BCF_OutGame_Utility.GetStringArmourAttribute( _upgrade_armour );
		}
		else if( _upgrade_armour.IsAccessory() )
		{
			m_accessory.root.SetActive( true );
			m_helmet.root.SetActive( false );

			// アクセサリパラメータ
			BCR_List_Burst upgrade_burst	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst( upgrade_param.burst_id );
			if( upgrade_burst == null )
			{
				Debug.LogError( "not found burst parameter : " + upgrade_param.burst_id );
			}

			m_accessory.burstLabel.text		= BCF_OutGame_Utility.GetStringBurstName( upgrade_burst );
			m_accessory.gaugeLabel.text		= BCF_OutGame_Utility.GetStringBurstGauge( _armour );
			// Appends the upgrade's gauge string to the current gauge string, so both values
			// appear in one label.
			m_accessory.gaugeLabel.text		= m_accessory.gaugeLabel.text
											+ BCF_OutGame_Utility.GetStringBurstGaugeUpgrade( _upgrade_armour );
			string help						= BCF_OutGame_Utility.GetStringBurstHelp( upgrade_burst );
			m_accessory.scrollText.Setup( help );
		}
	}

	/// <summary>
	/// Shows or hides the whole panel GameObject, children included.
	/// </summary>
	public void SetActive( bool _active )
	{
		this.gameObject.SetActive( _active );
	}
}
