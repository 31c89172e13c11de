using System;
using System.Linq;
using BCR.Network.Task;
using Xunit;

namespace Tests.Jobs
{
	public class OutGameCTests : IDisposable
	{
		static int s_names;
		readonly int[] m_events = GameServer.Events;

		// The server's events as they were (the event tests run others).
		public void Dispose() { GameServer.Events = m_events; }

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

		// Battle select -> mission check -> support player -> sortie preparation -> sortie: character_set and
		// single_battle_stage_start go out, the ticket is paid, the battle scene loads with the chosen battle and support.
		// The user went past the tutorial battle by the title's switch: battle 11 is open without battle 10 cleared.
		[Fact]
		public void SortieFromTheBattleSelectStartsTheSingleBattle()
		{
			Top2();
			OpenBattle();
			int tickets = Chara().GetSBTicketNow();
			Marshaling();
			Assert.Equal(11, Battle().GetSelectBattle().id);
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", InBattle, 60);
			Assert.Equal(tickets - 1, Chara().GetSBTicketNow());
			Assert.Equal("Alpha", BCF_OutGame_Database.Instance.GetBattle().GetSupportUser().name);
		}
	

		// With no ticket left the sortie opens the shortage popup (3013); a single-ticket item is bought with gold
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

		// The chapters: the mode page's past stages button lists the stages; a stage lists its battles, where a battle before
		// the mode page's latest one is chosen for the mission check.
		[Fact]
		public void PastStagesLeadToAnEarlierBattle()
		{
			Top2(10, 11, 12);
			OpenBattle();
			Play.Press("BCF_OutGame_Battle.OnButtonPastStage", () => !Ready());
			Play.Until(Ready);
			Play.Until(() => { Player.Game.Touch(); return !OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); });
			Play.Press("BCR_UIPanelMissionButton.OnButtonBody UI_Stage_01", () => Player.Game.Screen().Contains(": UI_Battle_0011"));
			Play.Until(Ready);
			Play.Press("BCR_UIPanelMissionButton.OnButtonBody UI_Battle_0011", () => !Ready());
			Play.Until(Ready);
			Play.Press("BCF_OutGame_Battle.OnButtonMissionCheckOk", Play.Shown<BCR_Popup_FriendChoice>);
			Play.Press("BCR_UIPanelUserStatusButton.OnClickButton", () => !Play.Shown<BCR_Popup_FriendChoice>());
			Assert.Equal(11, Battle().GetSelectBattle().id);
		}

		static BCR_LocalSaveManager Save { get { return OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance; } }

		// Top2 -> the slide menu's Other entry -> the Other menu (its rows: List_Other for this OS).
		static void OpenOther()
		{
			Play.Top2("OutC" + ++s_names);
			Play.Press("BCR_UI_SlideMenu.OnClickDragDropMenuButton", BCF_OutGame_StatusBar.IsOpenMenu);
			Play.Press("BCR_UIMenuButton.OnClickButton 8", () => Play.Scene() == "Other");
			Play.Until(() => Ready() && Play.Shown<BCR_UiOtherButton>());
		}

		// Opens the Nth row of the Other menu and waits for the popup it opens.
		static void OtherRow<T>(int n) where T : UnityEngine.Component
		{
			Play.Press("BCR_UiOtherButton.OnClick " + n, Play.Shown<T>);
		}

