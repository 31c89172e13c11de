using UnityEngine;

/// <summary>
/// 戦闘開始時のチュートリアルテキスト表示.
/// 表示用のシートは、BCR_ParamMessageManager.SheetのTutorialを参照.
/// </summary>
public class BCR_TPS_ScriptCommandTipsPopup : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 入力受付開始までの最小待機時間.
	/// </summary>
	private const float kInputAcceptMinWaitTime = 0.5f;

	/// <summary>
	/// 入力受付開始時間.
	/// </summary>
	private float m_inputAcceptStartTime;

	/// <summary>
	/// ホールドフラグ.
	/// </summary>
	private bool m_hold;

	/// <summary>
	/// 実数値の内容定義.
	/// </summary>
	private enum ArgsFloat
	{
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
		/// <summary>
		/// TipsのキーのID.
		/// BCR_ParamMessageManager.GetMessageにキーとして使用される.
		/// </summary>
		TipsTextKey = 0,

		/// <summary>
		/// One string slot holds the message key looked up in the Tutorial sheet.
		/// </summary>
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
	public BCR_TPS_ScriptCommandTipsPopup(BCR_TPS_ScriptCommand.Parameter a_param, int a_id) : base(a_param, a_id)
	{
	}

	/// <summary>
	/// 開始時処理コールバック.
	/// </summary>
	protected override void OnStart()
	{
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;

		// 既に一度クリア済みならば、チュートリアルTipsは表示しない.
		if (manager.IsBattleClearedBefore())
		{
			// When the battle was already cleared, the tip window is never opened, and OnUpdate
			// returns true on the same check.
			return;
		}

		// チュートリアルTipsを表示.
		manager.SetPauseMenuEnable(false);

		// チュートリアルのTipsシート、かつ現在言語取得し、該当するメッセージデータを返す.
		string tipsText = BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.Tutorial, this.tipsTextKey);
		// The pause menu is disabled before the window opens and is re-enabled only when the tip
		// is closed by a tap.
		manager.OpenTipsWindow(tipsText);

		// タップで閉じるので、1 フレームで設定しないと閉じてしまうため、最小待機時間を設けて、それから入力を受け付ける.
		m_inputAcceptStartTime = BCR_TPS_Time.GetRealTime() + kInputAcceptMinWaitTime;

		// ホールドフラグ初期化.
		m_hold = false;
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
		BCR_TPS_Manager manager = BCR_TPS_Manager.Instance;

		// 既に一度クリア済みならば、チュートリアルTipsは表示しない.
		if (manager.IsBattleClearedBefore())
		{
			// This must match the OnStart check, or the command would wait for a tap on a window
			// that was never opened.
			return true;
		}

		// 1fで入力を受け付けると、Tips表示ウィンドウを閉じてしまうので、入力受付開始時間になるまで待つ.
		if (BCR_TPS_Time.GetRealTime() < m_inputAcceptStartTime)
		{
			// Uses real time, so the 0.5 second delay still runs while game time is paused. If the
			// tip opens at real time 10.0, input is accepted from 10.5.
			return false;
		}

		// ホールドしていない場合のみ評価.
		if (!m_hold)
		{
			// A tap must begin after the delay; a touch held since before then does not count as a
			// new tap.
			m_hold = IsTouchBegan();
		}
		else
		{
			// ホールドが外れたら閉じる.
			if (!IsTouchHold())
			{
				// Tipsウィンドウを閉じる.
				manager.CloseTipsWindow();
				// Restores the pause menu that OnStart disabled.
				manager.SetPauseMenuEnable(true);
				return true;
			}
		}

		// Still waiting for the tap to begin or for the finger to lift.
		return false;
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
		// 完全に、次の戦闘のコマンドに入ってしまう恐れを無くすために、
		// falseにしてすべて処理をやり終わるまで待機させる.
		return false;
	}

	/// <summary>
	/// Tipsシートに指定した文字列のキー.
	/// </summary>
	public string tipsTextKey
	{
		set { this.m_parameter.argsString[(int)ArgsString.TipsTextKey] = value; }
		get { return this.m_parameter.argsString[(int)ArgsString.TipsTextKey]; }
	}
}
