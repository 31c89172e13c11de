// Stand-in for the game's server: top page, news, present box, daily mission, events and serial codes.
using System.Text.Json;

static partial class Api
{
	// Serial codes of the stand-in (16 characters): each gives its reward once a user, into the present box.
	static readonly Dictionary<string, Reward> Serials = new Dictionary<string, Reward>
	{
		{ "STANDIN000000001", new Reward { type = User.GOLD, value = 100 } },
		{ "STANDIN000000002", new Reward { type = User.ITEM, value = 3000 } },
		{ "STANDIN000000003", new Reward { type = User.ITEM, value = 301 } },
	};
	const int DailyGoal = 3;

	// A banner (BCR_UIBannerSlide.BannerJson) that opens the gacha window (5003).
	static readonly object GachaBanner = new { data = JsonSerializer.Serialize(new { prio = "1", asset = "", function = "WINDOW", arg = "5003", arg2 = "" }, Json) };

	// The home: the first visit of a (UTC) day after the day of joining gives the login bonus into the present box.
	static object TopPage(Req r)
	{
		var u = r.u;
		Daily(u);
		object bonus = null;
		if (u.bonusDay != User.Now / 86400)
		{
			u.bonusDay = User.Now / 86400;
			u.loginDays++;
			var reward = LoginBonus(u.loginDays);
			u.AddPresent(reward.type, reward.value, "Login bonus");
			bonus = new { day = u.loginDays, reward, next_reward = LoginBonus(u.loginDays + 1) };
		}
		var top = new { present_num = Presents(u).Count, friend_offer = u.offers.Count, banners = new List<object> { GachaBanner, NewsBanner, PageBanner(r) },
			login_bonus = bonus, events = EventDetails(u), infos = new List<int> { 1 } };
		return new { status = u.GetStatus(), character = u.Cur(), top, dailymission = DailyShort(u), gacha = Gachas(), current_time = User.Now };
	}

	// 10 gold a day, 50 every 7th day.
	static Reward LoginBonus(int day) { return new Reward { type = User.GOLD, value = day % 7 == 0 ? 50 : 10 }; }

	// Banners that open the news 1 (window 1002) and a page in the web view.
	static readonly object NewsBanner = new { data = JsonSerializer.Serialize(new { prio = "2", asset = "Bn_MB_0001", function = "WINDOW", arg = "1002", arg2 = "1" }, Json) };
	static object PageBanner(Req r) { return new { data = JsonSerializer.Serialize(new { prio = "3", asset = "Bn_MB_0002", function = "WEBVIEW", arg = r.Base + "/text/banner", arg2 = "" }, Json) }; }

	static object InfoList(Req r)
	{
		var body = JsonSerializer.Serialize(new { normal = "This server is a stand-in that lets the client run.", force_flag = "0" }, Json);
		return new { infos = new[] { new { id = 1, title = "Stand-in server", body, time = User.Now - 3600 } }, total = 1 };
	}

	static List<Present> Presents(User u)
	{
		u.presents.RemoveAll(p => p.time <= User.Now);
		return u.presents;
	}

	static object PresentList(Req r)
	{
		var all = Presents(r.u);
		int limit = r.I("limit");
		return new { presents = all.Skip(r.I("offset")).Take(limit > 0 ? limit : all.Count).ToList(), total = all.Count };
	}

	static object PresentReceive(Req r)
	{
		var pids = r.L("pids");
		var res = new RewardResult();
		foreach (var p in Presents(r.u).Where(p => pids.Contains(p.pid)).ToList())
		{
			r.u.Give(p.reward, res);
			r.u.presents.Remove(p);
		}
		var full = r.u.Result(); full.loadout_sell = res.loadout_sell;
		return new { presents = r.u.presents, reward_result = full };
	}

	// The daily mission: clear DailyGoal single battles in a (UTC) day; reaching it puts 10 gold in the present box.
	static void Daily(User u)
	{
		int day = User.Now / 86400;
		if (u.dailyDay != day) { u.dailyDay = day; u.dailyNow = 0; u.dailyDone = 0; }
	}

	static void DailyCount(User u)
	{
		Daily(u);
		u.dailyNow++;
		if (u.dailyNow >= DailyGoal && u.dailyDone == 0) { u.dailyDone = 1; u.AddPresent(User.GOLD, 10, "Daily mission"); }
	}

	static object DailyShort(User u) { return new { time = (u.dailyDay + 1) * 86400, per = Math.Min(100, u.dailyNow * 100 / DailyGoal) }; }

	static object DailyMission(Req r)
	{
		var u = r.u;
		Daily(u);
		var detail = new { now = Math.Min(u.dailyNow, DailyGoal), per = Math.Min(100, u.dailyNow * 100 / DailyGoal), reward = new Reward { type = User.GOLD, value = 10 },
			time = (u.dailyDay + 1) * 86400, txt = JsonSerializer.Serialize(new { title_key = "", value_key = "" }, Json), type = 1, value = DailyGoal };
		return new { dailymission = detail, current_time = User.Now };
	}

	static object EventList(Req r) { return new { event_detail = new List<object>(), current_time = User.Now }; }

	static object SerialList(Req r)
	{
		var data = JsonSerializer.Serialize(new { url = "", title_key = "", text_key = "" }, Json);
		return new { serialcode_info = new[] { new { id = r.I("id"), data, not_before = User.Now - 86400, not_after = User.Now + 365 * 86400 } } };
	}

	static object SerialUse(Req r)
	{
		string code = (r.S("code") ?? "").Trim().ToUpperInvariant();
		Reward reward;
		Need(Serials.TryGetValue(code, out reward), SerialUnknown);
		Need(r.u.serials.Add(code), SerialUsed);
		r.u.AddPresent(reward.type, reward.value, "Serial code");
		return null;
	}
}
