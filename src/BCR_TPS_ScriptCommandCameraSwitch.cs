/*
 * Script command that switches to a given camera over an interpolation time, both read from its
 * parameter slots. The switch is requested once in OnStart, OnUpdate ends on its first call, and
 * IsAsyncCommand returns false, unlike the camera focus commands.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：カメラ切り替え.
/// </summary>
public class BCR_TPS_ScriptCommandCameraSwitch : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        /// <summary>
        /// InterpolationTime is float slot 0 and Camera is object slot 0; each enum's Max gives its
        /// slot count, one each here.
        /// </summary>
        InterpolationTime,
        Max
    }
    enum ArgsInt {
        Max
    }
    enum ArgsObject {
        Camera,
        Max
    }
    enum ArgsString {
        Max
    }
    // Properties.
    public Camera camera {
        set { m_parameter.argsObject[(int)ArgsObject.Camera] = value; }
        // The as cast yields null when the slot holds anything other than a Camera.
        get { return m_parameter.argsObject[(int)ArgsObject.Camera] as Camera; }
    }
    public float interpolationTime {
        set { m_parameter.argsFloat[(int)ArgsFloat.InterpolationTime] = value; }
        get { return m_parameter.argsFloat[(int)ArgsFloat.InterpolationTime]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandCameraSwitch(Parameter a_param, int a_id)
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

        Camera camera = this.camera;
        float time = interpolationTime;
        // Whether or not a camera was set, SwitchCamera receives the same interpolation time, so
        // what a null camera means is decided by the manager.
        if (camera != null) {
            tps.SwitchCamera(camera, time);
        } else {
            tps.SwitchCamera(null, time);
        }
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // The switch was already requested in OnStart, so this command does not wait here for the
        // interpolation to complete.
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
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
