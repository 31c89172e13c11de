/*
 * Runs the spawn cycle for one wave over a fixed set of enemy spawn points, one SpawnPoint per
 * path node. Each Update first has the subclass classify every point, adding to the counts of free
 * points and occupied enemies. It then advances path movement and works out how many new enemies
 * may appear under the simultaneous maximum and the optional total limit. Each new enemy goes to a
 * random free point. Spawned enemies with a forward path walk it with their controller disabled
 * (MoveStart, Moving, Active), and the active callback fires once they are Active. Setup must run
 * before Update.
 */
using UnityEngine;


//=============================================================================
/**
 *	ウェーブ進行クラス
 */
public abstract class BCR_TPS_WaveController
{
	//-------------------------------------------------------------
	/**
	 *	呼び出しメソッド
	 */
	public delegate void EnemyActiveCallback(BCR_TPS_Actor a_enemy);


	/***********************************************************/
	//-------------------------------------------------------------
	/**
	 *	状態定数
	 */
	protected enum SpawnPointState
	{
		/// <summary>
		/// Free points count as empty; Reserved points count as neither empty nor occupied;
		/// SpawnWait is set by the network subclass while a spawn is pending; MoveStart and Moving
		/// cover the entry walk; Active is the final state.
		/// </summary>
		Free,
		Reserved,
		SpawnWait,
		MoveStart,
		Moving,
		Active,
	}

	//-------------------------------------------------------------
	/**
	 *	スポーン地点
	 */
	protected class SpawnPoint
	{
		public SpawnPointState			state;
		public BCR_TPS_PathNode			point;
		public BCR_TPS_Actor			enemy;
		/// <summary>
		/// Reset to 0 whenever the point is emptied; the duplicate-avoidance mask reads it for
		/// occupied points.
		/// </summary>
		public int						enemyId;
	}

	
	/***********************************************************/
	//! 抽選パラメータ
	protected BCR_TPS_WaveParameter		m_parameter;
	/// <summary>
	/// Index i here always corresponds to node i of the list given to Setup.
	/// </summary>
	protected SpawnPoint[]				m_spawnPointList;
	
	//! 敵出現コールバック
	private EnemyActiveCallback			m_enemyActiveCallback;


	/***********************************************************/
	//! コンストラクタ
	protected BCR_TPS_WaveController()
	{
	}
	
	
	//! セットアップ
	public virtual void Setup(BCR_TPS_WaveParameter a_parameter, 
		BCR_TPS_PathNode[] a_enemySpawnPointList)
	{
		m_parameter = a_parameter;
		m_spawnPointList = new SpawnPoint[a_enemySpawnPointList.Length];
		for (int i = 0; i < m_spawnPointList.Length; i++)
		{
			SpawnPoint spawn = new SpawnPoint();
			spawn.state = SpawnPointState.Free;
			spawn.point = a_enemySpawnPointList[i];
			spawn.enemy = null;
			spawn.enemyId = 0;
			m_spawnPointList[i] = spawn;
		}
	}


	//! 敵アクティブコールバック設定
	public void SetEnemyActiveCallback(EnemyActiveCallback a_callback)
	{
		m_enemyActiveCallback = a_callback;
	}

	
	//! 開始コール
	public virtual void Start()
	{
	}


	//! 状態更新
	public virtual void Update(float a_playTime)
	{
		// The subclass adds to both counters through ref while each point is visited.
		int emptySpawnPointNum = 0;
		int spawnEnemyNum = 0;
		for (int pointIndex = 0; pointIndex < m_spawnPointList.Length; pointIndex++)
		{
			UpdateSpawnPointState(
				pointIndex, ref emptySpawnPointNum, ref spawnEnemyNum);

			UpdateEnemyMove(pointIndex);
		}
		
		// Example: spawn max 5 with 3 occupied gives 2; with a total limit of 20 and 19 spawned so
		// far, min(2, 1) = 1. At or past the limit the result is 0; a negative value makes the
		// spawn loop do nothing.
		int spawnNum = m_parameter.GetEnemySpawnMax() - spawnEnemyNum;
		int totalLimit = m_parameter.GetEnemySpawnTotalLimit();
		if (totalLimit > 0)
		{
			int totalNum = GetEnemySpawnTotalCount();
			spawnNum = Mathf.Min(spawnNum, Mathf.Max(totalLimit - totalNum, 0));
		}
		
		UpdateEnemySpawn(spawnNum, emptySpawnPointNum);
	}


	/***********************************************************/
	//! 敵移動状態の更新
	private void UpdateEnemyMove(int a_spawnPointIndex)
	{
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		switch (spawn.state)
		{
		// Waiting until forward movement is actually reported keeps the Moving check from seeing
		// "not moving" before the walk starts and activating the enemy at once.
		case SpawnPointState.MoveStart:
			// 出現中へ
			if (spawn.enemy.IsMoving(BCR_TPS_Direction.Forward))
			{
				spawn.state = SpawnPointState.Moving;
			}
			break;
		case SpawnPointState.Moving:
			// パス移動完了
			if (!spawn.enemy.IsMoving())
			{
				// The controller, disabled when the walk began, is handed back only after the path
				// is finished.
				spawn.enemy.SetControllerEnable(true);
				spawn.state = SpawnPointState.Active;
				if (m_enemyActiveCallback != null)
				{
					m_enemyActiveCallback.Invoke(spawn.enemy);
				}
			}
			break;
		}
	}


