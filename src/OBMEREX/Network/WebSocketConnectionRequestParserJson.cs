/*
 * Turns a request envelope into the text sent over the socket. The base class emits LitJson JSON;
 * the RC4 subclass runs that JSON through RC4.EncryptByte and sends the bytes as a lowercase hex
 * string.
 */
using System;
using System.Text;
using LitJson;
using OBMEREX.Security.Cryptography;
using OBMEREX.Network.WebSocketParam;


namespace OBMEREX.Network
{
    /// <summary>
    /// JSON形式でのリクエストパラメータへのパーサー
    /// </summary>
    public class WebSocketConnectionRequestParserJson : IRequestParser
    {

        public WebSocketConnectionRequestParserJson() : base()
        {
        }


        /// <summary>
        /// オブジェクトをシリアライズ
        /// </summary>
        /// <param name="obj">シリアライズするオブジェクト</param>
        /// <returns></returns>
        public virtual string Serialize(RequestParamBase obj)
        {
            // Virtual so that the RC4 subclass can reuse the JSON step and add encoding after it.
            return JsonMapper.ToJson(obj);

        }
    }

    /// <summary>
    /// JSON形式でのリクエストパラメータへの暗号化パーサー
    /// </summary>
    public class WebSocketConnectionRequestParserJsonRC4 : WebSocketConnectionRequestParserJson
    {

        public WebSocketConnectionRequestParserJsonRC4() : base()
        {
        }


        /// <summary>
        /// RC4で暗号化したオブジェクトをシリアライズ
        /// </summary>
        /// <param name="obj">シリアライズ・暗号化するオブジェクト</param>
        /// <returns></returns>
        public override string Serialize(RequestParamBase obj)
        {
            String rObjText = JsonMapper.ToJson(obj);
            // Converts the JSON text to bytes through RC4.EncryptByte before hex encoding.
            byte[] crypted = RC4.EncryptByte(rObjText);
            System.Text.StringBuilder sb = new StringBuilder();
            for (int i = 0; i < crypted.Length; i++)
            {
                // Each byte becomes exactly two lowercase hex digits (10 → "0a", 255 → "ff"), so
                // the output is twice as long as the byte array.
                sb.Append(crypted[i].ToString("x2"));
            }
            rObjText = sb.ToString();
            return rObjText;
        }
    }
}
