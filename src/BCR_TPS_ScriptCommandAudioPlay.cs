using UnityEngine;

/// <summary>
/// AudioPlay.
///  パラメータ.
/// int[0] : 0:BGMの動的な変更時のみ使用. 1:SE. 2:3Dサウンド.
/// float.
/// string[0] : 0:使用する音名を格納する.
/// </summary>
public class BCR_TPS_ScriptCommandAudioPlay : BCR_TPS_ScriptCommand
{
	/// <summary> 実数値の内容定義. </summary>
	private enum ArgsFloat
	{
		Max,
	}

	/// <summary> 整数値の内容定義. </summary>
	private enum ArgsInt
	{
		/// <summary>
		/// Mode is stored as an int in this slot and cast back to the Mode enum by the mode
		/// property.
		/// </summary>
		Mode,
		Max,
	}

	/// <summary> オブジェクトの内容定義. </summary>
	private enum ArgsObject
	{
		/// <summary>
		/// Locator is only read by the SE_Position and SE_Transform modes.
		/// </summary>
		Locator = 0,
		Max = 1,
	}

	/// <summary> 文字列の内容定義. </summary>
	private enum ArgsString
	{
		/// <summary>
		/// The same sound name slot is used as a BGM name in BGMChange mode and as an SE name
		/// otherwise.
		/// </summary>
		AudioName = 0,
		Max = 1,
	}

	/// <summary>
	/// 再生モード. BCR_TPS_ScriptCommandAudioPlay.SetParameterで指定可能.
	/// </summary>
	public enum Mode
	{
		/// <summary> BGM変更. </summary>
		BGMChange = 0,
		/// <summary> SE再生. </summary>
		SE = 1,
		/// <summary> SE再生(Position指定). </summary>
		SE_Position = 2,
		/// <summary> SE再生(Transform指定). </summary>
		SE_Transform = 3,
	}

	/// <summary>
	/// 必要とする整数パラメータの数を得る.
	/// </summary>
	/// <returns>整数パラメータの数. </returns>
	protected override int GetIntParamNum()
	{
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
	public BCR_TPS_ScriptCommandAudioPlay(BCR_TPS_ScriptCommand.Parameter a_param, int a_id) : base(a_param, a_id)
	{
	}

	/// <summary>
	/// 開始時処理コールバック.
	/// </summary>
	protected override void OnStart()
	{
		// 音を再生.
		switch (this.mode)
		{
			// A mode value outside the enum matches no case, so nothing plays and the command
			// still completes.
			case Mode.BGMChange:
				{
					BCR_TPS_Manager.Instance.ChangeBGM(this.audioName);
				}
				break;
			case Mode.SE:
				{
					BCR_TPS_Audio.Instance.Play(this.audioName);
				}
				break;
			case Mode.SE_Position:
				{
					// A missing or non-Transform locator makes the positional modes silently skip
					// playback.
					Transform locator = this.locator;
					if (locator != null)
					{
						// Position mode samples the locator position once at start, so later
						// movement of the locator is not followed.
						BCR_TPS_Audio.Instance.Play(this.audioName, locator.position);
					}
				}
				break;
			case Mode.SE_Transform:
				{
					Transform locator = this.locator;
					if (locator != null)
					{
						// Transform mode passes the locator itself, unlike SE_Position, which
						// passes only its current position.
						BCR_TPS_Audio.Instance.Play(this.audioName, locator);
					}
				}
				break;
		}
	}

	/// <summary>
	/// 更新処理コールバック.
	/// </summary>
	/// <param name="a_dt">更新間隔.</param>
	/// <returns>true:終了. false:処理中.</returns>
	protected override bool OnUpdate(float a_dt)
	{
		// Playback is fire-and-forget; the command finishes on its first update.
		return true;
	}

    /// <summary>
    /// 非同期するかの判定コールバック.
    /// </summary>
    /// <returns>true:終了を待たずに次へ. false:コマンド完了を待つ.</returns>
    protected override bool IsAsyncCommand()
	{
		// Asynchronous, so following commands start without waiting for the sound to end.
		return true;
	}

	/// <summary>
	/// 再生するサウンド名.
	/// </summary>
	public string audioName
	{
		set { this.m_parameter.argsString[(int)ArgsString.AudioName] = value; }
		get { return this.m_parameter.argsString[(int)ArgsString.AudioName]; }
	}

	/// <summary>
	/// 再生モード.
	/// </summary>
	public Mode mode
	{
		set { this.m_parameter.argsInt[(int)ArgsInt.Mode] = (int)value; }
		get { return (Mode)this.m_parameter.argsInt[(int)ArgsInt.Mode]; }
	}

	/// <summary>
	/// 再生位置の指定用.
	/// </summary>
	public Transform locator
	{
		set { this.m_parameter.argsObject[(int)ArgsObject.Locator] = value; }
		get { return this.m_parameter.argsObject[(int)ArgsObject.Locator] as Transform; }
	}
}
