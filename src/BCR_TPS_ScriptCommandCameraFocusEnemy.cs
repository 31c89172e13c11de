/*
 * Script command that points the player camera at a named enemy's lock-on locator. On its first
 * update it looks the enemy up through the manager by the name in string slot 0, fetches the
 * player camera controller, and sets the look-at target only when both are found; it ends in that
 * same call either way.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：カメラの注視設定.
/// </summary>
public class BCR_TPS_ScriptCommandCameraFocusEnemy : BCR_TPS_ScriptCommand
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
        /// EnemyName is string slot 0, the only parameter, so GetStringParamNum returns 1 and every
        /// other count is 0.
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
    public BCR_TPS_ScriptCommandCameraFocusEnemy(Parameter a_param, int a_id)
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
        // When the lookup returns null, the camera keeps whatever target it had; clearing a target
        // is the job of the unfocus command.
        if (enemy != null) {
            BCR_TPS_PlayerCameraController controller = tps.GetPlayerCameraController();
            if (controller != null) {
                // The target is the enemy's lock-on locator, not the actor itself.
                controller.SetLookAtTarget(enemy.GetLockOnLocator());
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
