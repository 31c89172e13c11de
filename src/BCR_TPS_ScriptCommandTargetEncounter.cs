using UnityEngine;

/// <summary>
/// 自機隕石演出（ターゲットレティクスエンカウント）.
/// </summary>
public class BCR_TPS_ScriptCommandTargetEncounter : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 実数値の内容定義.
	/// </summary>
	private enum ArgsFloat
	{
		/// <summary>
		/// This command takes no parameters apart from the one unused string slot.
		/// </summary>
		Max,
	}

	/// <summary>
	/// 整数値の内容定義.
	/// </summary>
	private enum ArgsInt
	{
		Max,
	}

	/// <summary>
	/// オブジェクトの内容定義.
	/// </summary>
	private enum ArgsObject
	{
		Max,
	}

	/// <summary>
	/// 文字列の内容定義.
	/// </summary>
	private enum ArgsString
	{
		TipsTextKey = 0,

		Max = 1,
	}

	/// <summary>
	/// 必要とする整数パラメータの数を得る.
	/// </summary>
	/// <returns>
	/// 整数パラメータの数.
	/// </returns>
	protected override int GetIntParamNum()
	{
		return (int)ArgsInt.Max;
	}

	/// <summary>
	/// 必要とする実数パラメータの数を得る.
	/// </summary>
	/// <returns>
	/// 実数パラメータの数.
	/// </returns>
	protected override int GetFloatParamNum()
	{
		return (int)ArgsFloat.Max;
	}

	/// <summary>
	/// 必要とする文字列の数を得る.
	/// </summary>
	/// <returns>
	/// 文字列パラメータの数.
	/// </returns>
	protected override int GetStringParamNum()
	{
		return (int)ArgsString.Max;
	}

	/// <summary>
	/// 必要とするオブジェクトの数を得る.
	/// </summary>
	/// <returns>
	/// オブジェクトパラメータの数.
	/// </returns>
	protected override int GetObjectParamNum()
	{
		return (int)ArgsObject.Max;
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="a_param">
	/// ScriptCommandParameterのクラス.
	/// </param>
	/// <param name="a_id">
	/// コマンドの実行順序.
	/// </param>
	public BCR_TPS_ScriptCommandTargetEncounter(BCR_TPS_ScriptCommand.Parameter a_param, int a_id) : base(a_param, a_id)
	{
	}

	/// <summary>
	/// 開始時処理コールバック.
	/// </summary>
	protected override void OnStart()
	{
		// 自機隕石演出開始.
		BCR_TPS_Manager.Instance.PlayTargetEncounterDemo();
	}

	/// <summary>
	/// 更新処理コールバック.
	/// </summary>
	/// <param name="a_dt">
	/// 更新間隔.
	/// </param>
	/// <returns>
	/// true:終了.
	/// false:処理中.
	/// </returns>
	protected override bool OnUpdate(float a_dt)
	{
		// Finishes once the manager reports the target encounter demo has stopped.
		return (BCR_TPS_Manager.Instance.IsTargetEncounterDemoPlaying() == false);
	}

	/// <summary>
	/// 非同期するかの判定コールバック.
	/// </summary>
	/// <returns>
	/// true:終了を待たずに次へ.
	/// false:コマンド完了を待つ.
	/// </returns>
	protected override bool IsAsyncCommand()
	{
		// Synchronous, so later commands wait until the camera sequence ends.
		return false;
	}
}
