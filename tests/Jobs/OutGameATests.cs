using System;
using System.Linq;
using Xunit;

namespace Tests.Jobs
{
	// The home and its windows: registration, the home and its checks, talk, status bar and menu, profile and titles,
	// news and banners, presents, friends, daily missions.
	public class OutGameATests
	{
		static BCR_UserData Data { get { return BCR_UserData.Instance; } }

		// The user's state on the game server (set up for a case, or read back).
		static T Server<T>(Func<User, T> f) { lock (Store.Lock) return f(Store.Users[Data.GetUserId()]); }
		static void Server(Action<User> f) { Server(u => { f(u); return 0; }); }

		static bool Popup(int id) { return BCR_PopupManager.Instance.IsOpen() && UnityEngine.Object.FindObjectsOfType(typeof(OBMEREX_PopupController)).Cast<OBMEREX_PopupController>().Any(p => p.GetId() == id); }
		static bool Label(string text) { return Player.Game.Screen().Contains(": " + text + "\n") || Player.Game.Screen().EndsWith(": " + text); }

		// The slide menu's entry N (List_Menu order: 0 home, 1 battle, 2 customize, 3 gacha, 4 loadout shop, 5 shop, 6 friends,
		// 7 daily missions, 8 other).
		static void Menu(int entry)
		{
			BCR_UI_SlideMenu menu = (BCR_UI_SlideMenu)UnityEngine.Object.FindObjectOfType(typeof(BCR_UI_SlideMenu));
			Play.Press("BCR_UI_SlideMenu.OnClickDragDropMenuButton", () => menu.GetState() == BCR_UI_SlideMenu.State.Open);
			Play.Until(() => Player.Game.Tap("BCR_UIMenuButton.OnClickButton " + entry).StartsWith("tapped"));
		}

		// Back home through the menu: Top2 loads again, asks for the home page and runs its checks.
		static void Home()
		{
			Menu(0);
			Play.Until(() => OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange());
		}

		// No popup is opening or closing (a person taps what has come to rest; the popup manager drops a close asked
		// while another popup is still closing).
		static bool Settled()
		{
			OBMEREX_PopupManager.State s = BCR_PopupManager.Instance.GetState();
			return s == OBMEREX_PopupManager.State.Open || s == OBMEREX_PopupManager.State.Close;
		}

		// Presses the button wired to Class.Method once it is shown and takes taps (a popup's button, a list's row).
		static void Answer(string spec)
		{
			Play.Until(() => Settled() && Player.Game.Wired(spec.Split(' ')[0]) && Player.Game.Tap(spec).StartsWith("tapped"));
		}

		// Presses the button wired to Class.Method again each second (while the screen is not ready for it) until the
		// condition holds.
		static void Answer(string spec, Func<bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			double next = 0;
			Play.Until(() =>
			{
				if (done()) return true;
				if (watch.Elapsed.TotalSeconds >= next && Settled() && Player.Game.Wired(spec.Split(' ')[0]) && Player.Game.Tap(spec).StartsWith("tapped")) next = watch.Elapsed.TotalSeconds + 1;
				return false;
			});
		}

		// The app started again on this install: the title logs the same user in and loads the home.
		static void Relaunch()
		{
			Play.Restart();
			Play.Press("BCR_OutGame_Title.OnButtonStart", () => Play.Scene() == "Top2", 60);
		}

		static string WebPage()
		{
			WebViewObject w = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
			return w != null && w.visibility ? w.url : null;
		}

		// ---- registration ----

