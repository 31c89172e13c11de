// Stand-in for the game's server: single battles (list, support, start, clear, rewards, tickets), the battle
// menu and multi-battle info, weekly and character rankings, and the event war (team cash investment).
using System.Text.Json;
using System.Text.Json.Nodes;

static partial class Api
{
	class SupportUser { public int uid; public string name; public int title; public int chara; public int lv; public int login; public List<Armour> eq_armours; public int bonus; public int relation; public string message; }
	class RankRow { public int rank; public int point; public int uid; public string name; public int title; public int chara; public int lv; public string message; }

	static List<Stage> Singles(User u)
	{
		var list = new List<Stage>();
		foreach (int id in Master.Ids("BattleSingle", 10, 11))
		{
			var row = Master.Row("BattleSingle", id);
			int unlock = Master.Int(row, "unlock_id");
			// The tutorial battle (10) is behind a user at the character select step (401) or later, as the title reads it
			// (played, or passed by its switch): the client leaves it out of the list once the tutorial has ended.
			if (unlock != 0 && !(u.stages.TryGetValue(unlock, out var need) && need.state == 2) && !(unlock == 10 && u.tutorial_state >= 401)) continue;
			if (!u.stages.ContainsKey(id)) u.stages[id] = new Stage { id = id, stage = Master.Int(row, "stage_id") };
			list.Add(u.stages[id]);
		}
		return list;
	}

	// A multi battle the user has won is state 2 (cleared): its entry is ticket-free (support 1 in mb_entry).
	static List<Stage> Multis(User u)
	{
		return Master.Ids("BattleMulti", 1).Select(id => new Stage { id = id, stage = Master.Int(Master.Row("BattleMulti", id), "stage_id"), state = u.mbCleared.Contains(id) ? 2 : 1 }).ToList();
	}

	// Waves and star rewards are the server's own tables (the client reads neither from the master data).
	static readonly Dictionary<int, Reward> StarRewards = new Dictionary<int, Reward>
	{
		{ 1, new Reward { type = User.GOLD, value = 10 } }, { 2, new Reward { type = User.CASH, value = 500 } }, { 3, new Reward { type = User.ITEM, value = 3000 } },
	};

	public static Dictionary<string, object> Wave()
	{
		// The gold (special) enemy 3 comes as the 3rd spawn; its kills over a chain of battles reach the goals' levels.
		return new Dictionary<string, object> { { "wave_id", 1 }, { "enemy_id", new List<int> { 1, 2 } }, { "enemy_freq", new List<int> { 70, 30 } }, { "spawn_max", 3 },
			{ "gold_enemy", new List<int> { 2 } }, { "gold_enemy_id", 3 }, { "goldenemy_goal", GoldGoals } };
	}

	static readonly List<int> GoldGoals = new List<int> { 1, 2, 3 };

	static Reward RewardRow(int id)
	{
		Reward r;
		return StarRewards.TryGetValue(id, out r) ? r : new Reward { type = User.GOLD, value = 10 };
	}

	// exp is the exp inside the current level (List_ChaExp required_exp to the next), up to LIMIT_CHARA_LEVEL.
	// A level-up fills the single and multi tickets (the result's full ticket window, 3015).
	public static void LevelUp(Chara c)
	{
		for (int need; c.clv < Master.Const(9, 10) && c.exp >= (need = Master.Int(Master.Rows("ChaExp").FirstOrDefault(x => Master.Int(x, "lv") == c.clv), "required_exp", 100 * c.clv)) && need > 0; c.clv++)
		{
			c.exp -= need;
			User.FillTicket(c.ticket_s); User.FillTicket(c.ticket_m);
		}
	}

	// List_Shop rows 2 / 3: the gold price of refilling the single / multi tickets.
	static int TicketPrice(int shop) { return Master.Int(Master.Row("Shop", shop), "gold", 5); }

	static SupportUser Support(User me, User o)
	{
		var c = o.Cur();
		return new SupportUser { uid = o.uid, name = o.name, title = o.title, chara = c.id, lv = c.clv, login = o.login,
			eq_armours = o.armours.Where(a => c.eq_armours.Contains(a.dbid)).ToList(), relation = me.friends.Contains(o.uid) ? 1 : 0, message = o.message };
	}

	static object SbList(Req r) { return new { status = r.u.GetStatus(), battles = Singles(r.u), current_time = User.Now }; }

