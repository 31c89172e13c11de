// Stand-in for the game's server: the in-memory state of each user, in the JSON shapes the client reads
// (public fields, serialized by name).
using System.Security.Cryptography;
using System.Text.Json.Serialization;

class Gold { public int free; public int purchase; }
class Ticket { public int now; public int max; public int time; [JsonIgnore] public int rec = 300; }
class Armour { public int id; public int dbid; public int lv = 1; public int exp; public int evo; public List<int> eq_charas = new List<int>(); public int time; }
class Loadout { public int id; public List<int> abilitys = new List<int> { 0, 0, 0, 0, 0 }; public int time; }
class Item { public int id; public int num; }
class Physical { public int id; public List<int> abilitys = new List<int> { 0, 0, 0, 0, 0 }; }
class Reward { public int type; public int value; }
class Present { public int pid; public string msg; public Reward reward; public int time; }
class Status { public int cash; public Gold gold; public int progress; public int title; public int tutorial_state; }
class Stage { public int id; public int limit; public int stage; public int star; public int state; public int user; }

class Chara
{
	public int id; public int clv = 1; public int exp; public int cash;
	public List<Loadout> loadouts; public List<int> eq_loadouts = new List<int>(); public List<int> eq_armours = new List<int>();
	public List<Physical> physical; public Ticket ticket_s; public Ticket ticket_m;
}

class User
{
	// Reward types of the client (BCR_UIReward.Type).
	public const int CASH = 1, GOLD = 2, TITLE = 3, ARMOUR = 4, LOADOUT = 5, ITEM = 6;

	public int uid; public string cid; public string name = ""; public string message = ""; public bool npc;
	public Gold gold = new Gold(); public int progress; public int title = 1; public int tutorial_state; public int push_off;
	public int current; public int login = Now;
	public List<Chara> charas = new List<Chara>(); public List<Armour> armours = new List<Armour>();
	public List<Loadout> loadouts = new List<Loadout>(); public List<Item> items = new List<Item>(); public List<int> titles = new List<int>();
	public List<Present> presents = new List<Present>(); public List<int> friends = new List<int>(); public List<int> offers = new List<int>();
	public Dictionary<int, Stage> stages = new Dictionary<int, Stage>(); public HashSet<string> serials = new HashSet<string>();
	public HashSet<int> mbCleared = new HashSet<int>();
	public int singles, multis, dailyDay, dailyNow, dailyDone, sbBattle, sbGoldKills, sbKills, teamCash, week, weekPoints;
	public int bonusDay = Now / 86400, loginDays;	// the day of the last login bonus (none on the day of joining) and the days counted
	public Dictionary<int, int> charaPoints = new Dictionary<int, int>(); public int[] warPoints = new int[3];	// the event war's fields (of the week)
	public string handId, handPass; public int handLimit;
	int nextDbid = 1, nextPid = 1;

	public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	public Chara Cur() { return GetChara(current) ?? GetChara(charas.FirstOrDefault()?.id ?? 0); }
	public Chara GetChara(int id) { var c = charas.FirstOrDefault(x => x.id == id); if (c != null) Tick(c); return c; }
	public Status GetStatus() { var c = Cur(); return new Status { cash = c?.cash ?? 0, gold = gold, progress = progress, title = title, tutorial_state = tutorial_state }; }

	static void Tick(Chara c)
	{
		foreach (var t in new[] { c.ticket_s, c.ticket_m })
			t.now = t.time <= Now ? t.max : Math.Max(0, t.max - (t.time - Now + t.rec - 1) / t.rec);
	}

	public bool UseTicket(Ticket t, int n)
	{
		if (t.now < n) return false;
		t.time = Math.Max(t.time, Now) + n * t.rec; t.now -= n;
		return true;
	}

	public static void FillTicket(Ticket t) { t.time = Now; t.now = t.max; }

	public bool SpendGold(int n)
	{
		if (n > gold.free + gold.purchase) return false;
		int f = Math.Min(n, gold.free); gold.free -= f; gold.purchase -= n - f;
		return true;
	}

	public void AddItem(int id, int num)
	{
		var it = items.FirstOrDefault(i => i.id == id);
		if (it == null) items.Add(new Item { id = id, num = num }); else it.num += num;
	}

	public int ItemNum(int id) { return items.FirstOrDefault(i => i.id == id)?.num ?? 0; }

	public bool UseItem(int id, int n)
	{
		var it = items.FirstOrDefault(i => i.id == id);
		if (n <= 0) return true;
		if (it == null || it.num < n) return false;
		it.num -= n;
		if (it.num == 0) items.Remove(it);
		return true;
	}

	public Armour AddArmour(int id)
	{
		var a = new Armour { id = id, dbid = nextDbid++, time = Now };
		armours.Add(a);
		return a;
	}

	public void AddPresent(int type, int value, string msg)
	{
		presents.Add(new Present { pid = nextPid++, msg = msg, reward = new Reward { type = type, value = value }, time = Now + 30 * 86400 });
	}

