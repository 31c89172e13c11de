namespace OBMEREX.Network.Task
{
  /// <summary>
  /// One server command run by NetworkTaskManager: Start opens the connection, Done reads the
  /// answer once the connection has ended, then the manager calls one of the two callbacks.
  /// </summary>
  public abstract class TaskBase
  {
    public delegate void CallbackComplete(HttpConnection.ResponseParamBase res);
    public delegate void CallbackError(int code);

    // エラーコードが数値でない場合(通信エラー等)
    public const int ERROR_CODE_UNKNOWN = 1;

    private CallbackComplete mCallbackComplete;
    private CallbackError mCallbackError;
    private HttpConnection mConnection;
    private HttpConnection.ResponseParamBase mResponse;
    private bool mIgnoreError = false;
    private bool mRetryWait = false;

    protected TaskBase() { }

    public abstract bool Start();

    /// <summary>
    /// Reads the answer; false when there is none to read.
    /// </summary>
    public virtual bool Done()
    {
      return mConnection != null && mConnection.IsDone();
    }

    /// <summary>
    /// Called before Done, for every task, when the connection got no answer; a task that is to wait for
    /// NetworkTaskManager.RetryTask sets SetRetryWait here.
    /// </summary>
    public virtual void OnConnectionError()
    {
    }

    public void SetCallcakComplete(CallbackComplete func)
    {
      mCallbackComplete = func;
    }

    public void SetCallcakError(CallbackError func)
    {
      mCallbackError = func;
    }

    public void SetConnection(HttpConnection conn)
    {
      mConnection = conn;
    }

    public HttpConnection GetConnection()
    {
      return mConnection;
    }

    public void SetIgnoreError(bool flag)
    {
      mIgnoreError = flag;
    }

    public bool IsIgnoreError()
    {
      return mIgnoreError;
    }

    /// <summary>
    /// Parses the answer as T and keeps it for the completion callback; null when the body is empty.
    /// </summary>
    public T GetResponse<T>() where T : HttpConnection.ResponseParamBase, new()
    {
      if (mConnection == null)
        return null;
      T res = mConnection.GetResponse<T>();
      mResponse = res;
      return res;
    }

    public bool IsError()
    {
      if (mConnection == null || mConnection.IsError())
        return true;
      return mResponse == null || mResponse.HasError();
    }

    public int GetErrorCode()
    {
      int code;
      if (mResponse != null && int.TryParse(mResponse.GetErrorCode(), out code))
        return code;
      return ERROR_CODE_UNKNOWN;
    }

    /// <summary>
    /// Set while Done decides the task waits for NetworkTaskManager.RetryTask instead of ending.
    /// </summary>
    public void SetRetryWait(bool flag)
    {
      mRetryWait = flag;
    }

    public bool IsRetryWait()
    {
      return mRetryWait;
    }

    public bool IsConnectionDone()
    {
      return mConnection == null || mConnection.IsDone();
    }

    public void Abort()
    {
      if (mConnection != null)
        mConnection.Abort();
    }

    public void FinishConnection()
    {
      HttpConnection.FinishConnection(mConnection);
    }

    public void OnComplete()
    {
      if (mCallbackComplete != null)
        mCallbackComplete(mResponse);
    }

    public void OnError()
    {
      if (mCallbackError != null)
        mCallbackError(GetErrorCode());
    }
  }
}
