using UnityEngine;

/// <summary>
///  スクリプトコマンド：デモ終了.
/// </summary>
public class BCR_TPS_ScriptCommandDemoEnd : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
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
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandDemoEnd(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;

        // Paired with DemoStart; run only once per demo.
        tps.EndDemo();
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        // Blocking keeps later commands behind the demo end.
        return false; // 同期実行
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