	/***********************************************************/
	protected abstract void UpdateSpawnPointState(int a_spawnPointIndex, ref int a_emptySpawnPointCount, ref int a_spawnEnemyCount);
	protected virtual void UpdateEnemySpawn(int a_spawnNum, int a_emptySpawnPointNum)
	{
		// Each success consumes one free point from the count; the first failure ends this frame's
		// spawning.
		for (int i = 0; i < a_spawnNum; i++)
		{
			if (!RequestEnemySpawn(a_emptySpawnPointNum)) break;
			a_emptySpawnPointNum--;
		}
	}


	/***********************************************************/
	//! 敵出現準備
	private bool RequestEnemySpawn(int a_emptySpawnPointNum)
	{
		if (a_emptySpawnPointNum <= 0) return false;

		// When duplicates are not allowed, the mask is rebuilt per request, excluding the id of
		// every point that is neither Free nor Reserved.
		if (!m_parameter.IsSameEnemySpawnEnabled())
		{
			m_parameter.ClearEnemyChoiceMask();
			for (int i = 0; i < m_spawnPointList.Length; i++)
			{
				SpawnPoint spawn = m_spawnPointList[i];
				if (spawn.state == SpawnPointState.Free) continue;
				if (spawn.state == SpawnPointState.Reserved) continue;

				m_parameter.SetEnemyChoiceMask(spawn.enemyId);
			}
		}
		
		int enemyId;
		if (!m_parameter.ChooseEnemy(out enemyId)) return false;

		// Picks the k-th free point with k in 1..N, because Random.Range on ints excludes its
		// maximum. Example with N = 3: a roll of 1 gives k = 2, so the second free point is used.
		// If the request fails there, the counter is already ≤ 0 and each later free point is
		// tried in turn.
		int staySpawnPointIndex = Random.Range(0, a_emptySpawnPointNum) + 1;
		for (int i = 0; i < m_spawnPointList.Length; i++)
		{
			SpawnPoint spawn = m_spawnPointList[i];
			if (spawn.state != SpawnPointState.Free) continue;
			staySpawnPointIndex--; if (staySpawnPointIndex > 0) continue;

			if (!OnEnemySpawnRequest(enemyId, i)) continue;
			// 敵生成指示完了
			return true;
		}

		// 敵生成指示失敗
		return false;
	}


	//! 敵出現リクエスト(ローカル)
	protected abstract bool OnEnemySpawnRequest(int a_enemyId, int a_spawnPointIndex);
	
	
	//! 敵の総出現数データ取得
	protected abstract int GetEnemySpawnTotalCount();


	//! 敵出現
	protected bool OnEnemySpawn(int a_enemyId, int a_spawnPointIndex, bool a_boss)
	{
		// On failure spawn.enemy is left null and the state is unchanged; the second overload
		// differs only in naming the object by unique id and passing a random seed.
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		spawn.enemy = BCR_TPS_Manager.Instance.SpawnEnemy("Enemy", a_enemyId, spawn.point, a_boss, true, true, false);
		if (spawn.enemy == null) return false;
		
		spawn.enemyId = a_enemyId;
		
		_OnEnemySpawn(spawn);
		
		return true;
	}
	protected bool OnEnemySpawn(int a_enemyId, int a_spawnPointIndex, bool a_boss, int a_uniqueId, int a_randomSeed)
	{
		SpawnPoint spawn = m_spawnPointList[a_spawnPointIndex];
		spawn.enemy = BCR_TPS_Manager.Instance.SpawnEnemy("Enemy_" + a_uniqueId, a_enemyId, spawn.point, a_boss, true, true, a_uniqueId, a_randomSeed);
		if (spawn.enemy == null) return false;

		spawn.enemyId = a_enemyId;

		_OnEnemySpawn(spawn);

		return true;
	}
	private void _OnEnemySpawn(SpawnPoint spawn)
	{
		// Enemies without a forward path skip the walk and become Active immediately, so the
		// callback fires here instead of in UpdateEnemyMove.
		if (spawn.enemy.ExistsPath(BCR_TPS_Direction.Forward))
		{
			// 移動開始
			spawn.state = SpawnPointState.MoveStart;
			spawn.enemy.SetControllerEnable(false);
			spawn.enemy.Move(BCR_TPS_Direction.Forward);
		}
		else
		{
			// 出現完了通知
			spawn.state = SpawnPointState.Active;
			if (m_enemyActiveCallback != null)
			{
				m_enemyActiveCallback.Invoke(spawn.enemy);
			}
		}
	}


	/***********************************************************/
	//! デバッグ用
	public override string ToString()
	{
		// Debug listing with one line per point, holding its state and enemy name, or "-" when the
		// point is empty.
		string str = string.Empty;
		if (m_spawnPointList != null)
		{
			foreach (SpawnPoint spawn in m_spawnPointList)
			{
				string enemeyName = (spawn.enemy != null) ? spawn.enemy.GetName() : "-";
				str += spawn.state + " : " + enemeyName + "\n";
			}
		}
		return str;
	}
}
