/*
 * Script command that takes no parameters and clears the player camera's look-at target, undoing
 * what the focus command sets. All four enums hold only Max, so every Get*ParamNum returns 0.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：カメラの注視解除.
/// </summary>
public class BCR_TPS_ScriptCommandCameraUnfocus : BCR_TPS_ScriptCommand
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
    public BCR_TPS_ScriptCommandCameraUnfocus(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;
        // If the manager has no player camera controller, nothing is cleared and the command still
        // ends in this call.
        BCR_TPS_PlayerCameraController controller = tps.GetPlayerCameraController();
        if (controller != null) {
            controller.UnsetLookAtTarget();
        }
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        // Reported as asynchronous, like the focus command it pairs with.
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
