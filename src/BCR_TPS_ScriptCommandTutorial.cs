//-----------------------------------------------------
//	チュートリアル系コマンド
//-----------------------------------------------------
using UnityEngine;
using System.Collections.Generic;
using System;

//-----------------------------------------------------
//	チュートリアルコマンドクラス
//-----------------------------------------------------
public class BCR_TPS_ScriptCommandTutorial : BCR_TPS_ScriptCommand
{
	/// <summary>
	/// 引数の種類.
	/// </summary>
	private enum ArgsInt : int
	{
		Contents,
		Max
	}

	private enum ArgsFloat : int {
		Max
	}

	private enum ArgsString : int {
		Max
	}

	private enum ArgsObject : int
	{
		Max
	}

	/// <summary>
	/// The tutorial stage this command runs. Its int value indexes TutorialWindowIDList and sets
	/// the order in which EndTutorial re-enables controls, so any new member must keep both in
	/// step.
	/// </summary>
	public enum Contents
	{
		Start,
		Shoot,
		Move,
		Reload,
		WeaponChange,
		Burst,
		ZoneMove,
		Avoid,
		Life,
		Item,
	}

	/// <summary>
	/// None means finished, and OnUpdate then returns true. Prepare waits for the moment to show
	/// the window. InputDelay holds input off briefly after the window opens. InputAcception waits
	/// for the player's action.
	/// </summary>
	private enum Step
	{
		None,
		Prepare,
		InputDelay,
		InputAcception,
	}

	//-----------------------------------------------------
	//	メンバ変数
	//-----------------------------------------------------
	Step m_step;
	BCR_TPS_PlayerController m_controller;
	BCR_TPS_Soldier m_player;
	/// <summary>
	/// The real-time point after which input is accepted, set 0.5 past the moment StartTutorial
	/// runs.
	/// </summary>
	float m_inputAccpetStartTime;
	/// <summary>
	/// Used by the touch-driven stages: true once a touch has begun after the window opened.
	/// StartTutorial resets it.
	/// </summary>
	bool m_hold;
	//-----------------------------------------------------
	//	プロパティ
	//-----------------------------------------------------
	private static int ContentsNum
	{
		// Counts the Contents members by name (10 here) and is used to loop over every stage when
		// switching controls.
		get{return Enum.GetNames(typeof(Contents)).Length;}
	}

