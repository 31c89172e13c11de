/*
 * Script command that asks the TPS manager singleton to start bullet time for the duration held in
 * float slot 0. The call is made in OnUpdate rather than OnStart, and OnUpdate returns true in
 * that same call, so the request happens on the first update and nothing is waited on afterwards.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：弾丸タイム開始.
/// </summary>
public class BCR_TPS_ScriptCommandBulletTime : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        /// <summary>
        /// Duration is float slot 0, and Max is 1, the single float slot this command declares; the
        /// other three enums hold only Max, so their counts are 0.
        /// </summary>
        Duration,
        Max
    }
    enum ArgsInt {
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        Max
    }
    // Properties.
    public float duration {
        set { m_parameter.argsFloat[(int)ArgsFloat.Duration] = value; }
        get { return m_parameter.argsFloat[(int)ArgsFloat.Duration]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandBulletTime(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // The duration is passed exactly as stored, with no clamping here, so how zero or negative
        // values behave is left to StartBulletTime.
        BCR_TPS_Manager.Instance.StartBulletTime(duration);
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
