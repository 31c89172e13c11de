// Stand-in for the game's server: characters, equipment, loadouts and abilities, armour build-up and sale, gacha.
// Prices come from the master tables (Loadout, Ability, Physical, Armour); cash belongs to a character, gold to the user.
using System.Text.Json;
using System.Text.Json.Nodes;

static partial class Api
{
	const int CASH = 0, GOLD = 1;

	class Gacha { public int id; public string name_key = ""; public int price; public int type_price; public string assets; }

	static List<Gacha> Gachas()
	{
		// The 10-draw shares its group with the single draw: the client shows it as that banner's right button.
		// Banner type 1 (M) for the cash gacha, 0 (S) for the gold one.
		Func<int, int, int, int, int, Gacha> g = (id, price, type, multi, group) => new Gacha { id = id, price = price, type_price = type,
			assets = JsonSerializer.Serialize(new { item_id = type == GOLD ? 3000 : 0, item_num = type == GOLD ? 1 + 9 * multi : 0, group_id = group, multi_gacha = multi,
				bannar_type = type == CASH ? 1 : 0, priority = 10 - id, _assets = "", url = "" }, Json) };
		return new List<Gacha> { g(1, 1000, CASH, 0, 1), g(2, 30, GOLD, 0, 2), g(3, 270, GOLD, 1, 2) };
	}

	static Chara CharaOf(Req r, string key = "cid")
	{
		var c = r.u.GetChara(r.I(key));
		Need(c != null, BadInput);
		return c;
	}

	static Armour ArmourOf(User u, int dbid, bool free)
	{
		var a = u.armours.FirstOrDefault(x => x.dbid == dbid);
		Need(a != null && (!free || a.eq_charas.Count == 0), BadInput);
		return a;
	}

	static object CharaList(Req r) { return new { characters = r.u.charas.Select(c => r.u.GetChara(c.id)).ToList() }; }

	static object CharaSet(Req r) { r.u.current = CharaOf(r).id; return null; }

	static object LoadoutSet(Req r)
	{
		var c = CharaOf(r);
		var ids = r.L("equip_loadouts");
		Need(ids.All(id => id <= 0 || r.u.loadouts.Any(l => l.id == id)), BadInput);
		c.eq_loadouts = ids;
		return new { character = c };
	}

	static object ArmourSet(Req r)
	{
		var c = CharaOf(r);
		var ids = r.L("eq_armours");
		ids.ForEach(id => ArmourOf(r.u, id, false));
		r.u.armours.ForEach(a => a.eq_charas.Remove(c.id));
		ids.ForEach(id => ArmourOf(r.u, id, false).eq_charas.Add(c.id));
		c.eq_armours = ids;
		return new { character = c, armours = r.u.armours };
	}

	static object LoadoutUnlock(Req r)
	{
		var c = CharaOf(r);
		int id = r.I("loadout_id");
		var row = Master.Row("Loadout", id);
		Need((row != null || Master.Rows("Loadout").Count == 0) && !r.u.loadouts.Any(l => l.id == id), BadInput);
		int gold = Master.Int(row, "unlock_gold"), cash = gold > 0 ? 0 : Master.Int(row, "unlock_cash");
		var need = Master.Ints(row, "need_item"); var num = Master.Ints(row, "item_value");
		for (int i = 0; i < need.Count; i++) Need(need[i] <= 0 || r.u.ItemNum(need[i]) >= (i < num.Count ? num[i] : 1), NoItem);
		Need(gold <= r.u.gold.free + r.u.gold.purchase, NoGold);
		Need(cash <= c.cash, NoCash);
		// The blueprints are shown, not used up: the answer has no item list to tell the client of a change.
		r.u.SpendGold(gold); c.cash -= cash;
		r.u.loadouts.Add(new Loadout { id = id, time = User.Now });
		return new { character = c, loadouts = r.u.loadouts, gold = r.u.gold, cash = c.cash };
	}

