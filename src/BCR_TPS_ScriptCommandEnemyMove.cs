/*
 * Script command that moves a named enemy one path step in a given direction while its controller
 * is off. OnStart disables the enemy's controller and clears the start node; OnUpdate looks the
 * enemy up again on each call, waits while it moves, records the node it stands on, and issues
 * Move while it is still on that node and a path exists in the direction; once it has left that
 * node, or no path exists, the controller is re-enabled and the command ends.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：敵の移動.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyMove : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// Direction is int slot 0 holding a BCR_TPS_Direction, and EnemyName is string slot 0.
        /// </summary>
        Direction,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        EnemyName,
        Max
    }
    // Valiables.
    BCR_TPS_PathNode m_startNode;
    // Properties.
    public string enemyName {
        set { m_parameter.argsString[(int)ArgsString.EnemyName] = value; }
        get { return m_parameter.argsString[(int)ArgsString.EnemyName]; }
    }
    public BCR_TPS_Direction direction {
        set { m_parameter.argsInt[(int)ArgsInt.Direction] = (int)value; }
        get { return (BCR_TPS_Direction)m_parameter.argsInt[(int)ArgsInt.Direction]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandEnemyMove(Parameter a_param, int a_id)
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
        if (enemy == null) {
            return;
        }

        // Cleared so the first idle update in OnUpdate records the node the move starts from.
        m_startNode = null;

        // The controller stays off for the whole move; only the last step of OnUpdate turns it
        // back on.
        enemy.SetControllerEnable(false);
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;

        BCR_TPS_Actor enemy = tps.FindLivedEnemyByName(enemyName);

        // If the enemy can no longer be found, the command ends without re-enabling its
        // controller.
        if (enemy == null) {
            return true;
        }

        // Waiting while moving keeps the node comparison below from running mid-step.
        if (enemy.IsMoving()) {
            return false;
        }

        // set move start node.
        if (m_startNode == null) {
            m_startNode = enemy.GetCurrentPathNode();
        }

        // exist path.
        if (enemy.GetCurrentPathNode() == m_startNode && enemy.ExistsPath(direction)) {
            enemy.Move(direction);
            return false;
        }

        enemy.SetControllerEnable(true);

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
