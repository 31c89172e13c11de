/*
 * Holds the spawn configuration of one wave for normal stages, multiplayer and jewel battles. Each
 * constructor sets the spawn limits and the special or boss settings. It then fills a lottery of
 * enemy ids together with the builders the controllers look up by id. The normal and multiplayer
 * constructors fill both through Setup; the jewel battle builds one entry per opposing user. Spawn
 * controllers read these values and use ChooseEnemy together with the mask methods to pick each
 * normal enemy.
 */
using System.Collections.Generic;
using System.Linq;
using BCR.Network.Task;
using BCR.Network.WsTask;
using UnityEngine;

//**************************************************************
// ウェーブパラメータ
//==============================================================
public class BCR_TPS_WaveParameter
{
	private int								m_enemySpawnMax;
	/// <summary>
	/// 0 disables the total limit, because the base controller only applies it when greater than 0.
	/// </summary>
	private int								m_enemySpawnTotalLimit;
	
	private bool							m_specialEnemyExists;
	private int								m_specialEnemyId;
	private int								m_specialEnemySpawnMax;
	private List<int>						m_goldEnemySpawnTimingList;
	private bool							m_bossEnemyExists;
	private int								m_bossEnemySpawnTime;

	private OBMEREX_Lottery						m_enemyIdLottery;
	private bool							m_sameEnemySpawnEnabled = true;
	
	private List<BCR_TPS_ActorBuilder>		m_enemyBuilderList;


	//***********************************************************
	//! 通常ステージ用
	public BCR_TPS_WaveParameter(Wave a_wave)
	{
		m_enemySpawnMax = a_wave.spawn_max;
		m_enemySpawnTotalLimit = 0;
		m_bossEnemyExists = false;
		// A special enemy exists only when the gold timing list is non-empty; it may then occupy
		// up to spawn_max points.
		m_specialEnemyExists = (a_wave.gold_enemy != null && a_wave.gold_enemy.Count > 0);
		m_specialEnemyId = a_wave.gold_enemy_id;
		m_specialEnemySpawnMax = a_wave.spawn_max;
		m_goldEnemySpawnTimingList = a_wave.gold_enemy;
		m_bossEnemySpawnTime = 0;
		m_sameEnemySpawnEnabled = true;

		Setup(a_wave.enemy_id, a_wave.enemy_freq, 1);
	}


	//! マルチプレイ用
	public BCR_TPS_WaveParameter(BCR_List_BattleMulti a_battleParameter, WsMbWave a_wave, int a_waveMax)
	{
		m_enemySpawnMax = a_wave.spawn_max;
		// A total limit applies only to STORY quests, using killvalue.
		m_enemySpawnTotalLimit = (a_battleParameter.type == (int)BCR_EnumBattle_Quest_Type.STORY) ? a_battleParameter.killvalue : 0;
		// Any quest type other than NORMAL has a boss, which limits special spawns to 1; otherwise
		// commander_num applies.
		m_bossEnemyExists = !(a_battleParameter.type == (int)BCR_EnumBattle_Quest_Type.NORMAL);
		m_specialEnemyExists = m_bossEnemyExists || a_battleParameter.bossenemy != 0;
		m_specialEnemyId = a_battleParameter.bossenemy;
		m_specialEnemySpawnMax = m_bossEnemyExists ? 1 : a_battleParameter.commander_num;
		m_bossEnemySpawnTime = a_battleParameter.boss_spawn_time;
		m_sameEnemySpawnEnabled = true;
		
		Setup(a_wave.enemy_id, a_wave.enemy_freq, a_waveMax);
	}


	//! ジュエルバトル用
	public BCR_TPS_WaveParameter(BCR_List_BattleMulti a_battleParameter, List<WsMbMatchingUser> a_enemyList, int a_waveMax)
	{
		m_enemySpawnMax = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.WAR_ENEMY_SPAWN_MAX);
		m_enemySpawnTotalLimit = (a_battleParameter.type == (int)BCR_EnumBattle_Quest_Type.STORY) ? a_battleParameter.killvalue : 0;
		m_bossEnemyExists = false;
		m_specialEnemyExists = false;
		m_specialEnemyId = 0;
		m_specialEnemySpawnMax = 0;
		m_bossEnemySpawnTime = 0;
		// Jewel battles build the lottery mask from occupied points so the same id is not chosen
		// twice at once.
		m_sameEnemySpawnEnabled = false;

		m_enemyIdLottery = new OBMEREX_Lottery();