		// The Other menu lists the rows of this OS (the iOS purchase history is left out on Android); the config
		// row's switches and aim slider write the local save (cut-scene skip, left/right swap, aim) and the push switch goes to the server
		// (setting_push_off) when the config closes.
		[Fact]
		public void ConfigSwitchesAreSavedAndThePushSettingIsSent()
		{
			OpenOther();
			Assert.Equal(5, UnityEngine.Object.FindObjectsOfType(typeof(BCR_UiOtherButton)).Length);
			OtherRow<BCR_Popup_Config>(0);
			bool skip = Save.GetCutSceneSkip();
			Play.Press("BCR_UiConfigButton." + (skip ? "OnOffClick" : "OnOkClick") + " 2", () => Save.GetCutSceneSkip() != skip);
			Play.Press("BCR_UiConfigButton.OnOkClick 3", Save.IsInGameUiChange);
			Play.Until(() => Player.Game.Slide("0 0.3").StartsWith("slid"));
			Assert.Equal(0.3, Save.GetAimNormal(), 3);
			Assert.Equal(0, BCR_UserData.Instance.GetPushOff());
			Play.Press("BCR_UiConfigButton.OnOffClick 0", () => (int)Field(Shown<BCR_Popup_Config>(), "push_now_no") == 1);
			Play.Press("BCR_Popup_Config.ConfigServer", () => !Play.Shown<BCR_Popup_Config>());
			Assert.Equal(1, BCR_UserData.Instance.GetPushOff());
		}

		// The Other menu's data transfer shows the hand-over id (user_handover_id) and sets a password
		// (user_handover_passwd_set); a new device enters them from the title (login_queue, user_handover) and logs in as
		// that user; a wrong password shows the popup's error and logs in nobody.
		[Fact]
		public void AccountTransferMovesTheUserToANewDevice()
		{
			OpenOther();
			string name = BCR_UserData.Instance.Status().GetName();
			OtherRow<BCR_Popup_DataSetup>(1);
			OBMEREX_UILabel id = null;
			Play.Until(() => (id = UnityEngine.Object.FindObjectsOfType(typeof(OBMEREX_UILabel)).Cast<OBMEREX_UILabel>().FirstOrDefault(l => l.name == "user_inheritance_id" && l.text != "")) != null);
			Play.Until(() => Player.Game.Input("0 pass1234").StartsWith("typed"));
			Player.Game.Input("1 pass1234");
			Play.Press("BCR_Popup_DataSetup.NetworkSendPass", Play.Shown<BCR_Popup_WindowS>);
			string handover = id.text;

			Play.Start();
			Play.Press("BCR_OutGame_Title.OnButtonDataUpdate", Play.Shown<BCR_Popup_DataUpdate>, 60);
			Play.Until(() => Player.Game.Input("0 " + handover).StartsWith("typed"));
			Player.Game.Input("1 wrong999");
			Play.Press("BCR_Popup_DataUpdate.DataUpdate", () => Error() != null);
			Assert.False(Play.Shown<BCR_Popup_WindowS>());
			Player.Game.Input("1 pass1234");
			Play.Press("BCR_Popup_DataUpdate.DataUpdate", Play.Shown<BCR_Popup_WindowS>);
			Play.Press("BCR_Popup_DataUpdate.GoTop", Play.Shown<BCR_Popup_UserPolicy>, 60);
			Assert.Equal(name, BCR_UserData.Instance.Status().GetName());
			Assert.True(Save.IsReview());
		}

		// The Other menu's serial code popup (serialcode_list) takes a code: an unknown one shows the popup's error,
		// a good one is accepted (serialcode_use, its reward goes to the present box), the same code again is refused.
		[Fact]
		public void SerialCodeIsUsedOnceAndAnUnknownOneShowsTheError()
		{
			OpenOther();
			OtherRow<BCR_Popup_Serial>(2);
			Play.Until(() => (bool)Field(Shown<BCR_Popup_Serial>(), "m_limit"));	// the code's term (serialcode_list) is in: it takes a code
			Play.Until(() => Player.Game.Input("0 NOSUCHCODE000001").StartsWith("typed"));
			Play.Press("BCR_Popup_Serial.NetworkSendPass", () => Error() != null);
			Player.Game.Input("0 STANDIN000000001");
			Play.Press("BCR_Popup_Serial.NetworkSendPass", Play.Shown<BCR_Popup_WindowS>);
			Assert.Null(Error());
			Play.Press("BCR_Popup_Serial.OnCloseButton", () => !Play.Shown<BCR_Popup_WindowS>());
			Play.Press("BCR_Popup_Serial.NetworkSendPass", Play.Shown<BCR_Popup_WindowS>);
			Assert.Null(Error());
			Assert.Equal(900030, Request(done => BCR_NetworkInterface.RequestOtherSerialcodeRegist(0, "STANDIN000000001", r => done(0), c => done(c))));
		}

