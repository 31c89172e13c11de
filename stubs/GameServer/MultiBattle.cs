// Stand-in for the game's server: the multi-battle WebSocket. Rooms of four: random matching
// pairs the players who ask for the same battle, a created room has a 6-digit code others join by; places left when the
// matching time runs out are filled with the stand-in's own players, played by the host. The server relays the
// battle messages (damage, spawns, bursts, rescues, moves, chat) to every player of the room, keeps the life of players
// and enemies, ends the battle (boss down or time up) and hands out the results.
// Message out: {"e_name":"<event>","e_id":<id of the request, 0 for a notify>,"response":{...,"error":"0"},"gz":0}.
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// Each socket message is handled under Store.Lock, its reply and pushes queued in an outbox and
/// sent after the lock, serialized per connection by its gate. A one-second timer counts down the
/// counter slot of each room's state and moves the room on when it runs out, from FRIEND through
/// ALL, READY, BATTLE and RESULT to FINISH. Members leaving after matching keep their place
/// unconnected, and the host is the connected member with the lowest place. Reward pays each member
/// at most once, guarded by done. Enemies are added only from spawns reported under host, with ids
/// the room hands out.
/// </summary>
static class MultiBattle
{
	const int FRIEND = 0, ALL = 1, READY = 2, BATTLE = 3, RESULT = 4, FINISH = 5, STORY = 1;
	const int FriendWait = 60, ReadyWait = 30, ResultWait = 15, RespawnWait = 10;

	class Conn { public WebSocket ws; public int uid; public Room room; public readonly SemaphoreSlim gate = new SemaphoreSlim(1, 1); }
	class WsUser { public int uid; public int host; public int connect; public int progress; public int hp; public int point; public int room; public int pos; public int state; public int target; public int slot; }
	class Member { public User u; public Chara c; public Conn conn; public WsUser st; public int place, maxHp, deadAt, kills, good, cashBase; public bool done; }
	class Room
	{
		public int code, roomCode, bid, state, result, no, nextEnemy = 1, nextDown = 1, kills;
		public int[] counter = new int[4]; public JsonObject row; public Dictionary<string, object> wave;
		public List<Member> members = new List<Member>();
		public List<JsonObject> enemys = new List<JsonObject>(), spawns = new List<JsonObject>(), burst = new List<JsonObject>(), rescue = new List<JsonObject>(), chat = new List<JsonObject>();
		public IEnumerable<Member> Humans { get { return members.Where(m => m.conn != null); } }
	}

	static readonly List<Room> Rooms = new List<Room>();
	static Timer timer;

	public static void Start() { timer = new Timer(_ => Tick(), null, 1000, 1000); }