	// type 0: the character's physical abilities (type_id = character), 1: a loadout's (type_id = loadout);
	// ability_line is 0-based, ability_line_index 1-based; the price is the Ability row's cash.
	static object AbilityUnlock(Req r)
	{
		var c = CharaOf(r);
		int type = r.I("type"), id = r.I("type_id"), line = r.I("ability_line"), index = r.I("ability_line_index");
		List<int> abilitys = type == 0 ? r.u.GetChara(id)?.physical[0].abilitys : r.u.loadouts.FirstOrDefault(l => l.id == id)?.abilitys;
		Need(abilitys != null && line >= 0 && line < abilitys.Count && index > 0, BadInput);
		var chain = Master.Ints(Master.Row(type == 0 ? "Physical" : "Loadout", id), "ability_line_" + (line + 1));
		int ability = index <= chain.Count ? chain[index - 1] : 0;
		SpendCash(c, Master.Int(Master.Row("Ability", ability), "cash"));
		abilitys[line] = Math.Max(abilitys[line], index);
		return new { character = c, loadouts = r.u.loadouts, dailymission = DailyShort(r.u), cash = c.cash, titles = r.u.titles };
	}

	// Reinforce, by the client's rules (BCR_UserData_ArmourList.CalcCombineCash / CalcCombineExp): each material costs
	// ceil((base lv * ARMOUR_COMBINE/1000) ^ base cmb_fx * its cmb_cash / 100) * 100 cash and gives floor(its total exp *
	// ARMOUR_COMBINE_TOTAL_EXP_RATE%) + its cmb_exp, times ARMOUR_COMBINE_EXP_RATE/1000 for the same armour; levels follow
	// List_ArmExp up to max_lv + evo * ARMOUR_LV_OVER_SIZE.
	static object ArmourReinforce(Req r)
	{
		var c = r.u.Cur();
		var a = ArmourOf(r.u, r.I("dbid"), false);
		var mats = r.L("materials").Distinct().Where(d => d != a.dbid).Select(d => ArmourOf(r.u, d, true)).ToList();
		Need(mats.Count > 0, BadInput);
		var baseRow = Master.Row("Armour", a.id);
		float scale = (float)Math.Pow(a.lv * (Master.Const(34, 1000) * 0.001f), Master.Float(baseRow, "cmb_fx", 1f));
		int cost = 0, exp = 0;
		foreach (var m in mats)
		{
			var row = Master.Row("Armour", m.id);
			float cash = scale * Master.Int(row, "cmb_cash", 100);
			cost += (int)(Math.Ceiling(cash / 100.0) * 100.0);
			int own = (int)Math.Floor(ExpTotal(m) * (Master.Const(36, 50) * 0.01f)) + Master.Int(row, "cmb_exp", 100);
			exp += (int)(own * (m.id == a.id ? Master.Const(35, 1500) * 0.001f : 1f));
		}
		SpendCash(c, cost);
		mats.ForEach(m => r.u.armours.Remove(m));
		int max = MaxLv(a);
		for (a.exp += exp; a.lv < max && a.exp >= NextExp(a); a.lv++) a.exp -= NextExp(a);
		if (a.lv >= max) a.exp = 0;
		return new { armours = r.u.armours, cash = c.cash, titles = r.u.titles };
	}

	static int MaxLv(Armour a) { return Master.Int(Master.Row("Armour", a.id), "max_lv", 5) + a.evo * Master.Const(38, 5); }

	static List<JsonObject> ArmExp(Armour a)
	{
		int table = Master.Int(Master.Row("Armour", a.id), "lv_table", 1);
		return Master.Rows("ArmExp").Where(x => Master.Int(x, "id") == table).ToList();
	}

	static int NextExp(Armour a) { return Master.Int(ArmExp(a).FirstOrDefault(x => Master.Int(x, "level") == a.lv), "next_exp", 100); }

	static int ExpTotal(Armour a) { return ArmExp(a).Where(x => Master.Int(x, "level") < a.lv).Sum(x => Master.Int(x, "next_exp")) + a.exp; }