		// From the URL scheme: a code the OS hands over when the app is opened with its URL (PlayerPrefs "URLScheme") is used once
		// the user is logged in and idle (serialcode_use): its reward goes to the present box and a popup tells so.
		[Fact]
		public void SerialCodeFromTheUrlSchemeIsUsedAfterLogin()
		{
			Play.Top2("OutC" + ++s_names);
			UnityEngine.PlayerPrefs.SetString("URLScheme", "STANDIN000000002");
			Play.Until(() => !UnityEngine.PlayerPrefs.HasKey("URLScheme") && Play.Shown<BCR_Popup_WindowS>());
			TaskTopPresentList.HttpResponseParam presents = null;
			Request(done => BCR_NetworkInterface.RequestPresentList(100, 0, r => { presents = (TaskTopPresentList.HttpResponseParam)r; done(0); }, c => done(c)));
			Assert.Contains(presents.presents, p => p.reward.type == 6 && p.reward.value == 3000);
		}

		// A popup's error label, when it shows.
		static UnityEngine.GameObject Error()
		{
			return UnityEngine.Object.FindObjectsOfType(typeof(OBMEREX_UILabel)).Cast<OBMEREX_UILabel>().Select(l => l.gameObject).FirstOrDefault(g => g.name == "BCR_Label_error");
		}

		static string Host { get { return "https://" + OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance.GetFirstUrl("").Split('/')[2] + "/"; } }

		// The title's other buttons: the cache clear empties the bundle cache after its confirmation; the official
		// site asks the server for text 4 and opens that address, on this machine's server.
		[Fact]
		public void TitleClearsTheBundleCacheAndOpensTheOfficialSite()
		{
			OpenOther();
			string cache = System.IO.Path.Combine(UnityEngine.Application.persistentDataPath, "cache", "bundles");
			Assert.NotEmpty(System.IO.Directory.GetFiles(cache));
			Play.Press("BCF_OutGame_Other.OnButtonTitle", () => Play.Scene() == "Title");
			Play.Press("BCR_OutGame_Title.OnButtonClearCache", Play.Shown<BCR_Popup_WindowS>);
			Play.Press("BCR_OutGame_Title.OnButtonWindowAssetsClearExe", () => !Play.Shown<BCR_Popup_WindowS>());
			Assert.Empty(System.IO.Directory.GetFiles(cache));
			Play.Press("BCR_OutGame_Title.OnButtonOfficialSite", () => UnityEngine.EngineHost.LastOpenedUrl != null);
			Assert.Equal(Host + "text/4", UnityEngine.EngineHost.LastOpenedUrl);
		}

		static string WebView()
		{
			WebViewObject v = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
			return v != null && v.visibility ? v.url : null;
		}

		// The web views show the server's pages (clienttext): the home's event page (10005, a JSON text naming the
		// page) and the shop's two legal texts (3, 2); each closes with its back button.
		[Fact]
		public void WebViewsShowTheServersPages()
		{
			Play.Top2("OutC" + ++s_names);
			Play.Press("BCF_OutGame_Top2.OnButtonEvent", () => WebView() != null);
			Assert.Equal(Host + "text/10005", WebView());
			Play.Press("BCR_WebView.OnCloseButton", () => WebView() == null);
			Play.Press("BCF_OutGame_StatusBar.OnButtonShop", Play.Shown<BCR_Popup_Shop>);
			Play.Press("BCR_Popup_Shop.OnButtonTokutei", () => WebView() != null);
			Assert.Equal(Host + "text/3", WebView());
			Play.Press("BCR_WebView.OnCloseButton", () => WebView() == null);
			Play.Press("BCR_Popup_Shop.OnButtonShikin", () => WebView() != null);
			Assert.Equal(Host + "text/2", WebView());
		}

