using OBMEREX.Network;
using OBMEREX.Network.Task;

/// <summary>
/// Base of the game's server commands. No answer, for every command (the login ones too), opens the
/// timeout popup. The commands that run inside a session call Done first; there a server error code
/// listed in the network error table opens the popup of its category. In both cases the task waits for
/// NetworkTaskManager.RetryTask (the popup's retry button) instead of calling its error callback.
/// Other error codes, and every error while SetIgnoreError(true), go to the error callback.
/// </summary>
public abstract class BCR_NetworkTaskBase : TaskBase
{
	/// <summary>
	/// BCR_List_NetworkError.category
	/// </summary>
	public enum ErrorCategory
	{
		Caller		= 1,	// 呼び出し側で処理 (0 も同じ)
		Fatal		= 2,	// タイトルへ戻る
		Timeout		= 3,	// リトライ / タイトルへ
		Maintenance	= 4,	// メンテナンス (リトライ)
		AppUpdate	= 5,	// アプリ更新
		Info		= 6,	// 文言を表示してリトライ
	}

	public override void OnConnectionError()
	{
		if( !IsIgnoreError() )
		{
			SetRetryWait( true );
			OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.Popup_Timeout( null, ERROR_CODE_UNKNOWN.ToString() );
		}
	}

	public override bool Done()
	{
		if( !base.Done() || IsIgnoreError() )
		{
			return false;
		}

		BCR_LoginManager login = OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance;
		if( GetConnection().IsError() )
		{
			return false;
		}

		HttpConnection.ResponseParamBase res = GetResponse<HttpConnection.ResponseParamBase>();
		if( res == null || !res.HasError() )
		{
			return true;
		}

		BCR_List_NetworkError error = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetNetworkError( res.GetErrorCode() );
		if( error == null )
		{
			return true;
		}

		switch( (ErrorCategory)error.category )
		{
		case ErrorCategory.Fatal:
			login.Popup_FaitalError( error.content, error.code );
			break;
		case ErrorCategory.Timeout:
			login.Popup_Timeout( error.content, error.code );
			break;
		case ErrorCategory.Maintenance:
			login.Popup_Maintenance( error.content );
			break;
		case ErrorCategory.AppUpdate:
			login.Popup_AppUpdate( error.content );
			break;
		case ErrorCategory.Info:
			login.Popup_Info( error.content );
			break;
		default:
			return true;
		}
		// ポップアップのリトライかタイトルへ戻るまで待たせておく
		SetRetryWait( true );
		return true;
	}
}
