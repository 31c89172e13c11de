/*
 * Standard single battle, won by killing the boss and lost when the player dies, with no timer or
 * kill counter shown. After the shared setup, OnSceneLoaded reads the stage's scripted entries. It
 * appends a friend builder to the player builder list for each friend entry, creates one enemy
 * builder per enemy entry, and starts loading the transporter asset if the stage names one.
 * OnAssetLoaded then instantiates that transporter, registers it with the manager in an inactive
 * state, and hides the timer and counter UI. The achievement rate is the share of spawned enemies
 * that were killed.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// シングルモード-通常バトル.
/// </summary>
public class BCR_TPS_GameMode_SingleStandard : BCR_TPS_GameMode_SingleBattle
{
	/// <summary>
	/// Stays null until OnSceneLoaded fills it.
	/// </summary>
	private List<BCR_TPS_ActorBuilder> m_enemyBuilderList;
	private int m_playerDeadCount;

	public BCR_TPS_GameMode_SingleStandard
	(
		BCR_List_BattleSingle a_battleParameter,
		BCR_UserData_Character a_userCharacter,
		SupportUser a_supportUser,
		bool a_continueBattle,
		int a_battleState,
		bool a_tutorial
	)
	{
		SetupSingleBattle(a_battleParameter, a_userCharacter, a_supportUser, a_continueBattle, a_tutorial, a_battleState);
	}

	public override List<BCR_TPS_ActorBuilder> GetEnemyBuilderList()
	{
		return m_enemyBuilderList;
	}

	public override BCR_TPS_MissionGoal GetMissionGoal()
	{
		return BCR_TPS_MissionGoal.KillingBoss;
	}

	/// <summary>
	/// 達成度を取得.
	/// </summary>
	/// <returns>達成度(%).</returns>
	public override int GetAchievementRate()
	{
		var deadCount = m_manager.GetEnemyKillCount();
		var spawnCount = m_manager.GetEnemySpawnCount();
		
		var achievementRate = 0;
		// With no spawns the rate stays 0, which also avoids dividing by zero.
		if (spawnCount > 0)
		{
			// Example: 7 kills out of 9 spawns give 77.7, which is floored to 77; anything above
			// 100 is logged and capped.
			achievementRate = Mathf.FloorToInt((float)deadCount / (float)spawnCount * 100f);
			if (achievementRate > 100)
			{
				Debug.LogError("AchievementRate Overflow.");
				achievementRate = 100;
			}
		}
		return achievementRate;
	}

	public override void OnSceneLoaded()
	{
		var stage = m_manager.GetStage();

		// フレンド侵入演出.
		var friendEntryList = stage.GetFriendEntryCommandList();		// フレンド侵入スクリプト.
		for (var i = 0 ; i < friendEntryList.Count ; i++)
		{
			var param = friendEntryList[i];
			var friendActorBuilder = BCR_TPS_ActorBuilder.CreateFriendBuilder(param.friendId);
			// Friends go after the player, so the player stays at index 0.
			m_playerBuilderList.Add(friendActorBuilder);
		}

		var enemyEntryList = stage.GetEnemyEntryCommandList();
		m_enemyBuilderList = new List<BCR_TPS_ActorBuilder>();
		for (var i = 0 ; i < enemyEntryList.Count ; i++)
		{
			var param = enemyEntryList[i];
			var enemyActorBuilder = BCR_TPS_ActorBuilder.CreateEnemyBuilder(param.GetEnemyId(), 1);
			m_enemyBuilderList.Add(enemyActorBuilder);
		}
		
		var vehicleAssetId = stage.GetTransporterAssetId();
		// The load starts only for a non-empty asset ID; OnAssetLoaded repeats the same check
		// before fetching the request.
		if (!string.IsNullOrEmpty(vehicleAssetId))
		{
			var vehicleAssetManager = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance;
			vehicleAssetManager.LoadAsset(vehicleAssetId, typeof (GameObject));
		}
	}

	public override void OnAssetLoaded()
	{
		// 護送対象の生成.
		var stage = m_manager.GetStage();
		var vehicleAssetId = stage.GetTransporterAssetId();
		if (!string.IsNullOrEmpty(vehicleAssetId))
		{
			var vehicleAssetManager = OBMEREX_SingletonMonoBehaviour<OBMEREX_AssetManager>.Instance;
			var vehicleAssetRequrest = vehicleAssetManager.GetAssetRequest(vehicleAssetId);
			// The instance is kept, and the request is unloaded right after it is instantiated.
			var vehicleObject = UnityEngine.Object.Instantiate(vehicleAssetRequrest.GetAsset()) as GameObject;
			vehicleAssetRequrest.UnloadRequest();
			var vehicle = vehicleObject.GetComponent<BCR_TPS_Vehicle>();
			// Setup, naming and registration run only when the prefab carries a BCR_TPS_Vehicle
			// component.
			if (vehicle != null)
			{
				// The transporter gets minimal stats, its speed from the stage data, and the
				// friendly side.
				var param = new BCR_TPS_Actor.Parameter()
				{
					life = 1,	// 1以上なら問題ない.
					endurance = 1, //同上.
					dauntless = true, // こちらでは使用しない.
					moveSpeed = stage.GetTransporterSpeed(), // ステージ情報から速さをセットする.
					ownerType = BCR_TPS_Actor.OwnerType.Friend, // 味方の陣営なのでそれにあわせた.
					resistCorrectionList = new BCR_TPS_Actor.DamageCorrection[0], // 未使用.
					weakCorrectionList = new BCR_TPS_Actor.DamageCorrection[0], // 未使用.
				};
				vehicle.Setup(param, new List<BCR_TPS_Weapon.Parameter>());	//　武装統合で武器設定は利用できなくなった.
				vehicle.SetName(vehicleObject.gameObject.name);
				m_manager.EntryTransporter(vehicle);
				// It is registered with the manager but starts inactive.
				vehicle.gameObject.SetActive(false);
			}   
		}
		var ui = m_manager.GetUI();
		ui.SetMissionTimeVisible(false);
		ui.SetDefeatCounterVisible(false);
	}

	public override void OnStart()
	{
		base.OnStart();

		m_playerDeadCount = 0;
		// プレイヤーをステージに登場させる.
		var player = m_manager.GetPlayer();
		var playerEntry = m_manager.GetStage().GetPlayerEntryPoint();
		player.Entry(playerEntry);
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		
		var player = m_manager.GetPlayer();
		// Each death frame counts a death and calls GameOver; nothing else runs after this check.
		if (player.IsDead())
		{
			m_playerDeadCount++;
			m_manager.GameOver(CanContinue());
		}
	}

	public override void OnEnemyDead(BCR_TPS_Actor a_enemy)
	{
		// Only the manager's boss ends the battle; all other kills are ignored here.
		if (a_enemy == m_manager.GetEnemyBoss())
		{
			m_manager.GameClear(a_enemy, false);
		}
	}

	public override int GetPlayerDeadCount()
	{
		return m_playerDeadCount;
	}
}
