using System;
using System.Linq;
using BCR.Network.Task;
using Xunit;

namespace Tests.Jobs
{
	public class OutGameCTests
	{
		static int s_names;

		// Top2 for a new user, past the tutorial battle, with these single battles cleared (started and cleared through
		// the game's own requests, as the battle scene sends them).
		static void Top2(params int[] cleared)
		{
			Play.Top2("OutC" + ++s_names);
			foreach (int id in cleared)
			{
				Request(done => BCR_NetworkInterface.RequestSBStart(Chara().GetID(), id, 0, 0, r => done(0), c => done(c)));
				Request(done => BCR_NetworkInterface.RequestSBClear(Chara().GetID(), new SBResult { kill = 3, star = 3 }, new BattleAI { loadouts = new System.Collections.Generic.List<BattleAILoadout>() },
					new TitleAchievement(), r => done(0), c => done(c)));
			}
		}

		// Sends a request and waits for its answer; returns the error code (0: success).
		static int Request(Action<Action<int>> send)
		{
			int? code = null;
			send(c => code = c);
			Play.Until(() => code != null);
			return code.Value;
		}

		static BCR_UserData_Character Chara() { return BCR_UserData.Instance.Character(); }

		static BCF_OutGame_Battle Battle() { return (BCF_OutGame_Battle)UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Battle)); }

		// No scene change and the UI cameras take input.
		static bool Ready()
		{
			return !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange()
				&& UnityEngine.Object.FindObjectsOfType(typeof(UICamera)).Cast<UICamera>().All(c => c.enabled);
		}

		// Top2 -> the battle select's first page (mode), ready for input.
		static void OpenBattle()
		{
			Play.Press("BCF_OutGame_Top2.OnButtonBattle", () => Play.Scene() == "Battle");
			Play.Until(() => Battle() != null && Ready());
		}

		// The mode page's mission button -> mission check -> OK -> the support players (3001) -> the first -> sortie preparation.
		static void Marshaling()
		{
			Play.Press("BCR_UIPanelMissionButton.OnButtonBody missoinButton", () => !Ready());
			Play.Until(Ready);
			Play.Press("BCF_OutGame_Battle.OnButtonMissionCheckOk", Play.Shown<BCR_Popup_FriendChoice>);
			Play.Press("BCR_UIPanelUserStatusButton.OnClickButton", () => !Play.Shown<BCR_Popup_FriendChoice>());
			Play.Until(Ready);
		}

		static bool InBattle() { return Play.Scene().StartsWith("TPS"); }

		// Job 19: battle select -> mission check -> support player -> sortie preparation -> sortie: character_set and
		// single_battle_stage_start go out, the ticket is paid, the battle scene loads with the chosen battle and support.
		[Fact]
		public void SortieFromTheBattleSelectStartsTheSingleBattle()
		{
			Top2(10);
			OpenBattle();
			int tickets = Chara().GetSBTicketNow();
			Marshaling();
			Assert.Equal(11, Battle().GetSelectBattle().id);
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", InBattle, 60);
			Assert.Equal(tickets - 1, Chara().GetSBTicketNow());
			Assert.Equal("Alpha", BCF_OutGame_Database.Instance.GetBattle().GetSupportUser().name);
		}
	

		// Job 19a: with no ticket left the sortie opens the shortage popup (3013); a single-ticket item is bought with gold
		// (shop_item_purchase) and used (character_set, shop_item_use): the tickets are full (3015) and the sortie goes on.
		[Fact]
		public void NoTicketOpensTheShortagePopupWhereAnItemRefillsThem()
		{
			Top2(10);
			while (Chara().GetSBTicketNow() > 0) Assert.Equal(0, Request(done => BCR_NetworkInterface.RequestSBStart(Chara().GetID(), 11, 0, 0, r => done(0), c => done(c))));
			Assert.Equal(100210, Request(done => BCR_NetworkInterface.RequestSBStart(Chara().GetID(), 11, 0, 0, r => done(0), c => done(c))));
			OpenBattle();
			Marshaling();
			int gold = BCR_UserData.Instance.Status().GetGold();
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", Play.Shown<BCR_Popup_Shortage_TicketItem>);
			Assert.False(InBattle());
			Play.Press("BCR_Popup_Shortage_TicketItem.OnButtonOpenWindowSingleOrMulti", Play.Shown<BCR_Popup_WindowS>);
			Play.Press("BCR_Popup_Shortage_TicketItem.OnPopupClose_BuyItemYes", () => BCR_UserData.Instance.GetItemNum(100) == 1);
			Assert.Equal(gold - 50, BCR_UserData.Instance.Status().GetGold());
			Play.Press("BCR_Popup_Shortage_TicketItem.OnPopupClose", () => !Play.Shown<BCR_Popup_WindowS>());
			Play.Press("BCR_Popup_Shortage_TicketItem.OnButtonTicketSingleOrMulti", Play.Shown<BCR_Popup_FullTicket>);
			Assert.Equal(5, Chara().GetSBTicketNow());
			Assert.Equal(0, BCR_UserData.Instance.GetItemNum(100));
			Play.Press("BCR_Popup_FullTicket.OnButtonYes", () => BCR_PopupManager.Instance.IsClose());
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", InBattle, 60);
			Assert.Equal(4, Chara().GetSBTicketNow());
		}
	}
}
