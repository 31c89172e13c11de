/*
 * Base type for every request payload; ToString serializes the instance with LitJson.
 */
using LitJson;



namespace OBMEREX.Network.WebSocketParam
{
    /// <summary>
    /// リクエストパラメータの基底クラス
    /// </summary>
    public abstract class RequestParamBase
    {
        protected RequestParamBase()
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
    }
}
