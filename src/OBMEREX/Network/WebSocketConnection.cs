/*
 * Wraps one WebSocket4Net socket for request/response traffic with a server. OpenConnection drops
 * any existing socket and opens a new one to the given URL, and the socket's four events are
 * passed on to subscribers of the public events while one lock is held. StartRequest wraps the
 * caller's parameter in an envelope carrying the event name and the next number from a wrapping
 * counter, serializes it with a swappable request parser (plain JSON or RC4 hex), sends it and
 * returns that number. AnalyzeResponse splits incoming text into e_name, e_id and the raw response
 * JSON by string scanning, and GetResponse<T> turns that JSON into a typed object with the
 * swappable response parser.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using WebSocket4Net;
using OBMEREX.Network.WebSocketParam;

/// <summary>
/// WebSocket通信をするクラスです
/// </summary>
namespace OBMEREX.Network
{
    /// <summary>
    /// 通信クラス
    /// </summary>
    public class WebSocketConnection
    {
        /// <summary>
        /// デバッグログを表示するかどうか
        /// </summary>
        private static bool mDebugLogEnabled = false;

        /// <summary>
        /// Null while no socket exists; OpenConnection replaces it and FinishHandle clears it, and
        /// every Is* query reads its state through GetConnectionHandleState.
        /// </summary>
        private WebSocket mHandle = null;

        /// <summary>
        /// Defaults to plain JSON; SetRC4CryptoForRequest swaps the instance, and the change
        /// applies from the next StartRequest on.
        /// </summary>
        private IRequestParser mRequestParser = new WebSocketConnectionRequestParserJson();

        /// <summary>
        /// Defaults to plain JSON; SetRC4CryptoForReponse swaps the instance, and GetResponse uses
        /// whichever parser is set when it is called.
        /// </summary>
        private IResponseParser mResponseParser = new WebSocketConnectionResponseParserJson();

        /// <summary>
        /// イベント識別子カウンター
        ///  バインドしたイベント名称と識別子を一致させる判別に使用します。
        ///  返答結果からイベント名を検索して、その返答メソッドへ返答を処理してもらうが、既存のイベントを使い回した場合、誤動作になるため
        /// </summary>
        private int mEventIdCounter = 0;
        /// <summary>
        /// Ids are issued by incrementing first and then wrapping to the minimum, so a fresh
        /// counter gives 1, 2, … 5000000, then 0, 1, and so on.
        /// </summary>
        private int mEventIdCounterMax = 5000000;
        private int mEventIdCounterMin = 0;

        private string mEventName;

        /// <summary>
        /// Subscribers added here run inside OnOpened while mLockObject is held.
        /// </summary>
        public event EventHandler<EventArgs> EventHandlerOpened        //接続時
        {
            add { mEventHandlerOpened += value; }
            remove { mEventHandlerOpened -= value; }
        }

        public event EventHandler<EventArgs> EventHandlerClosed        //終了時
        {
            add { mEventHandlerClosed += value; }
            remove { mEventHandlerClosed -= value; }
        }

        public event EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> EventHandlerError    //エラー
        {
            add { mEventHandlerError += value; }
            remove { mEventHandlerError -= value; }
        }

        public event EventHandler<MessageReceivedEventArgs> EventHandlerMessageReceived     //受信時
        {
            add { mEventHandlerMessageReceived += value; }
            remove { mEventHandlerMessageReceived -= value; }
        }

        /// <summary>
        /// デバッグログ出力の切替えです
        /// </summary>
        /// <param name="flag"></param>
        public static void SetDebugLogEnabled(bool flag)
        {
            mDebugLogEnabled = flag;
        }

        /// <summary>
        /// デバッグログの表示状態を返す
        /// </summary>
        /// <returns></returns>
        public static bool GetDebugLogEnabled()
        {
            return mDebugLogEnabled;
        }

        /// <summary>
        /// デバッグログを表示するメソッド
        /// <param name="str">出力文字列</param>
        /// </summary>
        private static void ShowDebugLog(string str)
        {
            if (mDebugLogEnabled == false) return;
            Debug.Log(str);
        }

        /// <summary>
        /// エラーログを表示するかどうか
        /// </summary>
        private static bool mErrorLogEnabled = true;

        /// <summary>
        /// エラーログを表示するメソッド
        /// <param name="str">出力文字列</param>
        /// </summary>
        private static void ShowErrorLog(string str)
        {
            if (mErrorLogEnabled == false) return;
            Debug.Log(str);
        }

        /// <summary>
        /// イベントのハンドラ
        /// </summary>
        private EventHandler<EventArgs> mEventHandlerOpened = null;
        private EventHandler<EventArgs> mEventHandlerClosed = null;
        private EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> mEventHandlerError = null;
        private EventHandler<MessageReceivedEventArgs> mEventHandlerMessageReceived = null;

        /// <summary>
        /// スレッドセーフ用のロックオブジェクト
        /// </summary>
        private System.Object mLockObject = new System.Object();

        /// <summary>
        /// URL
        /// </summary>
        private string mConnectionHost = "localhost";
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WebSocketConnection()
        {
        }


        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns></returns>
        public bool Initialize()
        {
            return true;
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public bool Terminate()
        {
            // Closes the same way CloseConnection does and always reports true.
            this.FinishHandle();
            return true;
        }

        /// <summary>
        /// フレーム更新
        /// </summary>
        public void Update()
        {
            this.UpdateConnection();
        }

        /// <summary>
        /// コネクション開始
        /// </summary>
        /// <param name="url">WebSocketのURL</param>
        /// <returns></returns>
        public bool OpenConnection(string url)
        {
            // Closing the old socket first means at most one socket belongs to this object at a
            // time.
            this.FinishHandle();
            this.mConnectionHost = url;
            // The true result only means that opening has started; whether it connects is reported
            // later through EventHandlerOpened or EventHandlerError.
            this.CreateHandle();
            return true;
        }

        /// <summary>
        /// コネクション終了
        /// </summary>
        /// <returns></returns>
        public bool CloseConnection()
        {
            this.FinishHandle();
            return true;
        }

        /// <summary>
        /// リクエストの送信開始
        /// </summary>
        /// <param name="eventName">イベント名称</param>
        ///  <param name="param">パラメータ</param>
        /// <returns></returns>
        public int StartRequest(string eventName, RequestParamBase param)
        {
            return this._StartRequest(eventName, param);
        }

        /// <summary>
        /// 暗号化フラグ
        /// </summary>
        /// <param name="flag"></param>
        public void SetRC4CryptoForRequest(bool flag)
        {
            mRequestParser = flag ? new WebSocketConnectionRequestParserJsonRC4() : new WebSocketConnectionRequestParserJson();
        }

        public void SetRC4CryptoForReponse(bool flag)
        {
            mResponseParser = flag ? new WebSocketConnectionResponseParserJsonRC4() : new WebSocketConnectionResponseParserJson();
        }

        /// <summary>
        /// リクエストの送信開始（内部用）
        /// </summary>
        /// <param name="eventName">今回の送信を確認するためのイベント名称。リクエストに対応したレスポンスメソッドを探すために使う</param>
        /// <param name="param">リクエストパラメータ</param>
        /// <returns></returns>
        int _StartRequest(string eventName, RequestParamBase param)
        {
            // When the socket is missing or not yet Open, -1 is returned and no event id is used
            // up, because AssignEventIdCounter is never reached.
            if (this.IsOpen() == false)
            {
                ShowDebugLog("Error ! Not Open Connect." + eventName);
                return -1;
            }


            RequestParam lParam = new RequestParam();
            lParam.e_name = eventName;
            // Each sent request uses a new number, which is also the return value, so a caller can
            // compare it with the e_id of a later response.
            lParam.e_id = AssignEventIdCounter();
            // Requests built here always carry gz = 0.
            lParam.gz = 0;
            lParam.request = param;
            // The whole envelope is serialized, not just param; with the RC4 parser the result is
            // a hex string instead of JSON text.
            string msg = mRequestParser.Serialize(lParam);
            ShowDebugLog("WsRequest: " + msg);

            mHandle.Send(msg);

            return lParam.e_id;
        }

        internal string GetSubstring(string msg, string key)
        {
            // Finds the first quoted occurrence of key and returns everything after it. For
            // example, key e_id in "e_name":"a","e_id":3,"response":{} gives 3,"response":{} once
            // the quotes, colon and blanks are stripped. Returns empty when the key is absent.
            int c = msg.IndexOf("\"" + key + "\"");
            if (c < 0) {
                return string.Empty;
            }
            // Adding 2 skips the two quote marks around the key.
            msg = msg.Substring(c + key.Length + 2);
            // Trim works on both ends, but only blanks and colons are removed, so the remaining
            // text after the value is left in place.
            msg = msg.Trim(' ', '\t', ':');
            return msg;
        }

        internal bool GetENameId(string msg, out string value)
        {
            int c;
            // Keeps only the text before the first comma, which is the value, then removes blanks
            // and quotes: "a","e_id":3 becomes a. Empty input gives an empty value, and the result
            // is always true.
            if ((c = msg.IndexOf(",")) >= 0) {
                msg = msg.Substring(0, c);
            }
            value = msg.Trim(' ', '\t', '\"');
            return true;
        }
        internal bool GetRes(string msg, out string value)
        {
            // Takes the text from the first '{' to the last '}', so nested braces in the response
            // stay intact. Without both braces the input is returned unchanged with false, and
            // AnalyzeResponse ignores that flag.
            int c0 = msg.IndexOf('{');
            int c1 = msg.LastIndexOf('}');
            if (c0 < 0 || c1 < 0) {
                value = msg;
                return false;
            }
            value = msg.Substring(c0, c1 - c0 + 1);
            return true;
        }

        internal ResponseParam AnalyzeResponse(string msg)
        {
            try {
                ResponseParam ret;
                if ((ret = new ResponseParam())==null) {
                    return null;
                }
                string mtmp = msg.Trim(' ', '\t');
                if (mtmp.StartsWith("{") && mtmp.EndsWith("}")) {
                    // The envelope's own outer braces are removed first so that the last '}' seen
                    // by GetRes belongs to the response object. For example,
                    // {"e_name":"a","e_id":1,"response":{"x":1}} yields a response of {"x":1}.
                    mtmp = mtmp.Substring(1, mtmp.Length - 2);
                }
                string mv;
                GetENameId(GetSubstring(mtmp, "e_name"), out mv);
                ret.e_name = mv;
                GetENameId(GetSubstring(mtmp, "e_id"), out mv);
                // A missing e_id gives an empty string, which Convert.ToInt32 rejects with an
                // exception, so the catch below returns null.
                ret.e_id = Convert.ToInt32(mv);
                GetRes(this.GetSubstring(mtmp, "response"), out mv);
                ret.response = mv;
                ShowDebugLog("WsResponse: "+ret.ToString());
                return ret;
            }
            catch (Exception ex) {
                // Any parse failure is logged with the raw message through the error log, and null
                // is returned instead of a partly filled object.
                ShowErrorLog(("WsResponseError:" + msg)+Environment.NewLine+ex);
                return null;
            }
        }

        internal T GetResponse<T>(string response) where T : ResponseParamBase
        {
            return mResponseParser.Deserialize<T>(response);
        }

        // Webソケットを終了
        void FinishHandle()
        {
            // The socket is closed only when it is Connecting or Open; in every case the reference
            // is dropped afterwards.
            if (this.mHandle != null)
            {
                if (this.mHandle.State == WebSocketState.Connecting || this.mHandle.State == WebSocketState.Open)
                {
                    // 接続中か接続済みならば閉じる
                    this.mHandle.Close();
                }
            }
            this.mHandle = null;
        }

        // Webソケットを開始
        void CreateHandle()
        {
            this.mHandle = new WebSocket(this.mConnectionHost);
            // Handlers are attached before Open so that an early Opened or Error event is not
            // missed.
            this.mHandle.Opened += new EventHandler(OnOpened);
            this.mHandle.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(OnError);
            this.mHandle.Closed += new EventHandler(OnClosed);
            this.mHandle.MessageReceived += new EventHandler<MessageReceivedEventArgs>(OnMessageReceived);
            this.mHandle.Open();
        }

        /// <summary>
        /// コネクション更新
        /// </summary>
        /// <returns></returns>
        bool UpdateConnection()
        {
            return true;
        }

        /// <summary>
        /// WebSocketのハンドルのステータスを取得
        /// </summary>
        /// <returns></returns>
        public WebSocketState GetConnectionHandleState()
        {
            // -1 is not a named WebSocketState, so IsOpen, IsConnecting and IsClosing are all
            // false when there is no socket.
            return this.mHandle == null ? (WebSocketState)(-1) : this.mHandle.State;
        }

        /// <summary>
        /// Webソケットが開いた状態かを確認
        /// </summary>
        /// <returns></returns>
        public bool IsOpen()
        {
            return (this.GetConnectionHandleState() == WebSocketState.Open);
        }

        /// <summary>
        /// WebソケットがConnectで接続中かを確認
        /// </summary>
        /// <returns></returns>
        public bool IsConnecting()
        {
            return (this.GetConnectionHandleState() == WebSocketState.Connecting);
        }

        /// <summary>
        /// Webソケットが閉じている途中完了かを確認
        /// </summary>
        /// <returns></returns>
        public bool IsClosing()
        {
            return (this.GetConnectionHandleState() == WebSocketState.Closing);
        }

        /// <summary>
        /// Webソケットが閉じている状態を確認
        /// </summary>
        /// <returns></returns>
        public bool IsClosed()
        {
            // No socket counts as closed, which the -1 state alone would not show.
            if (this.mHandle == null)
                return true;
            return (this.mHandle.State == WebSocketState.Closed);
        }

        /// <summary>
        /// イベント識別カウンターの設定・リセットをするメソッド
        /// </summary>
        /// <param name="count"></param>
        public void SetEventIdCounter(int count)
        {
            // The next AssignEventIdCounter returns count + 1, or the minimum if that exceeds the
            // maximum.
            mEventIdCounter = count;
        }

        /// <summary>
        /// イベント識別カウンターのゲット
        /// </summary>
        /// <returns></returns>
        public int GetEventIdCounter()
        {
            return mEventIdCounter;
        }

        /// <summary>
        /// イベント識別カウンターを払い出しをする
        /// </summary>
        /// <returns></returns>
        public int AssignEventIdCounter()
        {
            // Example: with the counter at 5000000 it becomes 5000001, which exceeds the maximum,
            // so 0 is stored and returned.
            mEventIdCounter += 1;
            if (this.mEventIdCounterMax < mEventIdCounter)
                mEventIdCounter = mEventIdCounterMin;
            return mEventIdCounter;
        }

        /// <summary>
        /// e_idが払い出し番号の範囲内か
        /// </summary>
        /// <param name="e_id"></param>
        /// <returns></returns>
        public bool IsInRequestEventIdRange(int e_id)
        {
            // Only the upper bound is compared, so 0 and 5000000 are in range and 5000001 is not.
            return e_id <= this.mEventIdCounterMax;
        }

        /// <summary>
        /// 接続された時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnOpened(object sender, EventArgs e)
        {
            // The four dispatchers share one lock, so only one of them calls its subscribers at a
            // time.
            lock (mLockObject)
            {
                // 接続成功
                ShowDebugLog("[WS:Debug] Connection Opened!! : " + this.mConnectionHost);
                if (this.mEventHandlerOpened != null)
                    this.mEventHandlerOpened(sender, e);
            }
        }

        /// <summary>
        /// 閉じた時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnClosed(object sender, EventArgs e)
        {
            lock (mLockObject)
            {
                ShowDebugLog("[WS:Debug] Connection Closed!!");
                if (this.mEventHandlerClosed != null)
                    this.mEventHandlerClosed(sender, e);
            }
        }

        /// <summary>
        /// メッセージの受信処理 e_idとe_nameのペアで対応する結果を探して、その結果に対応するレスポンスへ結果を渡します
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            lock (mLockObject)
            {
                // The raw message is passed on unparsed; subscribers do any splitting themselves,
                // for example through AnalyzeResponse.
                if (this.mEventHandlerMessageReceived != null)
                    this.mEventHandlerMessageReceived(sender, e);
            }
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnError(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
        {
            lock (mLockObject)
            {
                // Errors are written through the debug log, so they appear only when debug logging
                // is enabled.
                ShowDebugLog("[WS:Debug] Error!! : " + e.Exception);
                if (this.mEventHandlerError != null)
                    this.mEventHandlerError(sender, e);
            }
        }

    }


}
