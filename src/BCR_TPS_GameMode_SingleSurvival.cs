/*
 * Survival single battle: the player wins by staying alive until the timeout and loses by dying
 * first. The constructor wraps the wave data, OnSceneLoaded builds a standalone wave controller,
 * and OnStart places the player and starts the waves. Each frame OnUpdate refreshes the countdown,
 * checks both end conditions and advances the waves. Only the mission timer is shown; the kill
 * counter is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// シングルモード-生存バトル.
/// </summary>
public class BCR_TPS_GameMode_SingleSurvival : BCR_TPS_GameMode_SingleBattle
{
	private BCR_TPS_WaveParameter m_waveParameter;
	private BCR_TPS_WaveController m_waveController;
	private List<int> m_goldEnemyGoal;
	private int m_playerDeadCount;

	public BCR_TPS_GameMode_SingleSurvival
	(
		BCR_List_BattleSingle a_battleParameter,
		Wave a_wave,
		BCR_UserData_Character a_userCharacter,
		SupportUser a_supportUser,
		bool a_continueBattle,
		int a_battleState
	)
	{
		SetupSingleBattle(a_battleParameter, a_userCharacter, a_supportUser, a_continueBattle, false, a_battleState);
		m_goldEnemyGoal = a_wave.goldenemy_goal;

		// ウェーブパラメータ更新.
		m_waveParameter = new BCR_TPS_WaveParameter(a_wave);
	}

	public override bool SpecialEnemyExists()
	{
		return m_waveParameter.SpecialEnemyExists();
	}

	/// <summary>
	/// BOSS取得.
	/// </summary>
	public override int GetGoldEnemyId()
	{
		return m_waveParameter.GetSpecialEnemyId();
	}

	public override List<int> GetGoldEnemyGoal()
	{
		return m_goldEnemyGoal;
	}

	public override List<BCR_TPS_ActorBuilder> GetEnemyBuilderList()
	{
		return m_waveParameter.GetEnemyBuilderList();
	}

	public override BCR_TPS_MissionGoal GetMissionGoal()
	{
		return BCR_TPS_MissionGoal.Survival;
	}

	public override void OnSceneLoaded()
	{
		var stage = m_manager.GetStage();
		var enemyEntryList = stage.GetEnemyEntryPointList();
		m_waveController = new BCR_TPS_WaveController_Standalone();
		m_waveController.Setup(m_waveParameter, enemyEntryList);
	}

	public override void OnAssetLoaded()
	{
		var ui = m_manager.GetUI();
		ui.SetMissionTimeVisible(true);
		ui.SetDefeatCounterVisible(false);
	}

	public override void OnStart()
	{
		base.OnStart();

		m_playerDeadCount = 0;

		var stage = m_manager.GetStage();
		var playerEntryList = stage.GetPlayerEntryPointList();
		var player = m_manager.GetPlayer();
		player.Entry(playerEntryList[0]);
		m_waveController.Start();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		
		var remainTime = Mathf.CeilToInt(GetRemainTime());

		var ui = m_manager.GetUI();
		ui.SetMissionTime(remainTime);

		NoticeRemainTime(ui, remainTime, m_battleParameter.timeout);

		var player = m_manager.GetPlayer();
		// Death is checked before time, so dying on the frame the timer reaches 0 still counts as
		// game over.
		if (player.IsDead())
		{
			ui.GetMissionGoalNotice().Stop();
			m_playerDeadCount++;
			m_manager.GameOver(CanContinue());
			return;
		}

		if (remainTime <= 0f)
		{
			ui.GetMissionGoalNotice().Stop();
			// The clear passes no enemy, because the battle ends on time rather than on a kill.
			m_manager.GameClear(null, false);
			return;
		}

		// Waves advance only while neither end condition has been met.
		m_waveController.Update(GetPlayTime());
	}

	public override int GetPlayerDeadCount()
	{
		return m_playerDeadCount;
	}

	private float GetRemainTime()
	{
		// This mode keeps no start time, so the countdown runs on total play time and a continue
		// does not reset it. Example: timeout 90 and play time 60 leave 30.
		return Mathf.Max(m_battleParameter.timeout - GetPlayTime(), 0);
	}
}
