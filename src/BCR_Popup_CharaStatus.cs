/*
 * Fills a character status popup from one owned character: a title built from a message template,
 * name, help and battle type text, icon, level, XP text, the three parameter numbers and four
 * slider gauges. Both Setup overloads write the same fields through the same template lookups and
 * both finish with SetGuage. They differ in where the master data comes from. The first asks the
 * character for it with GetParam. The second takes it as an argument and builds the title from its
 * key_name on the Character sheet instead of from the character's GetName.
 */
using UnityEngine;

public class BCR_Popup_CharaStatus : BCR_PopupController
{
	/// <summary>
	/// Label and image references filled in the inspector; every Setup call writes all of them, so
	/// each must be assigned.
	/// </summary>
	[System.Serializable]
	public struct StatusUI
	{
		public OBMEREX_UILabel					name;		//キャラ名
		public OBMEREX_UILabel					lv;			//現在のキャラのレベル
		public OBMEREX_UILabel					help;		//キャラのヘルプ文章
		public OBMEREX_UILabel					battleType;	//キャラのバトルタイプ（近距離　中距離　遠距離）
		public OBMEREX_UILabel					xp;
		public BCR_UIRequestImage			physicalImage;	//アイコンの対象画像
		public GameObject					lvCapObj;
	}
	[System.Serializable]
	public struct PhysicalUI
	{
		public OBMEREX_UILabel			life;			//体力
		public OBMEREX_UILabel			endurance;		//持久力
		public OBMEREX_UILabel			speed;			//移動速度	
	}
	/// <summary>
	/// Sliders written only by SetGuage, one per gauge including XP.
	/// </summary>
	[System.Serializable]
	public struct PhisicalGuage	//体力　持久力　移動力ゲージ
	{
		public UISlider			xp;
		public UISlider			life;
		public UISlider			endurance;
		public UISlider			speed;
	}

	[SerializeField] private OBMEREX_UILabel		m_CharaName;	//キャラクター名

	[SerializeField] private StatusUI			m_Status;
	[SerializeField] private PhysicalUI			m_Phisical;
	[SerializeField] private PhisicalGuage		m_Guage;

	private	BCR_UserData_Character				m_Chara;

	/// <summary>セットアップ</summary>
	public void Setup( BCR_UserData_Character in_chara )
	{
		BCR_ParamMessageManager mgr_m = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;
		BCR_List_Character list_data = in_chara.GetParam();

		// The UI template's [VALUE] placeholder is replaced by the character's display name, the
		// same text put into m_Status.name below.
		string titles = mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Window_2008_Title" ).Replace( "[VALUE]" , in_chara.GetName() );

		SetupTitle( titles );
		
		//ステータス情報セットアップ
		m_Status.name.text			= in_chara.GetName();
		m_Status.help.text			= in_chara.GetHelp();
		m_Status.battleType.text	= in_chara.GetBattleType();
		m_Status.physicalImage.Request( list_data.icon_atlas , list_data.icon );
		m_Status.lv.text			= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Common_CharaInfo_Lv" ).Replace( "[VALUE]" , in_chara.GetLevel().ToString() );

		// At max level the XP label shows the fixed max-level message and the level-cap marker is
		// shown. Otherwise it shows current and next-level XP (exp 120 and next 200 turn [VALUE1]
		// into 120 and [VALUE2] into 200) and the marker is hidden. Both branches set the marker,
		// so a reused popup never keeps the previous character's state.
		if( in_chara.IsLevelMax() )
		{
			m_Status.xp.text			= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Home_XPNumLvMax" );
			m_Status.lvCapObj.SetActive( true );
		}
		else
		{
			m_Status.xp.text		= mgr_m.GetMessage( BCR_ParamMessageManager.Sheet.UI , "UI_Home_XPNum" ).Replace( "[VALUE1]" , in_chara.GetExp().ToString() ).
																											 Replace( "[VALUE2]" , in_chara.GetExpNextLevel().ToString() );
			m_Status.lvCapObj.SetActive( false );
		}

		//パラメータ情報セットアップ
		m_Phisical.life.text		= in_chara.GetLifeParameter().ToString();
		m_Phisical.endurance.text	= in_chara.GetEnduranceParameter().ToString();
		m_Phisical.speed.text		= in_chara.GetMoveSpeedParameter().ToString();

		//ゲージセットアップ
		SetGuage( in_chara );
		Debug.Log("in_chara.GetParam().key_help : " + in_chara.GetParam().key_help);
	}

	/// <summary>セットアップ</summary>
	public void Setup( BCR_List_Character in_charaList , BCR_UserData_Character in_charaData )
	{
		BCR_ParamMessageManager mgr_m = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance;

		BCR_List_Character	list_data		= in_charaList;		//キャラクターマスターデータ
		BCR_UserData_Character	user_data	= in_charaData;		//キャラクター所持している時のデータ

		BCR_ParamMessageManager.Sheet sheet		= BCR_ParamMessageManager.Sheet.Character;
		BCR_ParamMessageManager.Sheet u_sheet	= BCR_ParamMessageManager.Sheet.UI;

		// Unlike the single-argument overload, the title name comes from the master row's key_name
		// looked up on the Character sheet, while the name label below still uses the character's
		// GetName.
		string titles = mgr_m.GetMessage( u_sheet , "UI_Window_2008_Title" ).Replace( "[VALUE]" , mgr_m.GetMessage( sheet , list_data.key_name ) );

		SetupTitle( titles );

		m_Status.name.text			= in_charaData.GetName();
		m_Status.help.text			= in_charaData.GetHelp();
		m_Status.battleType.text	= in_charaData.GetBattleType();
		m_Status.lv.text			= mgr_m.GetMessage( u_sheet , "UI_Common_CharaInfo_Lv" ).Replace( "[VALUE]" , in_charaData.GetLevel().ToString() );

		if( in_charaData.IsLevelMax() )
		{
			m_Status.xp.text		= mgr_m.GetMessage( u_sheet , "UI_Home_XPNumLvMax" );
			m_Status.lvCapObj.SetActive( true );
		}
		else
		{
			m_Status.xp.text		= mgr_m.GetMessage( u_sheet , "UI_Home_XPNum" ).Replace( "[VALUE1]" , in_charaData.GetExp().ToString() ).
																			Replace( "[VALUE2]" , in_charaData.GetExpNextLevel().ToString() );
			m_Status.lvCapObj.SetActive( false );
		}
		m_Status.physicalImage.Request( list_data.icon_atlas , list_data.icon );

		m_Phisical.life.text		= user_data.GetLifeParameter().ToString();
		m_Phisical.endurance.text	= user_data.GetEnduranceParameter().ToString();
		m_Phisical.speed.text		= user_data.GetMoveSpeedParameter().ToString();

		//ゲージセットアップ
		SetGuage( user_data );
	}

	/// <summary>
	/// Pushes the character's gauge getters into the four sliders; the XP slider is forced to 0 at
	/// max level, matching the max-level XP text that both Setup overloads show.
	/// </summary>
	private void SetGuage( BCR_UserData_Character in_chara )
	{
		if(!in_chara.IsLevelMax())
		{
			m_Guage.xp.value			= in_chara.GetExpGauge();
		}
		else
		{
			m_Guage.xp.value			= 0.0f;
		}
		m_Guage.life.value				= in_chara.GetLifeGauge();
		m_Guage.endurance.value			= in_chara.GetEnduranceGauge();
		m_Guage.speed.value				= in_chara.GetMoveSpeedGauge();
	}
}
