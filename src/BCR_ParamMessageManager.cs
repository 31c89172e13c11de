/*
 * Resolves localized text by sheet and key. When given a message asset, it builds one decrypted
 * BCR_ParamMessage per sheet. GetMessage reads the current language from BCR_MainSystem and
 * dispatches to that sheet's table; if the text comes back empty, it retries once after stripping
 * a trailing control character. Lookups that still fail log a warning and return an empty string.
 */
using System.Collections.Generic;
using UnityEngine;


//---------------------------------------------------------------------------------------------------------
// マスターデータ（ScriptableObject）読み込みクラス
//---------------------------------------------------------------------------------------------------------
public class BCR_ParamMessageManager : OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>
{

	/// <summary>
	/// Values are fixed numbers with 2 unused; None and any value without a case in __GetMessage_
	/// yield an empty string.
	/// </summary>
	public enum Sheet
	{
		None			= 0,
		System			= 1,
		Ingame			= 3,
		Tutorial		= 4,
		Battle			= 5,
		Character		= 6,
		Loadout			= 7,
		Armour			= 8,
		Ability			= 9,
		Title			= 10,
		Skill			= 11,
		Subtitles		= 12,
		UI				= 13,
		Talk			= 14,
		Dailymission	= 15,
		Attribute		= 16,
		MassiveTeamWindow	= UI,
	}


	//=========================================================================================================
	// プロパティ
	//=========================================================================================================
	// Awake後に設定したい場合はSerializeFieldで、設定しないのであればprivate 空にすること
	[SerializeField]
	private	BCR_ParamMessageList		m_messageList;						// メッセージ リスト
	/// <summary>
	/// Built by Initialize; each holds the decrypted tables of one sheet.
	/// </summary>
	private BCR_ParamMessage			m_SysMessage;
	private BCR_ParamMessage			m_InGameMessage;
	private BCR_ParamMessage			m_TutorialMessage;
	private BCR_ParamMessage			m_BattleMessage;
	private BCR_ParamMessage			m_CharacterMessage;
	private BCR_ParamMessage			m_LoadoutMessage;
	private BCR_ParamMessage			m_ArmourMessage;
	private BCR_ParamMessage			m_AbilityMessage;
	private BCR_ParamMessage			m_TitleMessage;
	private BCR_ParamMessage			m_SkillMessage;
	private BCR_ParamMessage			m_SubtitlesMessage;
	private BCR_ParamMessage			m_UIMessage;
	private BCR_ParamMessage			m_TalkMessage;
	private BCR_ParamMessage			m_DailyMissionMessage;
	private BCR_ParamMessage			m_AttributeMessage;


	//=========================================================================================================
	// 初期化
	//-- Monobehaviour --
	//=========================================================================================================
	protected override void Initialize()
	{
		// Each constructor decrypts its whole sheet up front, so all decryption happens here at
		// once; a sheet left null in the asset throws when its list is read.
		m_SysMessage			= new BCR_ParamMessage( m_messageList.sys.list );
		m_InGameMessage			= new BCR_ParamMessage( m_messageList.ingame.list );
		m_TutorialMessage		= new BCR_ParamMessage( m_messageList.tutorial.list );
		m_BattleMessage			= new BCR_ParamMessage( m_messageList.battle.list );
		m_CharacterMessage		= new BCR_ParamMessage( m_messageList.character.list );
		m_LoadoutMessage		= new BCR_ParamMessage( m_messageList.loadout.list );
		m_ArmourMessage			= new BCR_ParamMessage( m_messageList.armour.list );
		m_AbilityMessage		= new BCR_ParamMessage( m_messageList.ability.list );
		m_TitleMessage			= new BCR_ParamMessage( m_messageList.title.list );
		m_SkillMessage			= new BCR_ParamMessage( m_messageList.skill.list );
		m_SubtitlesMessage		= new BCR_ParamMessage( m_messageList.subtitles.list );
		m_UIMessage				= new BCR_ParamMessage( m_messageList.ui.list );
		m_TalkMessage			= new BCR_ParamMessage( m_messageList.talk.list );
		m_DailyMissionMessage 	= new BCR_ParamMessage( m_messageList.dailymission.list );
		m_AttributeMessage 		= new BCR_ParamMessage( m_messageList.attribute.list );
	}




	public void SetParamList( BCR_ParamMessageList a_paramMessageList )
	{
		// Re-running Initialize drops the old per-sheet objects and decrypts the new asset.
		m_messageList = a_paramMessageList;
		Initialize();
	}

