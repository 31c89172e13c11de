/// <summary>
/// <para>float 拡張メソッド</para>
/// <para>Extensions For float Class</para>
/// </summary>
public static class Float32Extensions
{
    /// <summary>
    /// <para>値を 3桁区切り,小数点以下2桁の数値文字列に変換する</para>
    /// <para>Converts the value into 3-digit punctuation and 2 numeric character string after the decimal point</para>
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringBCR(this float source)
    {
        // "N2" rounds to two decimals with group separators, for example 1234.567 becomes
        // "1,234.57".
        return source.ToString("N2");
    }
}
