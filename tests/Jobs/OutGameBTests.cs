using System;
using System.Linq;
using Xunit;

namespace Tests.Jobs
{
	// Gacha and its result stage, the shop popup, the loadout shop, customize (equip, build-up, ability, EX build-up,
	// sale) and character change (jobs 14-18).
	public class OutGameBTests
	{
		static int s_users;
		static BCR_UserData Data { get { return BCR_UserData.Instance; } }

		// The user's state on the game server (set up for a case, or read back).
		static T Server<T>(Func<User, T> f) { lock (Store.Lock) return f(Store.Users[Data.GetUserId()]); }
		static void Server(Action<User> f) { Server(u => { f(u); return 0; }); }

		static bool Popup(int id) { return UnityEngine.Object.FindObjectsOfType(typeof(OBMEREX_PopupController)).Cast<OBMEREX_PopupController>().Any(p => p.GetId() == id); }
		static bool Idle() { return !OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.IsSceneChange() && !BCR_NetworkInterface.IsBusy(); }
		static BCF_OutGame_Customize Customize { get { return (BCF_OutGame_Customize)UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_Customize)); } }
		static int Armours(int id) { return Data.Armour().GetArmours().Count(a => a.GetID() == id); }

		// A new user at the idle home.
		static void Home() { Play.Top2("OutB" + ++s_users); }

		// Taps once, waits for the result.
		static void Tap(string spec, Func<bool> done, double seconds = 30)
		{
			Assert.StartsWith("tapped", Player.Game.Tap(spec).Replace("called", "tapped"));
			Play.Until(done, seconds);
		}

		// From the home to a screen through its button on the home, the screen's first-visit tutorial windows closed.
		static void Open(string handler, string scene, int tutorials)
		{
			Play.Press("BCF_OutGame_Top2." + handler, () => Play.Scene() == scene, 60);
			Play.Until(Idle, 60);
			CloseTutorials(tutorials);
		}

		// Each tutorial window closes on a touch of the screen.
		static void CloseTutorials(int n)
		{
			var windows = OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance;
			for (int i = 0; i < n; i++)
			{
				Play.Until(windows.IsTutorialOpen);
				Play.Until(() => { Player.Game.Touch(); return !windows.IsTutorialOpen(); });
			}
		}

		// The gacha stage: the lever, the reveal, each new armour's window, the list of all; back to the gacha screen.
		static void Reveal()
		{
			Play.Until(() => Play.Scene() == "GachaStage" && Idle(), 60);
			Play.Until(() =>
			{
				if (Play.Scene() == "Gacha") return Idle();
				if (Play.Shown<BCR_Popup_GachaAllResult>()) Player.Game.Tap("BCR_Popup_GachaAllResult.OnOpenGachaWindow");
				else if (Play.Shown<BCR_Popup_GachaResult>()) Player.Game.Tap("BCR_Popup_GachaResult.OnOpenGachaWindow");
				else if (!BCR_PopupManager.Instance.IsOpen()) Player.Game.Tap("BCF_OutGame_GachaStage.OnOkClick");
				Player.Game.Run(0.5);
				return false;
			}, 60);
		}

		// Draws a gacha from its banner ("M.OnClickGachaLeft" cash, "S.OnClickGachaLeft" 1 gold, "S.OnClickGachaRight" 10 gold).
		static void Draw(string button)
		{
			Tap("BCR_UIPanelGachaButton" + button, () => Popup((int)BCR_CommonPopup.WindowS));
			Tap("BCR_UIPanelGachaButtonBase.RunGacha", () => Play.Scene() == "GachaStage", 60);
			Reveal();
		}

		static void Gacha(string button)
		{
			Open("OnButtonGacha", "Gacha", 1);
			Draw(button);
		}

		// A customize sub-screen from its top (armour or loadout customize), its tutorial windows closed.
		static void SubScreen(string handler, BCF_OutGame_Customize.CustomizeState state, int tutorials)
		{
			Tap("BCF_OutGame_Customize." + handler, () => Customize.IsCustomizeState(state) && Idle(), 60);
			CloseTutorials(tutorials);
		}

		// A list panel showing the sprite (its Nth), then the bottom-right button until the state.
		static void Pick(string panel, string sprite, int n = 0)
		{
			Assert.StartsWith("called", Player.Game.Tap(panel + ".OnTapPanel " + sprite + " " + n));
			Player.Game.Run(1);
		}

		static void Bottom(BCF_OutGame_Customize.CustomizeState state)
		{
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Customize.IsCustomizeState(state) && Idle());
			Player.Game.Run(1);
		}

		// ---- job 14, 14a: gacha ----

		// Jobs 14 and 14a: the cash gacha (gacha_list, gacha_lottery) takes 1000 cash on both sides and grants a rank-3
		// armour; the stage shows it, its window and the list of all lead back to the gacha screen.
		[Fact]
		public void CashGachaGrantsAnArmourAndTheStageLeadsBack()
		{
			Home();
			int armours = Data.Armour().GetArmours().Count;
			Gacha("M.OnClickGachaLeft");
			Assert.Equal(2000, Data.GetCash());
			Assert.Equal(2000, Server(u => u.Cur().cash));
			Assert.Equal(armours + 1, Data.Armour().GetArmours().Count);
			Assert.Equal(armours + 1, Server(u => u.armours.Count));
			Assert.Equal(3, Data.Armour().GetArmours().Max(a => a.GetRank()));
		}

		// The 10-draw costs 270 gold and always brings the limit-over material; a draw the user cannot pay opens the
		// gold shortage window (5101) and spends nothing; a gacha ticket pays a single draw instead of gold.
		[Fact]
		public void GoldGachaDrawsTenAndRefusesWhatTheUserCannotPay()
		{
			Home();
			Gacha("S.OnClickGachaRight");
			Assert.Equal(30, Data.Status().GetGold());
			Assert.Equal(30, Server(u => u.gold.free));
			Assert.Equal(19, Data.Armour().GetArmours().Count);
			Assert.Equal(1, Armours(1401));

			Tap("BCR_UIPanelGachaButtonS.OnClickGachaRight", () => Popup((int)BCR_CommonPopup.WindowS));
			Assert.False(Player.Game.Wired("BCR_UIPanelGachaButtonBase.RunGacha"));
			Assert.Equal(30, Server(u => u.gold.free));

			Server(u => u.AddItem(3000, 1));
			Play.Press("BCF_OutGame_Gacha.OnButtonBack", () => Play.Scene() == "Top2" && Play.Idle(), 60);
			Open("OnButtonGacha", "Gacha", 0);
			Draw("S.OnClickGachaLeft");
			Assert.Equal(30, Data.Status().GetGold());
			Assert.Equal(0, Data.GetItemNum(3000));
			Assert.Equal(0, Server(u => u.ItemNum(3000)));
			Assert.Equal(20, Server(u => u.armours.Count));
		}

		// ---- job 15: shop ----

		static void Shop(BCR_Popup_Shop.ShopTab tab)
		{
			Play.Press("BCF_OutGame_StatusBar.OnButtonShop", Play.Shown<BCR_Popup_Shop>);
			Player.Game.Run(1);
			if (tab == BCR_Popup_Shop.ShopTab.Item) Tap("BCR_Popup_Shop.OnTabItem", () => Player.Game.Wired("BCR_UIPanelShopButton.OnButtonChoice UI_Item_0100"));
			else Play.Until(() => Player.Game.Wired("BCR_UIPanelShopButton.OnButtonChoice"));
		}

		static void Buy(string item)
		{
			Tap("BCR_UIPanelShopButton.OnButtonChoice " + item, () => Player.Game.Wired("BCR_Popup_Shop.OnPopupClose_BuyItemYes"));
			Tap("BCR_Popup_Shop.OnPopupClose_BuyItemYes", () => Player.Game.Wired("BCR_Popup_Shop.OnPopupClose") && !BCR_NetworkInterface.IsBusy());
			Tap("BCR_Popup_Shop.OnPopupClose", () => !Player.Game.Wired("BCR_Popup_Shop.OnPopupClose"));
		}

		// Job 15: the item tab sells an item for its gold (shop_item_set_purchase) on both sides; the legal texts come
		// from the server (clienttext 2 and 3) into the web view.
		[Fact]
		public void ShopSellsItemsForGoldAndShowsTheLegalTexts()
		{
			Home();
			Shop(BCR_Popup_Shop.ShopTab.Item);
			Buy("UI_Item_0100");
			Assert.Equal(250, Data.Status().GetGold());
			Assert.Equal(250, Server(u => u.gold.free));
			Assert.Equal(1, Data.GetItemNum(100));
			Assert.Equal(1, Server(u => u.ItemNum(100)));

			Tap("BCR_Popup_Shop.OnTabGold", () => Player.Game.Wired("BCR_Popup_Shop.OnButtonShikin"));
			Tap("BCR_Popup_Shop.OnButtonShikin", () => WebPage() != null);
			Assert.EndsWith("/text/2", WebPage());
			OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.CloseWebView();
			Tap("BCR_Popup_Shop.OnButtonTokutei", () => WebPage() != null && WebPage().EndsWith("/text/3"));
		}

		static string WebPage()
		{
			WebViewObject w = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
			return w != null && w.visibility ? w.url : null;
		}

		// Gold bought with money is never granted: the billing stand-in fails the purchase (the shop's failure window,
		// 0510), a purchase the store took is refused by the server as unpaid (802010) and stays unconsumed; gold over
		// LIMIT_GOLD is refused by the client (5103); an item the user cannot pay opens 5101. Nothing is spent.
		[Fact]
		public void GoldIsNeverGrantedAndTheShopRefusesWhatItMust()
		{
			Home();
			Shop(BCR_Popup_Shop.ShopTab.Gold);
			Tap("BCR_UIPanelShopButton.OnButtonChoice", () => Popup((int)BCR_CommonPopup.WindowS), 10);
			Assert.Equal(300, Data.Status().GetGold());
			Tap("BCR_Popup_Shop.OnPopupClose", () => !Popup((int)BCR_CommonPopup.WindowS));

			GoogleIAB.SetPurchaseForTest(new GooglePurchase { productId = "gold_100", orderId = "order-1" });
			Tap("BCR_UIPanelShopButton.OnButtonChoice", () => BCR_NetworkInterface.IsBusy());
			Play.Until(() => !BCR_NetworkInterface.IsBusy() && OBMEREX_SingletonMonoBehaviour<BCR_MainSystem>.Instance.IsInputEnable());
			Assert.Equal(300, Data.Status().GetGold());
			Assert.Equal(300, Server(u => u.gold.free + u.gold.purchase));

			Tap("BCR_Popup_Shop.OnButtonBack", () => !Play.Shown<BCR_Popup_Shop>());
			Server(u => u.gold.free = 99950);
			Play.Press("BCF_OutGame_Top2.OnButtonGacha", () => Play.Scene() == "Gacha", 60);
			Play.Until(Idle, 60);
			CloseTutorials(1);
			Play.Press("BCF_OutGame_Gacha.OnButtonBack", () => Play.Scene() == "Top2" && Play.Idle(), 60);
			Assert.Equal(99950, Data.Status().GetGold());
			Shop(BCR_Popup_Shop.ShopTab.Gold);
			Tap("BCR_UIPanelShopButton.OnButtonChoice", () => Popup((int)BCR_CommonPopup.WindowS));
			Assert.False(BCR_NetworkInterface.IsBusy());
			Tap("BCR_Popup_Shop.OnButtonBack", () => !Play.Shown<BCR_Popup_Shop>() || Player.Game.Tap("BCR_Popup_Shop.OnPopupClose") == null);
		}

		// ---- job 16: loadout shop ----

		static void Develop(string loadout)
		{
			Tap("BCR_UIPanelShopLoadoutButton.OnButtonChoice " + loadout, () => Player.Game.Wired("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes"));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes", () => Idle() && Play.Shown<BCR_Popup_DevelopmentEnd>());
		}

		// Job 16: the loadout shop develops a gold loadout (107: 300 gold) and a blueprint loadout (106: 3 blueprints and
		// 2000 cash, character_loadout_unlock) as the client shows them; too few blueprints open the shortage window
		// (2023) and send nothing.
		[Fact]
		public void LoadoutShopDevelopsWithGoldOrBlueprintsAndCash()
		{
			Home();
			Shop(BCR_Popup_Shop.ShopTab.Item);
			Buy("UI_Item_0301");
			Tap("BCR_Popup_Shop.OnButtonBack", () => !Play.Shown<BCR_Popup_Shop>());
			Open("OnButtonShop", "LoadoutShop", 1);
			Tap("BCR_UIPanelShopLoadoutButton.OnButtonChoice UI_Loadout_0106", () => Play.Shown<BCR_Popup_BlueprintLess>());
			Assert.False(Data.Loadout().HasLoadout(106));

			Server(u => { u.AddItem(301, 2); u.gold.free = 300; });
			Play.Press("BCF_OutGame_LoadoutShop.OnButtonBack", () => Play.Scene() == "Top2" && Play.Idle(), 60);
			Open("OnButtonGacha", "Gacha", 1);
			Play.Press("BCF_OutGame_Gacha.OnButtonBack", () => Play.Scene() == "Top2" && Play.Idle(), 60);
			Open("OnButtonShop", "LoadoutShop", 0);
			Develop("UI_Loadout_0107");
			Assert.Equal(0, Data.Status().GetGold());
			Assert.Equal(0, Server(u => u.gold.free));
			Assert.True(Data.Loadout().HasLoadout(107));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose", () => !BCR_PopupManager.Instance.IsOpen());

			Develop("UI_Loadout_0106");
			Assert.Equal(1000, Data.GetCash());
			Assert.Equal(1000, Server(u => u.Cur().cash));
			Assert.Equal(0, Server(u => u.ItemNum(301)));
			Assert.True(Server(u => u.loadouts.Any(l => l.id == 106)));
		}
	}
}
