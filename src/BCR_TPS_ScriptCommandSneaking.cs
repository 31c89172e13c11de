/*
 * Script command that turns the manager's sneaking state on or off from a flag stored as an int,
 * applying it on its first update and ending in the same call.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：スニーキング設定.
/// </summary>
public class BCR_TPS_ScriptCommandSneaking : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// Sneaking is int slot 0 and Max is 1, so one int slot is declared.
        /// </summary>
        Sneaking,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        Max
    }
    // Properties.
    public bool sneaking {
        // true is stored as 1 and false as 0, and any nonzero stored value reads back as true, so
        // a stored 2 also means sneaking on.
        set { m_parameter.argsInt[(int)ArgsInt.Sneaking] = value ? 1 : 0; }
        get { return m_parameter.argsInt[(int)ArgsInt.Sneaking] != 0; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandSneaking(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // The flag is passed on every run, so a false value actively turns sneaking off rather
        // than leaving it unchanged.
        BCR_TPS_Manager.Instance.SetSneaking(sneaking);
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        return true;
    }
    /// <summary>
    ///  パラメーター数：整数
    /// </summary>
    protected override int GetIntParamNum()
    {
        return (int)ArgsInt.Max;
    }
    /// <summary>
    ///  パラメーター数：実数
    /// </summary>
    protected override int GetFloatParamNum()
    {
        return (int)ArgsFloat.Max;
    }
    /// <summary>
    ///  パラメーター数：文字列
    /// </summary>
    protected override int GetStringParamNum()
    {
        return (int)ArgsString.Max;
    }
    /// <summary>
    ///  パラメーター数：オブジェクト
    /// </summary>
    protected override int GetObjectParamNum()
    {
        return (int)ArgsObject.Max;
    }
}