	//-----------------------------------------------------
	//	コンストラクタ／デストラクタ
	//-----------------------------------------------------
	public BCR_TPS_ScriptCommandTutorial(Parameter a_param, int a_id) : base(a_param, a_id)
	{
		m_step = Step.None;
	}
	//-----------------------------------------------------
	//	に必要な宣言
	//-----------------------------------------------------
	private static readonly BCR_TutorialWindowData.TutorialWindowID[] TutorialWindowIDList = new BCR_TutorialWindowData.TutorialWindowID[]{
		BCR_TutorialWindowData.TutorialWindowID.INGAME_SHOT,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_SHOT,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_MOVE,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_RELOAD,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_CHANGE_LOADOUT,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_BURST,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_AUTO_MOVE,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_AVOID,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_LIFE,
		BCR_TutorialWindowData.TutorialWindowID.INGAME_ITEM,
	};
	//-----------------------------------------------------
	//	処理
	//-----------------------------------------------------
	protected override void OnStart()
	{
		BCR_TPS_Manager mgr = BCR_TPS_Manager.Instance;
		m_controller = mgr.GetPlayerController();
		// Without a controller or a soldier target, m_step stays None and the first update ends
		// the command.
		if(m_controller == null)
		{
			return;
		}
		m_player = m_controller.GetTarget() as BCR_TPS_Soldier;
		if(m_player == null)
		{
			return;
		}
		// The Start stage only sets things up: the player cannot die, every control is switched
		// off and the first item button gets a count of 1. m_step stays None, so the command ends
		// on its first update.
		if(contents == Contents.Start)
		{
			m_player.SetDeadDisable(true);
			for(int i = 0;i < ContentsNum;i++)
			{
				SetControlEnable((Contents)i, false);
			}
			BCR_TPS_UI ui = BCR_TPS_Manager.Instance.GetUI();
			BCR_TPS_UIItemButton[] buttonList = ui.GetItemButtonList();
			buttonList[0].SetItemCount(1);
		}
		else
		{
			// For Avoid, living enemies are set so they cannot die until Prepare re-enables their
			// death.
			if(contents == Contents.Avoid)
			{
				LinkedList<BCR_TPS_Actor> enemies = BCR_TPS_Manager.Instance.GetEnemyList();
				LinkedListNode<BCR_TPS_Actor> node = enemies.First;
				while(node != null)
				{
					BCR_TPS_Actor enemy = node.Value;
					if(!enemy.IsDead())
					{
						enemy.SetDeadDisable(true);
					}
					node = node.Next;
				}
			}
			m_step = Step.Prepare;
		}
	}
	protected override bool OnUpdate(float a_dt)
	{
		switch(m_step)
		{
		case Step.None:
			return true;
		case Step.Prepare:
			// Avoid waits for an active attack sign that has played longer than 0.2. Every other
			// stage waits until the player is staying.
			if(contents == Contents.Avoid)
			{
				BCR_TPS_UIAttackSign attackSign = BCR_TPS_Manager.Instance.FindActiveAttackSign();
				if(attackSign != null && attackSign.GetPlayTime() > 0.2f)
				{
					LinkedList<BCR_TPS_Actor> enemies = BCR_TPS_Manager.Instance.GetEnemyList();
					LinkedListNode<BCR_TPS_Actor> node = enemies.First;
					while(node != null)
					{
						BCR_TPS_Actor enemy = node.Value;
						if(!enemy.IsDead())
						{
							enemy.SetDeadDisable(false);
						}
						node = node.Next;
					}
					StartTutorial();
				}
			}
			else if(m_player.IsStaying())
			{
				StartTutorial();
			}
			break;
		case Step.InputDelay:
			// Compared against the same real-time clock that StartTutorial used, because the game
			// is paused by that point.
			if(BCR_TPS_Time.GetRealTime() >= m_inputAccpetStartTime)
			{
				StartInputAcception();
			}
			break;
		case Step.InputAcception:
			// Touch stages end on release. The first update with a touch begun sets m_hold, and a
			// later update without a held touch ends the tutorial. Other stages end through the
			// state callbacks registered in StartInputAcception.
			if(contents == Contents.ZoneMove
				|| contents == Contents.Avoid
				|| contents == Contents.Life)
			{
				if(!m_hold)
				{
					m_hold = IsTouchBegan();
				}
				else if(!IsTouchHold())
				{
					EndTutorial();
					if(contents == Contents.ZoneMove)
					{
						RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_AutoMove);
					}
				}
			}
			break;
		}
		// Returning false keeps the command running until a step returns to None.
		return false;
	}
	private void SetControlEnable(Contents a_contents, bool a_enabled)
	{
		// Stages without a case here (Start, ZoneMove, Avoid, Life) have no control to toggle.
		switch(a_contents)
		{
		case Contents.Shoot:
			m_controller.SetAttackEnable(a_enabled);
			m_controller.SetAimEnable(a_enabled);
			break;
		case Contents.Move:
			m_controller.SetMoveEnable(a_enabled);
			break;
		case Contents.Reload:
			m_controller.SetReloadEnable(a_enabled);
			break;
		case Contents.WeaponChange:
			m_controller.SetWeaponChangeEnable(a_enabled);
			break;
		case Contents.Burst:
			m_controller.SetBurstEnable(a_enabled);
			break;
		case Contents.Item:
			m_controller.SetItemEnable(a_enabled);
			break;
		}
	}
	private void StartTutorial()
	{
		m_step = Step.InputDelay;
		// Input is held off for 0.5 of real time after the window opens; for example, a start at
		// 10.0 accepts input from 10.5.
		m_inputAccpetStartTime = BCR_TPS_Time.GetRealTime() + 0.5f;
		// ポーズ
		BCR_TPS_Manager mgr = BCR_TPS_Manager.Instance;
		// The game is paused, then the player alone is unpaused, and the pause menu is blocked
		// while the window is up.
		mgr.PauseGame(true);
		BCR_TPS_Actor player = mgr.GetPlayer();
		player.Pause(false);
		mgr.SetPauseMenuEnable(false);
		// 操作無効にする
		for(int i = 0;i < ContentsNum;i++)
		{
			SetControlEnable((Contents)i, false);
		}
		m_controller.SetAutoReloadEnable(false);
		// システムポップアップウィンドウ
		UnityEngine.Transform parent = BCR_TPS_Manager.Instance.GetUI().GetTutorialRoot();
		// The window is chosen by the stage's index; for example, Reload (3) opens the fourth
		// entry.
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowStartNormal(TutorialWindowIDList[(int)contents], parent);
		m_hold = false;
	}
	private void StartInputAcception()
	{
		m_step = Step.InputAcception;
		// 入力許可
		switch(contents)
		{
		case Contents.Start:
			break;
		case Contents.Shoot:
			m_controller.SetAttackEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.Attack, OnShoot);
			break;
		case Contents.Move:
			m_controller.SetMoveEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.Move, OnMove);
			break;
		case Contents.Reload:
			m_controller.SetReloadEnable(true);
			m_controller.SetIneffectiveReloadEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.Reload, OnReload);
			break;
		case Contents.WeaponChange:
			m_controller.SetWeaponChangeEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.WeaponChange, OnWeaponChange);
			break;
		case Contents.Burst:
			m_controller.SetBurstEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.Skill, OnBurst);
			break;
		case Contents.ZoneMove:
			break;
		case Contents.Life:
			break;
		case Contents.Item:
			m_controller.SetItemEnable(true);
			m_player.AddStateStartCallback(BCR_TPS_Soldier.State.Skill, OnItem);
			break;
		}
	}
	private void EndTutorial()
	{
		m_step = Step.None;
		// システムポップアップウィンドウ
		OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.WindowEndNormal();
		// 操作有効にする
		for(int i = 0;i < ContentsNum;i++)
		{
			// Every stage up to and including the current one is enabled, and later ones stay off.
			// For Reload (3), Shoot, Move and Reload come back, while WeaponChange, Burst and Item
			// stay disabled.
			bool enabled = i <= (int)contents;
			SetControlEnable((Contents)i, enabled);
		}
		m_controller.SetIneffectiveReloadEnable(false);
		m_controller.SetAutoReloadEnable(true);
		// ポーズ解除
		BCR_TPS_Manager mgr = BCR_TPS_Manager.Instance;
		mgr.PauseGame(false);
		mgr.SetPauseMenuEnable(true);
	}
	private void RequestUserTutorial(BCR_UserData_Status.TutorialState a_state)
	{
		// The tutorial state is only sent when networking is enabled.
		if(BCR_TPS_Manager.IsNetworkEnable())
		{
			BCR_NetworkInterface.RequestUserTutorial(a_state, true);
		}
	}
	private void OnShoot(System.Object a_player)
	{
		// Each handler first unregisters itself so the callback fires only once, then closes the
		// stage and records the matching user tutorial state.
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.Attack, OnShoot);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Shot);
	}
	private void OnMove(System.Object a_player)
	{
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.Move, OnMove);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Move);
	}
	private void OnReload(System.Object a_player)
	{
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.Reload, OnReload);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Reload);
	}
	private void OnWeaponChange(System.Object a_player)
	{
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.WeaponChange, OnWeaponChange);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Loadout);
	}
	private void OnBurst(System.Object a_player)
	{
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.Skill, OnBurst);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Burst);
	}
	private void OnItem(System.Object a_player)
	{
		m_player.RemoveStateStartCallback(BCR_TPS_Soldier.State.Skill, OnItem);
		EndTutorial();
		RequestUserTutorial(BCR_UserData_Status.TutorialState.Battle00_Item);
	}

	protected override bool IsAsyncCommand()
	{
		return false; // 同期コマンドにする.
	}

	/// <summary>
	/// シーケンス.
	/// </summary>
	public Contents contents
	{
		set { m_parameter.argsInt[( int )ArgsInt.Contents] = ( int )value; }
		get { return ( Contents )m_parameter.argsInt[( int )ArgsInt.Contents]; }
	}

	/// <summary>
	/// 整数型の引数の数を取得する.
	/// </summary>
	protected override int GetIntParamNum()
	{
		return ( int )ArgsInt.Max;
	}

	/// <summary>
	/// 浮動小数点型の引数の数を取得する.
	/// </summary>
	protected override int GetFloatParamNum()
	{
		return ( int )ArgsFloat.Max;
	}

	/// <summary>
	/// 文字列型の引数の数を取得する.
	/// </summary>
	protected override int GetStringParamNum()
	{
		return ( int )ArgsString.Max;
	}

	/// <summary>
	/// オブジェクト型の引数の数を取得する.
	/// </summary>
	protected override int GetObjectParamNum()
	{
		return ( int )ArgsObject.Max;
	}
}
