using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests.Jobs
{
	public class TpsTests
	{
		static BCR_TPS_Manager Tps { get { return BCR_TPS_Manager.Instance; } }

		// The battle's state (BCR_TPS_Manager's state machine), "" when no battle runs.
		static string State()
		{
			return Tps == null || Tps.GetPlayer() == null ? "" : typeof(BCR_TPS_Manager).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Tps, null).ToString();
		}

		// Whether the tutorial window (prompt) of that id shows.
		static bool Prompt(string id)
		{
			BCR_TutorialWindowManager t = OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance;
			return t.IsTutorialOpen() && ((UnityEngine.GameObject)typeof(BCR_TutorialWindowManager).GetField("m_prefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(t)).name == "Tutorial_" + id + "(Clone)";
		}

		// Whether the tutorial window takes input (its wait over: the button it points at is unlocked, a tap closes it).
		static bool Ready()
		{
			return (bool)typeof(BCR_TutorialWindowManager).GetField("m_wait", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance);
		}

		// Taps the button the prompt points at once it takes input (once, as a person does), then waits for the next prompt.
		static void Lead(string prompt, string spec, string next)
		{
			Play.Until(() => Prompt(prompt) && Ready() && !Player.Game.Tap(spec).Contains("blocked"), 60);
			Play.Until(() => Prompt(next), 60);
		}

		static void Touch(string part, float seconds = 0, float dx = 0, float dy = 0) { Player.Game.Touch(part, seconds, dx, dy); }

		// Holds the shoot stick (a second at a time) until the condition holds.
		static void Shoot(Func<bool> done, double seconds = 60) { Play.Until(() => { Touch("BCR_TPS_PlayerController.m_shootStickCollider", 1); return done(); }, seconds); }

		// The battle select screen's page (its state).
		static string BattleSelect()
		{
			UnityEngine.Object b = UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Battle));
			return b == null ? "" : typeof(BCF_OutGame_Battle).GetField("m_state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(b).ToString();
		}

		// Taps a button of the popup T once it takes taps (its opening done).
		static void TapPopup<T>(string handler) where T : UnityEngine.Component
		{
			Play.Until(() => Play.Shown<T>() && Player.Game.Tap(handler).StartsWith("tapped"));
		}

		static string ServerBattleState(string name, int id)
		{
			User u = Store.Users.Values.First(x => x.name == name);
			return u.stages.ContainsKey(id) ? "state " + u.stages[id].state + " star " + u.stages[id].star : "none";
		}

		// A user on the battle select screen with the single battles up to `cleared` cleared on the server (the test's shortcut
		// for having played them; the mode page offers the latest cleared one), then the sortie of that battle: mission check,
		// the support player (the first one), the sortie preparation and its start button. home: the user is on Top2 already.
		internal static void Sortie(string name, int cleared, bool home = false)
		{
			if (!home) Play.Top2(name);
			User u = Store.Users.Values.First(x => x.name == name);
			for (int id = 10; id <= cleared; id++) u.stages[id] = new Stage { id = id, stage = Master.Int(Master.Row("BattleSingle", id), "stage_id"), state = 2 };
			u.progress = cleared;
			// (and the unlock of the last battle's stage already shown on the battle select screen)
			BCR_LocalSaveManager.Instance.AddUnlockStage(Master.Int(Master.Row("BattleSingle", cleared), "stage_id"));
			Play.Press("BCF_OutGame_Top2.OnButtonBattle", () => Play.Scene() == "Battle" && !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange());
			Play.Press("BCR_UIPanelMissionButton.OnButtonBody missoinButton", () => BattleSelect() == "MissionCheck");
			Play.Press("BCF_OutGame_Battle.OnButtonMissionCheckOk", Play.Shown<BCR_Popup_FriendChoice>);
			Play.Press("BCR_UIPanelUserStatusButton.OnClickButton 0", () => BattleSelect() == "Marshaling2");
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", () => Play.Scene() != "Battle", 60);
		}

		// A new user's tutorial battle 10 "TRY UP": the prompts (shoot, move, reload, weapon change) take the player's
		// input, the leader enemy's defeat clears the battle (single_battle_stage_clear), the result screen shows its cash
		// reward as cash and leads to Top2, whose greeting step (501, the first tutorial step past the character select)
		// keeps the battle's progress.
		[Fact]
		public void TutorialBattleTeachesTheControlsAndEndsOnTheHomeScreen()
		{
			Play.Start();
			Play.Press("BCR_OutGame_Title.OnButtonStart", Play.Shown<BCR_Popup_UserPolicy>, 60);
			Play.Press("BCR_Popup_UserPolicy.OnButtonWindowUserPolicyOK", () => State() == "Playable" && Prompt("INGAME_SHOT"), 90);
			Shoot(() => !Prompt("INGAME_SHOT"));
			Play.Until(() => Prompt("INGAME_MOVE"));
			Play.Until(() => { Touch("BCR_TPS_UI.m_gameArea", 0.3f, 200); return !Prompt("INGAME_MOVE"); });
			Play.Until(() => Prompt("INGAME_RELOAD"));
			Play.Until(() => { Touch("BCR_TPS_UIReloadPanel.m_collider"); return !Prompt("INGAME_RELOAD"); });
			Play.Until(() => Prompt("INGAME_CHANGE_LOADOUT"));
			Play.Until(() => { Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider"); return !Prompt("INGAME_CHANGE_LOADOUT"); });
			Play.Until(() => { Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider"); return Tps.GetPlayer().GetEquipWeaponIndex() == 2; });
			Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider");
			Shoot(() => Play.Scene() == "Result2");
			Assert.Equal(10, BCR_UserData.Instance.Status().GetProgress());
			Play.Press("BCF_OutGame_Result2.OnButton", () => Player.Game.Screen().Contains("/image: UIImg_Item"));
			Assert.Contains("/image: UIImg_Item1", Player.Game.Screen());	// the clear's cash reward shows as cash
			Play.Press("BCF_OutGame_Result2.OnButton", () => Play.Scene() == "Top2", 60);
			Assert.True(BCR_UserData.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.Battle00_Result));
			User u = Store.Users[BCR_UserData.Instance.GetUserId()];
			Play.Until(() => u.tutorial_state == (int)BCR_UserData_Status.TutorialState.CharaGreeting);
			Assert.Equal(10, u.progress);
		}
	
		// The out-game prompts: a new user who takes the tutorial (after the tutorial battle) is led by its windows from
		// the home screen to the battle select, the mission check, the support player, the sortie preparation and the sortie.
		[Fact]
		public void OutGameTutorialLeadsTheNewUserToTheSortie()
		{
			string name = "Tut" + DateTime.Now.Ticks % 100000;
			Play.Top2(name, true);
			User u = Store.Users.Values.First(x => x.name == name);
			u.stages[10] = new Stage { id = 10, stage = 0, state = 2, star = 2 };	// the tutorial battle, cleared with 2 stars (below the first reward step)
			u.progress = 10;
			Play.Press("BCF_OutGame_Top2.YesTutorial", () => Prompt("SINGLE_BATTLE_TAP"));
			Lead("SINGLE_BATTLE_TAP", "BCF_OutGame_Top2.OnButtonBattle", "SINGLE_BATTLE_SELECT");
			Lead("SINGLE_BATTLE_SELECT", "BCR_UIPanelMissionButton.OnButtonBody missoinButton", "BATTLE_MISSION_CHECK");
			Lead("BATTLE_MISSION_CHECK", "BCF_OutGame_Battle.OnButtonMissionCheckOk", "SINGLE_BATTLE_HELPER");
			Lead("SINGLE_BATTLE_HELPER", "BCR_UIPanelUserStatusButton.OnClickButton 0", "BATTLE_MARSHALING_COST");
			Play.Until(() => { Player.Game.Touch(); return Prompt("BATTLE_MARSHALING_TICKET"); });
			Play.Until(() => { Player.Game.Touch(); return Prompt("SINGLE_BATTLE_SORTIE"); });
			Play.Until(() => Prompt("SINGLE_BATTLE_SORTIE") && Ready());
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", () => Play.Scene() != "Battle", 60);
			Assert.True(BCR_UserData.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.OutgameStart));
			Assert.Equal((int)BCR_UserData_Status.TutorialState.OutgameStart, u.tutorial_state);
		}

		// The sortie of standard battle 11 from the battle select screen; its prologue cut scene (scene
		// TPS_Demo_0011) plays its caption and is skipped by the skip button, which the battle then hides; the stage script's
		// in-battle cut scene plays when the first enemy falls and lets the leader in; the leader's defeat clears the battle:
		// single_battle_stage_clear, whose answer (progress, cash, stars, the level-up's full tickets) the client applies;
		// every enemy that entered was killed, so the achievement rate is 100.
		[Fact]
		public void StandardBattleFromTheSortieIsClearedWithItsCutScenes()
		{
			string name = "Std" + DateTime.Now.Ticks % 100000;
			Sortie(name, 10);
			Store.Users.Values.First(x => x.name == name).charas.ForEach(c => c.exp = 60);	// the clear's 50 exp levels up
			int cash = BCR_UserData.Instance.GetCash();
			Play.Until(() => State() == "Prologue", 60);
			BCR_CutScene_Manager cut = (BCR_CutScene_Manager)UnityEngine.Object.FindObjectOfType(typeof(BCR_CutScene_Manager));
			Play.Until(() => cut.GetPlayCutScenePlayer().m_cutScene.RunningTime > 1.5f);
			Assert.True(Tps.GetCaption().IsPlaying());
			double skipped = Player.Game.Clock;
			Touch("BCR_TPS_UI.m_cutSceneSkipButton");
			Play.Until(() => State() == "Playable", 10);
			Assert.True(Player.Game.Clock - skipped < 4, "the 8 s prologue ends on the skip button");
			Assert.False(((UnityEngine.Component)typeof(BCR_TPS_UI).GetField("m_cutSceneSkipButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(UnityEngine.Object.FindObjectOfType(typeof(BCR_TPS_UI)))).gameObject.activeInHierarchy);
			// The effects pick their near or far sound by the listener, which the follow camera carries.
			Assert.Equal(Tps.GetSystem().GetPlayerCameraController().GetTransform().position, BCR_TPS_Effect.audioListener.GetPosition());
			Shoot(() => cut.m_playCutSceneID == 1 && cut.GetPlayCutScenePlayer().m_cutScene.RunningTime > 0);
			Shoot(() => Play.Scene() == "Result2");
			Assert.Equal(100, BCR_TPS_Main.GetResult().achievementRate);
			Assert.Equal(3, BCR_TPS_Main.GetResult().enemyKillCount);
			Assert.Equal(11, BCR_UserData.Instance.Status().GetProgress());
			Assert.Equal(cash + 100, BCR_UserData.Instance.GetCash());
			Assert.Equal(BCR_UserData.Instance.Character().GetSBTicketMax(), BCR_UserData.Instance.Character().GetSBTicketNow());
			// A tap while the 3 stars come in shows them all at once: none plays (shines) again after the skip.
			Play.Until(() => AudioController.played.LastOrDefault() == "sys_result_achi00");
			Player.Game.Tap("BCF_OutGame_Result2.OnButton");
			Play.Press("BCF_OutGame_Result2.OnButton", () => Player.Game.Screen().Contains("/image: UIImg_Item"));
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.Animation)).Count(a => a.name == "effectShinePrefab(Clone)"));
		}
	
		// Survival battle 12: the waves come from single_battle_stage_start's answer (enemies 1 and 2, the gold enemy 3
		// as the third spawn, at most 3 in the field at the stage's entry points); a player who stays alive until the time
		// limit (the data's shortest, 30 s) clears it.
		[Fact]
		public void SurvivalBattleIsClearedWhenThePlayerOutlastsTheWaves()
		{
			string name = "Sur" + DateTime.Now.Ticks % 100000;
			Sortie(name, 12);
			Play.Until(() => State() == "Playable", 60);
			Play.Until(() => Tps.GetEnemyList().Count(e => e.IsActive()) == 3);
			Assert.All(Tps.GetEnemyList().Where(e => e.IsActive()), e => Assert.Contains(e.GetKind(), new[] { 1, 2, 3 }));
			Assert.Contains(Tps.GetEnemyList().Where(e => e.IsActive()), e => e.GetKind() == 3);
			Play.Until(() => Play.Scene() == "Result2", 60);
			Assert.Equal(0, BCR_TPS_Main.GetResult().enemyKillCount);
			Assert.StartsWith("state 2", ServerBattleState(name, 12));
		}

		// Destroy battle 13: six kills clear it; the result screen offers the next battle of the chain for the
		// gold enemy (List_Shop 1's 10 gold, no ticket: single_battle_stage_start with continue_flag 1); after the second battle
		// "no" ends the chain: single_battle_stage_chain_finish gives a prize for each gold enemy goal reached.
		[Fact]
		public void DestroyBattlesChainOnTheResultScreenUntilTheChainIsFinished()
		{
			string name = "Des" + DateTime.Now.Ticks % 100000;
			Sortie(name, 13);
			int tickets = BCR_UserData.Instance.Character().GetSBTicketNow();
			for (int battle = 0; battle < 2; battle++)
			{
				Play.Until(() => State() == "Playable", 60);
				Shoot(() => Play.Scene() == "Result2", 120);
				Assert.Equal(6, BCR_TPS_Main.GetResult().enemyKillCount);
				Play.Press("BCF_OutGame_Result2.OnButton", Play.Shown<BCR_Popup_GoldEnemy>, 60);
				if (battle > 0) break;
				int gold = BCR_UserData.Instance.Status().GetGold();
				TapPopup<BCR_Popup_GoldEnemy>("BCF_OutGame_Result2.OnYesGoldEnemy");
				Play.Until(() => Play.Scene() != "Result2");
				Assert.Equal(gold - 10, BCR_UserData.Instance.Status().GetGold());
				Assert.Equal(tickets, BCR_UserData.Instance.Character().GetSBTicketNow());
			}
			int kills = Store.Users.Values.First(x => x.name == name).sbGoldKills;
			int before = BCR_UserData.Instance.Status().GetGold();
			TapPopup<BCR_Popup_GoldEnemy>("BCF_OutGame_Result2.EndGoldEnemy");
			Play.Until(() => Store.Users.Values.First(x => x.name == name).sbGoldKills == 0);
			Assert.True(kills >= 1, "the gold enemy fell in the chain");
			Assert.Equal(before + 10, BCR_UserData.Instance.Status().GetGold());
		}

		// The player falls in battle 11; the continue flow offers the continue item (200), buys it for 100 gold
		// (shop_item_purchase), uses it (single_battle_stage_continue, shop_item_use) and the player comes back to the battle.
		// Then the pause menu's retire ends the battle, lost, and its exit button leaves it for the battle select, with no error.
		[Fact]
		public void FallenPlayerBuysAndUsesTheContinueItemAndPlaysOn()
		{
			Sortie("Con" + DateTime.Now.Ticks % 100000, 10);
			Play.Until(() => State() == "Playable", 60);
			int gold = BCR_UserData.Instance.Status().GetGold();
			Tps.GetPlayer().Kill(BCR_TPS_Actor.KillType.Normal);
			TapPopup<BCR_TPS_UIContinueCheckWindow>("BCR_TPS_ContinueFlow.CheckContinue_NonItem_Agree");
			Play.Until(() => BCR_UserData.Instance.GetItemNum(200) == 1);
			Assert.Equal(gold - 100, BCR_UserData.Instance.Status().GetGold());
			TapPopup<BCR_TPS_UIContinueCheckWindow>("BCR_TPS_ContinueFlow.CheckContinue_Item_Agree");
			Play.Until(() => State() == "Playable");
			Assert.Equal(0, BCR_UserData.Instance.GetItemNum(200));
			Assert.Equal(Tps.GetPlayer().GetMaxLife(), Tps.GetPlayer().GetLife());
			Touch("BCR_TPS_UI.m_pauseButton");
			Play.Until(() => { Touch("BCR_TPS_UIPause.m_exitButton"); return Play.Shown<BCR_Popup_WindowS>(); });
			TapPopup<BCR_Popup_WindowS>("BCR_TPS_UIPause.OnExitAgree");
			Play.Until(() => State() == "GameOver");
			var errors = new System.IO.StringWriter();
			var stderr = Console.Error;
			Console.SetError(errors);
			try { Play.Press("BCR_TPS_UIGameOver.OnExitButtonClick", () => Play.Scene() == "Battle", 60); }
			finally { Console.SetError(stderr); }
			Assert.DoesNotContain("Exception", errors.ToString());
		}
	}
}
