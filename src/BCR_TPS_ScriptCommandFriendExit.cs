/*
 * Removes a named, living friend on its first update, either through the normal kill path or by an
 * immediate exit, and finishes straight away. When no living actor of that name is found, nothing
 * happens but the command still completes.
 */
using UnityEngine;

using BCR_TPS;

/// <summary>
/// 味方退場コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandFriendExit : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 退場の方法
	/// </summary>
	public enum ExitMethod
	{
		Kill,		// 死亡処理.
		Immediate,	// 即死.
	}

	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsInt : int {
		ExitMethod,
		Max
	};

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsString : int {
		FriendName,
		Max
	}

	private enum ArgsObject : int
	{
		Max
	}


	public BCR_TPS_ScriptCommandFriendExit( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override bool OnUpdate( float a_dt )
	{
		// The lookup happens at update time, so the friend must be alive when this command runs,
		// not when it was created.
		BCR_TPS_Actor friend = BCR_TPS_Manager.Instance.FindLivedPlayerByName( friendName );
		if( friend != null )
		{
			// An int in the exit-method slot that matches neither Kill (0) nor Immediate (1) falls
			// through the switch and does nothing.
			switch( exitMethod )
			{
			case ExitMethod.Kill:
				friend.Kill( BCR_TPS_Actor.KillType.Normal );
				break;
			case ExitMethod.Immediate:
				friend.Exit( false );
				break;
			}
		}

		return true;
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	/// <summary>
	///  「味方名」.
	/// </summary>
	public string friendName
	{
		set { m_parameter.argsString[( int )ArgsString.FriendName] = value; }
		get { return( string )m_parameter.argsString[( int )ArgsString.FriendName]; }
	}

	/// <summary>
	/// 退場方法.
	/// </summary>
	public ExitMethod exitMethod
	{
		set { m_parameter.argsInt[( int )ArgsInt.ExitMethod] = ( int )value; }
		get { return ( ExitMethod )m_parameter.argsInt[( int )ArgsInt.ExitMethod]; }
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
