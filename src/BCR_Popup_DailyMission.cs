/*
 * Shows the daily mission popup, but Setup only sends the request. When the request completes, the
 * response's mission detail is stored and drives the body, progress, record and clear-term labels,
 * the progress gauge and the reward. At 100 percent or more it also applies the clear styling.
 * Update rewrites the remaining-time label every frame from the stored detail's time and does
 * nothing until the response has arrived.
 */
using UnityEngine;
using LitJson;

using BCR.Network.Task;

public class BCR_Popup_DailyMission : BCR_PopupController
{
	/// <summary>
	/// Shape of the JSON text in the mission detail; title_key selects the body message on the
	/// Dailymission sheet.
	/// </summary>
	private class DailyJson
	{
		public string title_key			= string.Empty;
		public string value_key			= string.Empty;
	}

	[System.Serializable]
	public class DailyInfo
	{
		public OBMEREX_UILabel		achievement;
		public OBMEREX_UILabel		percent;
		public OBMEREX_UILabel		time;
		public OBMEREX_UILabel		missionClearTerms;
		public OBMEREX_UILabel		record;

		public GameObject		clear;

		public BCR_UIIcon		icon;
		public UISlider			guage;
	}

	[System.Serializable]
	public class DailyReward
	{
		public OBMEREX_UILabel			name;
		public UISprite				m_ItemIcon;
	}

	private const string ItemAtlas	= "BCR_UIImg_Item01_Atlas";

	[SerializeField]		private OBMEREX_UILabel					m_Body;

	[SerializeField]		private DailyInfo					m_Daily;
	[SerializeField]		private DailyReward					m_Reward;

	private DailyMissionDetail									m_DailyDetail;
	private DailyJson											m_DailyJson;
	private BCR_List_Armour										m_ArmourList;
	private BCR_List_Item										m_item;

	private void Start()
	{

	}

	private void Update()
	{
		if(m_DailyDetail == null)
		{
			return;
		}

		m_Daily.time.text	= OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance.Time().GetLimitTime( m_DailyDetail.time );
	}

	public void Setup()
	{
		BCR_NetworkInterface.RequestDailyMission( NetworkMBRewardComplete, NetworkMBInfoError );
	}

	private void NetworkMBRewardComplete( OBMEREX.Network.HttpConnection.ResponseParamBase _res )
	{
		BCR.Network.Task.TaskTopDailyMission.HttpResponseParam res = _res as BCR.Network.Task.TaskTopDailyMission.HttpResponseParam;

		BCR_ParamMessageManager mgr_m		= OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_ParamMessageManager.Sheet sheet		= BCR_ParamMessageManager.Sheet.UI;

		m_DailyDetail	= res.dailymission;

		int nowVal		= m_DailyDetail.now;
		int mokuhyo		= m_DailyDetail.value;

		// Progress is capped at the target so the gauge never passes full and the terms text never
		// shows more than the goal: 15 of 10 becomes 10 of 10 and a gauge of 1.
		if( nowVal > mokuhyo )
		{
			nowVal = mokuhyo;
		}

		m_DailyJson			= JsonMapper.ToObject<DailyJson>( m_DailyDetail.txt );

		m_Daily.achievement.text					= mgr_m.GetMessage( sheet , "UI_Common_DailyMissionAchievement" );
		m_Daily.percent.text						= mgr_m.GetMessage( sheet , "UI_Common_MissionAchievementPercent" ).Replace( "[VALUE]" , m_DailyDetail.per.ToStringBCR() );
		m_Body.text									= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.Dailymission , m_DailyJson.title_key ).Replace( "[VALUE]" , m_DailyDetail.value.ToStringBCR() );
		// The record label key is built by appending the mission type, so type 3 reads
		// UI_Window_5006_Record3.
		m_Daily.record.text							= mgr_m.GetMessage( sheet , "UI_Window_5006_Record" + m_DailyDetail.type );
		m_Daily.missionClearTerms.text				= mgr_m.GetMessage( sheet , "UI_Common_MissionClearTerms" ).Replace( "[VALUE1]" , nowVal.ToStringBCR() ).Replace( "[VALUE2]" , mokuhyo.ToStringBCR() );

