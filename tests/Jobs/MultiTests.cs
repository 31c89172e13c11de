using System;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace Tests.Jobs
{
	// Multi-battle matching from the battle select and the multi battle with its result, over the
	// game server stand-in's WebSocket. No test leaves a player in a room the next test could match into (the fixture's
	// Play.Start closes the last game's socket; Alpha's socket closes in Dispose).
	public class MultiTests : IDisposable
	{
		// The server's stand-in player Alpha, which plays the other human of a room over its own socket.
		const int Alpha = 900000001;
		ClientWebSocket m_other;
		// The battle select with no event running: an event's banner leads elsewhere (the event's own battles).
		readonly int[] m_events = GameServer.Events;

		public MultiTests()
		{
			GameServer.Events = new int[0];
		}

		public void Dispose()
		{
			GameServer.Events = m_events;
			if (m_other != null) m_other.Dispose();
		}

		// Random matching fills the room with the stand-in players, pays a multi ticket and loads the battle,
		// which sends its load progress and starts when the server moves to the battle.
		[Fact]
		public void RandomMatchingLoadsTheMultiBattle()
		{
			ToMatching("Mb1");
			int tickets = BCR_UserData.Instance.Character().GetMBTicketNow();
			Play.Press("BCF_OutGame_Matching.OnButtonRandom", () => Db().m_matching_users.Count == 1);
			Assert.Equal(tickets - 1, BCR_UserData.Instance.Character().GetMBTicketNow());
			Play.Until(() => BCR_TPS_Manager.Instance != null && BCR_TPS_Manager.Instance.IsMultiPlayMode(), 60);
			Assert.Equal(new[] { "Alpha", "Bravo", "Charlie" }, Db().m_matching_users.Select(u => u.name).Where(n => n != "Mb1").OrderBy(n => n));
			Play.Until(() => Db().GetMbState() == BCR_MB_DEFINE.STATE.Battle, 60);
		}

		// The battle ends when the server's time is up (no boss: a win), the result comes over the socket
		// (send_result's rewards, notify_result's ranking) and the result screen shows the four players; a "good",
		// a friend request and the player's profile (user_detail) go out from a player's card.
		[Fact]
		public void MultiBattleResultComesOverTheSocket()
		{
			ToMatching("Mb2");
			int cash = BCR_UserData.Instance.Status().GetCash();
			Play.Press("BCF_OutGame_Matching.OnButtonRandom", () => Db().m_matching_users.Count == 1);
			Play.Until(() => Play.Scene() == "Result2", 180);
			Assert.Equal(BCR_MB_DEFINE.RESULT.Win, Db().GetMbResult());
			Assert.Equal(cash + 200, BCR_UserData.Instance.Status().GetCash());
			Assert.Equal(4, Db().m_result_users.Count);
			Play.Press("BCF_OutGame_Result2.OnButton", Play.Shown<BCR_Popup_MBPtsRank>, 60);
			Play.Until(() => Player.Game.Screen().Contains("userNameLabel: Bravo"));
			int bravo = Db().m_matching_users.First(u => u.name == "Bravo").uid;
			Press(Card(bravo, "OnButtonGood"), () => Db().m_result_users.First(u => u.uid == bravo).good != 0);
			Press(Card(bravo, "OnButtonRequestFriend"), Play.Shown<BCR_Popup_WindowS>);
			Play.Press("BCF_OutGame_Matching_MatchingUserResult.OnClosePopup", () => !Play.Shown<BCR_Popup_WindowS>());
			Press(Card(bravo, "OnButtonCharaIcon"), Play.Shown<BCR_Popup_UserStatus>);
		}

		// The rules of a room: another player's room is joined by its code (BCR_PopupRoomCode); a code that names no
		// room is refused by the server and the popup's error path closes it, no ticket spent, the matching top again.
		[Fact]
		public void RoomCodeJoinsTheRoomAndAWrongCodeIsRefused()
		{
			ToMatching("Mb3");
			int tickets = BCR_UserData.Instance.Character().GetMBTicketNow();
			JoinByCode("000009");
			Play.Until(() => !Play.Shown<BCR_PopupRoomCode>());
			Assert.False(BCR_WebSocketManager.Instance.IsConnect());
			Assert.Equal(tickets, BCR_UserData.Instance.Character().GetMBTicketNow());

			int code = OtherPlayersRoom();
			JoinByCode(code.ToString());
			Play.Until(() => Db().m_room_code == code && Db().m_matching_users.Count == 2);
			Assert.Contains(Db().m_matching_users, u => u.uid == Alpha);
			Assert.Equal(tickets - 1, BCR_UserData.Instance.Character().GetMBTicketNow());
			Play.Until(() => Player.Game.Screen().Contains("LabelCountNum: " + code));
		}

		// A new user at the home screen with multi battles open (progress 11: single battles 10 and 11 cleared through
		// the client's own start and clear requests, as a played battle sends them), then the battle select's multi
		// banner, its battle, the mission check and the sortie: the matching screen.
		static void ToMatching(string name)
		{
			Play.Top2(name);
			foreach (int id in new[] { 10, 11 })
			{
				bool done = false;
				int cid = BCR_UserData.Instance.Character().GetID();
				BCR_NetworkInterface.RequestSBStart(cid, id, 0, 0, r => BCR_NetworkInterface.RequestSBClear(cid,
					new BCR.Network.Task.SBResult { star = 3 }, new BCR.Network.Task.BattleAI(), new BCR.Network.Task.TitleAchievement(), c => done = true, null), null);
				Play.Until(() => done);
			}
			Assert.Equal(11, BCR_UserData.Instance.Status().GetProgress());
			Play.Press("BCF_OutGame_Top2.OnButtonBattle", () => Play.Scene() == "Battle");
			BCF_OutGame_Battle battle = (BCF_OutGame_Battle)UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Battle));
			Press(() => Nth<BCR_UIPanelBattleBannerButton>("OnbuttonBody", Under<BCR_UIBattleModeMultiButton>), () => battle.GetMBSelectList() != null);
			Press(() => Nth<BCR_UIPanelMissionButton>("OnButtonBody", b => b.GetBattle() != null && b.GetBattle().id == 1),
				() => battle.GetSelectBattle() != null && battle.GetSelectBattle().id == 1);
			// The mission check's OK, then the sortie (each acts only on its own page).
			Press(() => { Player.Game.Tap("BCF_OutGame_Battle.OnButtonMissionCheckOk"); return "BCF_OutGame_Battle.OnButtonMarshaling"; },
				() => Play.Scene() == "Matching" && !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
		}

		static BCR_WebSocketDatabase Db() { return BCR_WebSocketManager.Instance.GetDatabase(); }

		// "Class.Method N": the Nth live T as `tap` counts them (those that take taps first), the one `which` picks.
		static string Nth<T>(string method, Func<T, bool> which) where T : UnityEngine.Component
		{
			T[] all = UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().OrderBy(c => Listened(c.gameObject) ? 0 : 1).ToArray();
			return typeof(T).Name + "." + method + " " + Array.FindIndex(all, c => which(c));
		}

		static bool Listened(UnityEngine.GameObject go)
		{
			return go.activeInHierarchy && UnityEngine.Object.FindObjectsOfType(typeof(UICamera)).Cast<UICamera>()
				.Any(cam => cam.enabled && (cam.eventReceiverMask.value & (1 << go.layer)) != 0);
		}

		static bool Under<T>(UnityEngine.Component c) where T : UnityEngine.Component
		{
			for (UnityEngine.Transform t = c.transform.parent; t != null; t = t.parent) if (t.GetComponents<T>().Length > 0) return true;
			return false;
		}

		// The button of a player's result card (BCF_OutGame_Matching_MatchingUserResult) that runs `method`, as `tap` counts them.
		static Func<string> Card(int uid, string method)
		{
			return () =>
			{
				UIButton[] buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIButton)).Cast<UIButton>()
					.Where(b => b.onClick.Any(d => d.target is BCF_OutGame_Matching_MatchingUserResult && d.methodName == method)).ToArray();
				return "BCF_OutGame_Matching_MatchingUserResult." + method + " " + Array.FindIndex(buttons,
					b => b.onClick.Any(d => d.target is BCF_OutGame_Matching_MatchingUserResult && ((BCF_OutGame_Matching_MatchingUserResult)d.target).GetUserData().uid == uid));
			};
		}

		// Taps what `spec` names (again each second, as a person tries again) until the condition holds.
		static void Press(Func<string> spec, Func<bool> done, double seconds = 30)
		{
			DateTime next = DateTime.MinValue;
			Play.Until(() =>
			{
				if (done()) return true;
				if (DateTime.Now >= next) { Player.Game.Tap(spec()); next = DateTime.Now.AddSeconds(1); }
				return false;
			}, seconds);
		}

		static void JoinByCode(string code)
		{
			Play.Press("BCF_OutGame_Matching.ButtonRoomCodeWindow", Play.Shown<BCR_PopupRoomCode>);
			Play.Until(() => Player.Game.Input("0 " + code).StartsWith("typed"));
			Play.Until(() => Player.Game.Tap("BCR_PopupRoomCode.OnButtonOk").StartsWith("tapped"));
		}

		// Alpha makes a room over its own socket (mb_entry room 1) and the code comes in its notify_matching.
		int OtherPlayersRoom()
		{
			m_other = new ClientWebSocket();
			m_other.ConnectAsync(new Uri("wss://" + Play.Host + "/ws"), CancellationToken.None).Wait();
			string entry = "{\"e_name\":\"mb_entry\",\"e_id\":1,\"gz\":0,\"request\":{\"bid\":1,\"m_cid\":1,\"weapon_battle_id\":0,\"support\":0,\"room\":1,\"sid\":\"\",\"uid\":" + Alpha + "}}";
			m_other.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(entry)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			byte[] buf = new byte[1 << 16];
			while (true)
			{
				WebSocketReceiveResult r = m_other.ReceiveAsync(new ArraySegment<byte>(buf), CancellationToken.None).Result;
				JsonElement m = JsonDocument.Parse(Encoding.UTF8.GetString(buf, 0, r.Count)).RootElement;
				if (m.GetProperty("e_name").GetString() == "notify_matching") return m.GetProperty("response").GetProperty("room_code").GetInt32();
			}
		}
	}
}