		static object Field(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(o);
			}
			return null;
		}

		static T Shown<T>() where T : UnityEngine.Component { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

		// The battle select with the multi battles unlocked (battles 10 and 11 cleared) while these events run; the mode page's
		// first-visit tutorial windows closed.
		static void OpenEventBattle(params int[] events)
		{
			GameServer.Events = events;
			Top2(10, 11);
			OpenBattle();
			Play.Until(() => { Player.Game.Touch(); return !OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); });
		}

		// Taps a handler of the mode page's banner of that event type.
		static void Banner(int type, string method, Func<bool> done)
		{
			var banners = UnityEngine.Object.FindObjectsOfType(typeof(BCR_UIPanelBattleBannerButton)).Cast<BCR_UIPanelBattleBannerButton>().ToList();
			int n = banners.FindIndex(b => { var e = (BCF_OutGame_Battle.EventInfo)Field(b, "m_eventInfo"); return e.detail != null && e.data.type == type; });
			Assert.True(n >= 0, "no banner of event " + type);
			Play.Press("BCR_UIPanelBattleBannerButton." + method + " " + n, done);
		}

		// The event banners' ranking buttons: the single-battle stars and the week's multi points (3017: borders of
		// ranking_border_info, rewards of ranking_reward_info, the user's own points).
		[Fact]
		public void RankingsShowTheServersBordersRewardsAndTheUsersPoints()
		{
			OpenEventBattle(1, 3);
			Banner(1, "OnButtonRanking", () => Shown<BCR_Popup_MultiRanking>() != null && Field(Shown<BCR_Popup_MultiRanking>(), "m_Reward") != null);
			var stars = Shown<BCR_Popup_MultiRanking>();
			Assert.Equal(6, ((MbWeekRankingInfo)Field(stars, "m_Info")).my_point);
			Assert.Equal(3, ((System.Collections.IList)Field(stars, "m_Border")).Count);
			Play.Press("BCF_OutGame_Battle.OnCloseRankingWindow", () => !Play.Shown<BCR_Popup_MultiRanking>());
			Banner(3, "OnButtonRanking", () => Shown<BCR_Popup_MultiRanking>() != null && Field(Shown<BCR_Popup_MultiRanking>(), "m_Reward") != null);
			Assert.Equal(0, ((MbWeekRankingInfo)Field(Shown<BCR_Popup_MultiRanking>(), "m_Info")).my_point);
		}

		// With the character event the banner's ranking button shows the characters' ranking (3018, ranking_chara_info).
		[Fact]
		public void CharacterRankingListsTheCharacters()
		{
			OpenEventBattle(4);
			Banner(4, "OnButtonRanking", () => Shown<BCR_Popup_CharaRanking>() != null && ((System.Collections.IList)Field(Shown<BCR_Popup_CharaRanking>(), "m_charaList")).Count > 0);
			Assert.Equal(new[] { 1, 2, 3 }, ((System.Collections.Generic.List<EventCharaRanking>)Field(Shown<BCR_Popup_CharaRanking>(), "m_charaList")).Select(c => c.chara).OrderBy(c => c));
			// Its title is the window's message (empty here, as no message texts ship), not a placeholder letter.
			Assert.Equal(BCR_ParamMessageManager.Instance.GetMessage(BCR_ParamMessageManager.Sheet.UI, "UI_Window_3018_ContributeRank"), Shown<BCR_Popup_CharaRanking>().m_titleLabel.text);
		}

		// The event war: its banner opens the entrance (mb_rvr_info: the teams, the fields, the weapons); the investment
		// (3030) pays the set cash for the team (mb_rvr_invest); the ranking button (3032) shows the war's rankings
		// (ranking_border_info 21, 22, mb_rvr_ranking); the sortie takes the chosen field's multi battle to the preparation,
		// the matching and the battle; its result opens the event points window (3023, ev0_result) and the points won go to
		// that field alone (its team's total in mb_rvr_info).
		[Fact]
		public void EventWarEntranceTakesTheInvestmentAndLeadsToTheSortie()
		{
			OpenEventBattle(5);
			Banner(5, "OnbuttonBody", () => Battle().GetSelectEventInfo().detail != null);
			Play.Until(Ready);
			int cash = BCR_UserData.Instance.GetCash(), invest = BCR_ParamManager.Instance.GetConstValue(BCR_Define_ConstValue.INVESTMENT_CASH);
			Play.Press("BCF_OutGame_Battle.OnButtonEvInvestment", Play.Shown<BCR_PopupEVInvestment>);
			ulong team = (ulong)Field(Shown<BCR_PopupEVInvestment>(), "m_teamCash");
			Play.Press("BCR_PopupEVInvestment.OnInvestment", Play.Shown<BCR_Popup_WindowS>);
			Assert.Equal(cash - invest, BCR_UserData.Instance.GetCash());
			Play.Press("BCR_PopupEVInvestment.InvenstmentClose", () => !Play.Shown<BCR_Popup_WindowS>());
			Assert.Equal(team + (ulong)invest, (ulong)Field(Shown<BCR_PopupEVInvestment>(), "m_teamCash"));
			Play.Press("BCF_OutGame_BattleEvEntrance.OnCloseInvestment", () => !Play.Shown<BCR_PopupEVInvestment>());
			Play.Press("BCF_OutGame_Battle.OnButtonEvRank", () => Shown<BCR_Popup_MultiRanking>() != null && Field(Shown<BCR_Popup_MultiRanking>(), "m_evMyData") != null);
			Assert.Equal(BCR_UserData.Instance.GetUserId(), ((EventWarRanking)Field(Shown<BCR_Popup_MultiRanking>(), "m_evMyData")).uid);
			Assert.Equal(invest, ((MbWeekRankingInfo)Field(Shown<BCR_Popup_MultiRanking>(), "m_evMyBorderCash")).my_point);
			Play.Press("BCF_OutGame_BattleEvEntrance.OnButtonRewardClose", () => !Play.Shown<BCR_Popup_MultiRanking>());
			var before = WarPoints();
			Player.Game.Tap("BCR_UIEvFieldMap.OnButtonB");
			Play.Press("BCF_OutGame_Battle.OnButtonEvMarshaling", () => Battle().GetSelectBattle() != null);
			Play.Until(Ready);
			Assert.True(Battle().IsMulti());
			Assert.Equal(before[1].battle_id, Battle().GetSelectBattle().id);
			Play.Press("BCF_OutGame_Battle.OnButtonMarshaling", () => Play.Scene() == "Matching" && Ready(), 60);
			Play.Press("BCF_OutGame_Matching.OnButtonRandom", () => Play.Scene() != "Matching", 60);
			Play.Until(() => { Player.Game.Touch("BCR_TPS_PlayerController.m_shootStickCollider", 1, 0, 0); return Play.Scene() == "Result2"; }, 180);
			Play.Press("BCF_OutGame_Result2.OnButton", Play.Shown<BCR_Popup_MBPtsRank>, 60);
			Play.Press("BCR_Popup_MBPtsRank.OnPopupClose", () => !Play.Shown<BCR_Popup_MBPtsRank>());
			Play.Press("BCF_OutGame_Result2.OnButton", Play.Shown<BCR_Popup_EventPointsGet>, 60);
			int point = BCR_WebSocketManager.Instance.GetDatabase().m_result.ev0_result.point;
			Assert.True(point > 0);
			var after = WarPoints();
			Assert.Equal(new[] { before[0].point, before[1].point + point, before[2].point }, after.Select(f => f.point));
		}

		// The event war's fields as mb_rvr_info gives them to the client: each one's battle and the points of the user's team.
		static System.Collections.Generic.List<(int battle_id, int point)> WarPoints()
		{
			TaskEventWarInfo.HttpResponseParam war = null;
			Request(done => BCR_NetworkInterface.RequestEventWarInfo(r => { war = (TaskEventWarInfo.HttpResponseParam)r; done(0); }, c => done(c)));
			return war.battles.Select(b => (b.battle_id, war.my_team == 0 ? b.point_red : b.point_blue)).ToList();
		}

		static bool LoggedIn() { var l = OBMEREX_SingletonMonoBehaviour<BCR_LoginManager>.Instance; return l != null && l.IsLoggedIn(); }

		// Presses an IMGUI button of a debug scene and runs the game until the condition holds.
		static void Click(string text, Func<bool> done)
		{
			Player.Game.Click(text);
			Play.Until(done);
		}

		// Debug scene Test_Belbenix_Network: its pages log in (the debug device id) and call the APIs with the values typed
		// into their fields: a single battle start pays a ticket, the ticket recoveries (single_battle_ticket_recovery,
		// mb_ticket_recovery) refill them for gold, an item is bought; a full multi ticket is not refilled (no gold taken).
		[Fact]
		public void NetworkTestSceneLogsInAndCallsTheApis()
		{
			Play.Start("Test_Belbenix_Network");
			Click("Login", LoggedIn);
			Player.Game.Type("battle_id", "11");
			Play.Until(() => UnityEngine.EngineHost.GuiTexts.Contains("11"));
			int tickets = Chara().GetSBTicketNow();
			Click("Start", () => Chara().GetSBTicketNow() == tickets - 1);
			int gold = BCR_UserData.Instance.Status().GetGold();
			Click("Recovery", () => Chara().GetSBTicketNow() == 5);
			Assert.Equal(gold - 5, BCR_UserData.Instance.Status().GetGold());
			Player.Game.Type("item_id", "100");
			Play.Until(() => UnityEngine.EngineHost.GuiTexts.Contains("100"));
			Click("ItemBuy", () => BCR_UserData.Instance.GetItemNum(100) == 1);
			Click("MB", () => UnityEngine.EngineHost.GuiTexts.Contains("[Connect]"));
			Click("Recovery", BCR_NetworkInterface.IsBusy);
			Play.Until(() => !BCR_NetworkInterface.IsBusy());
			Assert.Equal(gold - 55, BCR_UserData.Instance.Status().GetGold());
		}

		// Debug scene Test_Belbenix_EventWar: it logs in, shows the war (mb_rvr_info), invests (mb_rvr_invest) and sorties into
		// a field's multi battle (mb_info, then the matching socket).
		[Fact]
		public void EventWarTestSceneShowsTheWarAndSorties()
		{
			Play.Start("Test_Belbenix_EventWar");
			Click("ログイン開始！！", LoggedIn);
			Click("大規模戦情報取得", () => UnityEngine.EngineHost.GuiTexts.Any(t => t.StartsWith("チーム資金:")));
			string before = UnityEngine.EngineHost.GuiTexts.First(t => t.StartsWith("チーム資金:"));
			int cash = BCR_UserData.Instance.GetCash();
			Click("出資実行", () => BCR_UserData.Instance.GetCash() < cash);
			Click("大規模戦情報取得", () => UnityEngine.EngineHost.GuiTexts.First(t => t.StartsWith("チーム資金:")) != before);
			Click("出撃", () => BCR_WebSocketManager.Instance.IsConnect() && UnityEngine.EngineHost.GuiTexts.Contains("[Send Ready]") || UnityEngine.EngineHost.GuiTexts.Any(t => t.StartsWith("state : 1")));
		}

		// Debug scenes BCR_AudioEditor, OBMEREX_ModelViewer and BCR_TestScene_Movie: the sound panel loads the out-game audio
		// bundle and plays two of its sounds; the viewer shows the names of two models picked from its list; the movie test
		// plays two movies (the Handheld stand-in keeps the last) and its manager's cut scene.
		[Fact]
		public void SoundModelAndMovieViewersPlayWhatIsPicked()
		{
			Play.Start("BCR_AudioEditor");
			Click("Load", () => UnityEngine.EngineHost.GuiTexts.Contains("[0:bgm_menu]"));
			Click("Play", () => AudioController.played.LastOrDefault() == "bgm_menu");
			Click(">> 1", () => UnityEngine.EngineHost.GuiTexts.Contains("[1:sys_select0]"));
			Click("Play", () => AudioController.played.LastOrDefault() == "sys_select0");
			// Destroy unloads the controller, and its sounds leave the list.
			Click("Destroy", () => UnityEngine.EngineHost.GuiTexts.Contains("PlayMusic(0)"));
			Play.Start("OBMEREX_ModelViewer");
			Play.Until(() => Player.Game.Screen().Contains(": Model_Off"));
			foreach (string model in new[] { "TPS_SOLDIER_Player1", "BCF_CHA_Base_2" })
			{
				Player.Game.Tap("OBMEREX_ModelViewer_UIImageToggle.OnClick Model");
				Player.Game.Tap("OBMEREX_ModelViewer_ModelSelection.OnClick " + model);
				Play.Until(() => Player.Game.Screen().Contains("modelNameLabel: " + model) && !Player.Game.Screen().Contains(": Model_On"));
			}
			Play.Start("BCR_TestScene_Movie");
			Click("10Mbps", () => UnityEngine.EngineHost.LastMovie == "http://203.0.113.10/movie/BCFtest_10Mbps.mp4");
			Click("iOS", () => UnityEngine.EngineHost.LastMovie == "http://203.0.113.10/movie/BCFtest_640x480iPhone_1.mp4");
			Click("cut scene", () => Player.Game.Screen().Contains("cut scene: Cut0"));
		}

		// Debug scene BCF_OutGame_BootMock: a mock boot straight into the home screen (no title, no login).
		[Fact]
		public void BootMockGoesStraightToTheHome()
		{
			Play.Start("BCF_OutGame_BootMock");
			Play.Until(() => Play.Scene() == "Top2");
		}

		// Debug scene BCR_PopupEditor: a popup viewer: the number typed in its field opens that popup (here the ticket popups
		// 3014 and 3015); Close closes it; its own test popup opens with its name.
		[Fact]
		public void PopupEditorOpensThePopupOfTheTypedNumber()
		{
			Play.Start("BCR_PopupEditor");
			Play.Until(() => UnityEngine.EngineHost.GuiTexts.Contains("[Play]"));
			Player.Game.Type("[Play]", "3014");
			Click("Open ID=3014", () => Play.Shown<BCR_Popup_Shortage_Ticket>() && !BCR_PopupManager.Instance.IsOpenAnimation());
			Click("Close", () => !Play.Shown<BCR_Popup_Shortage_Ticket>());
			Player.Game.Type("[Play]", "3015");
			Click("Open ID=3015", () => Play.Shown<BCR_Popup_FullTicket>() && !BCR_PopupManager.Instance.IsOpenAnimation());
			Click("Close", () => !Play.Shown<BCR_Popup_FullTicket>());
			Click("Open statck=false, force=true", () => UnityEngine.Object.FindObjectOfType(typeof(BCR_PopupTestController)) is BCR_PopupTestController p && p.m_label.text == "BCR_PopupTestController");
		}

		// Debug scenes Test_CharacterCustom (the armour of the button pressed, its text two lines, is put on) and
		// Test_TerrainSetting (its sliders set the terrain's detail distance and density).
		[Fact]
		public void CharacterAndTerrainTestScenesTakeTheirInputs()
		{
			Play.Start("Test_CharacterCustom");
			Play.Until(() => UnityEngine.EngineHost.GuiTexts.Contains("[[1102]\narmour1102]"));
			Click("[1102]\\narmour1102", () => UnityEngine.EngineHost.GuiTexts.Any(t => t.StartsWith("head =1102,")));
			Play.Start("Test_TerrainSetting");
			Play.Until(() => Player.Game.Slide("0 0.2").StartsWith("slid"));
			Play.Until(() => ((Test_TerrainSetting)UnityEngine.Object.FindObjectOfType(typeof(Test_TerrainSetting))).m_Label_DetailDistance.text == "Distance:50");
		}
	}
}