	//---------------------------------------------------------------------------------------------------------
	// メッセージの取得
	//---------------------------------------------------------------------------------------------------------
	public string GetMessage( Sheet a_sheet, string a_key )
	{
		// The language is read fresh on every call, so a language change applies to the next
		// lookup.
		SystemLanguage lang = OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.GetLanguage();
		return GetMessage( lang, a_sheet, a_key );
	}

	public string GetMessage( Sheet a_sheet, string a_key, string[] a_args )
	{
		// A string[] binds as the params object[], so {0} is a_args[0]; too few args for the
		// placeholders makes string.Format throw FormatException.
		return string.Format( GetMessage( a_sheet, a_key ), a_args );
	}

	public string GetMessage( SystemLanguage a_language, Sheet a_sheet, string a_key )
	{
		return _GetMessage( a_language, a_sheet, a_key, 1 );	// 見つからない際の字数変換は最大一回してくれ
	}


	/// <summary>
	/// Recursive lookup in which a_count is the number of retries left.
	/// </summary>
	private string _GetMessage( SystemLanguage a_language, Sheet a_sheet, string a_key , int a_count )
	{
		string message = string.Empty;

		// The count going below 0 means the retry was already used, so the key is reported as not
		// found.
		if( a_count < 0 )
		{	// 見つからなかったかも・・・
			Debug.LogWarning( a_sheet + " : " + a_key + ".is not found" );
			return string.Empty;
		}

		// Empty keys stop here, before the retry step below reads the last character.
		if( string.IsNullOrEmpty( a_key ) )
		{
			Debug.LogWarning( a_sheet + " : " + a_key + ".is empty" );
			return string.Empty;
		}

		// マッチしたか
		message = __GetMessage_( a_language, a_sheet, a_key );
		// An empty result counts as missing, so the Unknown table's empty values and unsupported
		// languages also end in the not-found warning.
		if( !string.IsNullOrEmpty( message ) ) 
			return message;

		// 文字を切り詰めて、予備を見つけよ
		char last = a_key[a_key.Length-1];//文字列の最後の文字を取る
		// Example: "title\r" misses, and '\r' is a control character, so the retry looks up
		// "title". A key ending in a normal character is retried unchanged, and the following
		// call, with count -1, logs not found.
		if( char.IsControl( last ) == true ) //文字が制御文字か調べる
		{	// 末尾が制御文字なら切り詰める
			a_key = a_key.Remove( a_key.Length-1 , 1 );
		}

		// 正規表現での代用文字や制御文字を消すと被る可能性がアリ
		// エスケープが必用なことはあったので、切捨をやめて通常使用できる制御文字以外が
		// 見つからなかった時に、使用するようにしました

		return _GetMessage( a_language , a_sheet , a_key , --a_count );	
	}

	//---------------------------------------------------------------------------------------------------------
	// メッセージの取得
	//---------------------------------------------------------------------------------------------------------
	private string __GetMessage_( SystemLanguage a_language, Sheet a_sheet, string a_key )
	{
		string message = string.Empty;

		// MassiveTeamWindow has the same value as UI, so it takes the UI case.
		switch( a_sheet )
		{
		case Sheet.System:			message = m_SysMessage.GetText( a_language, a_key );			break;
		case Sheet.Ingame:			message = m_InGameMessage.GetText( a_language, a_key );			break;
		case Sheet.Tutorial:		message = m_TutorialMessage.GetText( a_language, a_key );		break;
		case Sheet.Battle:			message = m_BattleMessage.GetText( a_language, a_key );			break;
		case Sheet.Character:		message = m_CharacterMessage.GetText( a_language, a_key );		break;
		case Sheet.Loadout:			message = m_LoadoutMessage.GetText( a_language, a_key );		break;
		case Sheet.Armour:			message = m_ArmourMessage.GetText( a_language, a_key );			break;
		case Sheet.Ability:			message = m_AbilityMessage.GetText( a_language, a_key );		break;
		case Sheet.Title:			message = m_TitleMessage.GetText( a_language, a_key );			break;
		case Sheet.Skill:			message = m_SkillMessage.GetText( a_language, a_key );			break;
		case Sheet.Subtitles:		message = m_SubtitlesMessage.GetText( a_language, a_key );		break;
		case Sheet.UI:				message = m_UIMessage.GetText( a_language, a_key );				break;
		case Sheet.Talk:			message = m_TalkMessage.GetText( a_language, a_key );			break;
		case Sheet.Dailymission:	message = m_DailyMissionMessage.GetText( a_language, a_key );	break;
		case Sheet.Attribute:		message = m_AttributeMessage.GetText( a_language, a_key );		break;

		default: break;
		}

		// Empty when the sheet has no case or the key is missing from that language's table.
		return message;
	}
}
