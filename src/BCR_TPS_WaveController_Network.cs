/*
 * Drives a wave in a networked match where spawns are shared through the network manager's
 * database. Every client scans the host's spawn events each frame, maps their global positions to
 * local points through the offset, and spawns an enemy locally once the event's time is reached. A
 * shared history keyed by event number makes sure each event spawns only once. Only the host
 * creates new spawn events, and it does so through SendGame_Spawn. Special enemies occupy the
 * first points, which are kept Reserved while empty. Spawn counts are rebuilt from the database
 * each frame so a client that becomes host can continue the count.
 */
using System.Collections.Generic;
using BCR.Network.WsTask;
using UnityEngine;

//**************************************************************
// ウェーブ進行クラス
//==============================================================
public class BCR_TPS_WaveController_Network : BCR_TPS_WaveController
{
	//-------------------------------------------------------------
	public enum EnemySpawnMode
	{
		/// <summary>
		/// AllEnemy runs both special and normal spawning; the other two modes run only one of
		/// them.
		/// </summary>
		AllEnemy,
		SpecialEnemyOnly,
		NormalEnemyOnly,
	}

	//-------------------------------------------------------------

	/***********************************************************/
	private int							m_spawnPositionOffset;
	private EnemySpawnMode				m_enemySpawnMode;
	
	private bool						m_host;
	/// <summary>
	/// Play time truncated to whole seconds.
	/// </summary>
	private int							m_playTime;
	/// <summary>
	/// Taken from the network manager in Setup, so the spawned-event record lives outside this
	/// controller.
	/// </summary>
	private Dictionary<int, bool>		m_enemySpawnHistory;

	private bool						m_bossSpawned;

	/// <summary>
	/// Events in this controller's range seen in the database, recounted each Update; the request
	/// total counts spawns this client issued as host.
	/// </summary>
	private int							m_enemySpawnTotalCount;
	private int							m_enemySpawnRequestTotalCount;


	/***********************************************************/
	public BCR_TPS_WaveController_Network(int a_spawnPositionOffset, EnemySpawnMode a_enemySpawnMode)
	{
		m_spawnPositionOffset = a_spawnPositionOffset;
		m_enemySpawnMode = a_enemySpawnMode;
	}


	/***********************************************************/
	public override void Setup(BCR_TPS_WaveParameter a_parameter,
		BCR_TPS_PathNode[] a_enemySpawnPointList)
	{
		base.Setup(a_parameter, a_enemySpawnPointList);

		m_enemySpawnHistory = BCR_TPS_NetworkManager.Instance.GetEnemySpawnHistory();
	}
	

	//! 開始
	public override void Start()
	{
		m_host = BCR_TPS_NetworkManager.Instance.IsHost();
		m_playTime = 0;

		// ボスは待機地点へ
		if (m_enemySpawnMode != EnemySpawnMode.NormalEnemyOnly)
		{
			// Example: special max 2 with 5 points reserves points 0 and 1; a special max larger
			// than the point count is clamped.
			int spawnNum = Mathf.Min(m_parameter.GetSpecialEnemySpawnMax(), m_spawnPointList.Length);
			for (int i = 0; i < spawnNum; i++)
			{
				m_spawnPointList[i].state = SpawnPointState.Reserved;
			}
		}
	}