	// Gives a reward; a loadout owned already is sold for its sell_cash.
	public void Give(Reward r, RewardResult res = null)
	{
		var c = Cur();
		switch (r.type)
		{
			case CASH: c.cash += r.value; break;
			case GOLD: gold.free += r.value; break;
			case TITLE: if (!titles.Contains(r.value)) titles.Add(r.value); break;
			case ARMOUR: AddArmour(r.value); break;
			case LOADOUT:
				if (loadouts.Any(l => l.id == r.value))
				{
					int sell = Master.Int(Master.Row("Loadout", r.value), "sell_cash");
					c.cash += sell;
					res?.loadout_sell.Add(new LoadoutSell { id = r.value, cash = sell });
				}
				else loadouts.Add(new Loadout { id = r.value, time = Now });
				break;
			case ITEM: AddItem(r.value, 1); break;
		}
	}

	public RewardResult Result()
	{
		return new RewardResult { armours = armours, loadouts = loadouts, titles = Titles(), items = items, gold = gold, cash = Cur()?.cash ?? 0 };
	}

	// A title's count towards its List_Title terms_goal: a character's title (List_Character get_title_id) counts 1 once the
	// user has the character (progress at its unlock_id, as the client unlocks it); any other title counts the sorties.
	public int TitleCount(int id)
	{
		var chara = Master.Rows("Character").FirstOrDefault(c => Master.Int(c, "get_title_id") == id);
		return chara == null ? singles + multis : progress >= Master.Int(chara, "unlock_id") ? 1 : 0;
	}

	// The titles owned: those given, and every title whose count has reached its goal.
	public List<int> Titles()
	{
		foreach (var row in Master.Rows("Title"))
		{
			int id = Master.Int(row, "id");
			if (!titles.Contains(id) && TitleCount(id) >= Master.Int(row, "terms_goal")) titles.Add(id);
		}
		return titles;
	}

	public static User Create(int uid, string cid)
	{
		var u = new User { uid = uid, cid = cid };
		var titles = Master.Ids("Title", 1);
		u.title = titles.Contains(1) ? 1 : titles[0];
		u.titles.Add(u.title);
		u.gold.free = 300;
		foreach (int id in Master.Ids("Character", 1, 2, 3))
		{
			var row = Master.Row("Character", id);
			var c = new Chara { id = id, cash = Master.Int(row, "first_cash", 1000), loadouts = u.loadouts,
				physical = new List<Physical> { new Physical { id = id } },
				ticket_s = new Ticket { max = 5, rec = Master.Const(20, 300) }, ticket_m = new Ticket { max = 5, rec = Master.Const(21, 300) } };
			FillTicket(c.ticket_s); FillTicket(c.ticket_m);
			var first = Master.Ints(row, "first_loadouts");
			if (row == null) first = new List<int> { 101, 102, 103 };
			foreach (int l in first.Where(l => l > 0 && !u.loadouts.Any(x => x.id == l)))
				u.loadouts.Add(new Loadout { id = l, time = Now });
			c.eq_loadouts = first.Concat(Enumerable.Repeat(0, Math.Max(0, Master.Int(row, "first_slot", 3) - first.Count))).ToList();
			foreach (string k in new[] { "first_head_armour", "first_body_armour", "first_acces_armour" })
			{
				int a = Master.Int(row, k, row == null ? 1100 + 100 * (k[6] == 'h' ? 0 : k[6] == 'b' ? 1 : 2) + id : 0);
				if (a <= 0) continue;
				var arm = u.AddArmour(a);
				arm.eq_charas.Add(id);
				c.eq_armours.Add(arm.dbid);
			}
			u.charas.Add(c);
		}
		u.AddPresent(GOLD, 100, "Welcome");
		u.Titles();
		return u;
	}

	public static string Token(int bytes) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant(); }
}

class LoadoutSell { public int id; public int cash; }
class RewardResult
{
	public List<Armour> armours; public List<Loadout> loadouts; public List<int> titles; public List<Item> items;
	public Gold gold; public int cash; public object dailymission; public List<LoadoutSell> loadout_sell = new List<LoadoutSell>();
}

static class Store
{
	public static readonly object Lock = new object();
	public static readonly Dictionary<int, User> Users = new Dictionary<int, User>();
	public static readonly Dictionary<string, int> Devices = new Dictionary<string, int>();
	static int nextUid = 100000001;	// player IDs have nine digits (the friend search takes exactly nine)

	public static User Login(string cid)
	{
		int uid;
		if (cid != null && Devices.TryGetValue(cid, out uid)) return Users[uid];
		var u = User.Create(nextUid++, cid);
		Users[u.uid] = u;
		if (cid != null) Devices[cid] = u.uid;
		var npc = Users.Values.FirstOrDefault(x => x.npc);
		if (npc != null) u.offers.Add(npc.uid);
		return u;
	}

	public static void AddNpcs()
	{
		string[] names = { "Alpha", "Bravo", "Charlie" };
		for (int i = 0; i < names.Length; i++)
		{
			var u = User.Create(900000001 + i, null);
			u.npc = true; u.name = names[i]; u.tutorial_state = 902; u.message = "Stand-in player";
			u.current = u.charas[i % u.charas.Count].id;
			Users[u.uid] = u;
		}
	}
}
