/*
 * Makes a named, living enemy follow a moving path target. On start, the target type picks the
 * player's path player, the transporter's, or the one from a path player object argument, and the
 * enemy is told to follow it forward with the float offset. Any missing piece (no such enemy, no
 * player, no transporter or no target object) leaves the enemy untouched. The command finishes on
 * its first update.
 */
using UnityEngine;
using BCR_TPS;

/// <summary>
/// 敵がターゲットに追従するコマンド.
/// </summary>
public class BCR_TPS_ScriptCommandEnemyFollowTarget : BCR_TPS_ScriptCommand
{
	public enum TargetType {
		Object,
		Player,
		Transporter,
	}

	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsString : int {
		EnemyName,
		Max
	};

	private enum ArgsInt : int {
		TargetType,
		Max
	}

	private enum ArgsObject : int {
		Target,
		Max
	}

	private enum ArgsFloat : int {
		Offset,
		Max
	}


	public BCR_TPS_ScriptCommandEnemyFollowTarget( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// なし.
	}

	protected override void OnStart()
	{
		BCR_TPS_Actor enemy = BCR_TPS_Manager.Instance.FindLivedEnemyByName( enemyName );
		if( enemy != null )
		{
			BCR_TPS_PathPlayer target = null;
			// The local target shadows the property of the same name, so the default branch reads
			// the property through this.target. The default branch also catches Object and any
			// stored int outside the enum.
			switch( targetType )
			{
			case TargetType.Player:
				BCR_TPS_Actor player = BCR_TPS_Manager.Instance.GetPlayer();
				if( player == null )
				{
					return;
				}
				target = player.GetPathPlayer();
				break;
			case TargetType.Transporter:
				BCR_TPS_Vehicle transporter = BCR_TPS_Manager.Instance.GetTransporter();
				if( transporter == null )
				{
					return;
				}
				target = transporter.GetPathPlayer();
				break;
			default:
				if( this.target == null )
				{
					return;
				}
				target = this.target.GetPathPlayer();
				break;
			}
			enemy.Follow( target, offset, BCR_TPS_Direction.Forward );
		}
	}

	protected override bool OnUpdate( float a_dt )
	{
		return true;
	}

	protected override bool IsAsyncCommand()
	{
		return true; // 非同期コマンドにする.
	}

	public string enemyName
	{
		set { m_parameter.argsString[( int )ArgsString.EnemyName] = value; }
		get { return( string )m_parameter.argsString[( int )ArgsString.EnemyName]; }
	}

	public TargetType targetType
	{
		set { m_parameter.argsInt[( int )ArgsInt.TargetType] = ( int )value; }
		// Kept as an int in the shared slot: 0 is Object, 1 is Player and 2 is Transporter.
		get { return( TargetType )m_parameter.argsInt[( int )ArgsInt.TargetType]; }
	}

	public BCR_TPS_PathPlayerObject target
	{
		set { m_parameter.argsObject[( int )ArgsObject.Target] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.Target] as BCR_TPS_PathPlayerObject; }
	}

	public float offset
	{
		set { m_parameter.argsFloat[( int )ArgsFloat.Offset] = value; }
		get { return m_parameter.argsFloat[( int )ArgsFloat.Offset]; }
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
