/*
 * Defines the shapes on both sides of the wire. RequestParam is the envelope that
 * WebSocketConnection fills with the event name, id and caller payload before sending.
 * ResponseParam holds what AnalyzeResponse pulls out of a reply, keeping the response body as raw
 * JSON text so that it can be mapped later into a concrete ResponseParamBase subclass through
 * GetResponse<T>. That base class carries the server's error string, which decides between success
 * and failure in WsTaskBase. WsRequestParamSIDUID adds session and user ids taken from
 * RequestSetting.
 */
using LitJson;


namespace OBMEREX.Network.WebSocketParam
{
    /// <summary>
    /// レスポンスパラメータの基底クラス
    /// </summary>
    public abstract class ResponseParamBase
    {
        // エラーコード格納
        public string error;

        protected ResponseParamBase()
        {
        }
        /// <summary>
        /// JSON用の文字列に変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }

        /// <summary>
        /// エラーが発生しているかどうかを返す
        /// </summary>
        /// <returns></returns>
        public virtual bool HasError()
        {
            // "0" and the empty string both mean no error, and any other value counts as an error.
            // A null error throws at the Length check, and WsTaskBase.UpdateReceive reports that
            // exception as code 999.
            return (error != "0" && error.Length > 0);
        }

        /// <summary>
        /// エラーコードを返す
        /// </summary>
        /// <returns></returns>
        public string GetErrorCode()
        {
            return error;
        }
    }

    /// <summary>
    /// リクエストパラメータ
    /// </summary>
    class RequestParam : RequestParamBase
    {
        /// <summary>
        /// The task's event name, which AnalyzeResponse reads back as e_name from the reply.
        /// </summary>
        public string e_name;
        public int e_id;
        public int gz;
        /// <summary>
        /// Typed as the base class and filled by WebSocketConnection._StartRequest with the
        /// caller's payload, which LitJson writes as a nested object.
        /// </summary>
        public RequestParamBase request;
        public RequestParam() { }
        /// <summary>
        /// JSON用の文字列に変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }

    /// <summary>
    /// レスポンスパラメータ
    /// </summary>
    public class ResponseParam
    {
        public string e_name;
        public int e_id;
        public int gz;
        /// <summary>
        /// The raw JSON of the response object, still unparsed and not yet decoded when the RC4
        /// response parser is in use.
        /// </summary>
        public string response;

        public ResponseParam() { }
        /// <summary>
        /// JSON用の文字列に変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }

    /// <summary>
    /// SIDとUIDを付与するためのクラス
    /// </summary>
    public class WsRequestParamSIDUID : RequestParamBase
    {
        public string sid;
        public int uid;
        public WsRequestParamSIDUID()
        {
            // The ids are read once at construction, so a payload built before a session change
            // still carries the old values.
            sid = RequestSetting.GetSessionId();
            uid = RequestSetting.GetUserId();
        }
        /// <summary>
        /// JSON用の文字列に変換
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return JsonMapper.ToJson(this);
        }
    }
}
