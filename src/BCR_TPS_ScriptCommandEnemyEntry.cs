/*
 * Command that spawns one enemy and, unless told otherwise, walks it forward along its path before
 * handing control back to its controller. The enemy id is drawn once in the constructor from up to
 * eight weighted candidates. OnUpdate then steps through Spawn, MoveStart and Moving, and
 * completes on failure, on death, or when the enemy stands still. It is asynchronous, so later
 * script commands run while the enemy moves. The properties map named settings onto fixed slots of
 * the shared Parameter's arrays.
 */
using UnityEngine;

public class BCR_TPS_ScriptCommandEnemyEntry : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// Slots 0 to 7 hold candidate ids and 8 to 15 their ratios, then the flags sit in 16 to 22.
	/// Max is 23, the argsInt length that FormatParam enforces.
	/// </summary>
	private enum	ArgsInt : int
	{ 
		EnemyId_0, 
		EnemyId_1, 
		EnemyId_2, 
		EnemyId_3, 
		EnemyId_4,
		EnemyId_5, 
		EnemyId_6, 
		EnemyId_7, 
		EnemySpawnRatio_0, 
		EnemySpawnRatio_1, 
		EnemySpawnRatio_2, 
		EnemySpawnRatio_3, 
		EnemySpawnRatio_4,
		EnemySpawnRatio_5, 
		EnemySpawnRatio_6, 
		EnemySpawnRatio_7, 

		Boss, 
		MoveDisable, 
		EntryPointIndex,
		Patrol,
		ReactionMove,
		NotScored,
		DeadDisable,

		Max,
	};
	//────────────────────────────────────
	private enum	ArgsFloat : int
	{
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsString : int
	{
		EnemyName,
		ParentEnemyName,
		Max,
	};
	//────────────────────────────────────
	private enum	ArgsObject : int
	{
		EntryPoint,
		Max,
	};
	//────────────────────────────────────
	private enum	Step : int
	{
		None = 0,
		Spawn,
		MoveStart,
		Moving,
		Error,
	}

	public const int EnemyCandidateMax = 8;

	private Step			m_step;
	private int				m_enemyId;
	private BCR_TPS_Actor	m_enemy;

	public BCR_TPS_ScriptCommandEnemyEntry( Parameter a_param, int a_id )
		: base( a_param, a_id )
	{
		// Outside play mode no id is drawn, so m_step stays None and OnUpdate completes at once.
		if( Application.isPlaying == true )
		{
			OBMEREX_Lottery	lottery = new OBMEREX_Lottery();

			for( int iType = 0; iType < EnemyCandidateMax; ++iType )
			{
				int enemyId = GetEnemyCandidateId( iType );
				// An id of 0 marks an empty candidate slot.
				if( enemyId == 0 )
				{
					continue;
				}
				int	spawnRatio = GetEnemyCandidateSpawnRatio( iType );
				// A ratio of 0 or below counts as 1, so a listed candidate always stays in the
				// draw: ids 5 (ratio 3) and 7 (ratio 0) are added with 3 and 1.
				spawnRatio = Mathf.Max( spawnRatio, 1 );
				lottery.Add( enemyId, spawnRatio );
			}
			// If nothing was added or the draw fails, m_step stays None and the command ends on
			// its first update.
			if( lottery.Choose( out m_enemyId ) == true )
			{
				m_step = Step.Spawn;
			}
		}
	}

	/// <summary>
	/// Static so the name can be read from a Parameter without building a command.
	/// </summary>
	public static string GetEnemyName( Parameter a_param )
	{
		return a_param.argsString[(int)ArgsString.EnemyName];
	}
		
	//────────────────────────────────────
	protected override bool OnUpdate( float a_dt )
	{
		bool bEndCommand = false;

		switch( m_step )
		{
		case Step.None:
			bEndCommand = true;
			break;

		case Step.Spawn:

			BCR_TPS_PathNode entryPoint = this.entryPoint;
			// An entry node takes precedence. Without one, the enemy spawns relative to the living
			// parent enemy named by parentEnemyName, using entryPointIndex.
			if (entryPoint != null)
			{
				m_enemy = BCR_TPS_Manager.Instance.SpawnEnemy( enemyName, GetEnemyId(), entryPoint, this.boss, this.reactionMove, this.patrol, this.notScored );
			}
			else
			{
				BCR_TPS_Actor parentEnemy = BCR_TPS_Manager.Instance.FindLivedEnemyByName( this.parentEnemyName );
				m_enemy = BCR_TPS_Manager.Instance.SpawnEnemy( enemyName, GetEnemyId(), parentEnemy, this.entryPointIndex, this.boss, this.reactionMove, this.patrol, this.notScored );
			}
			if( m_enemy == null )
			{
				Debug.LogError( "Faild Spawn Enemy = " + GetEnemyId() );
				bEndCommand = true;
				break;
			}

			if( this.deadDisable == true )
			{
				m_enemy.SetDeadDisable( true );
			}

			// An enemy that may not move, or has no forward path, keeps its controller as it is
			// and the command ends.
			if( this.moveDisable == true )
			{
				bEndCommand = true;
				break;
			}
			if( m_enemy.ExistsPath( BCR_TPS_Direction.Forward ) == false )
			{
				bEndCommand = true;
				break;
			}

			// The controller stays off while this command drives the walk, and is turned back on
			// at every exit from MoveStart and Moving.
			m_enemy.SetControllerEnable( false );
			m_step = Step.MoveStart;
			break;

		case Step.MoveStart:
			if( m_enemy.IsDead() == true )
			{
				//	移動開始前に撃ち倒されたら終了
				m_enemy.SetControllerEnable( true );
				bEndCommand = true;
			}
			else if( m_enemy.IsMoving( BCR_TPS_Direction.Forward ) == true )
			{
				m_step = Step.Moving;
			}
			else
			{
				// Move is requested every frame until the enemy reports that it is moving.
				m_enemy.Move( BCR_TPS_Direction.Forward );
			}
			break;

		case Step.Moving:
			if( m_enemy.IsDead() == true )
			{
				m_enemy.SetControllerEnable( true );
				bEndCommand = true;
			}
			else if( m_enemy.IsStaying() )
			{
				m_enemy.SetControllerEnable( true );
				bEndCommand = true;
			}
			break;


		}

		return	bEndCommand;
	}
	
	//────────────────────────────────────
	protected override bool IsAsyncCommand()
	{
		return	true;
	}

	//────────────────────────────────────
	public string enemyName
	{
		get
		{
			return GetEnemyName( m_parameter );
		}
		set 
		{
			m_parameter.argsString[(int)ArgsString.EnemyName] = value;
		}
	}
	//────────────────────────────
	public bool HasParentEnemy()
	{
		return !string.IsNullOrEmpty( parentEnemyName );
	}

	//────────────────────────
	public string parentEnemyName
	{
		get
		{
			return m_parameter.argsString[(int)ArgsString.ParentEnemyName];
		}
		set
		{
			m_parameter.argsString[(int)ArgsString.ParentEnemyName] = value;
		}
	}

	//────────────────────────
	public int entryPointIndex
	{
		get
		{
			return m_parameter.argsInt[(int)ArgsInt.EntryPointIndex];
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.EntryPointIndex] = value;
		}
	}

	//────────────────────────────────────
	//	一体の敵しか配置されない
	//	エネミーID
	public int GetEnemyId()
	{
		return m_enemyId;
	}

	//	抽選用のパラメータ
	public int GetEnemyCandidateId( int a_index )
	{
		// a_index must be 0 to 7 (EnemyCandidateMax - 1); larger values land in the ratio slots,
		// so index 8 reads EnemySpawnRatio_0.
		return m_parameter.argsInt[(int)ArgsInt.EnemyId_0 + a_index];
	}
	//────────────────────────────
	public void SetEnemyCandidateId( int a_index, int a_enemyId )
	{
		m_parameter.argsInt[(int)ArgsInt.EnemyId_0 + a_index] = a_enemyId;
	}

	//────────────────────────────
	public int GetEnemyCandidateSpawnRatio( int a_index )
	{
		// GetEnemyCandidateSpawnRatio(2), for example, reads slot 10.
		return m_parameter.argsInt[(int)ArgsInt.EnemySpawnRatio_0 + a_index];
	}
	//────────────────────────────
	public void SetEnemyCandidateSpawnRatio( int a_index, int a_ratio )
	{
		m_parameter.argsInt[(int)ArgsInt.EnemySpawnRatio_0 + a_index] = a_ratio;
	}

	//────────────────────────────
	public bool boss
	{
		// Flags are stored as 1 or 0, and any nonzero value reads as true.
		get
		{
			return	( m_parameter.argsInt[(int)ArgsInt.Boss] != 0 );
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.Boss] = value ? 1 : 0;
		}
	}
	//────────────────────────────
	public bool moveDisable
	{
		get
		{
			return	(m_parameter.argsInt[(int)ArgsInt.MoveDisable] != 0);
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.MoveDisable] = value ? 1 : 0;
		}
	}

	//────────────────────────────
	public BCR_TPS_PathNode entryPoint
	{
		get
		{
			return m_parameter.argsObject[(int)ArgsObject.EntryPoint] as BCR_TPS_PathNode;
		}
		set
		{
			m_parameter.argsObject[(int)ArgsObject.EntryPoint] = value;
		}
	}
	//────────────────────────────
	public bool patrol
	{
		get
		{
			return (m_parameter.argsInt[(int)ArgsInt.Patrol] != 0);
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.Patrol] = value ? 1 : 0;
		}
	}
	//────────────────────────────
	public bool reactionMove
	{
		get
		{
			return (m_parameter.argsInt[(int)ArgsInt.ReactionMove] != 0);
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.ReactionMove] = value ? 1 : 0;
		}
	}
	//────────────────────────────
	public bool notScored
	{
		get
		{
			return (m_parameter.argsInt[(int)ArgsInt.NotScored] != 0);
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.NotScored] = value ? 1 : 0;
		}
	}

	//────────────────────────────
	public bool deadDisable
	{
		get
		{
			return (m_parameter.argsInt[(int)ArgsInt.DeadDisable] != 0);
		}
		set
		{
			m_parameter.argsInt[(int)ArgsInt.DeadDisable] = value ? 1 : 0;
		}
	}

	//────────────────────────────
	protected override int GetIntParamNum()
	{
		return (int)ArgsInt.Max;
	}

	protected override int GetFloatParamNum()
	{
		return (int)ArgsFloat.Max;
	}

	protected override int GetStringParamNum()
	{
		return (int)ArgsString.Max;
	}

	protected override int GetObjectParamNum()
	{
		return (int)ArgsObject.Max;
	}
}
