/*
 * Base class for one request/response exchange driven by per-frame Update calls. A subclass
 * supplies the event name and calls StartRequest, which sends through the shared connection,
 * stores the returned e_id and moves to DOING; while DOING, Update counts scaled frame time and
 * fails with a timeout code after five seconds. When Recieve receives the reply text, the next
 * Update deserializes it through the overridable AnaliyzeResponse and then moves to SUCCESS or
 * ERROR, calling the matching callback once on that transition. Only the state decides what Update
 * does, so the order is StartRequest, then Recieve, then Update.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using OBMEREX.Network;
using OBMEREX.Network.WebSocketParam;

namespace OBMEREX.Network.WsTask
{
    /// <summary>
    /// WsTask管理クラスです
    /// </summary>
    public abstract class WsTaskBase
    {

        /// <summary>
        /// 状態です
        /// </summary>
        public enum STATE
        {
            /// <summary>
            /// Normal path: NONE → DOING (StartRequest) → RECEIVED (Recieve) → SUCCESS or ERROR;
            /// ERROR can also be reached straight from DOING on timeout.
            /// </summary>
            NONE,       // なし
            DOING,	// 通信中
            RECEIVED,	// 受信
            SUCCESS,	// 成功
            ERROR       // エラー
        }


        /// <summary>
        /// 終了時コールバックです
        /// </summary>
        public delegate void CallbackComplete(ResponseParamBase res);
        public delegate void CallbackError(string code);

        /// <summary>
        /// Sent as e_name and returned by the server as e_name, so each subclass needs a name that
        /// matches the server's handler.
        /// </summary>
        public abstract string GetEventName();


        //================================================================
        // 個別パラメータ
        //================================================================
        private const float TIME_OUT = 5.0f;

        // タイムアウト
        private const string ERR_TIME_OUT = "CL001";

        // 状態
        private STATE mState = STATE.NONE;

        // 送信から受信までをモニタリングするタイマー
        private float mTimer = 0.0f;

        // 返答された文字(json)
        private string mResponseText = null;

        // 返答(処理済み)
        private ResponseParamBase mResponse = null;

        // エラーコード
        private string mErrorCode = null;

        // 処理終了時に呼び出すデリゲートです
        private CallbackComplete mCallbackComplete = null;   // 呼び出す処理：正常
        private CallbackError mCallbackError = null;   // 呼び出す処理：エラー

        // Webソケットの識別子
        private int mEventId = -1;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="func_cmp">終了時のデリゲート正常終了:エラーコードは空文字</param>
        /// <param name="func_err">終了時のデリゲート異常終了:エラーコードが入る</param>
        public WsTaskBase(CallbackComplete func_cmp, CallbackError func_err)
        {
            mCallbackComplete = func_cmp;
            mCallbackError = func_err;
        }

        /// <summary>
        /// リクエストを開始ます
        /// </summary>
        /// <param name="param">各Api用のパラメータ</param>
        protected void StartRequest(RequestParamBase param)
        {
            // The state is set before sending, so a closed connection still leads to DOING with
            // e_id -1, and the request ends as a timeout after five seconds.
            SetState(STATE.DOING);
            WebSocketConnection lConn = OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.GetConnection();
            int e_id = lConn.StartRequest(this.GetEventName(), param);
            // This is the value to compare with a parsed response's e_id; -1 means nothing was
            // sent.
            SetEventId(e_id);
        }

        /// <summary>
        /// WebSocketのIDを取得します
        /// </summary>
        /// <returns></returns>
        public int GetEventId()
        {
            return mEventId;
        }

        /// <summary>
        /// WebSocketのIDを設定します
        /// </summary>
        /// <param name="e_id"></param>
        private void SetEventId(int e_id)
        {
            mEventId = e_id;
        }

        /// <summary>
        /// ステータスを設定します
        /// </summary>
        /// <param name="s"></param>
        protected void SetState(STATE s)
        {
            mState = s;
        }

        /// <summary>
        /// ステートを受け取ります
        /// </summary>
        /// <returns></returns>
        public STATE GetState()
        {
            return mState;
        }

        /// <summary>
        /// 処理が終わっているかを確認します
        /// </summary>
        /// <returns></returns>
        public bool IsDone()
        {
            // Only the two end states count as done; RECEIVED is not done until the next Update
            // has processed it.
            if (mState == STATE.SUCCESS || mState == STATE.ERROR)
                return true;
            else
                return false;
        }

        /// <summary>
        /// エラーハンドル
        /// </summary>
        /// <param name="code"></param>
        private void SetError(string code)
        {
            // The state changes before the callback runs, so IsDone is already true inside the
            // callback.
            SetState(STATE.ERROR);
            mErrorCode = code;
            if (mCallbackError != null)
                mCallbackError(mErrorCode);
        }

        /// <summary>
        /// 成功処理
        /// </summary>
        private void SetSuccess()
        {
            // As with SetError, the state is SUCCESS before the callback receives the parsed
            // response.
            SetState(STATE.SUCCESS);
            if (mCallbackComplete != null)
                mCallbackComplete(mResponse);
        }

        public void Recieve(string txt)
        {
            // The state becomes RECEIVED whatever its current value, including after a timeout;
            // the text is parsed on the next Update, not here.
            mResponseText = txt;
            SetState(STATE.RECEIVED);
        }

        public void Update()
        {
            switch (mState)
            {

                case STATE.NONE:
                    {
                        break;
                    }
                case STATE.DOING:
                    {
                        // Time.deltaTime is scaled time, so a time scale of 0 stops the timeout.
                        // At 60 fps it takes about 300 frames to reach 5.0.
                        mTimer += UnityEngine.Time.deltaTime;

                        // タイムアウト
                        if (mTimer >= TIME_OUT)
                        {
                            // SetError leaves DOING, so the timeout fires and its callback runs
                            // only once.
                            SetError(ERR_TIME_OUT);
                        }

                        break;
                    }
                case STATE.RECEIVED:
                    {
                        // Parsing is done here rather than in Recieve, so it runs on the thread
                        // that calls Update.
                        UpdateReceive();
                        break;
                    }
                case STATE.SUCCESS:
                    {
                        break;
                    }
                case STATE.ERROR:
                    {
                        break;
                    }
            }
        }


        /// <summary>
        /// 送られてきたデータの解析です
        /// 各TaskクラスでNeedにforしたデータで、SetResponseが呼ばれるようにしてください
        /// </summary>
        /// <returns></returns>
        protected virtual void AnaliyzeResponse()
        {
            // Subclasses override this to map into their concrete response type through
            // _AnaliyzeResponse<T> and then pass the result to SetResponse.
            SetResponse(_AnaliyzeResponse<ResponseParamBase>());
        }

        /// <summary>
        /// 解析後のデータをセットします
        /// </summary>
        /// <param name="res"></param>
        protected void SetResponse(ResponseParamBase res)
        {
            mResponse = res;
        }

        /// <summary>
        /// レスポンスの解析です
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T _AnaliyzeResponse<T>() where T : OBMEREX.Network.WebSocketParam.ResponseParamBase
        {
            // Uses the connection's current response parser, so the RC4 setting at parse time
            // decides how mResponseText is decoded.
            return OBMEREX_SingletonMonoBehaviour<OBMEREX_WebSocketManager>.Instance.GetConnection().GetResponse<T>(mResponseText);
        }


        /// <summary>
        /// サーバーから受け取った時の処理です
        /// </summary>
        private void UpdateReceive()
        {
            try
            {
                AnaliyzeResponse();

                // A null mResponse or a failing HasError throws here, and the catch below turns
                // that into an error.
                if (mResponse.HasError() == false)
                {
                    SetSuccess();
                }
                else
                {
                    SetError(mResponse.error);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(" Error! Deserialize Response\n" + e);
                // Every exception during parsing or checking is logged and reported to the error
                // callback as code 999.
                SetError("999");
            }
        }

    }

}