		m_enemyBuilderList = new List<BCR_TPS_ActorBuilder>(a_enemyList.Count);
		int battlePowerThreshold = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.WAR_ENEMY_MODEL_BATTLE_POINT);
		for (int i = 0; i < a_enemyList.Count; i++)
		{
			WsMbMatchingUser user = a_enemyList[i];
			
			// 戦闘力じゃんけん
			int battlePower = user.GetBattlePower();
			string modelType = a_battleParameter.war_enemy_models[0];
			// Takes the highest index j with power ≥ threshold × j. Example: threshold 1000, 3
			// models, power 1500: j = 2 needs 2000 and fails, so j = 1 gives model 1.
			for (int j = a_battleParameter.war_enemy_models.Length - 1; j >= 0; j--)
			{
				if (battlePower >= battlePowerThreshold * j)
				{
					modelType = a_battleParameter.war_enemy_models[j];
					break;
				}
			}
			
			BCR_TPS_ActorBuilder builder = BCR_TPS_ActorBuilder.CreateEnemyBuilder(user, modelType);
			m_enemyBuilderList.Add(builder);
			// Lottery entries here are keyed by user uid, each added with the value 1.
			m_enemyIdLottery.Add(a_enemyList[i].uid, 1);
		}
	}


	//! 出現する敵のビルダーリストを取得
	public List<BCR_TPS_ActorBuilder> GetEnemyBuilderList()
	{
		return m_enemyBuilderList;
	}
	
	
	//! 敵IDからビルダーを取得
	public BCR_TPS_ActorBuilder FindEnemyBuilder(int a_enemyId)
	{
		// Linear search returning the first builder with a matching id, or null when none matches.
		for (int i = 0; i < m_enemyBuilderList.Count; i++)
		{
			if (m_enemyBuilderList[i].GetEnemyId() == a_enemyId)
			{
				return m_enemyBuilderList[i];
			}
		}
		return null;
	}
	
	
	//! 最大同時出現数
	public int GetEnemySpawnMax()
	{
		return m_enemySpawnMax;
	}
	
	//! 最大総出現数
	public int GetEnemySpawnTotalLimit()
	{
		return m_enemySpawnTotalLimit;
	}

	
	//! ゴールドウェーブ存在確認
	public bool SpecialEnemyExists()
	{
		return m_specialEnemyExists;
	}
	
	
	//! ゴールド敵ID
	public int GetSpecialEnemyId()
	{
		return m_specialEnemyId;
	}
	
	
	//! ゴールド敵出現数
	public int GetSpecialEnemySpawnMax()
	{
		return m_specialEnemySpawnMax;
	}
	
	
	//! ゴールド敵出現タイミングリスト
	public List<int> GetGoldEnemySpawnTimingList()
	{
		return m_goldEnemySpawnTimingList;
	}

	
	//! ボス戦の確認
	public bool BossEnemyExists()
	{
		return m_bossEnemyExists;
	}

	
	//! ボスの出現時間
	public int GetBossSpawnTime()
	{
		return m_bossEnemySpawnTime;
	}
	
	

	//-----------------
	//! 敵の抽選
	public bool ChooseEnemy(out int a_enemyId)
	{
		return m_enemyIdLottery.Choose(out a_enemyId);
	}
	
	
	//! 敵の抽選用のマスクをクリア
	public void ClearEnemyChoiceMask()
	{
		m_enemyIdLottery.ResetElementEnable();
	}
	
	
	//! 敵の抽選用のマスクを設定
	public void SetEnemyChoiceMask(int a_enemyId)
	{
		m_enemyIdLottery.SetElementEnable(a_enemyId, false);
	}
	

	//! 同時に出現する敵IDに重複があってもよいかどうか
	public bool IsSameEnemySpawnEnabled()
	{
		return m_sameEnemySpawnEnabled;
	}


	
	
	//****************************************
	//! ウェーブパラメータをセットアップ
	private void Setup(List<int> a_enemyIdList, List<int> a_enemyFrequencyList, int a_waveMax)
	{
		int enemyNum = a_enemyIdList.Count;
		// Only sizes the builder list: one extra slot for the special enemy.
		if (m_specialEnemyExists) enemyNum++;

		m_enemyIdLottery = new OBMEREX_Lottery();

		m_enemyBuilderList = new List<BCR_TPS_ActorBuilder>(enemyNum);
		
		for (int i = 0; i < a_enemyIdList.Count; i++)
		{
			int enemyId = a_enemyIdList[i];
			// The second argument is spawn max × wave count; example: 4 and 3 give 12.
			BCR_TPS_ActorBuilder builder = BCR_TPS_ActorBuilder.CreateEnemyBuilder(enemyId, m_enemySpawnMax * a_waveMax);
			m_enemyBuilderList.Add(builder);

			// An id with no matching frequency still gets a builder but never enters the lottery,
			// so ChooseEnemy cannot return it.
			if (i < a_enemyFrequencyList.Count)
			{
				m_enemyIdLottery.Add(a_enemyIdList[i], a_enemyFrequencyList[i]);
			}
			else
			{
				Debug.LogError("Invalid Enemy Choice Param : enemyId(" + a_enemyIdList + ") != enemy_freq(" + a_enemyFrequencyList + ")");
			}
		}
		
		if (m_specialEnemyExists)
		{
			// The special builder is not added to the lottery; special ids are only spawned when a
			// controller requests them explicitly.
			BCR_TPS_ActorBuilder builder = BCR_TPS_ActorBuilder.CreateEnemyBuilder(m_specialEnemyId, m_specialEnemySpawnMax);
			m_enemyBuilderList.Add(builder);
		}
	}
}
