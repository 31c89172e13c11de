/// <summary>
/// <para>int 拡張メソッド</para>
/// <para>Extensions For int Class</para>
/// </summary>
public static class Int32Extensions
{
    /// <summary>
    /// <para>値を 3桁区切りで数値文字列に変換する</para>
    /// <para>The value converts into 3 figures separation</para>
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringBCR(this int source)
    {
        // "N0" uses the current culture's group separator and rounds to whole numbers, for example
        // 1234567 becomes "1,234,567" in en-US.
        return source.ToString("N0");
    }

    /// <summary>
    /// <para>値を 「$参照文字列[PRICE]」の文字列に変換する</para>
    /// <para>The value converts into the character string of "$ reference character string [PRICE]"</para>
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringBCF_M(this int source)
    {
        // Zero returns a plain "0" and skips the message template.
        if (source == 0)
        {
            return "0";
        }

        string str = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_M");

        // The [PRICE] placeholder in the UI message is replaced with the number grouped by
        // thousands.
        return str.Replace("[PRICE]", source.ToString("N0"));
    }

    /// <summary>
    /// <para>値を 「＋参照文字列[PRICE]」の文字列に変換する</para>
    /// <para>The value converts into the character string of "+ reference character string [PRICE]"</para>
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ToStringBCF_P(this int source)
    {
        if (source == 0)
        {
            // Zero returns a plain "0" without the template's sign text.
            return "0";
        }

        string str = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Common_Price_P");

        return str.Replace("[PRICE]", source.ToString("N0"));
    }
}
