using UnityEngine;
using System.Collections.Generic;

using BCR.Network.Task;

/// <summary>
/// ゲームモード.
/// </summary>
public abstract class BCR_TPS_GameMode
{
	protected BCR_TPS_Manager m_manager;
	private float m_playTime;

	#region Abstract
    /// <summary>
    /// バトルシーンをロードしたときのみ呼ばれる.
    /// バトル中に発動する No Load（ロードせず）呼び出しは影響しない.
    /// Scene へのロード完了通知.
    /// </summary>
    public abstract void OnSceneLoaded();
    /// <summary>
    /// アセットのロードが完了した.
    /// </summary>
    public abstract void OnAssetLoaded();

	public abstract string GetBGSceneName();
	public abstract string GetStageSceneName();
	public abstract string GetCutSceneName();

	public abstract int GetPrologueCutId();
	public abstract int GetEpilogueCutId();

	public abstract int[] GetItemIdList();

	public abstract SupportUser GetSupportUser();

	public abstract BCR_TPS_Actor.Parameter.Burst GetFriendBurst();

	public abstract bool IsMultiPlayMode();

	public abstract List<BCR_TPS_ActorBuilder> GetPlayerBuilderList();
	public abstract List<BCR_TPS_ActorBuilder> GetEnemyBuilderList();

	public abstract int GetBattleId();

	public abstract BCR_TPS_MissionGoal GetMissionGoal();
	public abstract string GetMissionGoalText();

	public abstract int GetPlayerDeadCount();
	public abstract int GetPenaltyScore();
	public abstract int GetTargetScore();
	#endregion // Abstract
    
    #region Virtual
    /// <summary>
    /// リソースロードに必要なオーディオB.N.をゲットする.
    /// </summary>
    /// <returns>The audio bundle name list.</returns>
    public virtual string[] GetAudioBundleNameList()
    {
        // Null means no extra audio bundles; callers must check for null rather than an empty
        // array.
        return null;
    }

    /// <summary>
    /// カットシーンに必要なオーディオB.N.をゲットする.
    /// </summary>
    /// <returns>The cut scene audio bundle name list.</returns>
    public virtual string[] GetCutSceneAudioBundleNameList()
    {
        return null;
    }

    /// <summary>
    /// 管理シーケンスをアタッチする.
    /// </summary>
    /// <param name="a_manager">管理シーケンス.</param>
    public void AttachManager(BCR_TPS_Manager a_manager)
    {
        m_manager = a_manager;
    }

    /// <summary>
    /// チュートリアル設定.
    /// </summary>
    /// <returns><c>true</c>, if tutorial was ised, <c>false</c> otherwise.</returns>
    public virtual bool IsTutorial()
    { 
        return false; 
    }

    /// <summary>
    /// 以前にバトルをクリアしたかどうか.
    /// </summary>
    /// <returns><c>true</c> いる <c>false</c> いない.</returns>
    public virtual bool IsBattleClearedBefore()
    { 
        return false; 
    }

    public virtual int GetAchievementRate()
    { 
        // 100 is the default rate for modes that do not track achievement.
        return 100; 
    }

    /// <summary> 特殊敵が存在するかどうか </summary>
    public virtual bool SpecialEnemyExists()
    { 
        return false; 
    }

    /// <summary>
    /// 金バッジ条件.
    /// </summary>
    /// <returns>The gold enemy goal.</returns>
    public virtual List<int> GetGoldEnemyGoal()
    { 
        return null;
    }

    /// <summary>
    /// 金敵IDをゲット取る.
    /// </summary>
    /// <returns>The gold enemy identifier.</returns>
    public virtual int GetGoldEnemyId()
    { 
        return 0;
    }

    /// <summary>
    /// プレイヤーが到達点に到達した時.
    /// </summary>
    /// <param name="a_player">The a player.</param>
    public virtual void OnPlayerArrivesNode(BCR_TPS_Actor a_player)
    {
    }

    public virtual void OnEnemyDead(BCR_TPS_Actor a_enemy)
    {
    }

    public virtual void OnRevive() // 復活
    {
    }

    public virtual void OnChargeStart(bool a_weakPointExists)
    {
    }
    #endregion // Virtual

    /// <summary>
    /// プレイ時間（体力とか関係なし）.
    /// </summary>
    /// <returns>The play time.</returns>
    public virtual float GetPlayTime()
    {
        return m_playTime;
    }

    /// <summary>
    /// 開始.
    /// </summary>
    public virtual void OnStart()
	{
		// Subclasses overriding OnStart or OnUpdate must call the base so the timer is reset and
		// advanced.
		m_playTime = 0f;
	}

    /// <summary>
    /// 更新.
    /// </summary>
    public virtual void OnUpdate()
	{
		// Play time grows by the battle's own delta time, so it follows whatever scaling or
		// pausing BCR_TPS_Time applies, and it is never reset except by OnStart.
		m_playTime += BCR_TPS_Time.GetDeltaTime();
	}

	protected void NoticeRemainTime(BCR_TPS_UI a_ui, int a_remainTime, int a_timeLimit)
	{
		// Zero or negative remaining time never announces, so the notice stops once time runs out.
		if (a_remainTime > 0)
		{
			// Notices fire for every second from 5 down to 1, at 30, and at half the limit using
			// integer division, so a limit of 61 announces at 30. A value matching two rules still
			// plays once.
			if (a_remainTime <= 5 || a_remainTime == 30 || a_remainTime == a_timeLimit / 2)
			{
				// a_ui must not be null and must hold a mission goal notice, since neither is
				// checked.
				BCR_TPS_UIMissionGoalNotice missionGoalNotice = a_ui.GetMissionGoalNotice();
				// In Survival the countdown is toward clearing the stage; every other goal counts
				// toward game over.
				if (this.GetMissionGoal() == BCR_TPS_MissionGoal.Survival)
					missionGoalNotice.Play(BCR_TPS_UIMissionGoalNoticeType.GameClearTimeCount, a_remainTime);
				else
					missionGoalNotice.Play(BCR_TPS_UIMissionGoalNoticeType.GameOverTimeCount, a_remainTime);
			}
		}
	}
        
    /// <summary>
    /// 文字列置換.
    /// </summary>
    /// <returns>The mission goal text.</returns>
    /// <param name="a_key">A key.</param>
    /// <param name="a_timeout">A timeout.</param>
    /// <param name="a_killValue">A kill value.</param>
    protected string ReplaceMissionGoalText(string a_key, int a_timeout, int a_killValue)
    {
        // The message lookup result is used without a null check, so a missing key fails at
        // Replace.
        string ret = OBMEREX_SingletonMonoBehaviour<BCR_ParamMessageManager>.Instance.GetMessage(
            BCR_ParamMessageManager.Sheet.Battle, a_key);
        
        // Placeholders are replaced literally and case-sensitively; a message without them comes
        // back unchanged. For example "[TIMEOUT]" with a_timeout 90 becomes "90".
        ret = ret.Replace("[TIMEOUT]", "" + a_timeout);
        ret = ret.Replace("[KILLVALUE]", "" + a_killValue);

        return ret;
    }
}
