using System;
using System.Linq;
using Xunit;

namespace Tests.Jobs
{
	// The home and its windows: registration, the home and its checks, talk, status bar and menu, profile and titles,
	// news and banners, presents, friends, daily missions (jobs 6-13, 20).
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
			Player.Game.Tap("BCR_UI_SlideMenu.OnClickDragDropMenuButton");
			Play.Until(() => Player.Game.Tap("BCR_UIMenuButton.OnClickButton " + entry).StartsWith("tapped"));
		}

		// Back home through the menu: Top2 loads again, asks for the home page and runs its checks.
		static void Home()
		{
			Menu(0);
			Play.Until(() => OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange());
		}

		// Presses the button wired to Class.Method once it is shown (a popup's button, a list's row).
		static void Answer(string spec)
		{
			Play.Until(() => Player.Game.Wired(spec));
			Player.Game.Tap(spec);
		}

		// The app started again on this install: the title logs the same user in and goes to the home.
		static void Relaunch()
		{
			Play.Restart();
			Play.Press("BCR_OutGame_Title.OnButtonStart", () => Play.Scene() == "Top2", 60);
			Play.Until(() => !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
		}

		static string WebPage()
		{
			WebViewObject w = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
			return w != null && w.visibility ? w.url : null;
		}

		// ---- job 6: registration ----

		// A fresh install up to the name registration of the greeting talk.
		static void Signup()
		{
			Play.Start("Boot", true);
			Play.Press("BCR_OutGame_Title.OnButtonStart", Play.Shown<BCR_Popup_UserPolicy>, 60);
			Play.Press("BCR_Popup_UserPolicy.OnButtonWindowUserPolicyOK", () => Play.Scene() == "Top2", 60);
			Play.Until(() => !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange(), 60);
			Play.Press("BCF_OutGame_Top2.OnButtonTalkNext", Play.Shown<BCR_Popup_UserSignup>);
		}

		// Jobs 6 and 7: a new user registers the leader name in the greeting talk (regist), declines the tutorial and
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

		// ---- job 7: the home and its checks ----

		// Job 7: the event button asks for the event page (clienttext 10005, JSON) and shows it in the web view.
		[Fact]
		public void EventButtonShowsTheEventPage()
		{
			Play.Top2("Event1");
			Player.Game.Tap("BCF_OutGame_Top2.OnButtonEvent");
			Play.Until(() => WebPage() != null);
			Assert.EndsWith("/text/10005", WebPage());
		}

		// Job 7a: the first home of a new day gives the login bonus into the present box and shows it (1018), after the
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

		// Job 7a: armours over the capacity (1019): "extend" opens the shop's item tab; closing it checks again.
		[Fact]
		public void ArmoursOverCapacityOfferTheExtension()
		{
			Play.Top2("Armour1");
			Server(u => { for (int i = 0; i < 50; i++) u.AddArmour(1401); });
			Relaunch();
			Answer("BCF_OutGame_Top2.OnArmourExtend");
			Play.Until(Play.Shown<BCR_Popup_Shop>);
			Assert.True(Data.Armour().IsCapacityOver());
			Answer("BCF_OutGame_Top2.OnEndShopWindow");
			Play.Until(() => Player.Game.Wired("BCF_OutGame_Top2.OnArmourExtend"));
		}

		// Job 7a: the progress web view opens once when the progress reaches its row (11), and not again.
		[Fact]
		public void ProgressWebViewOpensOnce()
		{
			Play.Top2("Progress1");
			Server(u => u.progress = 11);
			Home();
			Play.Until(() => WebPage() != null);
			Assert.Equal("about:blank", WebPage());
			Assert.True(OBMEREX_SingletonMonoBehaviour<BCR_LocalSaveManager>.Instance.IsProgressWebViewID(1));
			Player.Game.Tap("BCR_WebView.OnCloseButton");
			Play.Until(Play.Idle);
			Home();
			Play.Until(Play.Idle);
			Assert.Null(WebPage());
		}
	}
}
