using LitJson;


/// <summary>
/// ローセーブシステムデータ
/// </summary>
public class BCR_LocalSaveSystemData
{
	/// <summary>
	/// デバイスID
	/// </summary>
	public string mDeviceId;

	/// <summary>
	/// アセットアップデータシステムで判定したアプリバージョン(資料になくてもこいつで代用できるとこに限ってのみ使用)
	/// </summary>
	public int mAssetAppVersion;

	/// <summary>
	/// The IDs are kept as strings, and the manager converts them with int.Parse. The defaults "0"
	/// keep the parse working on fresh data.
	/// </summary>
	public string mCharaID = "0";
	public string mUserID = "0";


	#region パブリック関数
	/// <summary>
	/// 端末毎に決められたIDを取得
	/// </summary>
	/// <returns></returns>
	public string GetDeviceId()
	{
		return mDeviceId;
	}

	/// <summary>
	/// 端末毎に決められたIDを設定
	/// </summary>
	/// <param name="id"></param>
	public void SetDeviceId( string id )
	{
		mDeviceId = id;
	}
	public void ResetDeviceId()
	{
		// A null device ID is what the debug panel treats as unset. It is serialised as JSON null
		// after the reset.
		mDeviceId = null;
	}

	/// <summary>
	/// アセットパックシステムで判定したアプリバージョンを取得
	/// </summary>
	/// <returns></returns>
	public int GetAssetAppVer()
	{
		return mAssetAppVersion;
	}

	/// <summary>
	/// アセットパックシステムで判定したアプリバージョンを設定
	/// </summary>
	/// <param name="version"></param>
	public void SetAssetAppVer( int version )
	{
		mAssetAppVersion = version;
	}

	/// <summary>
	/// 選択してるキャラ
	/// </summary>
	/// <param name="charaId"></param>
	/// <returns></returns>
	public string GetCharaId()
	{
		return mCharaID;
	}
	public void SetCharaId( string charaId )
	{
		mCharaID = charaId;
	}

	/// <summary>
	/// ユーザーID
	/// </summary>
	/// <param name="userId"></param>
	/// <returns></returns>
	public string GetUserID()
	{
		return mUserID;
	}
	public void SetUserID( string userId )
	{
		mUserID = userId;
	}
	#endregion
}