		// A fresh install up to the name registration of the greeting talk.
		static void Signup()
		{
			Play.Start("Boot", true);
			Play.Press("BCR_OutGame_Title.OnButtonStart", Play.Shown<BCR_Popup_UserPolicy>, 60);
			Play.Press("BCR_Popup_UserPolicy.OnButtonWindowUserPolicyOK", () => Play.Scene() == "Top2", 60);
			Play.Until(() => !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
			Play.Press("BCF_OutGame_Top2.OnButtonTalkNext", Play.Shown<BCR_Popup_UserSignup>);
		}

		// A new user registers the leader name in the greeting talk (regist), declines the tutorial and
		// reaches the home (home_top_page, home_info_list): the name is the server's, the status bar and the home show it.
		[Fact]
		public void NewUserRegistersTheNameAndReachesTheHome()
		{
			Play.Top2("Reg1");
			Assert.Equal("Reg1", Data.Status().GetName());
			Assert.Equal("Reg1", Server(u => u.name));
			Assert.Equal(BCR_UserData_Status.TutorialState.AskWindowSkip, Data.Status().GetTutorialState());
			Assert.True(Label("Reg1"));
			Assert.Equal(1, BCF_OutGame_Database.Instance.GetTop().GetPresentNum());
			Assert.Equal(1, BCF_OutGame_Database.Instance.GetTop().GetFriendOfferNum());
		}

		// A name someone has is refused (120123): the code's error label shows, the name stays unregistered, and another
		// name then goes through.
		[Fact]
		public void TakenNameIsRefusedAndAnotherIsTaken()
		{
			Play.Top2("Taken1");
			Signup();
			Play.Until(() => Player.Game.Input("0 Taken1").StartsWith("typed"));
			Player.Game.Tap("BCR_Popup_UserSignup.OnInputSubmit");
			Play.Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Any(l => l.name == "BCR_Label_error"));
			Assert.False(Data.Status().IsRegistName());
			Assert.True(Play.Shown<BCR_Popup_UserSignup>());
			Player.Game.Input("0 Taken2");
			Play.Press("BCR_Popup_UserSignup.OnInputSubmit", () => Data.Status().IsRegistName());
			Assert.Equal("Taken2", Server(u => u.name));
		}

		// ---- the home and its checks ----

		// The event button asks for the event page (clienttext 10005, JSON) and shows it in the web view.
		[Fact]
		public void EventButtonShowsTheEventPage()
		{
			Play.Top2("Event1");
			Player.Game.Tap("BCF_OutGame_Top2.OnButtonEvent");
			Play.Until(() => WebPage() != null);
			Assert.EndsWith("/text/10005", WebPage());
		}

		// The first home of a new day gives the login bonus into the present box and shows it (1018), after the
		// warning of a nearly full present box (1017); both close into the idle home.
		[Fact]
		public void HomeWarnsOfAFullPresentBoxAndShowsTheLoginBonus()
		{
			Play.Top2("Bonus1");
			Server(u => { u.bonusDay--; for (int i = 0; i < 88; i++) u.AddPresent(User.GOLD, 1, "Test"); });
			Home();
			Answer("BCF_OutGame_Top2.EndPresentBoxCheck");
			Answer("BCF_OutGame_Top2.EndLoginBonusCheck");
			Play.Until(Play.Idle);
			Assert.Equal(1, Server(u => u.loginDays));
			Assert.Equal(90, BCF_OutGame_Database.Instance.GetTop().GetPresentNum());
			Assert.Null(BCF_OutGame_Database.Instance.GetTop().GetLoginBonus());
		}

		// Armours over the capacity (1019): "extend" opens the shop's item tab; closing it checks again.
		[Fact]
		public void ArmoursOverCapacityOfferTheExtension()
		{
			Play.Top2("Armour1");
			Server(u => { for (int i = 0; i < 50; i++) u.AddArmour(1401); });
			Relaunch();
			Answer("BCF_OutGame_Top2.OnArmourExtend");
			Play.Until(Play.Shown<BCR_Popup_Shop>);
			Assert.True(Data.Armour().IsCapacityOver());
			Answer("BCR_Popup_Shop.OnButtonBack");
			Play.Until(() => Player.Game.Wired("BCF_OutGame_Top2.OnArmourExtend"));
		}

		// The progress web view opens once when the progress reaches its row (11), and not again; the server's page.
		// Opened as the news closes (the popup still closing), it leaves the home taking taps once it is closed.
		[Fact]
		public void ProgressWebViewOpensOnce()
		{
			Play.Top2("Progress1", true);
			Server(u => u.progress = 11);
			Play.Press("BCF_OutGame_Top2.NoTutorial", () => OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen());
			Play.Until(() => { Player.Game.Touch(); return !OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); });
			Answer("BCR_Popup_Information.OnClosePopup", () => WebPage() != null);
			Assert.Equal("https://" + Play.Host + "/text/progress1", WebPage());
			Assert.True(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsProgressWebViewID(1));
			// (closed once the news has finished closing, as a person reads the page first)
			Play.Until(() => BCR_PopupManager.Instance.IsClose() && Player.Game.Tap("BCR_WebView.OnCloseButton").StartsWith("called"));
			Play.Until(Play.Idle);
			Home();
			Play.Until(Play.Idle);
			Assert.Null(WebPage());
		}

		// ---- talk ----