	//! 状態更新
	public override void Update(float a_playTime)
	{
		bool host = BCR_TPS_NetworkManager.Instance.IsHost();
		if (host != m_host)
		{
			// Seeding the request count with the events already seen makes the new host continue
			// the total limit from that count.
			if (host)
			{
				// ホスト移行したので、これまでの出現数を出現指示済みの数として確保
				m_enemySpawnRequestTotalCount = m_enemySpawnTotalCount;
			}
			m_host = host;
		}

		m_playTime = (int)a_playTime;

		BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase();
		m_enemySpawnTotalCount = 0;
		int playTimeMs = m_playTime * 1000;
		for (int i = 0; i < database.m_host.spawn.Count; i++)
		{
			WsMbSpawnEvent spawn = database.m_host.spawn[i];
			
			int rel_pos = spawn.pos - m_spawnPositionOffset;
			// Events outside this controller's range belong to another controller and are not
			// counted.
			if (rel_pos < 0 || m_spawnPointList.Length <= rel_pos) continue;
			m_enemySpawnTotalCount++;
			
			// Already spawned events still count toward the total above but are not handled again.
			if (m_enemySpawnHistory.ContainsKey(spawn.no)) continue;
			
			SpawnPoint point = m_spawnPointList[rel_pos];
			// The point is held as SpawnWait even before the spawn time so the spawn cycle does
			// not treat it as free.
			point.state = SpawnPointState.SpawnWait;
			point.enemyId = spawn.enemy_id;
			
			bool bossEnemy = (spawn.enemy_id == m_parameter.GetSpecialEnemyId());
			bool boss = m_parameter.BossEnemyExists() && bossEnemy;
			if (boss)
			{
				m_bossSpawned = true;
			}

			// Event times are in milliseconds; example: time 7350 waits through play time 7 (7000
			// ms) and spawns at 8. The event time is also passed as the random seed.
			if (spawn.time > playTimeMs) continue;
			
			// History is written only on success, so a failed spawn is retried on the next frame.
			if (OnEnemySpawn(spawn.enemy_id, rel_pos, boss, spawn.id, spawn.time))
			{
				m_enemySpawnHistory[spawn.no] = true;
			}
		}

		base.Update(a_playTime);
	}


	/***********************************************************/
	protected override void UpdateSpawnPointState(int a_spawnPointIndex, ref int a_emptySpawnPointCount, ref int a_spawnEnemyCount)
	{
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		// Points in the enemy or walk states are freed when no event at their global position has
		// an enemy with HP above 0 in the database; an event whose enemy is missing counts as
		// dead.
		if (spawn.state != SpawnPointState.Free
			&& spawn.state != SpawnPointState.Reserved
			&& spawn.state != SpawnPointState.SpawnWait)
		{
			bool goalHP_Zero = true;
			
			BCR_WebSocketDatabase database = BCR_TPS_NetworkManager.Instance.GetDatabase();
			int positionIndex = a_spawnPointIndex + m_spawnPositionOffset;
			for (int i = 0; i < database.m_host.spawn.Count; i++)
			{
				WsMbSpawnEvent spawnEvent = database.m_host.spawn[i];
				if (spawnEvent.pos != positionIndex) continue;

				WsMbEnemy enemy = database.m_enemys.Find(c => (c.id == spawnEvent.id));
				if (enemy != null && enemy.hp > 0)
				{
					goalHP_Zero = false;
					break;
				}
			}
			
			if (goalHP_Zero)
			{
				// Indices below the special maximum return to Reserved, so they stay kept back for
				// special enemies.
				if (m_enemySpawnMode != EnemySpawnMode.NormalEnemyOnly && a_spawnPointIndex < m_parameter.GetSpecialEnemySpawnMax())
				{
					spawn.state = SpawnPointState.Reserved;
				}
				else
				{
					spawn.state = SpawnPointState.Free;
				}
				spawn.enemy = null;
				spawn.enemyId = 0;
			}
		}

		switch (spawn.state)
		{
		case SpawnPointState.Free:
			a_emptySpawnPointCount++;
			break;
		case SpawnPointState.Reserved:
			/// ボスの退避地点
			break;
		default:
			// Special enemies are excluded from the simultaneous-spawn count.
			if (spawn.enemyId != m_parameter.GetSpecialEnemyId())
			{
				// ボスは出現上限に含めない
				a_spawnEnemyCount++;
			}
			break;
		}
	}
	
	
	/***********************************************************/
	//! 敵の自動出現
	protected override void UpdateEnemySpawn(int a_spawnNum, int a_emptySpawnPointNum)
	{
		// Clients that are not host never request spawns; they receive them only through the
		// database scan in Update.
		if (BCR_TPS_NetworkManager.Instance.IsHost())
		{
			if (m_enemySpawnMode != EnemySpawnMode.NormalEnemyOnly)
			{
				UpdateSpecialEnemySpawn();
			}
			
			if (m_enemySpawnMode != EnemySpawnMode.SpecialEnemyOnly)
			{
				base.UpdateEnemySpawn(a_spawnNum, a_emptySpawnPointNum);
			}
		}
	}


