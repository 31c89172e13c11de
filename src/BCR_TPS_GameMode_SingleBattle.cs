/*
 * Shared base for the single-player battle modes, set up once by SetupSingleBattle from each
 * subclass constructor. That call stores the battle table row and flags, builds the single player
 * actor builder from the character's equipped armours and loadouts (fixed loadouts in the
 * tutorial), and may raise that builder's starting burst point from the support user's equipment.
 * It also builds the mission goal text once. The getters then answer from these fields, so they
 * return null or defaults until setup has run. GetPenaltyScore multiplies the subclass's death
 * count by a constant per continue; for example, 2 deaths at 10 each give 20.
 */
using UnityEngine;
using System.Collections.Generic;
using BCR.Network.Task;

/// <summary>
/// シングルモードバトルベース.
/// </summary>
public abstract class BCR_TPS_GameMode_SingleBattle : BCR_TPS_GameMode
{
	protected BCR_List_BattleSingle m_battleParameter;
	/// <summary>
	/// Index 0 is the local player; the burst adjustment writes to it, and the standard mode
	/// appends friend builders after it.
	/// </summary>
	protected List<BCR_TPS_ActorBuilder> m_playerBuilderList;
	/// <summary>
	/// When true, CanContinue returns false, so a battle that is already a continuation cannot be
	/// continued again.
	/// </summary>
	private bool m_continueBattle;
	private bool m_tutorial;
	/// <summary>
	/// Mission table status, compared with 2 by IsBattleClearedBefore.
	/// </summary>
	private int m_battleState;
	private SupportUser m_supportUser;
	/// <summary>
	/// Filled by SetupSingleBattle while scanning the support user's armours; stays null when no
	/// armour passes the type and burst ID checks or there is no support user.
	/// </summary>
	private BCR_TPS_Actor.Parameter.Burst m_friendBurst;		//フレンドのBurstデータ.
	private BCR_List_Skill m_friendBurstSkill;					//フレンドのBurstのSkillデータ.
	private string m_missionGoalText = string.Empty;			//ミッション目標文字列.

	/// <summary>
	/// Order sets the tutorial loadout order; each entry is read through GetConstValue and used as
	/// a loadout ID.
	/// </summary>
	private static readonly BCR_Define_ConstValue[] TutorialLoadoutConstValueList = new BCR_Define_ConstValue[]
	{
		BCR_Define_ConstValue.TUTORIAL_EQUIP_LOADOUT_1,
		BCR_Define_ConstValue.TUTORIAL_EQUIP_LOADOUT_2,
		BCR_Define_ConstValue.TUTORIAL_EQUIP_LOADOUT_3,
	};
	
	///<summary>
	/// シングルバトルパラメータをセットする.
	/// </summary>
	/// <param name="a_battleParameter">シングルバトルパラメータ</param>
	public void SetupSingleBattle(BCR_List_BattleSingle a_battleParameter, BCR_UserData_Character a_userCharacter,
		SupportUser a_supportUser, bool a_continueBattle, bool a_tutorial, int a_battleState)
	{
		m_battleParameter = a_battleParameter;
		m_supportUser = a_supportUser;
		m_continueBattle = a_continueBattle;
		m_tutorial = a_tutorial;
		m_battleState = a_battleState;

		// Null armour slots are skipped, so the list can be shorter than the slot count it was
		// sized for.
		var userArmours = a_userCharacter.GetEquipArmours();
		var armours = new List<BCR_TPS_ActorBuilder.Armour>(userArmours.Count);
		foreach (var armour in userArmours)
		{
			if (armour == null)
			{
				continue;
			}
			var param = new BCR_TPS_ActorBuilder.Armour();
			param.Set(armour.GetID(), armour.GetLevel());
			armours.Add(param);
		}
		// Both branches below replace this list, so this first instance is never filled.
		var loadoutParams = new List<BCR_TPS_ActorBuilder.Loadout>();
		if (m_tutorial)
		{
			loadoutParams = new List<BCR_TPS_ActorBuilder.Loadout>(TutorialLoadoutConstValueList.Length);
			foreach (var enumValue in TutorialLoadoutConstValueList)
			{
				var loadoutId = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(enumValue);
				var param = new BCR_TPS_ActorBuilder.Loadout();
				// Tutorial loadouts take their IDs from the constant table and carry no abilities.
				param.Set(loadoutId, null);
				loadoutParams.Add(param);
			}
		}
		else
		{
			// Null loadout slots are skipped; each remaining loadout passes its ID and the
			// abilities from its data.
			var equiptLoadouts = a_userCharacter.GetEquiptLoadouts();
			loadoutParams = new List<BCR_TPS_ActorBuilder.Loadout>(equiptLoadouts.Count);
			foreach (var ld in equiptLoadouts)
			{
				if (ld == null)
				{
					continue;
				}
				var data = ld.GetData();
				var param = new BCR_TPS_ActorBuilder.Loadout();
				param.Set(ld.GetID(), data.abilitys);
				loadoutParams.Add(param);
			}
		}
		var userDate = OBMEREX_SingletonMonoBehaviour<BCR_UserData>.Instance;
		// The player builder combines the account's user ID and name with the character's ID,
		// level, armours and loadouts.
		var playerActorBuilder=BCR_TPS_ActorBuilder.CreatePlayerBuilder(userDate.GetUserId(),userDate.GetUserName(),
			a_userCharacter.GetID(), a_userCharacter.GetLevel(), armours, loadoutParams, null);
		m_playerBuilderList = new List<BCR_TPS_ActorBuilder>(){playerActorBuilder};

		//フレンドの装備武器によるバーストカウントの問題対応.
		if (a_supportUser != null)
		{
			// Armours are checked in order; the first one that passes every check sets the burst
			// point and ends the loop, and the others are skipped.
			foreach (var arm in a_supportUser.eq_armours)
			{
				//武器マスタ情報取得.
				var armDate = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetArmour(arm.id);
				// Only armours whose master type is 3 can supply a burst.
				if (armDate.type != 3)
				{
					continue;
				}
				
				if (armDate.burst_id == 0)
				{
					continue;
				}
				// The burst and its skill are read from the master tables by ID; a null result
				// moves on to the next armour.
				m_friendBurst = new BCR_TPS_Actor.Parameter.Burst(OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetBurst(armDate.burst_id));
				if (m_friendBurst == null)
				{
					continue;
				}
				
				m_friendBurstSkill = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetSkill(m_friendBurst.skill);
				if (m_friendBurstSkill == null)
				{
					continue;
				}

				//フレンドの武器の強化値から、初期値を計算.
				// 強化値が少ないと、初期のバーストデータが減算量が減るため...
				int burstPoint = m_playerBuilderList[0].GetBurstPoint();
				// The burst point can only stay the same or rise. Example: burstguage 100,
				// burstguage_levelup 5 and arm level 4 give 80, so a current point of 70 becomes
				// 80, while 90 stays 90.
				burstPoint = Mathf.Max(burstPoint, armDate.burstguage - armDate.burstguage_levelup * arm.lv);
				m_playerBuilderList[0].SetBurstPoint(burstPoint);
				break;
			}
		}

		// Built once here from the mission key, timeout and kill value; GetMissionGoalText returns
		// this cached string.
		m_missionGoalText = ReplaceMissionGoalText(m_battleParameter.mission_key, m_battleParameter.timeout, m_battleParameter.killvalue);
	}

