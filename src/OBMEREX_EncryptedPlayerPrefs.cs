/*
 * Wraps PlayerPrefs so that values are stored encrypted and authenticated. SetString picks a
 * random entry of keys, encrypts the value with it and records the index, and GetString reads that
 * index back to choose the same entry. Encrypt and Decrypt share Hash, which derives separate AES
 * and HMAC keys from one key string, and Mac, which covers the IV and the cipher text. SetString
 * needs keys to be assigned and non-empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 暗号化したPlayerPrefs。値をkeysのどれかから作った鍵でAES(CBC)暗号化し、改ざん検出用の
/// HMAC-SHA256を付けて保存する。
/// The stored string is "&lt;key index&gt;:&lt;Base64 of IV, cipher text and MAC&gt;"; the AES and MAC keys are
/// SHA-256 hashes of the chosen key string. GetString returns an empty string when the value is
/// missing, was altered, or was written with other keys.
/// </summary>
public static class OBMEREX_EncryptedPlayerPrefs
{
	/// <summary>暗号鍵の元になる文字列。値ごとに一つを選ぶ</summary>
	public static string[] keys;

	private const int IVLength	= 16;
	private const int MacLength	= 32;

	public static bool HasKey( string key )
	{
		return PlayerPrefs.HasKey( key );
	}

	public static void SetString( string key, string value )
	{
		// The integer Range excludes its upper bound, so with three keys the index is 0, 1 or 2.
		int index = UnityEngine.Random.Range( 0, keys.Length );
		PlayerPrefs.SetString( key, index + ":" + Encrypt( value, keys[ index ] ) );
	}

	public static string GetString( string key )
	{
		string stored	= PlayerPrefs.GetString( key );
		int separator	= stored.IndexOf( ':' );
		int index;
		// A value with no colon, no number, or an index outside keys reads as empty instead of
		// throwing.
		if( separator < 0 || !int.TryParse( stored.Substring( 0, separator ), out index ) || index < 0 || index >= keys.Length )
		{
			return string.Empty;
		}
		// Catches the FormatException that Convert.FromBase64String throws for text that is not
		// valid Base64.
		try
		{
			return Decrypt( stored.Substring( separator + 1 ), keys[ index ] );
		}
		catch( FormatException )
		{
			return string.Empty;
		}
	}

	private static string Encrypt( string value, string keyString )
	{
		using( Aes aes = Aes.Create() )
		{
			aes.Key = Hash( "AES", keyString );
			// A fresh IV for each write means that storing the same value twice gives different
			// strings.
			aes.GenerateIV();
			byte[] plain = Encoding.UTF8.GetBytes( value );
			byte[] cipher;
			using( ICryptoTransform encryptor = aes.CreateEncryptor() )
			{
				cipher = encryptor.TransformFinalBlock( plain, 0, plain.Length );
			}

			// A 5-byte value pads to one 16-byte block, so data is 16+16+32 = 64 bytes, or 88
			// Base64 characters.
			byte[] data = new byte[ IVLength + cipher.Length + MacLength ];
			Buffer.BlockCopy( aes.IV, 0, data, 0, IVLength );
			Buffer.BlockCopy( cipher, 0, data, IVLength, cipher.Length );
			// The MAC covers only the IV and the cipher text, so Decrypt can recompute it from the
			// same prefix.
			byte[] mac = Mac( data, IVLength + cipher.Length, keyString );
			Buffer.BlockCopy( mac, 0, data, IVLength + cipher.Length, MacLength );
			return Convert.ToBase64String( data );
		}
	}

	private static string Decrypt( string stored, string keyString )
	{
		byte[] data = Convert.FromBase64String( stored );
		// Data no longer than IV plus MAC (48 bytes) holds no cipher text.
		int cipherLength = data.Length - IVLength - MacLength;
		if( cipherLength <= 0 )
		{
			return string.Empty;
		}

		// 改ざんチェック
		byte[] mac = Mac( data, IVLength + cipherLength, keyString );
		// The byte differences are ORed together and checked once, so every byte is compared
		// wherever a mismatch lies.
		int diff = 0;
		for( int i = 0; i < MacLength; ++i )
		{
			diff |= mac[ i ] ^ data[ IVLength + cipherLength + i ];
		}
		// Altered data or a different key string fails here, before any decryption is tried.
		if( diff != 0 )
		{
			return string.Empty;
		}

		using( Aes aes = Aes.Create() )
		{
			aes.Key = Hash( "AES", keyString );
			byte[] iv = new byte[ IVLength ];
			Buffer.BlockCopy( data, 0, iv, 0, IVLength );
			aes.IV = iv;
			using( ICryptoTransform decryptor = aes.CreateDecryptor() )
			{
				byte[] plain = decryptor.TransformFinalBlock( data, IVLength, cipherLength );
				return Encoding.UTF8.GetString( plain );
			}
		}
	}

	private static byte[] Mac( byte[] data, int length, string keyString )
	{
		using( HMACSHA256 hmac = new HMACSHA256( Hash( "MAC", keyString ) ) )
		{
			return hmac.ComputeHash( data, 0, length );
		}
	}

	private static byte[] Hash( string purpose, string keyString )
	{
		using( SHA256 sha = SHA256.Create() )
		{
			// The "AES" or "MAC" prefix makes the two keys differ; each is 32 bytes, which gives
			// AES-256.
			return sha.ComputeHash( Encoding.UTF8.GetBytes( purpose + ":" + keyString ) );
		}
	}
}
