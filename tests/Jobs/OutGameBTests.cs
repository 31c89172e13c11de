using System;
using System.Linq;
using Xunit;

namespace Tests.Jobs
{
	// Gacha and its result stage, the shop popup, the loadout shop, customize (equip, build-up, ability, EX build-up,
	// sale) and character change.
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
		static bool Owns(int loadout) { return Data.Loadout().GetLoadouts().Any(l => l.GetID() == loadout); }

		// A new user at the idle home.
		static void Home() { Play.Top2("OutB" + ++s_users); }

		// Taps once it takes taps (a popup opening does not yet), then waits for the result.
		static void Tap(string spec, Func<bool> done, double seconds = 30)
		{
			Play.Until(() => { string r = Player.Game.Tap(spec); Assert.DoesNotContain("no ", r.Substring(0, 3)); return !r.StartsWith("tap blocked"); });
			Play.Until(done, seconds);
		}

		// From the home to a screen through its button on the home, the screen's first-visit tutorial windows closed.
		static void Open(string handler, BCR_SceneManager.SCENE_ID screen)
		{
			// A screen left with CACHE comes back without a scene load: the scene manager's current screen tells.
			Play.Press("BCF_OutGame_Top2." + handler, () => OBMEREX_SingletonMonoBehaviour<BCR_SceneManager>.Instance.GetCurrentSceneId() == screen, 60);
			Play.Until(Idle, 60);
			CloseTutorials();
		}

		// Back home with the screen's back button (the login bonus of a day begun meanwhile closed, as a person does).
		static void Back(string screen)
		{
			Play.Press(screen + ".OnButtonBack", () => Play.Scene() == "Top2", 60);
			Play.Until(() => Play.Idle() || Player.Game.Wired("BCF_OutGame_Top2.EndLoginBonusCheck"), 60);
			if (!Play.Idle()) Tap("BCF_OutGame_Top2.EndLoginBonusCheck", Play.Idle, 60);
		}

		// Each tutorial window the screen opens (one after another) closes on a touch of the screen.
		static void CloseTutorials()
		{
			var windows = OBMEREX_SingletonMonoBehaviour<BCR_TutorialWindowManager>.Instance;
			var none = System.Diagnostics.Stopwatch.StartNew();
			while (none.Elapsed.TotalSeconds < 3)
			{
				Player.Game.Frame();
				if (!windows.IsTutorialOpen()) continue;
				Play.Until(() => { Player.Game.Touch(); return !windows.IsTutorialOpen(); });
				none.Restart();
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
			Open("OnButtonGacha", BCR_SceneManager.SCENE_ID.GACHA);
			Draw(button);
		}

		// A customize sub-screen from its top (armour or loadout customize), its tutorial windows closed.
		static void SubScreen(string handler, BCF_OutGame_Customize.CustomizeState state)
		{
			Tap("BCF_OutGame_Customize." + handler, () => Customize.IsCustomizeState(state) && Idle(), 60);
			CloseTutorials();
		}

		// A list panel showing the sprite (its Nth), once the list shows it and takes taps; then the bottom-right button until the state.
		static void Pick(string panel, string sprite, int n = 0)
		{
			Play.Until(() => Player.Game.Tap(panel + ".OnTapPanel " + sprite + " " + n).StartsWith("called"));
			Player.Game.Run(1);
		}

		// The list panel of that armour itself: copies of one armour show the same sprite (and one that cannot evolve still takes taps).
		static void Pick(BCR_UserData_Armour armour)
		{
			Play.Until(() =>
			{
				BCR_UIPanelArmourButton[] shown = UnityEngine.Object.FindObjectsOfType(typeof(BCR_UIPanelArmourButton)).Cast<BCR_UIPanelArmourButton>()
					.Where(p => p.GetComponentsInChildren<UISprite>().Any(w => w.enabled && w.spriteName == Sprite(armour))).ToArray();
				int n = Array.FindIndex(shown, p => p.GetDBID() == armour.GetDBID());
				return n >= 0 && Player.Game.Tap("BCR_UIPanelArmourButton.OnTapPanel " + Sprite(armour) + " " + n).StartsWith("called");
			});
			Player.Game.Run(1);
		}

		static void Bottom(BCF_OutGame_Customize.CustomizeState state)
		{
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Customize.IsCustomizeState(state) && Idle());
			Player.Game.Run(1);
		}

