/*
 * Puts a path-following object on a chosen start node and sets it moving in a given direction. The
 * command finishes on the first update without waiting for the move to end.
 */
using UnityEngine;
using BCR_TPS;

/// <summary>
/// オブジェクト移動コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandObjectMove : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsObject : int {
		Target,
		StartPoint,
		Max
	};

	private enum ArgsInt : int {
		Direction,
		Max
	}

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsString : int {
		Max
	}


	public BCR_TPS_ScriptCommandObjectMove( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override void OnStart()
	{
		// The node is set before Move so the movement begins from startPoint rather than from
		// wherever the object currently is. There is no null check, so target has to be assigned.
		target.SetCurrentNode( startPoint );
		target.Move( direction );
	}

	protected override bool OnUpdate( float a_dt )
	{
		return true;
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	public BCR_TPS_PathPlayerObject target
	{
		set { m_parameter.argsObject[( int )ArgsObject.Target] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.Target] as BCR_TPS_PathPlayerObject; }
	}

	public BCR_TPS_PathNode startPoint
	{
		set { m_parameter.argsObject[( int )ArgsObject.StartPoint] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.StartPoint] as BCR_TPS_PathNode; }
	}

	public BCR_TPS_Direction direction
	{
		set { m_parameter.argsInt[( int )ArgsInt.Direction] = ( int )value; }
		// The direction is stored as its int value in the shared int slot and cast back on read.
		get { return (BCR_TPS_Direction)m_parameter.argsInt[( int )ArgsInt.Direction]; }
	}


	/// <summary>
	/// 整数型の引数の数を取得する.
	/// </summary>
	protected override int GetIntParamNum()
	{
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
