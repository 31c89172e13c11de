/*
 * Holds one user's saved progress and preferences as public fields with defaults, which LitJson
 * serializes when the manager saves its list of users. The manager keeps these records in a list
 * and sends each per-user call to the current one. Most id collections are lists used as sets: the
 * Add methods check membership first, and the matching Is/Has methods scan the list. Aim
 * sensitivities are kept as strings and turned into floats only when read.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;


/// <summary>
/// ユーザーデータ
/// </summary>
public class BCR_LocalSaveUserData
{
	/// <summary>
	/// Empty until the manager assigns a uid; the manager treats "0" as the placeholder user made
	/// on a clean install.
	/// </summary>
	public string mUID = string.Empty;
	public bool mAgreement;
	public string mCharaID = "0";
	public List<int> mReadInfo = new List<int>();
	public List<int> mReadTitle = new List<int>();


	public List<int> mHasLoadout = new List<int>();
	public List<int> mHasArmour = new List<int>();
	public List<int> mGachaArmour = new List<int>();
	public List<int> mSelectCharacterId = new List<int>();
	public List<int> mTutorialID = new List<int>();

	/// <summary>
	/// Defaults for a new user: overlay help starts on and the other toggles start off.
	/// </summary>
	public bool mOverlay = true;
	public bool mMultiOverlay = false;
	public bool mCutScene = false;
	public bool mInGameUiNormal = false;
	public bool mIngamePlayReverse = false;

	public int mPush = 1;
	/// <summary>
	/// Aim sensitivities are stored as text and converted only in the getters below.
	/// </summary>
	public string mAimNormal = "0.5";
	public string mAimScope = "0.5";

	public List<int> mReleaseChange = new  List<int>();
	public List<int> mReleaseMarshaling = new  List<int>();

	public List<int> mUnlockStage = new  List<int>();

	public List<int> mJoinEventID = new  List<int>();
	public List<int> mJoinEventIDLog = new  List<int>();

	public List<int> mDevelopLoadout = new  List<int>();
	public List<int> mProgressWebView = new  List<int>();

	public bool mReview  = false;


	#region パブリック関数
	/// <summary>
	/// ユーザー識別IDを取得
	/// </summary>
	/// <returns></returns>
	public string GetUID()
	{
		return mUID;
	}

	/// <summary>
	/// ユーザー識別IDを設定
	/// </summary>
	/// <returns></returns>
	public void SetUID( string uid )
	{
		mUID = uid;
	}

	public bool GetAgreement()				{ return mAgreement; }
	public void SetAgreement( bool flag )	{ mAgreement = flag; }

	public bool GetOverlay()	{ return mOverlay; }
	public void SetOverlay( bool flag )	{ mOverlay = flag; }

	public bool GetMultiOverlay()			{ return mMultiOverlay; }
	/// <summary>
	/// Takes no argument and can only set the flag to true.
	/// </summary>
	public void SetMultiOverlay()			{ mMultiOverlay = true; }

	public bool GetCutScene()				{ return mCutScene; }
	public void SetCutScene( bool flag )	{ mCutScene = flag; }

	public bool IsInGameUi()				{ return mInGameUiNormal; }
	public void SetInGameUi( bool flag )	{ mInGameUiNormal = flag; }
	public bool IsInGamePlay()				{ return mIngamePlayReverse; }
	public void SetInGamePlay( bool flag )	{ mIngamePlayReverse = flag; }
	/// <summary>
	/// The setters store the text of the device's culture ("0.5" or "0,5"), so the getters read
	/// either decimal mark with the invariant culture.
	/// </summary>
	public float GetAimNormal()				{ return float.Parse( mAimNormal.Replace( ',', '.' ), CultureInfo.InvariantCulture ); }
	/// <summary>
	/// Stores the text unchecked; a value that is not a number shows up only when the getter parses
	/// it.
	/// </summary>
	public void SetAimNormal( string aim )	{ mAimNormal = aim; }
	public float GetAimScope()				{ return float.Parse( mAimScope.Replace( ',', '.' ), CultureInfo.InvariantCulture ); }
	public void SetAimScope( string aim )	{ mAimScope = aim; }

	public bool IsReview()					{ return mReview; }
	public void SetReview( bool flag )		{ mReview = flag; }

	/// <summary>
	/// Each guarded Add method checks membership with a linear Exists scan first, so its list works
	/// as a set: adding 7 twice leaves a single 7.
	/// </summary>
	public void SetReadInfo( int id )			{ if( !mReadInfo.Exists( ( c ) => { return c == id; } ) ) { mReadInfo.Add( id ); } }
	public bool IsReadInfo( int id )			{ return mReadInfo.Exists( ( c ) => { return c == id; } ); }

	public void SetReadTitle( int id )			{ if( !IsReadTitle( id ) ) { mReadTitle.Add( id ); } }
	public bool IsReadTitle( int id )			{ return mReadTitle.Exists( ( c ) => { return c == id; } ); }

	public void AddLoadout( int _loadoutId )	{ if( !HasLoadout( _loadoutId ) ) { mHasLoadout.Add( _loadoutId ); } }
	public bool HasLoadout( int _loadoutId )	{ return mHasLoadout.Exists( ( c ) => { return c == _loadoutId; } ); }

	public void AddArmour( int _armourId )		{ if( !HasArmour( _armourId ) ) { mHasArmour.Add( _armourId ); } }
	public bool HasArmour( int _armourId )		{ return mHasArmour.Exists( ( c ) => { return c == _armourId; } ); }

	public void AddArmourGacha( int _armourId )	{ if( !GachaArmour( _armourId ) ) { mGachaArmour.Add( _armourId ); } }
	public bool GachaArmour( int _armourId )	{ return mGachaArmour.Exists( ( c ) => { return c == _armourId; } ); }

	public void AddSelectCharcter( int id )		{ if ( !IsSelectCharcter( id ) ) { mSelectCharacterId.Add( id ); } }
	public bool IsSelectCharcter( int id )		{ return mSelectCharacterId.Exists( ( c ) => { return c == id; } ); }

	/// <summary>
	/// Appends without the membership check used by the other Add methods, so repeats can build up;
	/// IsEndTutorial only asks whether any entry matches.
	/// </summary>
	public void AddTutorialID( int id )			{ mTutorialID.Add( id ); }
	public bool IsEndTutorial( int id )			{ return mTutorialID.Exists( ( c ) => { return c == id; } ); }

	public bool IsReleaseChange( int _charaId )		{ return mReleaseChange.Exists( ( c ) => { return c == _charaId; } ); }
	public void AddReleaseChange( int _charaId )	{ if( !IsReleaseChange( _charaId ) ) { mReleaseChange.Add( _charaId ); } }
	public bool IsReleaseMarshaling( int _charaId )		{ return mReleaseMarshaling.Exists( ( c ) => { return c == _charaId; } ); }
	public void AddReleaseMarshaling( int _charaId )	{ if( !IsReleaseMarshaling( _charaId ) ) { mReleaseMarshaling.Add( _charaId ); } }

	public bool IsUnlockStage( int _stageId )			{ return mUnlockStage.Exists( ( c ) => { return c == _stageId; } ); }
	public void AddUnlockStage( int _stageId )			{ if( !IsUnlockStage( _stageId ) ) { mUnlockStage.Add( _stageId ); } }
	/// <summary>
	/// List.Remove deletes only the first match, and the guard in AddUnlockStage keeps at most one
	/// copy of each id.
	/// </summary>
	public void RemoveUnlockStage( int _stageId )		{ if( IsUnlockStage( _stageId ) ) { mUnlockStage.Remove( _stageId ); } }

	public bool IsJoinEventId( int _eventId )			{ return mJoinEventID.Exists( ( c ) => { return c == _eventId; } ); }
	public void AddJoinEventId( int _eventId )			{ if( !IsJoinEventId( _eventId ) ) { mJoinEventID.Add( _eventId ); } }
	public bool IsJoinEventIdLog( int _eventId )		{ return mJoinEventIDLog.Exists( ( c ) => { return c == _eventId; } ); }
	public void AddJoinEventIdLog( int _eventId )		{ if( !IsJoinEventIdLog( _eventId ) ) { mJoinEventIDLog.Add( _eventId ); } }

	public bool IsDevelopmentLoadoutID( int _id )		{ return mDevelopLoadout.Exists( ( c ) => { return c == _id; } ); }
	public void AddDevelopmentLoadoutID( int _id )		{ if ( !IsDevelopmentLoadoutID( _id ) ) { mDevelopLoadout.Add( _id ); } }
	public bool IsProgressWebView( int _id )			{ return mProgressWebView.Exists( ( c ) => { return c == _id; } ); }
	public void AddProgressWebView( int _id )			{ if ( !IsProgressWebView( _id ) ) { mProgressWebView.Add( _id ); } }

	/// <summary>
	/// These return the field lists themselves, so a caller that clears one, such as the manager's
	/// debug panel, changes the user's data, and the next save keeps it.
	/// </summary>
	public List<int> GetReadInfo()						{ return mReadInfo; }
	public List<int> GetReadTitle()						{ return mReadTitle; }
	public List<int> GetHasLoadout()					{ return mHasLoadout; }
	public List<int> GetHasArmour()						{ return mHasArmour; }
	public List<int> GetGachaArmour()					{ return mGachaArmour; }
	public List<int> GetSelectChara()					{ return mSelectCharacterId; }
	public List<int> GetTutorialID()					{ return mTutorialID; }
	#endregion
}
