/*
 * Script command that plays a named animation on a named enemy. OnStart reads the character name
 * from string slot 0 and the animation name from slot 1, finds the enemy by that name through the
 * manager and calls PlayAnimation on it; OnUpdate ends on its first call without waiting for the
 * animation to finish.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵のアニメーション再生.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyAnimationPlay : BCR_TPS_ScriptCommand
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
        /// CharacterName is slot 0 and AnimationName is slot 1, so Max is 2 and GetStringParamNum
        /// returns 2.
        /// </summary>
        CharacterName,
        AnimationName,
        Max
    }
    // Properties.
    public string caracterName {
        // caracterName reads and writes string slot 0.
        set { m_parameter.argsString[(int)ArgsString.CharacterName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.CharacterName]; }
    }
    public string animationName {
        set { m_parameter.argsString[(int)ArgsString.AnimationName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.AnimationName]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyAnimationPlay(Parameter a_param, int a_id)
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
        string charaName = caracterName;
        string animName = animationName;

        BCR_TPS_Actor actor = tps.FindLivedEnemyByName(charaName);
        // When no enemy matches the name, the animation is skipped without any log.
        if (actor != null) {
            // The animation name is passed through unchanged; resolving it is up to the actor.
            actor.PlayAnimation(animName);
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
        // Asynchronous, and the command ends before the animation completes.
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
