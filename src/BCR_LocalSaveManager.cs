/*
 * Keeps the game's local save data as two JSON blobs stored through OBMEREX_EncryptedPlayerPrefs:
 * one device-wide system record and a list of per-user records. Initialize sets the encryption
 * keys and then loads system data before user data. Most setters change the in-memory object and
 * then at once reserialize and save its whole blob. User accessors work on mpCurrentUserData, an
 * entry of mUserDatas picked at load time or by SetupCurrentUserSaveData. An empty stored blob is
 * treated as altered data: PlayerPrefs is wiped and IsErrorData reports it. A debug GUI shows some
 * of the values and can reset them.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// ローセーブマネージャー
/// </summary>
public class BCR_LocalSaveManager : OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>
{
	#region プロパティ
	/// <summary>
	/// Points at an element of mUserDatas, not a separate object, so edits made through it are
	/// persisted when SaveUserDatas serializes the whole list. It stays null if LoadUserDatas
	/// returns early on a data error.
	/// </summary>
	private BCR_LocalSaveUserData mpCurrentUserData = null;
	/// <summary>
	/// Set by CheckDataError during loading and read through IsErrorData; SetDataError lets callers
	/// clear or force it.
	/// </summary>
	private bool mDataError = false;
	#endregion


	#region データーメンバ変数
	/// <summary>
	/// LoadSystemData replaces this whole object with the deserialized one, so the initial instance
	/// is kept only when no system data is stored.
	/// </summary>
	private BCR_LocalSaveSystemData mSystemData = new BCR_LocalSaveSystemData();
	private List<BCR_LocalSaveUserData> mUserDatas = new List<BCR_LocalSaveUserData>();


	/// <summary>
	/// Key names under which the two JSON blobs are stored; renaming either one makes data saved
	/// under the old name unreachable.
	/// </summary>
	private string mSystemDataStr = "mSystemData";
	private string mUserDatasStr = "mUserDatas";
	#endregion


	#region 公開パブリック関数
	/// <summary>
	/// 端末毎に決められたIDを取得
	/// </summary>
	/// <returns></returns>
	public string GetDeviceId()
	{
		return mSystemData.GetDeviceId();
	}
	/// <summary>
	/// Each setter in this block changes the in-memory system object and then writes the whole
	/// system blob and flushes PlayerPrefs, so one call means one disk save.
	/// </summary>
	public void SetDeviceId( string id )	{ mSystemData.SetDeviceId( id ); SaveSystemData(); }

	public int GetAssetAppVer()				{ return mSystemData.GetAssetAppVer(); }
	public void SetAssetAppVer( int version){ mSystemData.SetAssetAppVer( version ); SaveSystemData(); }

	/// <summary>
	/// Ids are kept as strings in the system data and parsed back by the getters, so with the
	/// default "0" GetCharaId and GetUserId return 0.
	/// </summary>
	public void SetCharaId( int charaId )		{ mSystemData.SetCharaId( charaId.ToString() ); SaveSystemData(); }
	public int GetCharaId()						{ return int.Parse( mSystemData.GetCharaId() ); }
	public void SetUserId( int userId )			{ mSystemData.SetUserID( userId.ToString() ); SaveSystemData(); }
	public int GetUserId()						{ return int.Parse( mSystemData.GetUserID() ); }
	public string GetUserIdString()				{ return mSystemData.GetUserID(); }

	/// <summary>
	/// The user-data accessors all go through mpCurrentUserData and need a current user; each
	/// setter rewrites the list of every user, not only the current one.
	/// </summary>
	public void SetReadInfo( int id )			{ mpCurrentUserData.SetReadInfo( id ); SaveUserDatas(); }
	public bool IsReadInfo( int id )			{ return mpCurrentUserData.IsReadInfo( id ); }

	public void SetReadTitle( int id )			{ mpCurrentUserData.SetReadTitle( id ); SaveUserDatas(); }
	public bool IsReadTitle( int id )			{ return mpCurrentUserData.IsReadTitle( id ); }

	public bool GetAgreement()					{ return mpCurrentUserData.GetAgreement(); }
	public void SetAgreement( bool flag )		{ mpCurrentUserData.SetAgreement( flag ); SaveUserDatas(); }

	public void AddLoadout( int loadoutId ) 	{ mpCurrentUserData.AddLoadout( loadoutId ); SaveUserDatas(); }
	public bool HasLoadout( int loadoutId ) 	{ return mpCurrentUserData.HasLoadout( loadoutId ); }

	public void AddArmour( int armourId ) 		{ mpCurrentUserData.AddArmour( armourId ); SaveUserDatas(); }
	public bool HasArmour( int armourId ) 		{ return mpCurrentUserData.HasArmour( armourId ); }

	public void AddArmourGacha( int armourId ) 	{ mpCurrentUserData.AddArmourGacha( armourId ); SaveUserDatas(); }
	public bool GachaArmour( int armourId ) 	{ return mpCurrentUserData.GachaArmour( armourId ); }


	public bool GetOverlayHelp()				{ return mpCurrentUserData.GetOverlay(); }
	public void SetOverlayHelp( bool flag )		{ mpCurrentUserData.SetOverlay( flag ); SaveUserDatas(); }

	public void AddSelectCharcter( int id )		{ mpCurrentUserData.AddSelectCharcter( id ); SaveUserDatas(); }
	public bool IsSelectCharcter( int id )		{ return mpCurrentUserData.IsSelectCharcter( id ); }

	public void AddTutorialID( int id )			{ mpCurrentUserData.AddTutorialID( id ); SaveUserDatas(); }
	public bool IsEndTutorial( int id )			{ return mpCurrentUserData.IsEndTutorial( id ); }

	public bool GetOverlayMulti()				{ return mpCurrentUserData.GetMultiOverlay(); }
	/// <summary>
	/// Takes no flag, so this call can only turn the multi overlay on.
	/// </summary>
	public void SetOverlayMulti()				{ mpCurrentUserData.SetMultiOverlay(); SaveUserDatas(); }

	public bool GetCutSceneSkip()				{ return mpCurrentUserData.GetCutScene(); }
	public void SetCutSceneSkip( bool flag )	{ mpCurrentUserData.SetCutScene( flag ); SaveUserDatas(); }

	public bool IsInGameUiChange()				{ return mpCurrentUserData.IsInGameUi(); }
	public void SetInGameUiChange( bool flag )	{ mpCurrentUserData.SetInGameUi( flag ); SaveUserDatas(); }
	public bool IsInGamePlayChange()			{ return mpCurrentUserData.IsInGamePlay(); }
	public void SetInGamePlayChange( bool flag ){ mpCurrentUserData.SetInGamePlay( flag ); SaveUserDatas(); }
	public float GetAimNormal()					{ return mpCurrentUserData.GetAimNormal(); }
	/// <summary>
	/// Aim values come in as text and are parsed only when read back through the user data's
	/// getters.
	/// </summary>
	public void SetAimNormal( string aim )		{ mpCurrentUserData.SetAimNormal( aim ); SaveUserDatas(); }
	public float GetAimScope()					{ return mpCurrentUserData.GetAimScope(); }
	public void SetAimScope( string aim )		{ mpCurrentUserData.SetAimScope( aim ); SaveUserDatas(); }

	public void AddReleaseChange( int charaId )			{ mpCurrentUserData.AddReleaseChange( charaId ); SaveUserDatas(); }
	public bool IsReleaseChange( int charaId )			{ return mpCurrentUserData.IsReleaseChange( charaId ); }
	public void AddReleaseMarshaling( int charaId )		{ mpCurrentUserData.AddReleaseMarshaling( charaId ); SaveUserDatas(); }
	public bool IsReleaseMarshaling( int charaId )		{ return mpCurrentUserData.IsReleaseMarshaling( charaId ); }

	public void AddUnlockStage( int stageId )			{ mpCurrentUserData.AddUnlockStage( stageId ); SaveUserDatas(); }
	public bool IsUnlockStage( int stageId )			{ return mpCurrentUserData.IsUnlockStage( stageId ); }
	public void RemoveUnlockStage( int stageId )		{ mpCurrentUserData.RemoveUnlockStage( stageId ); }

	public void AddJoinEventId( int eventId )			{ mpCurrentUserData.AddJoinEventId( eventId ); SaveUserDatas(); }
	public bool IsJoinEventId( int eventId )			{ return mpCurrentUserData.IsJoinEventId( eventId ); }
	public void AddJoinEventIdLog( int eventId )		{ mpCurrentUserData.AddJoinEventIdLog( eventId ); SaveUserDatas(); }
	public bool IsJoinEventIdLog( int eventId )			{ return mpCurrentUserData.IsJoinEventIdLog( eventId ); }

	public void AddDevelopmentLoadoutID( int _id )		{ mpCurrentUserData.AddDevelopmentLoadoutID( _id ); SaveUserDatas(); }
	public bool IsDevelopmentLoadoutID( int _id )		{ return mpCurrentUserData.IsDevelopmentLoadoutID( _id ); }
	public void AddProgressWebViewID( int _id )			{ mpCurrentUserData.AddProgressWebView( _id ); SaveUserDatas(); }
	public bool IsProgressWebViewID( int _id )			{ return mpCurrentUserData.IsProgressWebView( _id ); }

	public bool IsReview()								{ return mpCurrentUserData.IsReview(); }
	public void SetReview( bool flag )					{ mpCurrentUserData.SetReview( flag ); SaveUserDatas(); }

	/// <summary>
	/// ユーザー切り替え
	/// </summary>
	/// <param name="uid"></param>
	public void SetupCurrentUserSaveData( string uid )
	{
		_SetupCurrentUserSaveData( uid );
	}

	/// <summary>
	/// データが改ざんされていたかチェック
	/// </summary>
	/// <returns>true : 改ざん</returns>
	public bool IsErrorData()
	{
		return mDataError;
	}
	public void SetDataError( bool flag )				{ mDataError = flag; }
	#endregion

	#region 基底関数
	/// <summary>
	/// The encryption keys are assigned before either load because both loads read through
	/// OBMEREX_EncryptedPlayerPrefs.
	/// </summary>
	protected override void Initialize()
	{
		// 暗号用
		OBMEREX_EncryptedPlayerPrefs.keys = new string[]
		{
			"KEY_PLACEHOLDER_1",
			"KEY_PLACEHOLDER_2",
			"KEY_PLACEHOLDER_3",
			"KEY_PLACEHOLDER_4",
			"KEY_PLACEHOLDER_5",
		};

		LoadSystemData();
		LoadUserDatas();
	}
	#endregion
	


	#region プライベート関数
	/// <summary>
	/// システムデータをロード
	/// </summary>
	private void LoadSystemData()
	{
		if( OBMEREX_EncryptedPlayerPrefs.HasKey( mSystemDataStr ) )
		{
			string data = OBMEREX_EncryptedPlayerPrefs.GetString( mSystemDataStr );
			// An empty stored string counts as altered data: the check wipes PlayerPrefs and this
			// method returns, leaving the default mSystemData in place.
			if( CheckDataError( data, "Error : SystemData Alteration!!" ) ) { return; }

			mSystemData = LitJson.JsonMapper.ToObject<BCR_LocalSaveSystemData>( data );
		}
	}

	/// <summary>
	/// システムデータをセーブ
	/// </summary>
	private void SaveSystemData()
	{
		// Serializes the full system object and flushes immediately, so a change survives even if
		// the app stops right after a setter.
		OBMEREX_EncryptedPlayerPrefs.SetString( mSystemDataStr, LitJson.JsonMapper.ToJson( mSystemData ) );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// ユーザーデータをロード
	/// </summary>
	private void LoadUserDatas()
	{
		if ( OBMEREX_EncryptedPlayerPrefs.HasKey( mUserDatasStr ) )
		{
			string data = OBMEREX_EncryptedPlayerPrefs.GetString( mUserDatasStr );
			if( CheckDataError( data, "Error : UserData Alteration!!" ) ) { return; }

			// The whole list is replaced by the deserialized one, and its first entry becomes
			// current until SetupCurrentUserSaveData selects another.
			mUserDatas = LitJson.JsonMapper.ToObject<List<BCR_LocalSaveUserData>>( data );
			mpCurrentUserData = mUserDatas[0];
		}
		else
		{
			// On a clean install a placeholder user with uid "0" is created and saved, so a
			// current user exists from the start.
			mpCurrentUserData = CreateNewUser( "0" );
			SaveUserDatas();
		}
	}

	/// <summary>
	/// ユーザーデータをセーブ
	/// </summary>
	private void SaveUserDatas()
	{
		OBMEREX_EncryptedPlayerPrefs.SetString( mUserDatasStr, LitJson.JsonMapper.ToJson( mUserDatas ) );
		PlayerPrefs.Save();
	}

	/// <summary>
	/// ユーザー切り替え
	/// </summary>
	/// <param name="uid"></param>
	private void _SetupCurrentUserSaveData( string uid )
	{
		// Find returns the first entry whose uid matches, or null when none does.
		BCR_LocalSaveUserData userData = mUserDatas.Find( ( c ) => { return uid.Equals( c.GetUID() ); } );
		if( userData != null )
		{
			mpCurrentUserData = userData;
		}
		else
		{
			// When no entry matches and the current user is still the placeholder "0", that entry
			// is renamed instead of adding another. Example: a clean install gives ["0"];
			// switching to "123" renames it to ["123"]; switching later to "456" appends a new
			// entry and saves, giving ["123","456"].
			if( mpCurrentUserData != null && mpCurrentUserData.GetUID().Equals("0") )
			{
				mpCurrentUserData.SetUID( uid );
			}
			else
			{
				mpCurrentUserData = CreateNewUser( uid );
				SaveUserDatas();
			}
		}
	}

	/// <summary>
	/// 新規ユーザーを作成
	/// </summary>
	/// <param name="uid"></param>
	/// <returns></returns>
	private BCR_LocalSaveUserData CreateNewUser( string uid )
	{
		// Appends to mUserDatas without saving; the callers save afterwards.
		BCR_LocalSaveUserData newData = new BCR_LocalSaveUserData();
		newData.SetUID( uid );
		mUserDatas.Add( newData );
		LOG(" CreateNewUser()uid = " + uid );
		return newData;
	}
	#endregion


	#region ログ
	private void LOG( string txt )
	{
		Debug.Log(" ************** " + txt );
	}

	/// <summary>
	/// Only a null or empty string counts as altered. mDataError is reset at the start of each
	/// call, so the flag reflects the latest check; on failure every PlayerPrefs key is deleted.
	/// </summary>
	private bool CheckDataError( string _str, string _errorMsg )
	{
		mDataError = false;
		if( string.IsNullOrEmpty( _str ) )
		{
			Debug.LogWarning( _errorMsg );
			PlayerPrefs.DeleteAll();
			mDataError = true;
		}

		return mDataError;
	}

	#endregion


	#region プロパティ

	// デバッグ用
	private string m_debug_device_id;

	/// <summary>
	/// Drawn in immediate mode on each GUI pass; its buttons act directly on the in-memory data and
	/// save right away.
	/// </summary>
	protected override void OnDebugGUI()
	{
		// 閉じるボタン
		int height = 48;
		GUILayout.Box( string.Empty, GUILayout.Height( height ) );
		if( GUILayout.Button( "GUI Off", GUILayout.Height( height ) ) ) { SetEnableDebugGUI( false ); }

		// システムデータ
		GUI.color = Color.white;
		{
			GUILayout.Label( "端末識別ID[" + GetDeviceId() + "]" );
			if( GUILayout.Button( "リセット >> 端末識別ID", GUILayout.Height( height ) ) ) { mSystemData.ResetDeviceId(); SaveSystemData(); }

			// The text field is seeded once from the stored id, falling back to an empty string
			// when none is stored, and then keeps the edits between frames.
			if( m_debug_device_id == null ) { m_debug_device_id = GetDeviceId(); }
			if( m_debug_device_id == null ) { m_debug_device_id = string.Empty; }
			m_debug_device_id = GUILayout.TextField( m_debug_device_id );
			// GUILayout.Button is called before the emptiness test, so the button is always drawn,
			// but pressing it with an empty entry does nothing.
			if( GUILayout.Button( "端末識別ID設定", GUILayout.Height( height ) ) && !string.IsNullOrEmpty( m_debug_device_id ) ) { mSystemData.SetDeviceId( m_debug_device_id ); SaveSystemData(); }
		}

		// ユーザーデータ
		if( mpCurrentUserData != null )
		{
			// 各々のデータ
			if( GUILayout.Button( "規約同意[" + GetAgreement() + "]", GUILayout.Height( height ) ) ) { SetAgreement( !GetAgreement() ); }
			if( GUILayout.Button( "オーバーレイヘルプ[" + GetOverlayHelp() + "]", GUILayout.Height( height ) ) ) { SetOverlayHelp( !GetOverlayHelp() ); }

			// リスト
			List<int>[] intLists = 
			{
				mpCurrentUserData.GetReadInfo(),
				mpCurrentUserData.GetReadTitle(),
				mpCurrentUserData.GetHasLoadout(),
				mpCurrentUserData.GetHasArmour(),
				mpCurrentUserData.GetGachaArmour(),
				mpCurrentUserData.GetSelectChara(),
				mpCurrentUserData.GetTutorialID(),
			};
			// Titles must stay in the same order as intLists, because the loop indexes both with
			// the same i.
			string[] titles = { "お知らせ既読", "称号既読", "ロードアウト既読", "アーマー既読", "アーマーガチャ既読", "キャラグリーティング既読", "チュートリアル既読" };
			// The getters hand back the live lists, so clearing one in __OnGUIList empties that
			// list in the current user's data as well.
			for( int i = 0; i < intLists.Length; ++ i ) { __OnGUIList( ref intLists[ i ], titles[ i ] ); }
		}

		// Deletes the stored keys only; the in-memory data survives and is written back by the
		// next save.
		if( GUILayout.Button( " ************ セーブデータ削除 *********** ", GUILayout.Height( height ) ) ) { PlayerPrefs.DeleteAll(); }
	}

	/// <summary>
	/// デバッグ用ウォールUIリスト
	/// </summary>
	/// <param name="list"></param>
	/// <param name="title"></param>
	private void __OnGUIList( ref List<int> list, string title )
	{
		GUILayout.BeginHorizontal();
		// Clears the list in place, then saves the whole user list so the reset persists.
		if( GUILayout.Button( "リセット >> " + title, GUILayout.Height( 64.0f ) ) ) { list.Clear(); SaveUserDatas(); }
		GUILayout.Box( title + ":" + LitJson.JsonMapper.ToJson( list ), GUILayout.Height( 22.0f ) );
		GUILayout.EndHorizontal();
	}
	#endregion
}
