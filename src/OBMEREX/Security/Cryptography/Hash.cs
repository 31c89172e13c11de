/*
 * Wraps the platform SHA-256 in a single static call that turns any string into a printable
 * digest.
 */
using System.Text;

namespace OBMEREX.Security.Cryptography
{
  public static class Hash
  {
    /// <summary>
    /// SHA-256 of the UTF-8 text, as 64 lower-case hex digits.
    /// </summary>
    public static string ComputeHash_SHA256(string text)
    {
      using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
      {
        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
        StringBuilder builder = new StringBuilder();
        // Each of the 32 digest bytes becomes two digits; "x2" zero-pads, so 0x0A gives "0a".
        for (int i = 0; i < hash.Length; i++)
          builder.Append(hash[i].ToString("x2"));
        return builder.ToString();
      }
    }
  }
}
