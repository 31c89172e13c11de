/*
 * Script command that disables the actor controller of the enemy named in string slot 0. The work
 * is done once in OnStart and OnUpdate ends at once; nothing in this command turns the controller
 * back on.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵の無効化.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyDeactivate : BCR_TPS_ScriptCommand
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
        /// EnemyName is string slot 0, the only parameter.
        /// </summary>
        EnemyName,
        Max
    }
    // Properties.
    public string enemyName {
        set { m_parameter.argsString[(int)ArgsString.EnemyName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.EnemyName]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyDeactivate(Parameter a_param, int a_id)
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
        BCR_TPS_Actor enemy = tps.FindLivedEnemyByName(enemyName);
        // A missing enemy or a missing controller makes this a no-op, and nothing is logged.
        if (enemy != null) {
            BCR_TPS_ActorController controller = enemy.GetController();
            if (controller != null) {
                // Works through the controller from GetController, whereas the enemy move command
                // calls SetControllerEnable on the actor itself.
                controller.SetEnable(false);
            }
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
        // Reported as asynchronous, and OnUpdate ends on its first call.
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
