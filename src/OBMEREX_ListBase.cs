using UnityEngine;

/// <summary>
/// メッセージリスト用のコンフィグ基底クラスです
/// </summary>
public class OBMEREX_ListBase
{
    /// <summary>
    /// Base for one row type. The loader creates rows with new T(), so a parameterless constructor
    /// is required.
    /// </summary>
    public OBMEREX_ListBase()
    {

    }

    /// <summary>
    /// 値読み込み
    /// </summary>
    /// <param name="values"></param>
    public virtual void Create( string[] values )
    {
    }

    /// <summary>
    /// テキスト用ハッシュを作成します
    /// </summary>
    public virtual void SetText()
    {
    }
}