	// Limit over (EX build-up), by the client's rules: at the level cap, fewer than limit_count evolutions and the cap below
	// ARMOUR_LIMIT_MAX_LV; the materials are, per material slot k of the List_ArmLimitOver row, each of its armour ids
	// armour_id_k_1st + armour_id_k_cnt * evo times, then same_armour copies of the armour itself; it costs lv_over_cash * (evo + 1).
	static object ArmourEvolve(Req r)
	{
		var c = r.u.Cur();
		var a = ArmourOf(r.u, r.I("dbid"), false);
		var mats = r.L("materials").Distinct().Where(d => d != a.dbid).Select(d => ArmourOf(r.u, d, true)).ToList();
		var row = Master.Row("Armour", a.id);
		var over = Master.Row("ArmLimitOver", Master.Int(row, "lv_over_id", 1));
		Need(a.lv >= MaxLv(a) && a.evo < Master.Int(over, "limit_count", 3) && MaxLv(a) < Master.Const(37, 20), BadInput);
		var need = new List<int>();
		for (int k = 1; k <= 3; k++)
		{
			int n = Master.Int(over, "armour_id_" + k + "_1st") + Master.Int(over, "armour_id_" + k + "_cnt") * a.evo;
			foreach (int id in Master.Ints(over, "armour_id_" + k).Where(id => id != 0 && n > 0)) need.AddRange(Enumerable.Repeat(id, n));
		}
		need.AddRange(Enumerable.Repeat(a.id, Master.Int(over, "same_armour")));
		Need(need.OrderBy(x => x).SequenceEqual(mats.Select(m => m.id).OrderBy(x => x)), BadInput);
		SpendCash(c, Master.Int(row, "lv_over_cash", 1000) * (a.evo + 1));
		mats.ForEach(m => r.u.armours.Remove(m));
		a.evo++;
		return new { armours = r.u.armours, cash = c.cash };
	}

	static object ArmourSell(Req r)
	{
		var c = r.u.Cur();
		var sold = r.L("armours").Distinct().Select(d => ArmourOf(r.u, d, true)).ToList();
		foreach (var a in sold) { c.cash += Master.Int(Master.Row("Armour", a.id), "buy_cache", 100); r.u.armours.Remove(a); }
		return new { armours = r.u.armours, cash = c.cash };
	}

	static object GachaList(Req r) { return new { gacha = Gachas() }; }

	// use_item 1 pays with gacha tickets (item 3000) instead of the price; the prizes are the rank-3 armours.
	static object GachaLottery(Req r)
	{
		var g = Gachas().FirstOrDefault(x => x.id == r.I("gacha_id"));
		Need(g != null, BadInput);
		var json = JsonDocument.Parse(g.assets).RootElement;
		int draws = json.GetProperty("multi_gacha").GetInt32() == 1 ? 10 : 1, item = json.GetProperty("item_id").GetInt32();
		var c = r.u.Cur();
		if (r.I("use_item") == 1 && item > 0) Need(r.u.UseItem(item, json.GetProperty("item_num").GetInt32()), NoItem);
		else if (g.type_price == CASH) { Need(c.cash >= g.price, NoGachaCoin); c.cash -= g.price; }
		else Need(r.u.SpendGold(g.price), NoGold);
		var prizes = new List<int> { 1104, 1204, 1304 };
		// The 10-draw's last prize is always the limit-over material 1401 (the EX build-up needs it).
		var rewards = Enumerable.Range(0, draws).Select(i => new Reward { type = User.ARMOUR, value = i == 9 ? 1401 : prizes[Random.Shared.Next(prizes.Count)] }).ToList();
		var res = new RewardResult();
		rewards.ForEach(x => r.u.Give(x, res));
		var full = r.u.Result(); full.loadout_sell = res.loadout_sell;
		return new { lottery_result = new { rewards, reward_result = full }, present_rewards = new List<Reward>() };
	}
}