	public static async Task Accept(HttpContext ctx)
	{
		if (!ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 400; return; }
		var conn = new Conn { ws = await ctx.WebSockets.AcceptWebSocketAsync() };
		var buf = new byte[1 << 16];
		try
		{
			while (conn.ws.State == WebSocketState.Open)
			{
				var ms = new MemoryStream();
				WebSocketReceiveResult res;
				do { res = await conn.ws.ReceiveAsync(buf, CancellationToken.None); ms.Write(buf, 0, res.Count); } while (!res.EndOfMessage && res.MessageType != WebSocketMessageType.Close);
				if (res.MessageType == WebSocketMessageType.Close) { await conn.ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None); break; }
				var outbox = new List<(Conn, string)>();
				lock (Store.Lock) Receive(conn, Encoding.UTF8.GetString(ms.ToArray()), outbox);
				await Send(outbox);
			}
		}
		catch (WebSocketException) { }
		var o = new List<(Conn, string)>();
		lock (Store.Lock) Leave(conn, o);
		await Send(o);
	}

	static async Task Send(List<(Conn c, string text)> outbox)
	{
		foreach (var (c, text) in outbox)
		{
			await c.gate.WaitAsync();
			try { if (c.ws.State == WebSocketState.Open) await c.ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None); }
			catch (WebSocketException) { }
			finally { c.gate.Release(); }
		}
	}

	static void Tick()
	{
		var outbox = new List<(Conn, string)>();
		lock (Store.Lock) foreach (var r in Rooms.ToList()) Step(r, outbox);
		Send(outbox).Wait();
	}

	static string Message(string name, int id, JsonObject response)
	{
		return "{\"e_name\":\"" + name + "\",\"e_id\":" + id + ",\"response\":" + response.ToJsonString(Api.Json) + ",\"gz\":0}";
	}

	static JsonObject Node(object o) { return JsonSerializer.SerializeToNode(o, o.GetType(), Api.Json).AsObject(); }

	static void Receive(Conn conn, string text, List<(Conn, string)> outbox)
	{
		JsonObject msg, q;
		try { msg = JsonNode.Parse(text) as JsonObject; } catch (JsonException) { return; }
		if (msg == null) return;
		string name = (string)msg["e_name"];
		int id = Master.Int(msg, "e_id");
		q = msg["request"] as JsonObject ?? new JsonObject();
		var pushes = new List<(Conn, string)>();
		JsonObject res;
		try
		{
			if (!Store.Users.ContainsKey(Master.Int(q, "uid"))) throw new ApiError(Api.NoUser);
			conn.uid = Master.Int(q, "uid");
			object o = Handle(conn, name, q, pushes);
			res = Node(o ?? new object());
			res["error"] = "0";
		}
		catch (ApiError e) { res = new JsonObject { ["error"] = e.Code.ToString() }; }
		Console.WriteLine("ws " + name + " uid=" + conn.uid + " error=" + res["error"]);
		outbox.AddRange(pushes);
		outbox.Add((conn, Message(name, id, res)));
	}

	static Member Me(Conn conn) { return conn.room?.members.FirstOrDefault(m => m.conn == conn); }

	static object Handle(Conn conn, string name, JsonObject q, List<(Conn, string)> o)
	{
		var me = Me(conn);
		var room = conn.room;
		switch (name)
		{
			case "mb_connect": return null;
			case "mb_entry": return Entry(conn, q, o);
			case "send_matching":
				if (me == null) return null;
				if (Master.Int(q, "all_matching") != 0) { if (room.state == FRIEND) GoAll(room); Notify(room, "notify_matching", o); }
				else Leave(conn, o);
				return null;
			case "send_ready":
				if (me == null || room.state != READY) return null;
				me.st.progress = Master.Int(q, "progress");
				if (room.Humans.All(m => m.st.progress >= 10000)) StartBattle(room, o); else Notify(room, "notify_ready", o);
				return null;
			case "send_battle":
				if (me != null && room.state == BATTLE) { Battle(room, q, o); if (room.state == BATTLE) Notify(room, "notify_battle", o); }
				return null;
			case "send_result":
				if (me == null || room.state < RESULT) return null;
				Reward(room, me);
				if (room.Humans.All(m => m.done)) Finish(room, o); else Results(room, o, me);
				return new { result_res = new { reward_star = (object)null, reward_result = me.u.Result() } };
			case "send_good":
				var target = room?.members.FirstOrDefault(m => m.u.uid == Master.Int(q, "target_uid"));
				if (target != null && target != me) { target.good++; if (room.state == FINISH) Results(room, o); }
				return null;
		}
		throw new ApiError(Api.BadInput);
	}

	// room 0: random matching, 1: create a room, any other: join the room of that code.
	static object Entry(Conn conn, JsonObject q, List<(Conn, string)> o)
	{
		if (conn.room != null) Leave(conn, o);
		var u = Store.Users[conn.uid];
		int bid = Master.Int(q, "bid"), code = Master.Int(q, "room");
		var c = u.GetChara(Master.Int(q, "m_cid")) ?? u.Cur();
		Room room;
		if (code == 0) room = Rooms.FirstOrDefault(r => r.state == ALL && r.bid == bid && r.members.Count < 4);
		else if (code == 1) room = null;
		else { room = Rooms.FirstOrDefault(r => r.code == code && r.state == FRIEND && r.members.Count < 4); if (room == null) throw new ApiError(Api.NoRoom); }
		var row = Master.Row("BattleMulti", room?.bid ?? bid);
		bool free = Master.Int(q, "support") == 1 && u.mbCleared.Contains(room?.bid ?? bid);
		if (!free && !u.UseTicket(c.ticket_m, Master.Int(row, "ticket_cost", 1))) throw new ApiError(Api.NoTicket);
		if (room == null)
		{
			room = new Room { bid = bid, row = row, state = code == 1 ? FRIEND : ALL, roomCode = 1 };
			if (code == 1)
			{
				do room.code = Random.Shared.Next(100000, 1000000); while (Rooms.Any(r => r.code == room.code));
				room.roomCode = room.code; room.counter[0] = FriendWait;
			}
			else room.counter[1] = Master.Const(62, 10);
			Rooms.Add(room);
		}
		Join(room, u, c, conn);
		if (room.members.Count >= 4) Ready(room, o); else Notify(room, "notify_matching", o);
		return new { ticket_m = c.ticket_m, cash = c.cash };
	}

	static void Join(Room room, User u, Chara c, Conn conn)
	{
		int max = Master.Int(Master.Rows("ChaLv").FirstOrDefault(x => Master.Int(x, "id") == c.id && Master.Int(x, "lv") == c.clv), "life", 1000);
		int place = Enumerable.Range(0, 4).First(p => !room.members.Any(m => m.place == p));
		room.members.Add(new Member { u = u, c = c, conn = conn, place = place, maxHp = max, st = new WsUser { uid = u.uid, connect = conn != null ? 1 : 0, hp = max } });
		if (conn != null) conn.room = room;
		Host(room);
	}

	static void Host(Room room)
	{
		var host = room.Humans.OrderBy(m => m.place).FirstOrDefault();
		room.members.ForEach(m => m.st.host = m == host ? 1 : 0);
	}

	static void Leave(Conn conn, List<(Conn, string)> o)
	{
		var room = conn.room; var me = Me(conn);
		conn.room = null;
		if (room == null || me == null) return;
		if (room.state <= ALL) room.members.Remove(me);
		else { me.conn = null; me.st.connect = 0; }
		if (!room.Humans.Any()) { Rooms.Remove(room); return; }
		Host(room);
		Notify(room, room.state <= ALL ? "notify_matching" : room.state == READY ? "notify_ready" : room.state == FINISH ? "notify_result" : "notify_battle", o);
	}

	static void GoAll(Room room)
	{
		room.state = ALL; room.roomCode = 0; room.counter[1] = Master.Const(62, 10);
	}

	// The places left are taken by the stand-in's own players (connect 0: the host plays them).
	static void Ready(Room room, List<(Conn, string)> o)
	{
		foreach (var npc in Store.Users.Values.Where(x => x.npc).ToList())
			if (room.members.Count < 4 && !room.members.Any(m => m.u == npc)) Join(room, npc, npc.Cur(), null);
		room.state = READY; room.counter[2] = ReadyWait;
		room.wave = Api.Wave();
		room.wave.Remove("gold_enemy"); room.wave.Remove("gold_enemy_id"); room.wave.Remove("goldenemy_goal");
		Notify(room, "notify_ready", o);
	}

	static void StartBattle(Room room, List<(Conn, string)> o)
	{
		room.state = BATTLE; room.counter[3] = Master.Int(room.row, "timeout", 180);
		Notify(room, "notify_battle", o);
	}

	static void End(Room room, bool win, List<(Conn, string)> o)
	{
		room.state = RESULT; room.result = win ? 1 : 2; room.counter[2] = ResultWait;
		Notify(room, "notify_battle", o);
	}

	// A win pays the battle's cash_reward and exp_reward; the points count for the weekly and character rankings.
	static void Reward(Room room, Member m)
	{
		if (m.done) return;
		m.done = true;
		if (m.u.npc) return;
		if (room.result == 1)
		{
			m.u.mbCleared.Add(room.bid);
			m.cashBase = Master.Int(room.row, "cash_reward", 100);
			m.c.cash += m.cashBase;
			m.c.exp += Master.Int(room.row, "exp_reward", 10);
			Api.LevelUp(m.c);
		}
		if (m.u.week != Api.Week) { m.u.week = Api.Week; m.u.weekPoints = 0; m.u.warPoints = new int[3]; }
		m.u.weekPoints += m.st.point;
		int field = Api.Events.Contains(5) ? Api.Fields(m.u).IndexOf(room.bid) : -1;
		if (field >= 0) m.u.warPoints[field] += m.st.point;
		m.u.charaPoints[m.c.id] = m.u.charaPoints.GetValueOrDefault(m.c.id) + m.st.point;
		m.u.multis++;
	}

	static void Finish(Room room, List<(Conn, string)> o)
	{
		room.members.ForEach(m => Reward(room, m));
		room.state = FINISH;
		Results(room, o);
	}

	static void Step(Room room, List<(Conn, string)> o)
	{
		switch (room.state)
		{
			case FRIEND: if (--room.counter[0] <= 0) GoAll(room); Notify(room, "notify_matching", o); break;
			case ALL: if (--room.counter[1] <= 0) Ready(room, o); else Notify(room, "notify_matching", o); break;
			case READY: if (--room.counter[2] <= 0) StartBattle(room, o); else Notify(room, "notify_ready", o); break;
			case BATTLE:
				foreach (var m in room.members.Where(m => m.st.hp == 0 && m.deadAt + RespawnWait <= User.Now)) m.st.hp = m.maxHp;
				if (--room.counter[3] <= 0) End(room, Master.Int(room.row, "bossenemy") == 0 && Master.Int(room.row, "type") != STORY, o);
				else Notify(room, "notify_battle", o);
				break;
			case RESULT: if (--room.counter[2] <= 0) Finish(room, o); break;
		}
	}

	static JsonArray Arr(JsonObject q, string key) { return q[key] as JsonArray ?? new JsonArray(); }

	static JsonObject Enemy(Room room, int id) { return room.enemys.FirstOrDefault(e => Master.Int(e, "id") == id); }

	static WsUser UserSt(Room room, int uid) { return room.members.FirstOrDefault(m => m.u.uid == uid)?.st; }

	static void Add(Room room, List<JsonObject> list, JsonNode e)
	{
		var copy = e.DeepClone().AsObject();
		copy["no"] = ++room.no;
		list.Add(copy);
		if (list.Count > 100) list.RemoveAt(0);
	}

	// send_battle: apply what the sender reports; the boss down (bossenemy) or the kill count of a story battle (type 1) wins.
	static void Battle(Room room, JsonObject q, List<(Conn, string)> o)
	{
		foreach (var d in Arr(q, "damages").OfType<JsonObject>())
		{
			var owner = room.members.FirstOrDefault(m => m.u.uid == Master.Int(d, "uid"));
			foreach (var x in Arr(d, "users").OfType<JsonObject>())
			{
				var m = room.members.FirstOrDefault(y => y.u.uid == Master.Int(x, "uid"));
				if (m == null || m.st.hp == 0) continue;
				m.st.hp = Math.Clamp(m.st.hp - Master.Int(x, "damage"), 0, m.maxHp);
				if (m.st.hp == 0) m.deadAt = User.Now;
			}
			foreach (var x in Arr(d, "enemys").OfType<JsonObject>())
			{
				var e = Enemy(room, Master.Int(x, "id"));
				if (e == null || Master.Int(e, "hp") == 0) continue;
				int dmg = Master.Int(x, "damage"), hp = Math.Max(0, Master.Int(e, "hp") - dmg);
				e["hp"] = hp;
				e["down_hp"] = Master.Int(e, "down_hp") + Master.Int(x, "down_hp_dmg");
				foreach (var dd in Arr(x, "downs").OfType<JsonObject>())
					foreach (var down in Arr(e, "downs").OfType<JsonObject>().Where(y => Master.Int(y, "id") == Master.Int(dd, "id")))
						down["hp"] = Master.Int(down, "hp") + Master.Int(dd, "damage");
				if (owner != null) owner.st.point += dmg;
				if (hp > 0) continue;
				room.kills++;
				if (owner != null) owner.kills++;
				int boss = Master.Int(room.row, "bossenemy"), kill = Master.Int(room.row, "killvalue");
				if ((boss != 0 && Master.Int(e, "enemy_id") == boss) || (Master.Int(room.row, "type") == STORY && kill > 0 && room.kills >= kill)) { End(room, true, o); return; }
			}
		}
		if (q["burst"] is JsonObject burst) Add(room, room.burst, burst);
		foreach (var s in Arr(q["host"] as JsonObject ?? new JsonObject(), "spawn").OfType<JsonObject>())
		{
			var copy = s.DeepClone().AsObject();
			copy["no"] = ++room.no; copy["id"] = room.nextEnemy++;
			var downs = new JsonArray();
			foreach (var down in Arr(copy, "downs").OfType<JsonObject>()) { down["id"] = room.nextDown++; downs.Add(new JsonObject { ["id"] = Master.Int(down, "id"), ["hp"] = 0 }); }
			room.spawns.Add(copy);
			room.enemys.Add(new JsonObject { ["id"] = Master.Int(copy, "id"), ["enemy_id"] = Master.Int(copy, "enemy_id"), ["hp"] = Master.Int(copy, "hp"), ["downs"] = downs,
				["pos"] = Master.Int(copy, "pos"), ["state"] = 0, ["target"] = 0, ["slot"] = 0, ["timing"] = 0, ["down_hp"] = 0 });
		}
		foreach (var x in Arr(q, "rescue").OfType<JsonObject>())
		{
			Add(room, room.rescue, x);
			var m = room.members.FirstOrDefault(y => y.u.uid == Master.Int(x, "target_uid"));
			if (m != null) m.st.hp = m.maxHp;
		}
		if (q["room"] is JsonObject move && UserSt(room, Master.Int(move, "uid")) is WsUser mover) mover.room = Master.Int(move, "room");
		foreach (var x in Arr(q, "chat").OfType<JsonObject>()) Add(room, room.chat, x);
		foreach (var x in Arr(q, "move").OfType<JsonObject>()) if (UserSt(room, Master.Int(x, "uid")) is WsUser st) st.pos = Master.Int(x, "pos");
		foreach (var x in Arr(q, "ud_users").OfType<JsonObject>())
			if (UserSt(room, Master.Int(x, "uid")) is WsUser st) { st.pos = Master.Int(x, "pos"); st.state = Master.Int(x, "state"); st.target = Master.Int(x, "target"); st.slot = Master.Int(x, "slot"); }
		foreach (var x in Arr(q, "ud_enemys").OfType<JsonObject>())
		{
			var e = Enemy(room, Master.Int(x, "id"));
			if (e != null) foreach (var k in new[] { "pos", "state", "target", "slot", "timing" }) e[k] = Master.Int(x, k);
		}
	}

	static object System(Room room) { return new { mb_state = room.state, counter = room.counter, mburl = "", mb_result = room.result }; }

	static object Matching(Member m, User to)
	{
		return new { uid = m.u.uid, name = m.u.name, chara = m.c.id, clv = m.c.clv, physical = m.c.physical,
			eq_loadouts = m.c.eq_loadouts.Select(id => m.u.loadouts.FirstOrDefault(l => l.id == id)).Where(l => l != null).ToList(),
			eq_armours = m.u.armours.Where(a => m.c.eq_armours.Contains(a.dbid)).ToList(),
			ai = new { atk = 100, avg = 80, hide = 30, idle = 40, mov = 5, reload = 20, loadouts = new List<object>() },
			place = m.place, title = m.u.title, relation = to.friends.Contains(m.u.uid) ? 1 : 0, message = m.u.message };
	}

	static void Notify(Room room, string name, List<(Conn, string)> o)
	{
		if (name == "notify_result") { Results(room, o); return; }
		foreach (var to in room.Humans)
		{
			JsonObject res;
			var users = room.members.OrderBy(m => m.place).Select(m => m.st).ToList();
			if (name == "notify_battle")
				res = Node(new { system = System(room), users, enemys = room.enemys, burst = room.burst, host = new { spawn = room.spawns }, rescue = room.rescue, chat = room.chat });
			else
			{
				res = Node(new { system = System(room), match_users = room.members.OrderBy(m => m.place).Select(m => Matching(m, to.u)).ToList(), wave = room.wave, users,
					war_ene_users = (object)null, war_scene = (object)null });
				if (name == "notify_matching") { res["room_code"] = room.roomCode; res["room_state"] = room.members.Count >= 4 ? 1 : 0; }
			}
			res["error"] = "0";
			o.Add((to.conn, Message(name, 0, res)));
		}
	}

	static void Results(Room room, List<(Conn, string)> o, Member only = null)
	{
		var order = room.members.OrderByDescending(m => m.st.point).ThenBy(m => m.place).ToList();
		var users = room.members.OrderBy(m => m.place).Select(m => new { uid = m.u.uid, rank = 1 + order.Count(x => x.st.point > m.st.point), point = m.st.point, good = m.good }).ToList();
		foreach (var m in room.Humans.Where(m => only == null || m == only))
		{
			var ev = Enumerable.Range(0, 3).Select(i => i < Api.Events.Length && Api.Events[i] >= 3 ? Api.EventPoints(m.u, Api.Events[i], m.st.point, "final") : null).ToList();
			var result = new { kill_enemy = room.members.OrderBy(x => x.place).Select(x => x.kills).ToList(), point = m.st.point,
				point_calc = new { boss_dmg = 0, boss_dmg_p = 0, zako_kill = m.kills, zako_kill_p = m.st.point, down_dmg = 0, down_dmg_p = 0, rescue = 0, rescue_p = 0, last_shot = 0, last_shot_p = 0, first_contact_p = 0 },
				cash_base = m.cashBase, cash_sub = 0, cash_ability = 0, cash_first = 0, cash = m.c.cash, first_rewards = new List<object>(), clear_rewards = new List<Reward>(),
				lottery_result = new { rewards = new List<Reward>(), reward_result = (object)null }, ev0_result = ev[0], ev1_result = ev[1], ev2_result = ev[2], character = m.c };
			var res = Node(new { system = System(room), users, result });
			res["error"] = "0";
			o.Add((m.conn, Message("notify_result", 0, res)));
		}
	}
}
