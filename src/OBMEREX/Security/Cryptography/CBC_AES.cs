using System.Text;

namespace OBMEREX.Security.Cryptography
{
  /// <summary>
  /// AES in CBC mode (PKCS7 padding) with the app's fixed key and IV.
  /// </summary>
  public static class CBC_AES
  {
    // 鍵とIV (プレースホルダ, 16バイト)
    private static readonly byte[] mKey = Encoding.UTF8.GetBytes("CBC_AES_KEY_____");
    private static readonly byte[] mIV = Encoding.UTF8.GetBytes("CBC_AES_IV______");

    public static byte[] Encrypt(string text)
    {
      using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
      {
        aes.Mode = System.Security.Cryptography.CipherMode.CBC;
        aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
        aes.Key = mKey;
        aes.IV = mIV;
        byte[] data = Encoding.UTF8.GetBytes(text);
        using (System.Security.Cryptography.ICryptoTransform enc = aes.CreateEncryptor())
        {
          return enc.TransformFinalBlock(data, 0, data.Length);
        }
      }
    }
  }
}
