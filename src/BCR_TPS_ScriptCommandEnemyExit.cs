/*
 * Script command that removes a named enemy from play in one of two ways chosen by an int
 * parameter. On its first update it looks the enemy up by the name in string slot 0 and either
 * kills it with KillType.Normal or calls Exit(false), then ends in that same call.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵の退避.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyExit : BCR_TPS_ScriptCommand
{
    // 退避方法.
    public enum ExitMethod {
        /// <summary>
        /// Kill is 0 and Immediate is 1; these are the numbers stored in int slot 0, so a stored 0
        /// selects Kill.
        /// </summary>
        Kill,
        Immediate,
    };
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// ExitMethod is int slot 0 and EnemyName string slot 0.
        /// </summary>
        ExitMethod,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        EnemyName,
        Max
    }
    // Properties.
    public string enemyName {
        set { m_parameter.argsString[(int)ArgsString.EnemyName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.EnemyName]; }
    }
    public ExitMethod exitMethod {
        set { m_parameter.argsInt[(int)ArgsInt.ExitMethod] = (int)value; }
        // The cast does no range check, so a stored number other than 0 or 1 matches neither case
        // in OnUpdate and the enemy is left in place.
        get { return (ExitMethod)m_parameter.argsInt[(int)ArgsInt.ExitMethod]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyExit(Parameter a_param, int a_id)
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

        BCR_TPS_Actor enemy = tps.FindLivedEnemyByName(enemyName);

        // When no enemy matches the name nothing happens and the command still ends.
        if (enemy != null) {
            switch (exitMethod) {
            case ExitMethod.Kill:
                enemy.Kill(BCR_TPS_Actor.KillType.Normal);
                break;
            case ExitMethod.Immediate:
                // Immediate maps to Exit with false instead of a kill.
                enemy.Exit(false);
                break;
            }
        }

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