		// Top2's state (private): the talk has started when it is Talk.
		static string Top2State()
		{
			object top = UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Top2));
			return top == null ? null : typeof(BCF_OutGame_Top2).GetField("m_state", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(top).ToString();
		}

		// The balloon starts a talk (TOP_TALK) whose page ends back home; with the character's title (the user has
		// the character) and the progress of the review unlock (12, survival battle 12 cleared in this session), the home
		// talks first once the battle select is left and asks for a store review: "yes" opens the store page of clienttext 5
		// (Android).
		[Fact]
		public void TalkAndTheStoreReviewPrompt()
		{
			Play.Top2("Talk1");
			Player.Game.Tap("BCF_OutGame_Top2.OnButtonBallon");
			Play.Until(() => Top2State() == "Talk");
			Assert.Equal(BCR_SceneManager.SCENE_ID.TOP_TALK, OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId());
			Play.Until(() => Player.Game.Tap("BCF_OutGame_Top2.OnButtonTalkNext").StartsWith("called"));
			Play.Until(Play.Idle);
			TpsTests.Sortie("Talk1", 12, true);
			Play.Until(() => Play.Scene() == "Result2", 120);
			Play.Press("BCF_OutGame_Result2.OnButton", Play.Shown<BCR_Popup_GoldEnemy>, 60);
			Play.Press("BCF_OutGame_Result2.EndGoldEnemy", Play.Shown<BCR_Popup_FriendAgree>);
			Play.Press("BCF_OutGame_Result2.OnFriendAgreeNo", () => !Play.Shown<BCR_Popup_FriendAgree>());
			Play.Press("BCF_OutGame_Result2.OnButton", () => Play.Scene() == "Battle", 60);
			Play.Press("BCF_OutGame_Battle.OnButtonBack", () => Top2State() == "Talk", 60);
			Play.Press("BCF_OutGame_Top2.OnButtonTalkNext", () => Player.Game.Wired("BCR_OutGame_TalkManager.YesReview"));
			Answer("BCR_OutGame_TalkManager.YesReview");
			Play.Until(() => UnityEngine.EngineHost.LastOpenedUrl != null);
			Assert.EndsWith("/text/5", UnityEngine.EngineHost.LastOpenedUrl);
			Assert.True(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsReview());
			Play.Until(Play.Idle);
		}

		// ---- status bar and slide menu ----

		// The status bar shows the user's money and tickets; the slide menu's entries open their windows (shop,
		// friends, daily missions) and scenes (the customize scene on its armour top, as the home's armour button opens it).
		[Fact]
		public void StatusBarShowsTheMoneyAndTheMenuOpensEachEntry()
		{
			Play.Top2("Menu1");
			Assert.True(Label("3,000") && Label("300") && Label("5"));
			Menu(5);
			Play.Until(Play.Shown<BCR_Popup_Shop>);
			Answer("BCR_Popup_Shop.OnButtonBack");
			Play.Until(Play.Idle);
			Menu(6);
			Play.Until(Play.Shown<BCR_Popup_Friend>);
			Answer("BCR_Popup_Friend.OnButtonBack");
			Play.Until(Play.Idle);
			Menu(7);
			Play.Until(Play.Shown<BCR_Popup_DailyMission>);
			Answer("BCR_PopupManager.Close");
			Play.Until(Play.Idle);
			Menu(4);
			// (the loadout shop's first-visit tutorial window closes on a touch)
			Play.Until(() => Play.Scene() == "LoadoutShop" && OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(), 60);
			Play.Until(() => { Player.Game.Touch(); return !OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen(); });
			Menu(2);
			Play.Until(() => Play.Scene() == "Customize" && !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
			BCF_OutGame_Customize customize = (BCF_OutGame_Customize)UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Customize));
			// (its first-visit tutorial windows close on a touch)
			Play.Press("BCF_OutGame_Customize.OnButtonChange", () =>
			{
				if (OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance.IsTutorialOpen()) Player.Game.Touch();
				return customize.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
			}, 60);
		}

		// ---- profile and titles ----

		// A title earned (the first character's, as the user has the character) can be chosen in the profile's title
		// list (user_title_progress, user_title_set); the profile's message is saved on closing it (user_message_set).
		[Fact]
		public void ProfileSavesTheTitleAndTheMessage()
		{
			Play.Top2("Profile1");
			Player.Game.Tap("BCF_OutGame_StatusBar.OnButtonUserStatus");
			Play.Until(() => Player.Game.Input("0 Hello").StartsWith("typed"));
			Answer("BCR_Popup_UserStatus.OnButtonTitle");
			Answer("BCR_Popup_UserTitle.Setup UI_Title_0011");
			Answer("BCR_Popup_UserTitle.OnPopupButtonDecide");
			Play.Until(() => Data.Status().GetTitleId() == 11);
			Answer("BCR_Popup_UserStatus.OnButtonClose");
			Play.Until(Play.Idle);
			Assert.Equal(11, Server(u => u.title));
			Assert.Equal("Hello", Server(u => u.message));
		}

		// ---- news and banners ----

		// The banners open what their data names: the news (window 1002 with its id: home_info_list, the detail)
		// and a page in the web view.
		[Fact]
		public void BannersOpenTheNewsAndAPage()
		{
			Play.Top2("Banner1");
			Player.Game.Tap("BCR_UIPanelBanner.OnButton 1");
			Play.Until(() => Label("This server is a stand-in that lets the client run."));
			Answer("BCR_Information.OnCloseInfoDetails");
			Play.Until(Play.Idle);
			Player.Game.Tap("BCR_UIPanelBanner.OnButton 0");
			Play.Until(() => WebPage() != null);
			Assert.EndsWith("/text/banner", WebPage());
		}

		// The home's gacha banner opens the gacha window (5003); with the armour box full a draw offers the
		// extension (1020) instead: "yes" buys it for the item's gold (shop_item_purchase, item 2000) and the box holds 10 more.
		[Fact]
		public void GachaBannerWithTheArmourBoxFullSellsTheExtension()
		{
			Play.Top2("Extend1");
			Server(u => { while (u.armours.Count < 50) u.AddArmour(1401); });
			Relaunch();
			Play.Until(Play.Idle);
			Play.Press("BCR_UIPanelBanner.OnButton 2", Play.Shown<BCR_Popup_Gacha>);
			BCR_TutorialWindowManager windows = OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance;
			Play.Until(windows.IsTutorialOpen);
			Play.Until(() => { Player.Game.Touch(); return !windows.IsTutorialOpen(); });
			Answer("BCR_UIGachaButton.ClickGacha");
			Answer("BCR_PopupManager._onWindow1020Yes");
			Play.Until(() => Data.Armour().GetCapacity() == 60);
			Assert.Equal(200, Data.Status().GetGold());
			Assert.Equal(200, Server(u => u.gold.free + u.gold.purchase));
		}

		// ---- presents ----

		// A present received alone and the rest received all at once (home_present_list, home_present_receive)
		// reach the user data and the status bar; the box is empty after.
		[Fact]
		public void PresentsReachTheUserDataAndTheStatusBar()
		{
			Play.Top2("Present1");
			Server(u => { u.AddPresent(User.CASH, 500, "Cash"); u.AddPresent(User.ITEM, 3000, "Ticket"); });
			Player.Game.Tap("BCF_OutGame_Top2.OnButtonPresent");
			Answer("BCR_Popup_PresentBox.OnClickItem Welcome");
			Answer("BCR_Popup_PresentBox.BeginWindowPresentBoxResponse");
			Play.Until(() => Label("400"));
			Answer("BCR_Popup_PresentBox.OnButtonAllReceive", () => Player.Game.Wired("BCR_Popup_PresentBox.OnButtonWindowAllReciveYes"));
			Answer("BCR_Popup_PresentBox.OnButtonWindowAllReciveYes");
			Answer("BCR_Popup_PresentBox.BeginWindowPresentBoxResponse");
			Play.Until(() => Label("3,500"));
			Assert.Equal(400, Data.Status().GetGold());
			Assert.Equal(1, Data.GetItemNum(3000));
			Assert.Equal(0, Server(u => u.presents.Count));
			Assert.Equal(0, BCF_OutGame_Database.Instance.GetTop().GetPresentNum());
		}

		// A present that would take an item over its limit (99) is not received: the code's notice (1023), and the present
		// stays in the box.
		[Fact]
		public void PresentOverTheItemLimitIsNotReceived()
		{
			Play.Top2("Present2");
			Server(u => { u.AddItem(3000, 99); u.AddPresent(User.ITEM, 3000, "Ticket"); });
			Relaunch();
			Play.Until(Play.Idle);
			Play.Press("BCF_OutGame_Top2.OnButtonPresent", Play.Shown<BCR_Popup_PresentBox>);
			Answer("BCR_Popup_PresentBox.OnClickItem Ticket");
			Play.Until(() => Popup((int)BCR_CommonPopup.WindowS));
			Assert.Equal(2, Server(u => u.presents.Count));
			Assert.Equal(99, Data.GetItemNum(3000));
		}

		// ---- friends ----

		// Opens the friends window and waits for its friend list (the offer badge shows the new user's one offer), as a
		// person looks at the list before changing the tab (a tab changed while a list request is starting makes .NET's
		// HttpWebRequest.Abort, under the tab's CancelAllDelete, throw).
		static void Friends()
		{
			Player.Game.Tap("BCF_OutGame_Top2.OnButtonFriend");
			Play.Until(() => Player.Game.Screen().Contains("offer_label: 1\n"));
		}

		// A friend offer is accepted (friend_request_list, friend_request_accept) and the friend released again
		// (friend_list, friend_release).
		[Fact]
		public void FriendOfferIsAcceptedAndTheFriendReleased()
		{
			Play.Top2("Friend1");
			Friends();
			Answer("BCR_Popup_Friend.OnTabOffer");
			Answer("BCR_UIPanelUserStatusButton.OnClickOK 0");
			Answer("BCR_Popup_Friend.OnFriendAgreeYes");
			Play.Until(() => Server(u => u.friends.Count) == 1);
			Answer("BCR_Popup_Friend.OnPopupClose");
			Answer("BCR_Popup_Friend.OnTabFriend");
			Play.Until(() => Label("Alpha"));
			Answer("BCR_UIPanelUserStatusButton.OnClickCancel 0");
			Answer("BCR_Popup_Friend.OnWindow1013");
			Play.Until(() => Server(u => u.friends.Count) == 0);
			Assert.Equal(0, BCF_OutGame_Database.Instance.GetTop().GetFriendOfferNum());
		}

		// A refused offer (friend_request_reject) leaves the server and the badge, and makes no friend.
		[Fact]
		public void FriendOfferIsRefused()
		{
			Play.Top2("Friend3");
			Friends();
			Answer("BCR_Popup_Friend.OnTabOffer");
			Answer("BCR_UIPanelUserStatusButton.OnClickNG 0");
			Play.Until(() => Server(u => u.offers.Count) == 0 && BCF_OutGame_Database.Instance.GetTop().GetFriendOfferNum() == 0);
			Assert.Equal(0, Server(u => u.friends.Count));
		}

		// A player found by ID (user_detail) gets a friend request from the profile (friend_request); one whose
		// friend list is full refuses it (703040) and the code closes the profile; an unknown ID shows the search error.
		[Fact]
		public void FriendRequestsFromTheProfileOfAPlayerFound()
		{
			Play.Top2("Friend2");
			int other = 0, full = 0;
			lock (Store.Lock)
			{
				User o = Store.Login("friend2-other"); o.name = "Other"; other = o.uid;
				User f = Store.Login("friend2-full"); f.name = "Full"; full = f.uid;
				for (int i = 0; i < 50; i++) f.friends.Add(0);
			}
			Friends();
			Answer("BCR_Popup_Friend.OnTabSearch");
			Play.Until(() => Player.Game.Input("0 999999999").StartsWith("typed"));
			Answer("BCR_Popup_Friend.OnInputSubmit");
			Play.Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Any(l => l.name == "BCR_Label_error"));
			foreach (int uid in new[] { other, full })
			{
				Play.Until(() => Player.Game.Input("0 " + uid).StartsWith("typed"));
				Answer("BCR_Popup_Friend.OnInputSubmit");
				Play.Until(Play.Shown<BCR_Popup_UserStatus>);
				Answer("BCR_Popup_UserStatus.OnButtonNetworkFriend");
				if (uid == other)
				{
					Answer("BCR_Popup_UserStatus.OnCloseFriendRequestEnd");
					Answer("BCR_Popup_UserStatus.OnButtonClose");
				}
				Play.Until(() => !Play.Shown<BCR_Popup_UserStatus>() && !BCR_NetworkInterface.IsBusy());
			}
			lock (Store.Lock)
			{
				Assert.Contains(Data.GetUserId(), Store.Users[other].offers);
				Assert.DoesNotContain(Data.GetUserId(), Store.Users[full].offers);
			}
		}

		// ---- daily missions ----

		// The daily missions window shows the day's progress (home_dailymission): 2 of 3 battles.
		[Fact]
		public void DailyMissionsShowTheDaysProgress()
		{
			Play.Top2("Daily1");
			Server(u => u.dailyNow = 2);
			Menu(7);
			Play.Until(Play.Shown<BCR_Popup_DailyMission>);
			UISlider gauge = ((BCR_Popup_DailyMission)UnityEngine.Object.FindObjectOfType(typeof(BCR_Popup_DailyMission))).GetComponentInChildren<UISlider>();
			Play.Until(() => Math.Abs(gauge.value - 2f / 3f) < 0.001f);
		}
	}
}
