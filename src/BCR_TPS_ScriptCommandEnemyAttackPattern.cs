/*
 * Script command that holds an enemy name in string slot 0 and a pattern index in int slot 0. Its
 * OnUpdate looks the enemy up through the manager's FindLivedEnemyByName and returns true in the
 * same call, so the command finishes on its first update whatever the lookup returns.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵の攻撃パターン指定.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyAttackPattern : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// PatternIndex is int slot 0; each enum's Max gives its count, so this command declares
        /// one int and one string slot.
        /// </summary>
        PatternIndex,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        /// <summary>
        /// EnemyName is string slot 0.
        /// </summary>
        EnemyName,
        Max
    }
    // Properties.
    public string enemyName {
        set { m_parameter.argsString[(int)ArgsString.EnemyName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.EnemyName]; }
    }
    public int patternIndex {
        set { m_parameter.argsInt[(int)ArgsInt.PatternIndex] = value; }
        get { return m_parameter.argsInt[(int)ArgsInt.PatternIndex]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyAttackPattern(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        // The lookup runs in OnUpdate; this class has no OnStart override.
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;
        BCR_TPS_Actor enemy = tps.FindLivedEnemyByName(enemyName);
        if (enemy != null) {
        }
        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        // Reported as asynchronous, like the other single-update enemy commands.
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
