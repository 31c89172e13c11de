/*
 * Runs a wave in single play, freeing a point as soon as its enemy is no longer active, and
 * counting its own successful spawns. That count both feeds the total limit and triggers the
 * special enemy at the configured spawn counts.
 */
using System.Collections.Generic;

//**************************************************************
// ウェーブ進行クラス
//==============================================================
public class BCR_TPS_WaveController_Standalone : BCR_TPS_WaveController
{
	private int							m_enemySpawnTotalCount;

	
	//! 敵状態チェック
	protected override void UpdateSpawnPointState(int a_spawnPointIndex, ref int a_emptySpawnPointCount, ref int a_spawnEnemyCount)
	{
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		// Only a point with an enemy reference is released here; states set with no enemy attached
		// are kept.
		if (spawn.enemy != null && !spawn.enemy.IsActive())
		{
			spawn.state = SpawnPointState.Free;
			spawn.enemy = null;
			spawn.enemyId = 0;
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
			a_spawnEnemyCount++;
			break;
		}
		
	}


	//! リクエストに対して敵の出現命令を出す
	protected override bool OnEnemySpawnRequest(int a_enemyId, int a_spawnPointIndex)
	{
		// Example: with timings [3, 7] the 4th and 8th spawns use the special id; only successful
		// spawns advance the count, so a failure does not shift these timings.
		List<int> goldEnemyTimingList = m_parameter.GetGoldEnemySpawnTimingList();
		for (int i = 0; goldEnemyTimingList != null && i < goldEnemyTimingList.Count; i++)
		{
			if (m_enemySpawnTotalCount == goldEnemyTimingList[i])
			{
				a_enemyId = m_parameter.GetSpecialEnemyId();
				break;
			}
		}
		
		if (OnEnemySpawn(a_enemyId, a_spawnPointIndex, false))
		{
			m_enemySpawnTotalCount++;
			return true;
		}
		return false;
	}


	//! 敵の総出現数データ取得
	protected override int GetEnemySpawnTotalCount()
	{
		return m_enemySpawnTotalCount;
	}
}
