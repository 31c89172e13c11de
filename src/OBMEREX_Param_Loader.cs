using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 汎用パラメータローダ
/// </summary>
/// <typeparam name="T"></typeparam>
public class OBMEREX_Param_Loader<T> : OBMEREX_IParam_Loader where T : OBMEREX_ListBase, new()
{
    /// <summary>
    /// ファイルネーム
    /// </summary>
    protected string mFileName = string.Empty;

    /// <summary>
    /// パラメータのリスト
    /// </summary>
    public List<T> mParamList;

    /// <summary>
    /// アセットで指定されたテキストアセットを保持
    /// </summary>
    protected TextAsset mTextAsset = null;

    /// <summary>
    /// ファイルネーム指定
    /// </summary>
    /// <param name="file_name"></param>
    public OBMEREX_Param_Loader( string file_name )
    {
        mFileName = file_name;
    }

    /// <summary>
    /// パラメータ数
    /// </summary>
    public int Count
    {
        // mParamList is null until Read runs, so Count throws before then.
        get { return mParamList.Count; }
    }

    /// <summary>
    /// インデクサ
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public object this[ int index ]
    {
        get
        {
            // Out-of-range indexes are clamped: -5 gives 0, and Count + 3 gives the last row. An
            // empty list still ends at index -1 and throws.
            if( index <= 0 )
            {
                index = 0;
            }


            if( index > mParamList.Count - 1 )
            {
                index = mParamList.Count - 1;
            }


            return this.mParamList[index];
        }
    }

    /// <summary>
    /// パラメータファイルを読み込みます
    /// </summary>
    public void Read()
    {
        // Read builds a new list, so reading again discards earlier rows.
        ReadBegin();                            // 読み込み開始処理

        // A TextAsset set through SetAsset takes priority over Resources.
        MemoryStream ms = new MemoryStream( LoadResource( mFileName ) );   // TextAssetファイルを読んでストリームを作成
        StreamReader sr = new StreamReader( ms );               // ストリームリーダー


        while( sr.EndOfStream == false )                        // 末尾に達するまで
        {
            // Every line becomes a row, including empty ones. An empty line yields one empty
            // string.
            string[] vs = sr.ReadLine().Split( '\t' );     // 読みこんだ行

            ReadLine( vs );                                 // 行読み込み
        }

        sr.Dispose();	                                    // 解放(一応)
        ms.Dispose();														//解放
    }

    /// <summary>
    /// 別でTextAssetファイルを読んだらここの処理を登録する。
    /// </summary>
    /// <param name="asset"></param>
    public void SetAsset( TextAsset asset )
    {
        mTextAsset = asset;
    }

    /// <summary>
    /// ファイル名を返す
    /// </summary>
    /// <returns></returns>
    public string GetFileName()
    {
        return mFileName;
    }

    /// <summary>
    /// 読み込み開始処理
    /// </summary>
    private void ReadBegin()
    {
        mParamList = new List<T>();
    }

    /// <summary>
    /// テキストの作成
    /// </summary>
    public void SetText()
    {
        // Called after Read so each row can build its text from the loaded values.
        for( int i = 0; i < mParamList.Count; ++i )
        {
            mParamList[i].SetText();
        }
    }

    /// <summary>
    /// 行読み込み
    /// </summary>
    /// <param name="values"></param>
    protected virtual void ReadLine( string[] values )
    {
        T t = new T();

        t.Create( values );
        mParamList.Add( t );
    }

    /// <summary>
    /// リソース読み込み
    /// </summary>
    /// <param name="file"></param>
    /// <returns></returns>
	protected byte[] LoadResource( string file )
	{
        if (mTextAsset != null) {
            return mTextAsset.bytes;
        } else {
            // The asset must exist under Resources/Param. A missing one makes the cast null, and
            // .bytes throws.
            return (Resources.Load("Param/" + file) as TextAsset).bytes;
        }
	}

    /// <summary>
    /// 汎用enumrator
    /// </summary>
    /// <returns></returns>
    public IEnumerator<T> GetEnumerator()
    {
        // This walks the live list. Changing mParamList during enumeration throws
        // InvalidOperationException.
        foreach( T param in mParamList )
        {
            yield return param;
        }
    }
}
