/*
 * Script command that walks the player one path step in a direction, with input locked and damage
 * disabled during the move. OnStart disables player movement, attack and damage; OnUpdate waits
 * while the player moves, records the start node and applies attackEnable, issues Move while the
 * player is still on that node and a path exists, and finally clears break parts, restores
 * movement, attack and damage, and ends. IsAsyncCommand returns false.
 */
using UnityEngine;

/// <summary>
///  スクリプトコマンド：ゾーンへの移動.
/// </summary>
public class BCR_TPS_ScriptCommandZoneMove : BCR_TPS_ScriptCommand
{
    // Param args.
    enum ArgsFloat {
        Max
    }
    enum ArgsInt {
        /// <summary>
        /// AttackEnable is int slot 0 and Direction is int slot 1, so GetIntParamNum returns 2.
        /// </summary>
        AttackEnable,
        Direction,
        Max
    }
    enum ArgsObject {
        Max
    }
    enum ArgsString {
        Max
    }
    // Valiables.
    BCR_TPS_PathNode m_startNode;
    // Properties.
    public bool attackEnable {
        // Stored as 1 or 0; any nonzero value reads back as true.
        set { m_parameter.argsInt[(int)ArgsInt.AttackEnable] = value ? 1 : 0; }
        get { return m_parameter.argsInt[(int)ArgsInt.AttackEnable] != 0; }
    }
    public BCR_TPS_Direction direction {
        set { m_parameter.argsInt[(int)ArgsInt.Direction] = (int)value; }
        get { return (BCR_TPS_Direction)m_parameter.argsInt[(int)ArgsInt.Direction]; }
    }
    // API.
    /// <summary>
    ///  コンストラクタ
    /// </summary>
    public BCR_TPS_ScriptCommandZoneMove(Parameter a_param, int a_id)
    :
    base(a_param, a_id)
    {
    }
    /// <summary>
    ///  開始
    /// </summary>
    protected override void OnStart()
    {
        // Cleared so the first idle update captures the node the move starts from.
        m_startNode = null;

        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;
        BCR_TPS_Actor player = tps.GetPlayer();
        BCR_TPS_PlayerController controller = tps.GetPlayerController();

        controller.SetMoveEnable(false);
        controller.SetAttackEnable(false);
        // All three locks set here are undone only at the end of OnUpdate.
        player.SetDamageDisable(true);
    }
    /// <summary>
    ///  更新
    /// </summary>
    protected override bool OnUpdate(float a_dt)
    {
        BCR_TPS_Manager tps = BCR_TPS_Manager.Instance;
        BCR_TPS_Actor player = tps.GetPlayer();
        BCR_TPS_PlayerController controller = tps.GetPlayerController();

        if (player.IsMoving()) {
            return false;
        }

        // set move start node.
        if (m_startNode == null) {
            m_startNode = player.GetCurrentPathNode();
            // attackEnable applies only while the move runs; at the end attack is enabled anyway,
            // so false still finishes with SetAttackEnable(true).
            controller.SetAttackEnable(attackEnable);
        }

        // exist path.
        if (player.GetCurrentPathNode() == m_startNode && player.ExistsPath(direction)) {
            player.Move(direction);
            return false;
        }

        // Break parts are cleared before control returns to the player.
        tps.ClearBreakParts();
        controller.SetMoveEnable(true);
        controller.SetAttackEnable(true);
        player.SetDamageDisable(false);

        return true; // end.
    }
    /// <summary>
    ///  非同期コマンドか？
    /// </summary>
    protected override bool IsAsyncCommand()
    {
        return false;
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
