/*
 * Plays a caption through the manager's caption UI when the command starts, and on each update
 * reports completion only once that caption has stopped playing. Its two arguments live in the
 * shared parameter slots: the caption id in a string slot and the player flag in an int slot.
 */
using UnityEngine;
using BCR_TPS;

/// <summary>
/// キャプション再生コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandCaptionPlay : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsString : int {
		CaptionId,
		Max
	};

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsInt : int {
		Player,
		Max
	};

	private enum ArgsObject : int
	{
		Max
	}

	public BCR_TPS_ScriptCommandCaptionPlay( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	/// <summary>
	/// The caption UI is looked up again here rather than cached, and OnUpdate repeats the same
	/// lookup.
	/// </summary>
	protected override void OnStart()
	{
		BCR_TPS_UICaption caption = BCR_TPS_Manager.Instance.GetCaption();
		caption.Play( captionId, player );
	}

	protected override bool OnUpdate( float a_dt )
	{
		BCR_TPS_UICaption caption = BCR_TPS_Manager.Instance.GetCaption();
		return !caption.IsPlaying();
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	public string captionId
	{
		set { m_parameter.argsString[( int )ArgsString.CaptionId] = value; }
		get { return( string )m_parameter.argsString[( int )ArgsString.CaptionId]; }
	}

	public bool player
	{
		// Stored as 1 or 0. The getter treats any nonzero int as true, so a slot holding 2 also
		// reads as true.
		set { m_parameter.argsInt[( int )ArgsInt.Player] = ( value )? 1 : 0; }
		get { return m_parameter.argsInt[( int )ArgsInt.Player] != 0; }
	}


	/// <summary>
	/// 整数型の引数の数を取得する.
	/// </summary>
	protected override int GetIntParamNum()
	{
		// Each Max member equals the number of members declared before it (here 1), so these
		// counts stay in step when a new argument is added ahead of Max.
		return ( int )ArgsInt.Max;
	}

	/// <summary>
	/// 浮動小数点型の引数の数を取得する.
	/// </summary>
	protected override int GetFloatParamNum()
	{
		return ( int )ArgsFloat.Max;
	}

	/// <summary>
	/// 文字列型の引数の数を取得する.
	/// </summary>
	protected override int GetStringParamNum()
	{
		return ( int )ArgsString.Max;
	}

	/// <summary>
	/// オブジェクト型の引数の数を取得する.
	/// </summary>
	protected override int GetObjectParamNum()
	{
		return ( int )ArgsObject.Max;
	}
}