	static object SbSupport(Req r)
	{
		var users = Store.Users.Values.Where(o => o.npc || r.u.friends.Contains(o.uid)).Select(o => Support(r.u, o)).ToList();
		return new { users };
	}

	// continue_flag 1 (the next battle of a chain, after a gold enemy) costs List_Shop 1's gold instead of a ticket.
	static object SbStart(Req r)
	{
		var c = CharaOf(r);
		int id = r.I("battle_id");
		var row = Master.Row("BattleSingle", id);
		if (r.I("continue_flag") != 1) { Need(r.u.UseTicket(c.ticket_s, Master.Int(row, "ticket_cost", 1)), NoTicket); r.u.sbGoldKills = 0; }
		else Need(r.u.SpendGold(TicketPrice(1)), NoGold);
		r.u.sbBattle = id;
		Singles(r.u);
		if (r.u.stages.TryGetValue(id, out var st)) st.state = Math.Max(st.state, 1);
		return new { gold = r.u.gold, ticket_s = c.ticket_s, cash = c.cash, wave = Wave(), current_time = User.Now, daily_mission = new { } };
	}

	// Stars add up on the battle; crossing a reward_time step gives its reward_id (List_Reward) as reward_star.
	static object SbClear(Req r)
	{
		var u = r.u; var c = CharaOf(r);
		int id = u.sbBattle;
		var row = Master.Row("BattleSingle", id);
		if (!u.stages.TryGetValue(id, out var st)) u.stages[id] = st = new Stage { id = id, stage = Master.Int(row, "stage_id") };
		int before = st.star;
		st.star += Math.Max(0, Master.Int(r.O("result"), "star"));
		u.sbKills += Math.Max(0, Master.Int(r.O("result"), "kill"));
		u.sbGoldKills += Math.Max(0, Master.Int(r.O("result"), "gold_enemy"));
		st.state = 2;
		int cashBase = Master.Int(row, "cash_reward", 100);
		c.cash += cashBase;
		c.exp += Master.Int(row, "exp_reward", 10);
		LevelUp(c);
		u.progress = Math.Max(u.progress, Master.Int(row, "progress"));
		var res = new RewardResult();
		Reward star = null;
		var steps = Master.Ints(row, "reward_time"); var rewards = Master.Ints(row, "reward_id");
		for (int i = 0; i < steps.Count && i < rewards.Count; i++)
			if (before < steps[i] && steps[i] <= st.star) { star = RewardRow(rewards[i]); u.Give(star, res); }
		u.singles++;
		DailyCount(u);
		var full = u.Result(); full.loadout_sell = res.loadout_sell;
		return new { cash_base = cashBase, cash_sub = 0, cash = c.cash, character = c, new_loadout = (object)null, reward_star = star, reward_result = full,
			unlock_star_flag = 0, ep_result = SbEventPoints(u, row, r.O("result")), progress = u.progress, lottery_result = (object)null };
	}

	// The single events 1 and 2 (on the battles of stage 1, as EventDetails lists them) count the stars and the kills of a battle.
	static object SbEventPoints(User u, JsonNode row, JsonObject result)
	{
		int type = Events.FirstOrDefault(t => t == 1 || t == 2);
		return type == 0 || Master.Int(row, "stage_id") != 1 ? null : EventPoints(u, type, Math.Max(0, Master.Int(result, type == 1 ? "star" : "kill")), "total");
	}

	// The end of a chain: one prize (the star reward table) for each gold enemy goal the chain's kills reached.
	static object SbFinish(Req r)
	{
		var rewards = Enumerable.Range(1, GoldGoals.Count(g => g <= r.u.sbGoldKills)).Select(RewardRow).ToList();
		var res = new RewardResult();
		foreach (var w in rewards) r.u.Give(w, res);
		r.u.sbGoldKills = 0;
		var full = r.u.Result(); full.loadout_sell = res.loadout_sell;
		return new { lottery_result = new { rewards, reward_result = full } };
	}

	static object SbTicket(Req r)
	{
		var c = r.u.Cur();
		Need(r.u.SpendGold(TicketPrice(2)), NoGold);
		User.FillTicket(c.ticket_s);
		return new { gold = r.u.gold, ticket_s = c.ticket_s };
	}

	static object SbContinue(Req r) { return new { gold = r.u.gold }; }

	static object SbStarReward(Req r)
	{
		int id = r.I("battle_id");
		var rewards = Master.Ints(Master.Row("BattleSingle", id), "reward_id").Select(RewardRow).ToList();
		return new { rewards, star = r.u.stages.TryGetValue(id, out var st) ? st.star : 0 };
	}

