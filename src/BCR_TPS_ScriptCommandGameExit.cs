using UnityEngine;

/// <summary>
/// ゲーム終了.
/// </summary>
public class BCR_TPS_ScriptCommandGameExit : BCR_TPS_ScriptCommand
{
    /// <summary> 実数値の内容定義. </summary>
    private enum ArgsFloat
    {
        /// <summary>
        /// No float arguments are used, so the count is zero.
        /// </summary>
        Max,
    }

    /// <summary> 整数値の内容定義. </summary>
    private enum ArgsInt
    {
        Max,
    }

    /// <summary> オブジェクトの内容定義. </summary>
    private enum ArgsObject
    {
        /// <summary>
        /// Slot index for the target property; it is never read by OnStart, which ends the stage
        /// regardless of what is set here.
        /// </summary>
        Target,
        /// <summary>
        /// Max doubles as the object argument count, so Target must stay before it or the slot
        /// array shrinks.
        /// </summary>
        Max,
    }

    /// <summary> 文字列の内容定義. </summary>
    private enum ArgsString
    {
        Max,
    }

    /// <summary>
    /// 必要とする整数パラメータの数を得る.
    /// </summary>
    /// <returns>整数パラメータの数. </returns>
    protected override int GetIntParamNum()
    {
        // Each Max member is the parameter count reported to the base class; adding a member
        // before Max grows the matching array.
        return (int)ArgsInt.Max;
    }

    /// <summary>
    /// 必要とする実数パラメータの数を得る.
    /// </summary>
    /// <returns>実数パラメータの数. </returns>
    protected override int GetFloatParamNum()
    {
        return (int)ArgsFloat.Max;
    }

    /// <summary>
    /// 必要とする文字列の数を得る.
    /// </summary>
    /// <returns> 文字列パラメータの数.</returns>
    protected override int GetStringParamNum()
    {
        return (int)ArgsString.Max;
    }

    /// <summary>
    /// 必要とするオブジェクトの数を得る.
    /// </summary>
    /// <returns>オブジェクトパラメータの数. </returns>
    protected override int GetObjectParamNum()
    {
        return (int)ArgsObject.Max;
    }

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    /// <param name="a_param">ScriptCommandParameterのクラス.</param>
    /// <param name="a_id">コマンドの実行順序.</param>
    public BCR_TPS_ScriptCommandGameExit(BCR_TPS_ScriptCommand.Parameter a_param, int a_id) : base(a_param, a_id)
    {
    }

    /// <summary>
    /// 開始時処理コールバック.
    /// </summary>
    protected override void OnStart()
    {
        // ゲームクリアへ.
        BCR_TPS_Manager.Instance.GameClear(null, true);
    }

    /// <summary>
    /// 更新処理コールバック.
    /// </summary>
    /// <param name="a_dt">更新間隔.</param>
    /// <returns>true:終了. false:処理中.</returns>
    protected override bool OnUpdate(float a_dt)
    {
        // The stage ends inside OnStart, so there is nothing left to wait for here.
        return true;
    }

    /// <summary>
    /// 非同期するかの判定コールバック.
    /// </summary>
    /// <returns>true:終了を待たずに次へ. false:コマンド完了を待つ.</returns>
    protected override bool IsAsyncCommand()
    {
        // Runs asynchronously so the script moves on without waiting for this command.
        return true;
    }

    /// <summary>
    /// 対象オブジェクト.
    /// </summary>
    /// <value>対象オブジェクト.</value>
    public BCR_TPS_Breakable target
    {
        set { m_parameter.argsObject[(int)ArgsObject.Target] = value; }
        get { return m_parameter.argsObject[(int)ArgsObject.Target] as BCR_TPS_Breakable; }
    }
}
