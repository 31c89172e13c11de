/*
 * Spawns a friend at an entry path node and, unless told to stay put, keeps the command open until
 * the friend has walked its forward path and come to rest. OnUpdate runs a small step machine kept
 * in m_step, with the spawned actor held in m_friend between frames. The steps go Spawn, then
 * MoveStart, then Moving, ending early if the friend dies.
 */
using UnityEngine;

using BCR_TPS;

/// <summary>
/// 味方出現コマンド.
/// </summary>
public class BCR_TPS_ScriptCommandFriendEntry : BCR_TPS_ScriptCommand
{
	private enum Step
	{
		None,
		Spawn,
		MoveStart,	// 動き出し待ち.
		Moving,		// 動いている.
		Error
	}
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsInt : int {
		FriendId,
		MoveDisable,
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
		EntryPoint,
		Max
	}


	/// <summary>
	/// Progress through the entry. The constructor sets it to Spawn, so the first update performs
	/// the spawn.
	/// </summary>
	private Step m_step;
	private BCR_TPS_Actor m_friend;

	public BCR_TPS_ScriptCommandFriendEntry( BCR_TPS_ScriptCommand.Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		m_step = Step.Spawn;
	}

	protected override bool OnUpdate( float a_dt )
	{
		bool ret = false;
		if( m_step == Step.None )
		{
			ret = true;
		}
		else if( m_step == Step.Spawn )
		{
			BCR_TPS_PathNode node = entryPoint;
			m_friend = BCR_TPS_Manager.Instance.SpawnFriend( friendName, friendId, node );
			// A failed spawn is logged and the command ends at once, rather than leaving the step
			// machine waiting on a null actor.
			if( m_friend == null )
			{	
				Debug.LogError("Faild Spawn Friend");
				return true;
			}
			// With movement disabled or no forward path, the command ends right after spawning and
			// the friend is never paused.
			if( moveDisable ||
				!m_friend.ExistsPath( BCR_TPS_Direction.Forward ) )
			{
				ret = true;
			}
			else
			{
				m_friend.Pause( true ); // 移動開始するまでは動けない.
				m_step = Step.MoveStart;
			}
		}
		else
		{
			// Checked before the step logic, so a friend killed while moving or while waiting to
			// move is unpaused and the command ends.
			if(m_friend.IsDead())
			{
				m_friend.Pause( false );
				ret = true;
			}
			else if( m_step == Step.MoveStart )
			{
				if( m_friend.IsMoving( BCR_TPS_Direction.Forward ) )
				{
					m_step = Step.Moving;
				}
				else
				{
					// Move is requested again on every update until IsMoving reports forward
					// movement.
					m_friend.Move( BCR_TPS_Direction.Forward );
				}
			}
			else if( m_step == Step.Moving )
			{
				if( m_friend.IsStaying() )
				{
					m_friend.Pause( false );
					ret = true;
				}
			}
		}
		return ret;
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
		get { return BCR_TPS_ScriptCommandEnemyEntry.GetEnemyName(m_parameter); }
	}
	public static string GetFriendName(Parameter a_param)
	{
		return a_param.argsString[( int )ArgsString.FriendName];
	}

	/// <summary>
	///  「味方識別情報」.
	/// </summary>
	public int friendId
	{
		set { m_parameter.argsInt[( int )ArgsInt.FriendId] = value; }
		get { return m_parameter.argsInt[( int )ArgsInt.FriendId]; }
	}

	/// <summary>
	///  出現後に移動をさせるか.
	/// </summary>
	public bool moveDisable
	{
		set { m_parameter.argsInt[( int )ArgsInt.MoveDisable] = ( value )? 1 : 0; }
		get { return m_parameter.argsInt[( int )ArgsInt.MoveDisable] != 0; }
	}

	/// <summary>
	///  味方が出現するロケーションに対応する経路点.
	/// </summary>
	public BCR_TPS_PathNode entryPoint
	{
		set { m_parameter.argsObject[( int )ArgsObject.EntryPoint] = value; }
		get { return m_parameter.argsObject[( int )ArgsObject.EntryPoint] as BCR_TPS_PathNode; }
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