	/// <summary> BGタイプ取得.</summary>
	public override string GetBGSceneName()
	{
		return m_battleParameter.scene_env;
	}

	public override string GetStageSceneName()
	{
		return m_battleParameter.scene_ld;
	}

	/// <summary>
	/// プロローグ/エピローグ Cut Scene シーン名.
	/// </summary>
	/// <returns>The cut scene name.</returns>
	public override string GetCutSceneName()
	{
		return m_battleParameter.scene_demo;
	}

	/// <summary>
	/// プロローグ Cut Id 取得.
	/// </summary>
	/// <returns></returns>
	public override int GetPrologueCutId()
	{
		return m_battleParameter.start_demo;
	}

	/// <summary>
	/// エピローグ Cut Id 取得.
	/// </summary>
	/// <returns></returns>
	public override int GetEpilogueCutId()
	{
		return m_battleParameter.end_demo;
	}

	public override string[] GetAudioBundleNameList()
	{
		return m_battleParameter.audio;
	}

	public override string[] GetCutSceneAudioBundleNameList()
	{
		return m_battleParameter.audio_cutscene;
	}

	public override SupportUser GetSupportUser()
	{
		return m_supportUser;
	}

	/// <summary> アイテムIDリスト取得</summary>
	public override int[] GetItemIdList()
	{
		return m_battleParameter.id_item;
	}

	/// <summary> Friend's Burst </summary>
	public override BCR_TPS_Actor.Parameter.Burst GetFriendBurst()
	{
		return this.m_friendBurst;
	}

	public override bool IsTutorial()
	{
		return m_tutorial;
	}

	public override bool IsBattleClearedBefore()
	{
		return m_battleState == 2;	// ミッションテーブルStatusの2はクリア済みステータス.
	}

	public override bool IsMultiPlayMode()
	{
		return false;
	}

	/// <summary>
	/// Returns the live list, so entries added later by a subclass are visible to callers.
	/// </summary>
	public override List<BCR_TPS_ActorBuilder> GetPlayerBuilderList(){
		return m_playerBuilderList;
	}

	public override int GetBattleId()
	{
		return m_battleParameter.id;
	}

	/// <summary>
	/// ミッション目標の文字列を取得.
	/// </summary>
	/// <returns>文字列.</returns>
	public override string GetMissionGoalText()
	{
		return m_missionGoalText;
	}
	
	/// <summary>
	/// ペナルティスコア取得.
	/// </summary>
	/// <returns>ペナルティ数値.</returns>
	public override int GetPenaltyScore()
	{
		// コンティニュー回数.
		var playerDeadCount = GetPlayerDeadCount();
		
		// コンティニュー時のペナルティ.
		var continuePenalty = OBMEREX_SingletonMonoBehaviour<BCR_ParamManager>.Instance.GetConstValue(BCR_Define_ConstValue.SINGLE_continue);
		
		// コンティニュー数 * 1コンティニュー時のペナルティ数値が、全ペナルティ数値.
		return continuePenalty * playerDeadCount;
	}

	/// <summary>
	/// クリア目標スコアを取得.
	/// </summary>
	public override int GetTargetScore()
	{
		return m_battleParameter.score_star_terms;
	}

	/// <summary>
	/// コンティニューが可能かを取得.
	/// </summary>
	/// <returns>コンティニュー可能か.</returns>
	protected bool CanContinue()
	{
		// Subclasses pass this to GameOver whenever the player dies or, in the kill-quota mode,
		// time runs out.
		return !m_continueBattle;
	}
}
