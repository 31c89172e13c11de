/*
 * Turns response text into a typed ResponseParamBase subclass. The base parser reads LitJson JSON
 * directly; the RC4 subclass first decodes the two-digit hex pairs, passes the bytes through
 * RC4.Encrypt in place, reads them as UTF-8 and then maps the JSON.
 */
using System;
using LitJson;
using OBMEREX.Security.Cryptography;
using OBMEREX.Network.WebSocketParam;

namespace OBMEREX.Network
{
    /// <summary>
    /// JSON形式でのレスポンスパラメータへのパーサー
    /// </summary>
    public class WebSocketConnectionResponseParserJson : IResponseParser
    {

        public WebSocketConnectionResponseParserJson() : base()
        {
        }


        /// <summary>
        /// Jsonをオブジェクトへデシリアライズ
        /// </summary>
        /// <param name="text">シリアライズ結果を格納しているテキスト</param>
        /// <returns></returns>
        public virtual T Deserialize<T>(string text) where T : ResponseParamBase
        {
            return JsonMapper.ToObject<T>(text);
        }
    }

    /// <summary>
    /// JSON形式でのレスポンスパラメータへの復号化パーサー
    /// <para>RC4で暗号化したJSONデータをデシリアライズ</para>
    /// </summary>
    public class WebSocketConnectionResponseParserJsonRC4 : WebSocketConnectionResponseParserJson
    {

        public WebSocketConnectionResponseParserJsonRC4() : base()
        {
        }

        /// <summary>
        /// RC4で暗号化したJsonをオブジェクトへ復号化とデシリアライズ
        /// </summary>
        /// <param name="text">復号化する文字列</param>
        /// <returns></returns>
        public override T Deserialize<T>(string text)
        {
            // 16進数をbyte配列にして暗号化されたレスポンスを複合化する

            int length = text.Length / 2;
            // The length is halved with integer division, so an odd trailing character is ignored:
            // "0aff" gives two bytes and "0aff1" gives the same two.
            byte[] decodeFrom16 = new byte[length];
            for (int i = 0, index = 0; i < length; i++, index += 2)
            {
                // Each pair is parsed in base 16 (for example "0a" → 10), and a non-hex character
                // makes Convert.ToByte throw.
                decodeFrom16[i] = System.Convert.ToByte(text.Substring(index, 2), 16);
            }
            // RC4.Encrypt receives the array by ref and the code goes on using that same variable
            // as its output.
            RC4.Encrypt(ref decodeFrom16);
            // The processed bytes must form UTF-8 JSON for the mapping below to succeed.
            text = System.Text.Encoding.UTF8.GetString(decodeFrom16);
            return JsonMapper.ToObject<T>(text);
        }

    }

}
