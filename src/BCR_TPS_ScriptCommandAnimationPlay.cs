using UnityEngine;

/// <summary>
///  スクリプトコマンド：アニメーション再生.
/// </summary>
public class BCR_TPS_ScriptCommandAnimationPlay : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        Repeat,
        Max
    }
    enum ArgsObject {
        Animation,
        Max
    }
    enum ArgsString {
        Max
    }
    // Properties.
    public Animation animation {
        set { m_parameter.argsObject[(int)ArgsObject.Animation] = value; }
        // Null when the stored object is not an Animation component; OnStart then skips playback.
        get { return m_parameter.argsObject[(int)ArgsObject.Animation] as Animation; }
    }
    public bool repeat {
        set { m_parameter.argsInt[(int)ArgsInt.Repeat] = value ? 1 : 0; }
        get { return m_parameter.argsInt[(int)ArgsInt.Repeat] != 0; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandAnimationPlay(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        Animation anim = animation;
        if (anim != null) {
            // Plays the component's default clip; the command does not wait for it to finish.
            anim.Play();
        }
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
    /// <summary>
    ///  リピートか
    /// </summary>
    protected override bool IsRepeat()
    {
        // Repeat comes from script data; how it is used is left to the base class.
        return repeat;
    }
}
