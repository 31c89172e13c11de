using System.Text;

namespace OBMEREX.Security.Cryptography
{
  /// <summary>
  /// RC4 stream cipher with the app's fixed key; encrypting twice gives the plain bytes back.
  /// </summary>
  public static class RC4
  {
    // 鍵 (プレースホルダ)
    private static readonly byte[] mKey = Encoding.UTF8.GetBytes("RC4_KEY");

    public static byte[] EncryptByte(string text)
    {
      byte[] data = Encoding.UTF8.GetBytes(text);
      Encrypt(ref data);
      return data;
    }

    public static void Encrypt(ref byte[] data)
    {
      byte[] s = new byte[256];
      for (int i = 0; i < 256; i++)
        s[i] = (byte)i;
      for (int i = 0, j = 0; i < 256; i++)
      {
        j = (j + s[i] + mKey[i % mKey.Length]) & 0xff;
        byte t = s[i]; s[i] = s[j]; s[j] = t;
      }
      for (int n = 0, i = 0, j = 0; n < data.Length; n++)
      {
        i = (i + 1) & 0xff;
        j = (j + s[i]) & 0xff;
        byte t = s[i]; s[i] = s[j]; s[j] = t;
        data[n] ^= s[(s[i] + s[j]) & 0xff];
      }
    }
  }
}
