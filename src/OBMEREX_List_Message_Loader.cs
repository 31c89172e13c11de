/*
 * Adds per-language text lookup to the tab-separated parameter loader. SetHashtable stores three
 * translations under one key, changing each literal backslash-n pair into a real newline first.
 * GetText and GetTextTable pick a table by SystemLanguage: Japanese and English have their own
 * tables, ChineseSimplified uses the third one, and any other language gets an empty string or
 * null.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// メッセージリスト用のコンフィグ読み込みクラス
/// </summary>
/// <typeparam name="T"></typeparam>
public class OBMEREX_List_Message_Loader<T> : OBMEREX_Param_Loader<T> where T : OBMEREX_ListBase, new()
{
    /// <summary>
    /// Created in the constructor and recreated only by InitHashtable; all three tables are keyed
    /// by the same text key.
    /// </summary>
    public Hashtable mHashtableJPN;    // 日本語
    public Hashtable mHashtableENG;    // 英語
    public Hashtable mHashtableOTH;    // その他

    /// <summary>
    /// ファイル名を指定します
    /// </summary>
    /// <param name="file_name"></param>

    public OBMEREX_List_Message_Loader( string file_name )
        : base( file_name )
    {
        InitHashtable();        // ハッシュテーブルを初期化
    }

    /// <summary>
    /// ハッシュテーブルを初期化します
    /// </summary>
    protected void InitHashtable()
    {
        mHashtableJPN = new Hashtable();
        mHashtableENG = new Hashtable();
        mHashtableOTH = new Hashtable();
    }

    public void SetHashtable( string key, string jpn, string eng, string oth )
    {
        jpn = ReplaceLineCode( jpn );   // 改行コードの変換
        eng = ReplaceLineCode( eng );   // 改行コードの変換
        oth = ReplaceLineCode( oth );   // 改行コードの変換

        // A key that already exists is overwritten in all three tables.
        mHashtableJPN[key] = jpn;
        mHashtableENG[key] = eng;
        mHashtableOTH[key] = oth;
    }

    /// <summary>
    /// \nを改行コードに変換します
    /// </summary>
    /// <param name="src"></param>
    /// <returns></returns>
    private string ReplaceLineCode( string src )
    {
        // Splits on the two-character sequence backslash-n and drops empty pieces. For example,
        // A\nB becomes A, a newline, then B; A\n\nB gives a single newline; and a leading or
        // trailing \n disappears. Empty input returns an empty string.
        string[] ss = src.Split( new string[] { "\\n" }, StringSplitOptions.RemoveEmptyEntries );
        string dst = string.Empty;

        for( int i = 0; i < ss.Length; ++i )
        {
            dst += ss[i];

            // A newline is placed only between pieces, never after the last one.
            if( i + 1 < ss.Length )
            {
                dst += '\n';
            }
        }
        return dst;
    }

    /// <summary>
    /// 指定言語のテキストを返します
    /// </summary>
    /// <param name="_Language"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetText( SystemLanguage _Language, string key )
    {
        switch( _Language )
        {
            case SystemLanguage.Japanese:
                // A key that is not present returns null from the Hashtable, and the cast leaves
                // it null.
                return (string)mHashtableJPN[key];
            case SystemLanguage.English:
                return (string)mHashtableENG[key];
            // ChineseSimplified is the only language that reads from the third table.
            case SystemLanguage.ChineseSimplified:
                return (string)mHashtableOTH[key];
            default:
                // Unlisted languages get an empty string here but null from GetTextTable, so the
                // two methods answer differently for the same language.
                return string.Empty;
        }
    }

    /// <summary>
    /// 指定言語のテキストを返します
    /// </summary>
    /// <param name="_Language"></param>
    /// <returns></returns>
    public Hashtable GetTextTable( SystemLanguage _Language )
    {
        switch( _Language )
        {
            case SystemLanguage.Japanese:
                return mHashtableJPN;
            case SystemLanguage.English:
                return mHashtableENG;
            case SystemLanguage.ChineseSimplified:
                return mHashtableOTH;
            default:
                return null;
        }

    }
}
