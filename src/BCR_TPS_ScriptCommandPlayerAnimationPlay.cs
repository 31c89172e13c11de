/*
 * Script command that plays an animation, named in string slot 0, on the player actor the manager
 * returns. The call happens in OnStart and OnUpdate ends on its first call, so the command does
 * not wait for the animation.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：プレイヤーのアニメーション再生.
/// </summary>
public class BCR_TPS_ScriptCommandPlayerAnimationPlay : BCR_TPS_ScriptCommand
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
        /// <summary>
        /// AnimationName is string slot 0, so GetStringParamNum returns 1.
        /// </summary>
        AnimationName,
        Max
    }
    // Properties.
    public string animationName {
        set { m_parameter.argsString[(int)ArgsString.AnimationName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.AnimationName]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandPlayerAnimationPlay(Parameter a_param, int a_id)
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
        string animName = animationName;
        // Unlike the enemy version there is no name lookup; the actor comes straight from
        // GetPlayer.
        BCR_TPS_Actor actor = tps.GetPlayer();
        actor.PlayAnimation(animName);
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
        // Reported as asynchronous, matching the enemy animation command.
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