		m_Daily.guage.value							= ( float )nowVal / ( float )mokuhyo;

		m_Daily.icon.Setup( BCR_UIIcon.Type.DailyMission );
		
		// SetReward must run before MissionClear, which wraps the reward name label's current text
		// in the clear body template.
		SetReward( mgr_m );

		//目標値まで行ったかのチェック
		if( m_DailyDetail.per >= 100 )
		{
			MissionClear( mgr_m , sheet );
		}
	}

	private void NetworkMBInfoError( int _error )
	{

	}

	private void SetReward( BCR_ParamMessageManager in_param )
	{
		int type			= m_DailyDetail.reward.type;
		int value			= m_DailyDetail.reward.value;
		string text			= string.Empty;
		string atlasName	= string.Empty;
		string spName		= string.Empty;

		// Types 1 and 2 use fixed item sprites with the amount in their message. Types 3 to 6 look
		// up title, armour, loadout or item master data by value. Any other type leaves text,
		// sprite and atlas empty.
		switch( type )
		{
			case 1:
			{
				text		+= in_param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_5006_Reward1" ).Replace( "[VALUE]" , value.ToStringBCR() );
				spName		= "UIImg_Item1";
				atlasName	= ItemAtlas;

				break;
			}
				
			case 2:
			{
				text		+= in_param.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_5006_Reward2" ).Replace( "[VALUE]" , value.ToStringBCR() );
				spName		= "UIImg_Item2";
				atlasName	= ItemAtlas;

				break;
			}
				
			case 3:
			{
				BCR_List_Title title_data	= OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetTitle( value );

				text		= in_param.GetMessage( BCR_ParamMessageManager.Sheet.Title , title_data.name_key );
				spName		= title_data.icon;
				atlasName	= ItemAtlas;

				break;
			}
				
			case 4:
			{
				// Only the armour case keeps its master row in a field; the other cases use
				// locals.
				m_ArmourList = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour( value );

				text		= in_param.GetMessage( BCR_ParamMessageManager.Sheet.Armour , m_ArmourList.key_name );
				spName		= m_ArmourList.icon;
				atlasName	= m_ArmourList.icon_atlas;

				break;
			}
				
			case 5:			//ロードアウトじゃー
			{
				BCR_List_Loadout loadout_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetLoadout( value );
				
				text		= in_param.GetMessage( BCR_ParamMessageManager.Sheet.Skill , loadout_data.name_key );
				spName		= loadout_data.asset_icon;
				atlasName	= loadout_data.asset_icon_atlas;
				
				break;
			}
				
			case 6:
			{
				BCR_List_Item item_data = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetItem( value );

				text		= in_param.GetMessage( BCR_ParamMessageManager.Sheet.Skill , item_data.key_name );
				spName		= item_data.icon;
				atlasName	= item_data.icon_atlas;

				break;
			}
		}
		
		m_Reward.name.text					= text;
		
		// The icon is requested through the BCR_UIRequestImage on the reward sprite object.
		BCR_UIRequestImage setImage	= m_Reward.m_ItemIcon.GetComponent<BCR_UIRequestImage>();
		setImage.Request( atlasName, spName );
	}

	private void MissionClear( BCR_ParamMessageManager in_param , BCR_ParamMessageManager.Sheet u_sheet )
	{
		m_Daily.icon.Setup( BCR_UIIcon.Type.DailyMissionClear);
		m_Daily.clear.SetActive( true );
		
		m_Daily.percent.text							= in_param.GetMessage( u_sheet , "UI_Common_MissionAchievementPercentClear" ).Replace( "[VALUE]" , m_DailyDetail.per.ToStringBCR() );
		// Recolors the sprite on the gauge's first child to the gift label color.
		UISprite guageColor							= m_Daily.guage.transform.GetChild( 0 ).gameObject.GetComponent<UISprite>();
		guageColor.color							= BCR_UI_DEFINE.LABEL_COLOR_GIFT;
		// Reuses the reward text already set by SetReward as [VALUE], so a second call would wrap
		// the template around itself.
		m_Reward.name.text						= in_param.GetMessage( u_sheet , "UI_Window_5006_Body" ).Replace( "[VALUE]" , m_Reward.name.text );
	}
}