		// ---- gacha ----

		// The cash gacha (gacha_list, gacha_lottery) takes 1000 cash on both sides and grants a rank-3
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

		// From the home: the gacha banner opens the gacha window (5003, gacha_list); its cash row draws
		// (gacha_lottery) through the stage as the gacha screen does.
		[Fact]
		public void HomeBannerOpensTheGachaWindowThatDraws()
		{
			Home();
			int armours = Data.Armour().GetArmours().Count;
			Tap("BCR_UIPanelBanner.OnButton 2", () => Popup((int)BCR_CommonPopup.Gacha) && Player.Game.Wired("BCR_UIGachaButton.ClickGacha"));
			CloseTutorials();
			Tap("BCR_UIGachaButton.ClickGacha", () => Popup((int)BCR_CommonPopup.WindowS));
			Tap("BCR_UIGachaButton.RunGacha", () => Play.Scene() == "GachaStage", 60);
			Reveal();
			Assert.Equal(2000, Data.GetCash());
			Assert.Equal(2000, Server(u => u.Cur().cash));
			Assert.Equal(armours + 1, Server(u => u.armours.Count));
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
			Tap("BCR_UIPanelGachaButtonBase.PopupClose", () => !BCR_PopupManager.Instance.IsOpen());

			// A ticket the server holds reaches the client with the next draw's result; the banner then takes tickets.
			Server(u => u.AddItem(3000, 1));
			Draw("S.OnClickGachaLeft");
			Assert.Equal(0, Data.Status().GetGold());
			Assert.Equal(1, Data.GetItemNum(3000));
			Draw("S.OnClickGachaLeft");
			Assert.Equal(0, Server(u => u.gold.free));
			Assert.Equal(0, Data.GetItemNum(3000));
			Assert.Equal(0, Server(u => u.ItemNum(3000)));
			Assert.Equal(21, Server(u => u.armours.Count));
		}

		// ---- shop ----

		static void Shop(BCR_Popup_Shop.ShopTab tab)
		{
			Play.Press("BCF_OutGame_StatusBar.OnButtonShop", Play.Shown<BCR_Popup_Shop>);
			Play.Until(() => BCR_PopupManager.Instance.GetState() == OBMEREX_PopupManager.State.Open);
			if (tab == BCR_Popup_Shop.ShopTab.Item) Tap("BCR_Popup_Shop.OnTabItem", () => Player.Game.Screen().Contains("UI_Item_0100"));
			else Play.Until(() => Player.Game.Wired("BCR_UIPanelShopButton.OnButtonChoice"));
		}

		static void Buy(string item)
		{
			Tap("BCR_UIPanelShopButton.OnButtonChoice " + item, () => Player.Game.Wired("BCR_Popup_Shop.OnPopupClose_BuyItemYes"));
			Tap("BCR_Popup_Shop.OnPopupClose_BuyItemYes", () => Player.Game.Wired("BCR_Popup_Shop.OnPopupClose") && !BCR_NetworkInterface.IsBusy());
			Tap("BCR_Popup_Shop.OnPopupClose", () => !Player.Game.Wired("BCR_Popup_Shop.OnPopupClose"));
		}

