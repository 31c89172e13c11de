/*
 * Kill-quota single battle: the player must defeat killvalue enemies before the timeout ends. The
 * constructor runs the shared setup with the tutorial off and wraps the wave data. OnSceneLoaded
 * builds a standalone wave controller on the stage's enemy entry points, and OnStart, which needs
 * that controller, places the player and starts the waves. Each frame OnUpdate refreshes the
 * countdown and ends in game over on death or timeout. OnEnemyDead updates the kill counter and
 * clears the battle once the quota is reached.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// シングルモード-ノルマバトル.
/// </summary>
public class BCR_TPS_GameMode_SingleDestroy : BCR_TPS_GameMode_SingleBattle
{
	private BCR_TPS_WaveParameter m_waveParameter;
	private BCR_TPS_WaveController m_waveController;
	private List<int> m_goldEnemyGoal;
	/// <summary>
	/// Play time at start or at the last revive; remaining time is measured from it.
	/// </summary>
	private float m_startPlayTime;
	private int m_playerDeadCount;

	public BCR_TPS_GameMode_SingleDestroy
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

	public override List<int> GetGoldEnemyGoal()
	{
		return m_goldEnemyGoal;
	}

	/// <summary>
	/// BOSS取得.
	/// </summary>
	public override int GetGoldEnemyId()
	{
		return m_waveParameter.GetSpecialEnemyId();
	}

	public override List<BCR_TPS_ActorBuilder> GetEnemyBuilderList()
	{
		return m_waveParameter.GetEnemyBuilderList();
	}

	public override BCR_TPS_MissionGoal GetMissionGoal()
	{
		return BCR_TPS_MissionGoal.Destroy;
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
		ui.SetDefeatCounterVisible(true);
		ui.SetDefaatNowCount(0);
		ui.SetDefaatTargetCount(m_battleParameter.killvalue);
	}

	public override void OnStart()
	{
		base.OnStart();

		m_playerDeadCount = 0;
		m_startPlayTime = GetPlayTime();

		var stage = m_manager.GetStage();
		var playerEntryList = stage.GetPlayerEntryPointList();
		var player = m_manager.GetPlayer();
		player.Entry(playerEntryList[0]);
		m_waveController.Start();
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		
		// Rounding up means 0.2 seconds left shows as 1, and 0 appears only after the timer has
		// fully run out.
		var remainTime = Mathf.CeilToInt(GetRemainTime());

		var ui = m_manager.GetUI();
		ui.SetMissionTime(remainTime);

		NoticeRemainTime(ui, remainTime, m_battleParameter.timeout);

		var player = m_manager.GetPlayer();
		// Running out of time fails the battle like a death and also adds to the death count used
		// by the penalty score.
		if (player.IsDead() || remainTime <= 0)
		{
			ui.GetMissionGoalNotice().Stop();
			m_playerDeadCount++;
			m_manager.GameOver(CanContinue());
			return;
		}

		// Waves advance only on frames where the battle has not ended.
		m_waveController.Update(GetPlayTime());
	}

	public override void OnRevive()
	{
		// A revive restarts the clock, giving the player the full timeout again.
		m_startPlayTime = GetPlayTime();
	}

	public override void OnEnemyDead(BCR_TPS_Actor a_enemy)
	{
		var killCount = m_manager.GetEnemyKillCount();
		var ui = m_manager.GetUI();
		ui.SetDefaatNowCount(killCount);

		if (killCount >= m_battleParameter.killvalue)
		{
			ui.GetMissionGoalNotice().Stop();
			m_manager.GameClear(a_enemy, false);
		}
		else
		{
			var remainKillNum = m_battleParameter.killvalue - killCount; // 残り撃破数.
			// Example: with killvalue 10, notices play at 5 remaining (10/2) and at 3, 2 and 1.
			// Integer division makes half of 7 equal to 3.
			if (remainKillNum <= 3 || remainKillNum == m_battleParameter.killvalue/2 ) // 残り撃破数が3、半分の時
			{
				var notice = ui.GetMissionGoalNotice();
				notice.Play(BCR_TPS_UIMissionGoalNoticeType.GameClearKillCount, remainKillNum);
			}
		}
	}

	public override int GetPlayerDeadCount()
	{
		return m_playerDeadCount;
	}

	private float GetRemainTime()
	{
		// Example: timeout 120, start at 30 and play time 100 give 120 - 70 = 50; the result never
		// goes below 0.
		return Mathf.Max(m_battleParameter.timeout - (GetPlayTime() - m_startPlayTime), 0);
	}
}
