/*
 * Decrypts one sheet of message rows into per-language lookup tables keyed by the decrypted
 * message key. The constructor runs every key and its Japanese and English text through
 * EncryptMessage, which decrypts Base64 Rijndael ciphertext, and GetText then picks the table for
 * the requested language.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

//---------------------------------------------------------------------------------------------------------
// メッセージ リスト クラス
//---------------------------------------------------------------------------------------------------------
public class BCR_ParamMessage
{
	/// <summary>
	/// EncryptMessage uses the UTF-8 bytes of these two constants as the key and IV.
	/// </summary>
	private const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
	private const string EncryptionIV = "ENCRYPTION_IV_PLACEHOLDER";
	
	/// <summary>
	/// One table per language; the third gets an empty string for every key.
	/// </summary>
	private Hashtable		m_hashtableJPN;
	private Hashtable		m_hashtableENG;
	private Hashtable		m_hashtableOTH;

	//---------------------------------------------------------------------------------------------------------
	// コンストラクタ
	//---------------------------------------------------------------------------------------------------------
	public BCR_ParamMessage( List<BCR_List_Message> a_messageList )
	{
		m_hashtableJPN = new Hashtable();
		m_hashtableENG = new Hashtable();
		m_hashtableOTH = new Hashtable();

		foreach( BCR_List_Message message in a_messageList )
		{
			// Keys are decrypted too, so lookups take plain keys; a repeated key overwrites the
			// earlier row.
			string key = EncryptMessage( message.key );
			m_hashtableJPN[key] = EncryptMessage( message.name_jp );
			m_hashtableENG[key] = EncryptMessage( message.name_en );
			m_hashtableOTH[key] = string.Empty;
		}
	}
	
	/// <summary>
	/// 暗号化されたテキストを復号する。
	/// </summary>
	/// <returns>復号したテキスト</returns>
	/// <param name="a_message">暗号化したテキスト</param>
	private string EncryptMessage ( string a_message )
	{
		// A new Rijndael instance for each call: CBC mode, PKCS7 padding, 256-bit key and 256-bit
		// block.
		using (var rijndael = new RijndaelManaged())
		{
			rijndael.Padding = PaddingMode.PKCS7;
			rijndael.Mode = CipherMode.CBC;
			rijndael.KeySize = 256;
			rijndael.BlockSize = 256;

			byte[] keyData = System.Text.Encoding.UTF8.GetBytes( EncryptionKey );
			byte[] ivData = System.Text.Encoding.UTF8.GetBytes( EncryptionIV );

			using (var decryptor = rijndael.CreateDecryptor( keyData, ivData ))
			{
				// Input must be Base64, or FromBase64String throws; a wrong key or corrupt data
				// makes TransformFinalBlock throw, and either way the whole constructor fails.
				byte[] bytes = Convert.FromBase64String( a_message );
				bytes = decryptor.TransformFinalBlock( bytes, 0, bytes.Length );

				a_message = System.Text.Encoding.UTF8.GetString( bytes );
			}
		}

		return a_message;
	}

	//---------------------------------------------------------------------------------------------------------
	// メッセージの取得
	//---------------------------------------------------------------------------------------------------------
	public string GetText( SystemLanguage a_language, string a_key )
	{
		// Hashtable returns null for a missing key, so an absent key yields null, while languages
		// other than these three yield an empty string.
		switch ( a_language )
		{
		case SystemLanguage.Japanese:
			return (string)m_hashtableJPN[a_key];
		case SystemLanguage.English:
			return (string)m_hashtableENG[a_key];
		case SystemLanguage.Unknown:
			return (string)m_hashtableOTH[a_key];
		default:
			return string.Empty;
		}
	}

	//--------------------------------------------------------------------
	// 言語に対応した文字テーブルを取得する
	//====================================================================
	public Hashtable GetTextTable( SystemLanguage a_language )
	{
		// Returns the live table, not a copy; other languages get null.
		switch ( a_language )
		{
		case SystemLanguage.Japanese:
			return m_hashtableJPN;
		case SystemLanguage.English:
			return m_hashtableENG;
		case SystemLanguage.Unknown:
			return m_hashtableOTH;
		default:
			return null;
		}
	}

}