		// The item tab sells an item for its gold (shop_item_set_purchase) on both sides; the legal texts come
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
			Play.Until(() => !BCR_NetworkInterface.IsBusy());
			Player.Game.Run(1);
			Assert.Equal(300, Data.Status().GetGold());
			Assert.Equal(300, Server(u => u.gold.free + u.gold.purchase));
			Assert.False(BCR_PopupManager.Instance.IsOpen() && Popup((int)BCR_CommonPopup.WindowS));

			// The server's gold near LIMIT_GOLD reaches the client with the next purchase's answer.
			Server(u => u.gold.free = 99950);
			Tap("BCR_Popup_Shop.OnTabItem", () => Player.Game.Screen().Contains("UI_Item_0100"));
			Buy("UI_Item_0100");
			Assert.Equal(99900, Data.Status().GetGold());
			Tap("BCR_Popup_Shop.OnTabGold", () => Player.Game.Wired("BCR_Popup_Shop.OnButtonShikin"));
			Play.Until(() => Player.Game.Wired("BCR_UIPanelShopButton.OnButtonChoice"));
			Tap("BCR_UIPanelShopButton.OnButtonChoice", () => Popup((int)BCR_CommonPopup.WindowS));
			Player.Game.Run(1);
			Assert.False(BCR_NetworkInterface.IsBusy());
			Assert.Equal(99900, Server(u => u.gold.free + u.gold.purchase));
		}

		// ---- loadout shop ----

		static void Develop(string loadout)
		{
			Tap("BCR_UIPanelShopLoadoutButton.OnButtonChoice " + loadout, () => Player.Game.Wired("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes"));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes", () => Idle() && Play.Shown<BCR_Popup_DevelopmentEnd>());
		}

		// The loadout shop develops a gold loadout (107: 300 gold) and a blueprint loadout (106: 3 blueprints, kept,
		// and 2000 cash; character_loadout_unlock) as the client shows them; too little gold (5101) or too few blueprints
		// (2023) open their shortage window and send nothing, and the list takes taps again after it.
		[Fact]
		public void LoadoutShopDevelopsWithGoldOrBlueprintsAndCash()
		{
			Home();
			Shop(BCR_Popup_Shop.ShopTab.Item);
			Buy("UI_Item_0301");
			Tap("BCR_Popup_Shop.OnButtonBack", () => !Play.Shown<BCR_Popup_Shop>());
			Open("OnButtonShop", BCR_SceneManager.SCENE_ID.SHOP_LOADOUT);
			Tap("BCR_UIPanelShopLoadoutButton.OnButtonChoice UI_Loadout_0107", () => Player.Game.Wired("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes"));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose_BuyLoadoutYes", () => Player.Game.Wired("BCF_OutGame_LoadoutShop.OnPopupCloseToGold"));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose", () => !BCR_PopupManager.Instance.IsOpen());
			Tap("BCR_UIPanelShopLoadoutButton.OnButtonChoice UI_Loadout_0106", () => Play.Shown<BCR_Popup_BlueprintLess>());
			Assert.False(Owns(106));
			Assert.Equal(1, Server(u => u.ItemNum(301)));
			Tap("BCR_PopupManager.Close", () => !BCR_PopupManager.Instance.IsOpen());

			Back("BCF_OutGame_LoadoutShop");
			Shop(BCR_Popup_Shop.ShopTab.Item);
			Buy("UI_Item_0301");
			Server(u => u.gold.free = 320);
			Buy("UI_Item_0301");
			Tap("BCR_Popup_Shop.OnButtonBack", () => !Play.Shown<BCR_Popup_Shop>());
			Assert.Equal(300, Data.Status().GetGold());
			Open("OnButtonShop", BCR_SceneManager.SCENE_ID.SHOP_LOADOUT);
			Develop("UI_Loadout_0106");
			Assert.Equal(1000, Data.GetCash());
			Assert.Equal(1000, Server(u => u.Cur().cash));
			Assert.Equal(3, Server(u => u.ItemNum(301)));
			Assert.True(Owns(106));
			Tap("BCF_OutGame_LoadoutShop.OnPopupClose", () => !BCR_PopupManager.Instance.IsOpen());

			Develop("UI_Loadout_0107");
			Assert.Equal(0, Data.Status().GetGold());
			Assert.Equal(0, Server(u => u.gold.free));
			Assert.True(Server(u => u.loadouts.Any(l => l.id == 107)));
		}

		// ---- customize ----

		static BCR_UserData_Armour Free(int rank) { return Data.Armour().GetArmours().First(a => a.GetRank() == rank && a.GetEqChara().Count == 0); }
		static string Sprite(BCR_UserData_Armour a) { return "UI_Armour_" + a.GetID(); }

		// A new armour and a new loadout are equipped (character_armour_set, character_loadout_set): the client's
		// character, which the battle reads, and the server's wear them.
		[Fact]
		public void EquippingChangesWhatTheBattleUses()
		{
			Home();
			Open("OnButtonArmour", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonChange", BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
			Pick("BCR_UIPanelArmourButton", "UI_Armour_1102");
			Assert.True(Customize.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CONFIRM_CHANGE));
			Bottom(BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
			Assert.Equal(new[] { 1102, 1201, 1301 }, Data.Character().GetEquipArmours().Select(a => a.GetID()));
			Assert.Equal(Data.Character().GetEquipArmours().Select(a => a.GetDBID()), Server(u => u.Cur().eq_armours));
			Back("BCF_OutGame_Customize");

			Open("OnButtonLoadout", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonChange", BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
			Pick("BCR_UIPanelLoadoutButton", "UI_Loadout_0104");
			Bottom(BCF_OutGame_Customize.CustomizeState.SELECT_CHANGE);
			Assert.Equal(new[] { 104, 102, 103 }, Data.Character().GetEquiptLoadouts().Select(l => l.GetID()));
			Assert.Equal(new[] { 104, 102, 103 }, Server(u => u.Cur().eq_loadouts));
		}

		// Reinforcing takes the cash the client computes (CalcCombineCash) and levels the armour on both sides;
		// an ability costs its List_Ability cash (character_ability_unlock); an ability the user cannot pay opens the
		// cash shortage window (5102) and sends nothing.
		[Fact]
		public void BuildUpCostsWhatTheClientShows()
		{
			Home();
			Gacha("M.OnClickGachaLeft");
			BCR_UserData_Armour material = Free(3);
			Back("BCF_OutGame_Gacha");
			Open("OnButtonArmour", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonStrength", BCF_OutGame_Customize.CustomizeState.SELECT_STRENGTH);
			Pick("BCR_UIPanelArmourButton", "UI_Armour_1101");
			Pick("BCR_UIPanelArmourButton", Sprite(material));
			BCR_UserData_Armour head = Data.Armour().GetArmour(1);
			int shown = Data.Armour().CalcCombineCash(head, new System.Collections.Generic.List<BCR_UserData_Armour> { material });
			Bottom(BCF_OutGame_Customize.CustomizeState.SET_LIST_STRENGTH);
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Player.Game.Wired("BCR_UICustomizeBuildUp.BuildUpDone"));
			Tap("BCR_UICustomizeBuildUp.BuildUpDone", () => Player.Game.Wired("BCR_UICustomizeBuildUp.CloseDoneWindow"), 60);
			Assert.Equal(100, shown);
			Assert.Equal(2000 - shown, Data.GetCash());
			Assert.Equal(2000 - shown, Server(u => u.Cur().cash));
			Assert.Equal(4, Data.Armour().GetArmour(1).GetLevel());
			Assert.Equal(4, Server(u => u.armours.First(a => a.dbid == 1).lv));
			Assert.Null(Data.Armour().GetArmour(material.GetDBID()));
			Tap("BCR_UICustomizeBuildUp.CloseDoneWindow", () => !BCR_PopupManager.Instance.IsOpen());
			Back("BCF_OutGame_Customize");

			Server(u => u.Cur().cash = 250);
			Open("OnButtonLoadout", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonStrength", BCF_OutGame_Customize.CustomizeState.SELECT_STRENGTH);
			Pick("BCR_UIPanelLoadoutButton", "UI_Loadout_0101");
			Assert.StartsWith("tapped", Player.Game.Tap("BCR_UICustomizeAbilityScrollView.OnButtonClick UI_Ability_08"));
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Player.Game.Wired("BCR_UICustomizeBuildUp.BeginNetworkUnlockAbility"));
			Tap("BCR_UICustomizeBuildUp.BeginNetworkUnlockAbility", () => Player.Game.Wired("BCR_UICustomizeBuildUp.LoadoutResult"), 60);
			Assert.Equal(50, Data.GetCash());
			Assert.Equal(50, Server(u => u.Cur().cash));
			Assert.Equal(1, Server(u => u.loadouts.First(l => l.id == 101).abilitys[1]));
			Assert.Equal(1, Data.Loadout().GetLoadouts().First(l => l.GetID() == 101).GetAbilityCount());

			Tap("BCR_UICustomizeBuildUp.LoadoutResult", () => !BCR_PopupManager.Instance.IsOpen());
			Tap("BCR_UICustomizeAbilityScrollView.OnButtonClick UI_Ability_02", () => true);
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Popup((int)BCR_CommonPopup.WindowS));
			Assert.False(Player.Game.Wired("BCR_UICustomizeBuildUp.BeginNetworkUnlockAbility"));
			Assert.Equal(50, Server(u => u.Cur().cash));
		}

		// An armour at its level cap goes over its limit (character_armour_evolution) with the limit-over
		// material and a copy of itself, for lv_over_cash; its cap rises by ARMOUR_LV_OVER_SIZE.
		[Fact]
		public void ExBuildUpRaisesTheLevelCap()
		{
			Home();
			// The draws are random: the user holds one of each prize beforehand (the draw's answer brings them to the client).
			Server(u => { foreach (int x in new[] { 1104, 1204, 1304 }) u.AddArmour(x); });
			Gacha("S.OnClickGachaRight");
			int id = new[] { 1104, 1204, 1304 }.First(x => Armours(x) >= 2);
			BCR_UserData_Armour armour = Data.Armour().GetArmours().First(a => a.GetID() == id);
			Back("BCF_OutGame_Gacha");
			Open("OnButtonArmour", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonStrength", BCF_OutGame_Customize.CustomizeState.SELECT_STRENGTH);
			Pick(armour);
			foreach (int other in new[] { 1104, 1204, 1304 }.Where(x => x != id).Take(2))
				Pick("BCR_UIPanelArmourButton", "UI_Armour_" + other);
			Bottom(BCF_OutGame_Customize.CustomizeState.SET_LIST_STRENGTH);
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Player.Game.Wired("BCR_UICustomizeBuildUp.BuildUpDone"));
			Tap("BCR_UICustomizeBuildUp.BuildUpDone", () => Player.Game.Wired("BCR_UICustomizeBuildUp.CloseDoneWindow"), 60);
			Assert.Equal(5, Data.Armour().GetArmour(armour.GetDBID()).GetLevel());
			Tap("BCR_UICustomizeBuildUp.CloseDoneWindow", () => !BCR_PopupManager.Instance.IsOpen() && Idle());
			Play.Press("BCF_OutGame_Customize.OnButtonBack", () => Customize.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.CUSTOMIZE_TOP) && Idle());

			int cash = Data.GetCash();
			SubScreen("OnExBuildUp", BCF_OutGame_Customize.CustomizeState.SELECT_EX_BUILD);
			Pick(armour);
			Assert.True(Customize.IsCustomizeState(BCF_OutGame_Customize.CustomizeState.SET_LIST_EX_BUILD));
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Player.Game.Wired("BCR_UICustomizeExBuildUp.BuildUpExDone"));
			Tap("BCR_UICustomizeExBuildUp.BuildUpExDone", () => Idle() && Data.Armour().GetArmour(armour.GetDBID()).GetEvolution() == 1, 60);
			Assert.Equal(10, Data.Armour().GetArmour(armour.GetDBID()).GetLevelMax());
			Assert.Equal(cash - 1000, Data.GetCash());
			Assert.Equal(cash - 1000, Server(u => u.Cur().cash));
			Assert.Equal(1, Server(u => u.armours.First(a => a.dbid == armour.GetDBID()).evo));
			Assert.Equal(0, Armours(1401));
			Assert.Equal(0, Server(u => u.armours.Count(a => a.id == 1401)));
		}

		// Selling an armour (character_armour_sale) removes it and pays its buy_cache on both sides.
		[Fact]
		public void SellingRemovesTheArmourAndPaysItsPrice()
		{
			Home();
			Gacha("M.OnClickGachaLeft");
			BCR_UserData_Armour sold = Free(3);
			Back("BCF_OutGame_Gacha");
			Open("OnButtonArmour", BCR_SceneManager.SCENE_ID.CUSTOMIZE);
			SubScreen("OnButtonSell", BCF_OutGame_Customize.CustomizeState.SELECT_SELL);
			Pick("BCR_UIPanelArmourButton", Sprite(sold));
			Bottom(BCF_OutGame_Customize.CustomizeState.SET_LIST_SELL);
			Tap("BCF_OutGame_Customize.OnChangeButtonBottom", () => Player.Game.Wired("BCR_UICustomizeSell.SellDone"));
			Tap("BCR_UICustomizeSell.SellDone", () => Idle() && Data.GetCash() == 2300, 60);
			Assert.Equal(2300, Server(u => u.Cur().cash));
			Assert.Null(Data.Armour().GetArmour(sold.GetDBID()));
			Assert.False(Server(u => u.armours.Any(a => a.dbid == sold.GetDBID())));
		}

		// ---- character change ----

		// The character change screen lists the characters (character_list), shows one's status (2008) and makes
		// the next one current (character_set): the client's character and the server's current one change.
		[Fact]
		public void CharacterChangeMakesAnotherCharacterCurrent()
		{
			Home();
			Open("OnButtonCharChange", BCR_SceneManager.SCENE_ID.CHARACTERCHANGE);
			// The screen takes the arrows once it waits for a choice and its character carousel stands still.
			var screen = (BCF_OutGame_CharacterChange)UnityEngine.Object.FindObjectOfType(typeof(BCF_OutGame_CharacterChange));
			Func<string, object> field = f => typeof(BCF_OutGame_CharacterChange).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(screen);
			Func<bool> ready = () => field("m_state").ToString() == "Select" && !OBMEREX_SingletonMonoBehaviour<BCR_OutGameManager>.Instance.GetThreeDMenu().IsPlayingMenuAnimation();
			Play.Until(ready);
			// The status popup (2008) shows the character's numbers on its own labels (a copy of the prefab's).
			Tap("BCF_OutGame_CharacterChange.OnButtonCharacterStatus", Play.Shown<BCR_Popup_CharaStatus>);
			Assert.Contains("/life: 1000", Player.Game.Screen());
			Tap("BCF_OutGame_CharacterChange.OnCloseCharacterStatus", () => !BCR_PopupManager.Instance.IsOpen() && ready());
			Tap("BCF_OutGame_CharacterChange.OnButtonLeft", () => ready() && (int)field("m_selectCharacterIndex") == 1);
			Play.Press("BCF_OutGame_CharacterChange.OnButtonDecided", () => Play.Scene() == "Top2", 60);
			Play.Until(Idle, 60);
			Assert.Equal(2, Data.Character().GetID());
			Assert.Equal(2, Server(u => u.current));
		}
	}
}