	static string WsUrl(Req r) { return "wss" + r.Base.Substring(5) + "/ws"; }

	static object BattleInfo(Req r)
	{
		return new { status = r.u.GetStatus(), single_battles = Singles(r.u), multi_battles = Multis(r.u), wsurl = WsUrl(r), events = EventDetails(r.u), current_time = User.Now };
	}

	static object MbInfo(Req r)
	{
		return new { status = r.u.GetStatus(), battles = Multis(r.u), wsurl = WsUrl(r), current_time = User.Now, info = RankInfo(r.u) };
	}

	static object MbTicket(Req r)
	{
		var c = r.u.Cur();
		Need(c.ticket_m.now < c.ticket_m.max, BadInput);
		Need(r.u.SpendGold(TicketPrice(3)), NoGold);
		User.FillTicket(c.ticket_m);
		return new { gold = r.u.gold, ticket_m = c.ticket_m };
	}

	// Weekly ranking of the points won in multi battles; the week ends on Monday 00:00 UTC.
	public static int Week { get { return (User.Now / 86400 + 3) / 7; } }

	static int WeekPoints(User u) { return u.week == Week ? u.weekPoints : 0; }

	// A user's points in a ranking (TaskMultiWeekRankingBorder.RANKING_ID): 0 stars won in single battles, 1 enemies beaten in
	// them, 2 multi-battle points of the week, 11.. those won with character id - 10, 21 the event war's (the week's multi
	// points), 22 the cash invested in the war.
	static int Points(User u, int id)
	{
		if (id == 0) return u.stages.Values.Sum(s => s.star);
		if (id == 1) return u.sbKills;
		if (id > 10 && id < 20) return u.charaPoints.GetValueOrDefault(id - 10);
		return id == 22 ? u.teamCash : WeekPoints(u);
	}

	static object RankInfo(User u, int id = 2)
	{
		int p = Points(u, id);
		int rank = p > 0 ? 1 + Store.Users.Values.Count(o => Points(o, id) > p) : 0;
		return new { my_point = p, my_rank = new { rank, range = 0, rewards = new List<Reward>() }, week_agg_time = ((Week + 1) * 7 - 3) * 86400 };
	}

	static object RankingBorder(Req r)
	{
		int id = r.I("id");
		var points = Store.Users.Values.Select(o => Points(o, id)).OrderByDescending(p => p).ToList();
		var table = new[] { 10, 50, 100 }.Select(pc => new { percentile = pc, point = points[Math.Max(0, points.Count * pc / 100 - 1)] }).ToList();
		return new { info = RankInfo(r.u, id), table };
	}

	static object RankingReward(Req r)
	{
		var table = new[] { new { rank_a = 1, rank_b = 1, percentile_a = 0, percentile_b = 0, rewards = new List<Reward> { new Reward { type = User.GOLD, value = 100 } } },
			new { rank_a = 2, rank_b = 10, percentile_a = 0, percentile_b = 0, rewards = new List<Reward> { new Reward { type = User.GOLD, value = 50 } } },
			new { rank_a = 0, rank_b = 0, percentile_a = 0, percentile_b = 100, rewards = new List<Reward> { new Reward { type = User.CASH, value = 1000 } } } };
		return new { info = RankInfo(r.u, r.I("id")), table };
	}

	// The stand-in's events (EventInfo.Type), a week long: 5 the event war (two teams); GameServer.Events picks others: 3 the
	// multi-battle points of the week, 4 the points a character, 0-2 single-battle events on stage 1 (the battle select shows
	// one multi event, 3, 4 or 5, at a time). data_detail is the client's EventJson; ranking_info the user's place in its ranking.
	// A multi event's stage_id is read as multi battle ids (BCF_OutGame_Battle.OnButtonBannerMulti) and, for 3 and 4, also as
	// stage ids (the mode page matches stage_id[0] with the battle's stage): those list the stage first, then the battles.
	public static int[] Events = { 5 };

