/*
 * Sends one POST request per HttpConnection and drives it through the STATE values from a static
 * Update that ticks every registered connection. StartRequest builds the connection, registers it
 * in mConnections and begins the first attempt. Asynchronous callbacks write the body through the
 * shared request parser and read the reply as UTF-8 text into mResponseText, while update counts
 * down timeouts and retries. Callers poll IsDone or IsOk, then call GetResponse<T> to deserialize
 * through the shared response parser, and FinishConnection to abort and unregister.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using OBMEREX.Security.Cryptography;

namespace OBMEREX.Network
{
  /// <summary>
  /// Http connection. 
  /// </summary>
  public class HttpConnection
  {
    /// <summary>
    /// REQUEST covers creating the request and writing the body, and RESPONSE covers waiting for
    /// the reply; DONE and ERROR are terminal, so update stops ticking a connection once it reaches
    /// either.
    /// </summary>
    public enum STATE { REQUEST, RESPONSE, DONE, ERROR }

    static bool mDebugLogEnabled = false;
    /// <summary>
    /// When set, BeginRequest sends nothing, update moves the connection to DONE, and each new
    /// ResponseParamBase starts with error "0", which HasError reads as success.
    /// </summary>
    static bool mDisabled = false;

    /// <summary>
    /// BeginRequest increments mRetryCount before each send, so with 3 a connection makes at most
    /// three attempts: the first from the constructor and up to two more from update timeouts.
    /// </summary>
    static int mMaxRetryCount = 3;
    internal const float mDefaultTimeoutTime = 3.0f;

    static bool mErrorLogEnabled = true;
    /// <summary>
    /// Written into a fresh response object by GetResponse when deserialization throws, so HasError
    /// then reports true.
    /// </summary>
    static readonly string mResponseParseError = "1";
    /// <summary>
    /// Both parsers are static and shared, so switching crypto affects every connection that
    /// serializes afterwards, including retries of requests already started.
    /// </summary>
    private static IRequestParser mRequestParser = new HttpConnectionRequestParserJson();
    private static IResponseParser mResponseParser = new HttpConnectionResponseParserJson();

    /// <summary>
    /// The in-flight attempt; callbacks compare their AsyncState against it and drop results from a
    /// request that a retry or Finish has replaced or cleared.
    /// </summary>
    private HttpWebRequest mRequest;

    /// <summary>
    /// The public fields of a subclass are what JsonMapper serializes as the body, and
    /// GetCommandUrl is read once, in the HttpConnection constructor.
    /// </summary>
    public abstract class RequestParamBase
    {
      public abstract string GetCommandUrl();
      protected RequestParamBase() { }
      
       public virtual float GetTimeoutTime()
      { return HttpConnection.mDefaultTimeoutTime; }

      public override string ToString()
      {
        return JsonMapper.ToJson(this);
      }

      /// <summary>
      /// Called by HttpConnection.Retry; the base version does nothing.
      /// </summary>
      public virtual void SetupSessionID() { }

      /// <summary>
      /// A non-null name places the request in that ServicePoint connection group, and
      /// ResponseCallback closes the group after a successful read.
      /// </summary>
      public virtual string CustomConnectionGroup()
      {
        return null;
      }
    }
    private RequestParamBase mRequestParam;

    [System.Serializable]
    public class ResponseParamBase
    {
      public string error;

      public ResponseParamBase() {
        if (HttpConnection.GetDisabled())
          error = "0";
      }

      public override string ToString()
      {
        return JsonMapper.ToJson(this);
      }

      /// <summary>
      /// "0" or an empty string means success; any other code, including the parse-failure code,
      /// counts as an error.
      /// </summary>
      public virtual bool HasError() {
        if(error == "0" || error.Length == 0) {
          return false;
        }
        return true;
      }

      public string GetErrorCode() {
        return error;
      }
    }

    public interface IResponseParser
    {
      T Deserialize<T> (string text) where T : HttpConnection.ResponseParamBase;
    }

    public interface IRequestParser
    {
      byte[] Serialize (RequestParamBase obj);
    }

    /// <summary>
    /// Every connection made by StartRequest stays here, and keeps being ticked and listed by
    /// OnGUI, until FinishConnection removes it.
    /// </summary>
    private static List<HttpConnection> mConnections = new List<HttpConnection>();

    public static void SetDisabled(bool flag) {
      mDisabled = flag;
    }

    public static bool GetDisabled() {
      return mDisabled;
    }

    /// <summary>
    /// Each crypto setter replaces the shared request parser, and passing false restores plain
    /// JSON, so RC4 and AES cannot be combined and the last call wins.
    /// </summary>
    public static void SetRC4CryptoForRequest(bool flag)
    {
      mRequestParser = flag ? new HttpConnectionRequestParserJsonRC4() : new HttpConnectionRequestParserJson();
    }

    public static void SetCBC_AESCryptoForRequest(bool flag)
    {
      mRequestParser = flag ? new HttpConnectionRequestParserJsonCBC_AES() : new HttpConnectionRequestParserJson();
    }

    public static void SetRC4CryptoForReponse(bool flag)
    {
      mResponseParser = flag ? new HttpConnectionResponseParserJsonRC4() : new HttpConnectionResponseParserJson();
    }

    public static void SetDebugLogEnabled(bool flag)
    {
      mDebugLogEnabled = flag;
    }

    public static bool GetDebugLogEnabled()
    {
      return mDebugLogEnabled;
    }

    public static void SetErrorLogEnabled(bool flag)
    {
      mErrorLogEnabled = flag;
    }

    public static bool GetErrorLogEnabled()
    {
      return mErrorLogEnabled;
    }

    private static void ShowDebugLog(string str)
    {
      if (mDebugLogEnabled)
        Debug.Log(str);
    }

    private static void ShowErrorLog(string str)
    {
      if (mErrorLogEnabled)
        Debug.Log(str);
    }

    /// <summary>
    /// Clearing mRequest makes any later callback for the aborted request return early.
    /// </summary>
    private void Finish()
    {
      if (mRequest != null)
      {
        mRequest.Abort ();
        mRequest = null;
      }
    }

    /// <summary>
    /// Checks the retry limit, aborts the previous attempt, and restarts the timer through
    /// SetState(REQUEST). It then either hands the param to VirtualServer or creates the
    /// HttpWebRequest and asks for its request stream asynchronously.
    /// </summary>
    private void BeginRequest()
    {
      // A disabled connection stays in REQUEST without sending anything; update marks it DONE on
      // the next tick.
      if (mDisabled) {
        SetState (STATE.REQUEST);
        return;
      }
      if (mRetryCount >= mMaxRetryCount)
      { // リトライ回数が最大数に達した場合にはエラーにする
        SetState(STATE.ERROR);
        return;
      }
      if (mRequest != null)
      {
        // mRequest is cleared before the abort, so the aborted request's callback fails the
        // request != mRequest check and cannot overwrite the state.
        HttpWebRequest oldRequest = mRequest;
        mRequest = null;
        oldRequest.Abort();
      }
      // The first call raises the count from 0 to 1, so the update check mRetryCount < 3 allows
      // two more attempts.
      ++mRetryCount;
      SetState(STATE.REQUEST);

      // In virtual-server mode no HTTP request is made; update polls VirtualServer.Instance and
      // takes its response text.
      if (VirtualServer.GetVirtualServer()) {
        ShowDebugLog("VServer >> Request:(" + mUrl + ")\n" + mRequestParam.ToString());
        VirtualServer.Instance.StartRequest(mRequestParam);
        return;
      }

      try {
        mRequest = (HttpWebRequest)WebRequest.Create(mUrl);
        if (mRequest == null)
        {
          SetState(STATE.ERROR);
          return;
        }
        mRequest.Method = "POST";
        mRequest.ContentType = "application/x-www-form-urlencoded";
        // The body is sent without first waiting for an HTTP 100-Continue reply.
        mRequest.ServicePoint.Expect100Continue = false;
        if(mRequestParam != null)
        {
          if(mRequestParam.CustomConnectionGroup() != null)
          {
            mRequest.ConnectionGroupName = mRequestParam.CustomConnectionGroup();
          }
          // Serialized here only to set ContentLength; RequestCallback serializes again to write
          // the body, so both calls must yield the same byte count.
          byte[] byteData = mRequestParser.Serialize(mRequestParam);
          mRequest.ContentLength = byteData.Length;
          ShowDebugLog("Request:(" + mUrl + ")\n" + mRequestParam.ToString());
        }
        else {
          ShowDebugLog("Request:" + mUrl);
        }
        // The request is passed as state so the callback can tell whether it still belongs to the
        // current attempt.
        mRequest.BeginGetRequestStream(new AsyncCallback(RequestCallback), mRequest);
      }
      catch (Exception e)
      {
        SetState(STATE.ERROR);
        ShowErrorLog("RequestError:" + mUrl + System.Environment.NewLine + e);
      }
    }

    private void RequestCallbackError(Exception e)
    {
      SetState (STATE.ERROR);
      ShowErrorLog("RequestError:" + mUrl + System.Environment.NewLine + e);
    }

    /// <summary>
    /// Runs on a thread-pool thread. It writes the body, switches to RESPONSE, which restarts the
    /// timer, and starts the asynchronous response.
    /// </summary>
    private void RequestCallback(IAsyncResult asynchronousResult)
    {
      HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
      if (request != mRequest)
        return;
      Stream stream = null;
      try {
        stream = request.EndGetRequestStream(asynchronousResult);
        if (mRequestParam != null)
        {
          byte[] byteData = mRequestParser.Serialize(mRequestParam);
          stream.Write(byteData, 0, byteData.Length);
        }
        SetState(STATE.RESPONSE);
        request.BeginGetResponse(new AsyncCallback(ResponseCallback), request);
      }
      catch (WebException e)
      {
        RequestCallbackError (e);
      }
      catch (ArgumentNullException e)
      {
        RequestCallbackError (e);
      }
      catch (ArgumentException e)
      {
        RequestCallbackError (e);
      }
      catch (InvalidOperationException e)
      {
        RequestCallbackError (e);
      }
      catch (IOException e)
      {
        RequestCallbackError (e);
      }
      catch (Exception e)
      {
        RequestCallbackError (e);
      }
      finally {
        // The request stream is released on both success and failure.
        if(stream != null) {
          stream.Close();
        }
      }
    }

    private void ResponseCallbackError(Exception e)
    {
      SetState (STATE.ERROR);
      ShowErrorLog("ResponseError:" + mUrl + System.Environment.NewLine + e);
    }

    /// <summary>
    /// Any exception here, including the WebException that EndGetResponse throws for an HTTP error
    /// status, sets ERROR with no retry.
    /// </summary>
    private void ResponseCallback(IAsyncResult asynchronousResult)
    {
      HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
      if (request != mRequest)
        return;
      HttpWebResponse response = null;
      Stream stream = null;
      try {
        response = (HttpWebResponse)request.EndGetResponse(asynchronousResult);
        stream = response.GetResponseStream();
        StreamReader streamReader = new StreamReader(stream, Encoding.UTF8);
        mResponseText = streamReader.ReadToEnd();
        ShowDebugLog("ResponseText:(" + mUrl + ")\n" + mResponseText);
        if(mRequestParam != null && mRequestParam.CustomConnectionGroup() != null)
        {
          request.ServicePoint.CloseConnectionGroup(mRequestParam.CustomConnectionGroup());
        }
        SetState(STATE.DONE);
      }
      catch (WebException e)
      {
        ResponseCallbackError(e);
      }
      catch (ArgumentNullException e)
      {
        ResponseCallbackError(e);
      }
      catch (ArgumentException e)
      {
        ResponseCallbackError(e);
      }
      catch (InvalidOperationException e)
      {
        ResponseCallbackError(e);
      }
      catch (Exception e)
      {
        ResponseCallbackError(e);
      }
      finally {
        if (stream != null) {
          stream.Close();
        }

        if (response != null) {
          response.Close ();
        }

      }

    }

    /// <summary>
    /// Seconds allowed per state; the constructor replaces the default only with a non-negative
    /// value from the param.
    /// </summary>
    private float mTimeoutTime = HttpConnection.mDefaultTimeoutTime;
    /// <summary>
    /// Counts down in seconds and is restarted by SetState on REQUEST and RESPONSE.
    /// </summary>
    private float mTimer = HttpConnection.mDefaultTimeoutTime;
    private int mRetryCount = 0;
    private string mUrl;
    private string mResponseText;
    private STATE mState;

    /// <summary>
    /// A timeout of zero is accepted; it makes each attempt expire on its first update tick, so the
    /// retries are used up within a few frames.
    /// </summary>
    private HttpConnection(RequestParamBase param)
    {
      float t = param.GetTimeoutTime ();
      mUrl = param.GetCommandUrl();
      if(0 <= t) {
        mTimeoutTime = t;
      }
      mRequestParam = param;
      mConnections.Add(this);
      BeginRequest();
    }
    public string GetURL()
    {
      return mUrl;
    }

    public bool IsDone()
    {
      return mState == STATE.DONE || mState == STATE.ERROR;
    }

    public bool IsOk()
    {
      return mState == STATE.DONE;
    }

    public bool IsError()
    {
      return mState == STATE.ERROR;
    }

    public string GetResponseText()
    {
      return mResponseText;
    }

    /// <summary>
    /// Deserializes mResponseText again on every call. Any exception is logged, and a new T with
    /// error set to mResponseParseError is returned, so callers get an object instead of an
    /// exception.
    /// </summary>
    public T GetResponse<T>() where T : ResponseParamBase, new()
    {
      T t = default(T);
      try {
        t = mResponseParser.Deserialize<T> (mResponseText);
      } catch(Exception e) {
        Debug.LogError((string.Concat("GetResponse(",typeof(T),"):",e.ToString())));
        t = new T();
        t.error = mResponseParseError;
      }
      return t;
    }

    /// <summary>
    /// Terminal states leave mTimer unchanged; the method always returns true.
    /// </summary>
    public bool SetState(STATE s)
    {
      mState = s;
      switch(s) {
        case STATE.REQUEST:
          mTimer = mTimeoutTime;
          break;
        case STATE.RESPONSE:
          mTimer = mTimeoutTime;
          break;
        case STATE.ERROR:
          break;
        case STATE.DONE:
          break;
          
        default:
          break;
      }
      return true;
    }

    public STATE GetState()
    {
      return mState;
    }

    private void update()
    {
      if(IsDone()) {
        return;
      }
      if (mDisabled)
      {
        if (GetState () != HttpConnection.STATE.DONE)
          SetState (HttpConnection.STATE.DONE);
        return;
      }
      switch(mState) {
        case STATE.REQUEST:
          {
            // With a 3 s timeout at 60 fps, mTimer drops by about 0.0167 per frame. After about
            // 180 frames it can no longer cover deltaTime, and the attempt restarts if mRetryCount
            // is below 3.
            if(mTimer > Time.deltaTime) {
              mTimer -= Time.deltaTime;
            } else {
              mTimer = 0;
              if (mRetryCount < mMaxRetryCount) {
                ShowDebugLog("  * * * Retry Network Request");
                BeginRequest();
              } else {
                SetState(STATE.ERROR);
              }              
            }
          }                    
          break;
        // Once the body has been sent, a timeout is not retried and the connection fails.
        case STATE.RESPONSE:
          mTimer -= Time.deltaTime;
          if (mTimer < 0) {
            SetState(STATE.ERROR);
          }
          break;
          
        default:
          break;
      }
      // This runs after the timer logic, so in virtual-server mode a timeout can still retry or
      // fail the connection before the virtual server finishes.
      if (VirtualServer.GetVirtualServer()) {
        VirtualServer.Instance.Update();
        if (VirtualServer.Instance.IsDone()) {
          mResponseText = VirtualServer.Instance.GetResponse();
          ShowDebugLog("VServer >> ResponseText:(" + mUrl + ")\n" + mResponseText);
          SetState(STATE.DONE);
        }
      }
    }

    /// <summary>
    /// Cancels the pending request but leaves the state as it is. mRequest is kept, so the
    /// cancellation surfaces as a WebException in the pending callback, which then sets ERROR.
    /// </summary>
    public bool Abort()
    {
      switch(mState) {
        case STATE.DONE:
        case STATE.ERROR:
          return true;
      }
      if (mRequest != null)
      {
        mRequest.Abort ();
      }
      return true;
    }

    /// <summary>
    /// Only refreshes the param's session data and starts no attempt; a later BeginRequest,
    /// triggered by a timeout, serializes the updated value.
    /// </summary>
    public void Retry()
    {
      mRequestParam.SetupSessionID ();
    }

    public static HttpConnection StartRequest(RequestParamBase param)
    {
      HttpConnection conn = new HttpConnection(param);
      return conn;
    }

    /// <summary>
    /// After removal the connection is no longer ticked, so its state stays wherever it was.
    /// </summary>
    public static void FinishConnection(HttpConnection connection)
    {
      if (connection == null )
        return;
      connection.Finish ();
      mConnections.Remove(connection);
    }

    public static bool Validator(object sender,System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain,System.Net.Security.SslPolicyErrors policyErrors)
    {
      // A certificate is accepted only when the platform reported no SSL policy errors.
      return policyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    public static void Initialize()
    {
      // Installs Validator process-wide through ServicePointManager, so it applies to every
      // HttpWebRequest, not only these connections.
      System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(Validator);
    }

    public static void Terminate()
    {
    }

    /// <summary>
    /// Must be called every frame; timeouts, retries and virtual-server completion advance only
    /// here.
    /// </summary>
    public static void Update()
    {
      foreach(HttpConnection conn in mConnections) {
        conn.update();
      }
    }

    /// <summary>
    /// A debug overlay with one line per connection: the state, then the remaining timer and retry
    /// count, or the response text once DONE.
    /// </summary>
    public static void OnGUI()
    {
      string s = string.Empty;
      foreach(HttpConnection conn in mConnections) {
        s += conn.GetState().ToString() + ":";
        if(conn.GetState() != STATE.DONE) {
          s += conn.mTimer + "(" + conn.mRetryCount + ")";
        } else {
          s += conn.GetResponseText();
        }
        s += System.Environment.NewLine;
      }
      GUI.color = new Color(1f, 1f, 1f, 1f);
      GUI.Label(new Rect(1, 41, 200, 400), s);
    }

  }

  //--------------ここからRequest用---------------
  public class HttpConnectionRequestParserJson : HttpConnection.IRequestParser
  {
    public HttpConnectionRequestParserJson() { }

    public virtual byte[] Serialize(HttpConnection.RequestParamBase obj)
    {
      return Encoding.UTF8.GetBytes(JsonMapper.ToJson(obj));
    }
  }

  public class HttpConnectionRequestParserJsonRC4 : HttpConnectionRequestParserJson
  {
    public HttpConnectionRequestParserJsonRC4() { }

    /// <summary>
    /// Hex-encodes the RC4 output. For example, the bytes 0x0A and 0xFF become "0aff", and PadLeft
    /// keeps each byte two characters wide.
    /// </summary>
    public override byte[] Serialize (HttpConnection.RequestParamBase obj)
    {
      string s = JsonMapper.ToJson (obj);
      byte[] data = RC4.EncryptByte (s);
      StringBuilder builder = new StringBuilder ();
      for (int i = 0; i < data.Length; i++)
      {
        builder.Append (Convert.ToString (data [i], 16).PadLeft (2, '0'));
      }
      s = builder.ToString ();
      return Encoding.UTF8.GetBytes (s);
    }
  }

  public class HttpConnectionRequestParserJsonCBC_AES : HttpConnectionRequestParserJson
  {
    public HttpConnectionRequestParserJsonCBC_AES() {}

    /// <summary>
    /// Uses the same two-character hex encoding as the RC4 parser, applied to the CBC_AES output.
    /// </summary>
    public override byte[] Serialize (HttpConnection.RequestParamBase obj)
    {
      string s = JsonMapper.ToJson (obj);
      byte[] data = CBC_AES.Encrypt (s);
      StringBuilder builder = new StringBuilder ();
      for (int i = 0; i < data.Length; i++)
      {
        builder.Append (Convert.ToString (data [i], 16).PadLeft (2, '0'));
      }
      s = builder.ToString ();
      return Encoding.UTF8.GetBytes (s);
    }
  }
  //--------------ここまでRequest用---------------

  //--------------ここからResponse用---------------
  public class HttpConnectionResponseParserJson : HttpConnection.IResponseParser
  {
    public HttpConnectionResponseParserJson() { }

    public virtual T Deserialize<T> (string text) where T : HttpConnection.ResponseParamBase
    {
      return JsonMapper.ToObject<T> (text);
    }
  }

  public class HttpConnectionResponseParserJsonRC4 : HttpConnectionResponseParserJson
  {
    public HttpConnectionResponseParserJsonRC4() { }

    /// <summary>
    /// Reads the text as two-character hex pairs: "0aff" becomes 0x0A and 0xFF, and an odd trailing
    /// character is dropped. The bytes are run through RC4.Encrypt in place and then read as UTF-8
    /// JSON.
    /// </summary>
    public override T Deserialize<T> (string text)
  	{
      int len = text.Length / 2;
      byte[] dst = new byte[len];
      for (int i = 0, j = 0; i < len; i++, j += 2)
      {
        dst[i] = Convert.ToByte(text.Substring(j, 2), 16);
      }

      RC4.Encrypt (ref dst);
      text = System.Text.Encoding.UTF8.GetString (dst);
      return JsonMapper.ToObject<T> (text);
  	}
  }
  //--------------ここまでResponse用---------------
}