	//! ウェーブの特殊な敵を生成
	private void UpdateSpecialEnemySpawn()
	{
		// The boss is requested once, at point 0, at the boss spawn time; the flag is also set
		// when any boss event appears in the database.
		if (m_parameter.BossEnemyExists())
		{
			if (!m_bossSpawned)
			{
				m_bossSpawned = true;
				RequestEnemySpawn(m_parameter.GetSpecialEnemyId(), 0, m_parameter.GetBossSpawnTime());
			}
		}
		else
		{
			int aliveCount = 0;
			for (int i = 0; i < m_spawnPointList.Length; i++)
			{
				SpawnPoint spawn = m_spawnPointList[i];
				if (spawn.state == SpawnPointState.Free) continue;
				if (spawn.state == SpawnPointState.Reserved) continue;

				if (spawn.enemyId == m_parameter.GetSpecialEnemyId())
				{
					aliveCount++;
				}
			}

			// Tops special enemies up to the maximum; each request takes the first Reserved point
			// and marks it SpawnWait, so the next pass finds the next one, and no request is made
			// when none is Reserved.
			int spawnRequestCount = m_parameter.GetSpecialEnemySpawnMax() - aliveCount;
			for (int j = 0; j < spawnRequestCount; j++)
			{
				for (int i = 0; i < Mathf.Min(m_parameter.GetSpecialEnemySpawnMax(), m_spawnPointList.Length); i++)
				{
					if (m_spawnPointList[i].state == SpawnPointState.Reserved)
					{
						RequestEnemySpawn(m_parameter.GetSpecialEnemyId(), i, m_playTime + 2);
						break;
					}
				}
			}
		}
	}


	//! 敵の出現
	protected override bool OnEnemySpawnRequest(int a_enemyId, int a_spawnPointIndex)
	{
		// Always reports success, because the enemy actually appears later through the database
		// scan.
		RequestEnemySpawn(a_enemyId, a_spawnPointIndex, m_playTime + 2);
		m_enemySpawnRequestTotalCount++;
		return true;
	}

	private void RequestEnemySpawn(int a_enemyId, int a_spawnPointIndex, int a_spawnTime)
	{
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		spawn.state = SpawnPointState.SpawnWait;
		spawn.enemyId = a_enemyId;

		BCR_TPS_ActorBuilder builder = m_parameter.FindEnemyBuilder(a_enemyId);
		int chargeAttackCount = builder.GetChargeAttackCount();

		List<WsMbSpawnEnemyDown> enemyDownList = null;
		if (chargeAttackCount > 0)
		{
			int weakPointNum = BCR_TPS_Manager.Instance.GetEnemyWeakPointNum(a_enemyId);
			// Without weak points there is one down entry of type 0 per charge attack; with them,
			// type 1 and one entry per weak point. Example: 2 charge attacks and 3 weak points
			// give 6 entries, with times 1,1,1,2,2,2 and positions 0 to 2.
			int chargeEnemyDownType = 0;
			int chargeEnemyDownCountPerType = 1;
			if (weakPointNum > 0)
			{
				chargeEnemyDownType = 1;
				chargeEnemyDownCountPerType = weakPointNum;
			}
			enemyDownList = new List<WsMbSpawnEnemyDown>(chargeAttackCount * chargeEnemyDownCountPerType);
			for (int i = 0; i < chargeAttackCount; i++)
			{
				for (int j = 0; j < chargeEnemyDownCountPerType; j++)
				{
					WsMbSpawnEnemyDown down = new WsMbSpawnEnemyDown();
					down.time = i + 1; // 1秒以降にダウンさせる
					down.type = chargeEnemyDownType;
					down.pos = j;
					down.hp = builder.GetChargeEndurance();
					enemyDownList.Add(down);
				}
			}
		}
		
		// Example: spawn time 12 s gives 12000 to 12998 ms, since the integer range excludes 999.
		int spawnTime_ms = a_spawnTime * 1000 + Random.Range(0, 999);
		int spawnPosition = a_spawnPointIndex + m_spawnPositionOffset;

		BCR_TPS_NetworkManager.Instance.SendGame_Spawn(a_enemyId, builder.GetMaxLife(), spawnPosition, spawnTime_ms, enemyDownList);
	}


	//! 敵の総出現数データ取得
	protected override int GetEnemySpawnTotalCount()
	{
		// Taking the larger value covers both what the database already shows and requests this
		// host has sent.
		return Mathf.Max(m_enemySpawnTotalCount, m_enemySpawnRequestTotalCount);
	}
}