	static List<object> EventDetails(User u)
	{
		var multis = Multis(u);
		return Events.Select(type => (object)new
		{
			data_detail = JsonSerializer.Serialize(new { id = type, type, not_after = ((Week + 1) * 7 - 3) * 86400, url = "", ranking = type == 0 ? 0 : 1, banner = 1,
				stage_id = type <= 2 ? new List<int> { 1 } : multis.Select(b => b.stage).Where(id => type != 5).Concat(multis.Select(b => b.id)).Distinct().ToList(),
				pts_name_key = "", team_name_a = "", team_name_b = "", team_img_a = "", team_img_b = "", team_color_a = "[FF0000]", team_color_b = "[2495FF]",
				massive_ev_name = "", map = "" }, Json),
			armour_table = new List<object>(),
			ranking_info = RankInfo(u, EventRanking(u, type))
		}).ToList();
	}

	static int EventRanking(User u, int type) { return type == 1 ? 0 : type == 2 ? 1 : type == 4 ? 10 + u.Cur().id : type == 5 ? 21 : 2; }

	// An event's points window (3023): the points a battle won in the event and the event ranking's points since (EPResult's
	// total, WsMbEPResult's final).
	public static Dictionary<string, int> EventPoints(User u, int type, int point, string total)
	{
		return new Dictionary<string, int> { { "point", point }, { "special", 0 }, { total, Points(u, EventRanking(u, type)) } };
	}

	static object RankingChara(Req r)
	{
		var totals = r.u.charas.Select(c => new { chara = c.id, point = Store.Users.Values.Sum(o => o.charaPoints.GetValueOrDefault(c.id)) })
			.OrderByDescending(x => x.point).ToList();
		var list = totals.Select((x, i) => new { x.chara, rank = i + 1, x.point, my_rank = r.u.charaPoints.GetValueOrDefault(x.chara) > 0 ? i + 1 : 0, my_range = 0 }).ToList();
		return new { list };
	}

	// The event war: users of odd and even uid are the red (0) and blue (1) teams. The three fields are the multi battles (in
	// turn); the teams' points in each are their members' points of the week won in the battles sortied into that field while
	// the war runs (User.warPoints); one weapon takes the team's investments.
	static readonly List<object> WarLog = new List<object>();
	static int Team(User u) { return u.uid % 2; }

	public static List<int> Fields(User u)
	{
		var ids = Multis(u).Select(b => b.id).ToList();
		return Enumerable.Range(0, 3).Select(i => ids[i % ids.Count]).ToList();
	}

	static object WarInfo(Req r)
	{
		var members = Store.Users.Values.Where(o => !o.npc).ToList();
		Func<int, int, int> points = (field, team) => members.Where(o => Team(o) == team && o.week == Week).Sum(o => o.warPoints[field]);
		var ids = Fields(r.u);
		var battles = Enumerable.Range(0, 3).Select(i => new { battle_id = ids[i], point_red = points(i, 0), point_blue = points(i, 1), weapon_stack = new List<object>() }).ToList();
		long cash = members.Where(o => Team(o) == Team(r.u)).Sum(o => (long)o.teamCash);
		var weapon = new { weapon_id = 1, battle_id_red = ids[0], battle_id_blue = ids[0], cash, kill_num = 0,
			data = JsonSerializer.Serialize(new { atlas = "UI_Atlas_Item", texture = "UI_Item_3000", atlas_icon = "UI_Atlas_Item", icon = "UI_Item_3000", name = "", help = "" }, Json) };
		return new { my_team = Team(r.u), battles, weapon_infos = new[] { weapon }, logs = WarLog, next_weapon_time = (User.Now / 3600 + 1) * 3600, team_cash = cash };
	}

	static object WarInvest(Req r)
	{
		var c = r.u.Cur();
		int cash = r.I("cash");
		Need(cash > 0, BadInput);
		SpendCash(c, cash);
		r.u.teamCash += cash;
		WarLog.Insert(0, new { time = User.Now, msg = r.u.name + " " + cash });
		if (WarLog.Count > 20) WarLog.RemoveAt(20);
		return new { cash = c.cash, team_cash = Store.Users.Values.Where(o => !o.npc && Team(o) == Team(r.u)).Sum(o => (long)o.teamCash) };
	}

	// The war's battle ranking: the week's multi points (21).
	static object WarRanking(Req r)
	{
		var order = Store.Users.Values.Where(o => !o.npc).OrderByDescending(WeekPoints).ToList();
		Func<User, RankRow> row = o => new RankRow { rank = order.IndexOf(o) + 1, point = WeekPoints(o), uid = o.uid, name = o.name, title = o.title,
			chara = o.Cur().id, lv = o.Cur().clv, message = o.message };
		return new { my_rank = row(r.u), table = order.Take(20).Select(row).ToList() };
	}
}
