using Xunit;

namespace Tests.Jobs
{
	public class TpsTests
	{
		static BCR_TPS_Manager Tps { get { return BCR_TPS_Manager.Instance; } }

		static bool Playing() { return Tps != null && Tps.GetPlayer() != null && Tps.GetPlayerController().IsEnable(); }

		static bool TutorialShown() { return OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); }

		static void Touch(string part, float seconds = 0, float dx = 0, float dy = 0) { Player.Game.Touch(part, seconds, dx, dy); }

		// Holds the shoot stick (a second at a time) until the condition holds.
		static void Shoot(System.Func<bool> done) { Play.Until(() => { Touch("BCR_TPS_PlayerController.m_shootStickCollider", 1); return done(); }, 60); }

		// Job 5: a new user's tutorial battle 10 "TRY UP": the prompts (shoot, move, reload, weapon change) take the player's
		// input, the leader enemy's defeat clears the battle (single_battle_stage_clear), the result screen leads to Top2.
		[Fact]
		public void TutorialBattleTeachesTheControlsAndEndsOnTheHomeScreen()
		{
			Play.Start();
			Play.Press("BCR_OutGame_Title.OnButtonStart", Play.Shown<BCR_Popup_UserPolicy>, 60);
			Play.Press("BCR_Popup_UserPolicy.OnButtonWindowUserPolicyOK", () => Playing() && TutorialShown(), 90);
			Shoot(() => !TutorialShown());
			Play.Until(TutorialShown);
			Play.Until(() => { Touch("BCR_TPS_UI.m_gameArea", 0.3f, 200); return !TutorialShown(); });
			Play.Until(TutorialShown);
			Play.Until(() => { Touch("BCR_TPS_UIReloadPanel.m_collider"); return !TutorialShown(); });
			Play.Until(TutorialShown);
			Play.Until(() => { Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider"); return !TutorialShown(); });
			Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider");
			Play.Until(() => Tps.GetPlayer().GetEquipWeaponIndex() == 2);
			Touch("BCR_TPS_PlayerController.m_equipWeaponPanelCollider");
			Shoot(() => Play.Scene() == "Result2");
			Assert.Equal(10, BCR_UserData.Instance.Status().GetProgress());
			Play.Press("BCF_OutGame_Result2.OnButton", () => Play.Scene() == "Top2", 60);
			Assert.True(BCR_UserData.Instance.Status().IsClearTutorial(BCR_UserData_Status.TutorialState.Battle00_Result));
		}
	}
}
