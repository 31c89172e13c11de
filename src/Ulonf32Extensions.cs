/// <summary>
/// <para>ulong 拡張メソッド</para>
/// <para>Extensions For ulong Class</para>
/// </summary>
public static class Ulonf32Extensions
{
    /// <summary>
    /// <para>値を 3桁区切りの数値文字列に変換する</para>
    /// <para>The value converts into 3 figures separation</para>
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringBCR(this ulong source)
    {
        // "N0" adds group separators, so ulong.MaxValue prints with separators and no overflow.
        return source.ToString("N0");
    }
}
