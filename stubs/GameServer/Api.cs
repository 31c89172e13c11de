// Stand-in for the game's server: the *.cgi commands. The body is the raw JSON the client posts; the answer is
// a JSON object with "error":"0", or only "error":"<code>" when the command is refused.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

class ApiError : Exception { public readonly int Code; public ApiError(int code) { Code = code; } }

class Req
{
	public JsonObject q; public User u; public string Base;
	public int I(string key) { return Master.Int(q, key); }
	public string S(string key) { return q[key] is JsonValue v && v.TryGetValue(out string s) ? s : null; }
	public List<int> L(string key) { return Master.Ints(q, key); }
	public JsonObject O(string key) { return q[key] as JsonObject; }
}

static partial class Api
{
	// Error codes: those the client checks and a few of the server's own.
	public const int NoUser = 100001, NoItem = 100110, NoTicket = 100210, BadInput = 100300, NoUserFound = 301010,
		HandoverWrong = 300060, HandoverBadPass = 300070, HandoverExpired = 307010, NameBad = 120122, NameTaken = 120123,
		NoGachaCoin = 401010, NoRoom = 600010, FriendAlready = 703010, FriendMine = 703030, FriendTheirs = 703040,
		NoGold = 801010, NoCash = 801020, Unpaid = 802010, SerialUsed = 900030, SerialUnknown = 903030;
	static int FriendMax { get { return Master.Const(6, 50); } }

	public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	static readonly HashSet<string> Open = new HashSet<string> { "patch", "clienttext", "login_queue", "prelogin", "login", "user_handover" };
	static readonly Dictionary<string, Func<Req, object>> Commands = new Dictionary<string, Func<Req, object>>
	{
		{ "patch", Patch }, { "clienttext", ClientText }, { "login_queue", LoginQueue }, { "prelogin", PreLogin }, { "login", Login },
		{ "start", Start }, { "user_handover", Handover }, { "user_handover_id", HandoverId }, { "user_handover_passwd_set", HandoverPassword },
		{ "regist", Regist }, { "user_tutorial_set", Tutorial }, { "setting_push_off", PushOff },
		{ "home_top_page", TopPage }, { "home_info_list", InfoList }, { "home_present_list", PresentList }, { "home_present_receive", PresentReceive },
		{ "home_dailymission", DailyMission }, { "event_list", EventList }, { "serialcode_list", SerialList }, { "serialcode_use", SerialUse },
		{ "user_statistics_record", Empty },
		{ "character_list", CharaList }, { "character_set", CharaSet }, { "character_loadout_set", LoadoutSet },
		{ "character_armour_set", ArmourSet }, { "character_loadout_unlock", LoadoutUnlock }, { "character_ability_unlock", AbilityUnlock },
		{ "character_armour_reinforce", ArmourReinforce }, { "character_armour_evolution", ArmourEvolve }, { "character_armour_sale", ArmourSell },
		{ "gacha_list", GachaList }, { "gacha_lottery", GachaLottery },
		{ "single_battle_stage_list", SbList }, { "single_battle_support_list", SbSupport }, { "single_battle_stage_start", SbStart },
		{ "single_battle_stage_clear", SbClear }, { "single_battle_stage_chain_finish", SbFinish }, { "single_battle_ticket_recovery", SbTicket },
		{ "single_battle_stage_continue", SbContinue }, { "single_battle_eval_reward_info", SbStarReward }, { "home_battle_info", BattleInfo },
		{ "mb_info", MbInfo }, { "mb_ticket_recovery", MbTicket }, { "ranking_border_info", RankingBorder }, { "ranking_reward_info", RankingReward },
		{ "ranking_chara_info", RankingChara }, { "mb_rvr_info", WarInfo }, { "mb_rvr_invest", WarInvest }, { "mb_rvr_ranking", WarRanking },
		{ "user_detail", UserDetail }, { "user_title_set", TitleSet }, { "user_message_set", MessageSet }, { "user_title_progress", TitleProgress },
		{ "friend_list", FriendList }, { "friend_request_list", FriendOffers }, { "friend_request_accept", FriendAccept },
		{ "friend_request_reject", FriendReject }, { "friend_request", FriendRequest },
		{ "friend_release", FriendRelease },
		{ "shop_cash_charge", ShopCash }, { "shop_gold_charge_ios", ShopGold }, { "shop_gold_charge_android", ShopGold },
		{ "shop_item_purchase", ItemBuy }, { "shop_item_set_purchase", ItemSetBuy }, { "shop_item_use", ItemUse },
	};

	// POST <anything>/<command>.cgi[/]: the prelogin and login URLs end in "/".
	public static async Task Handle(HttpContext ctx)
	{
		string path = ctx.Request.Path.Value.TrimEnd('/');
		string cmd = path.Substring(path.LastIndexOf('/') + 1);
		if (cmd.EndsWith(".cgi")) cmd = cmd.Substring(0, cmd.Length - 4);
		if (cmd == "loginm") cmd = "login";
		Func<Req, object> f;
		if (!Commands.TryGetValue(cmd, out f)) { ctx.Response.StatusCode = 404; return; }
		string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
		var r = new Req { Base = "https://" + ctx.Request.Host.Value };
		JsonObject res;
		try
		{
			r.q = (body.Length > 0 ? JsonNode.Parse(body) : null) as JsonObject ?? new JsonObject();
			lock (Store.Lock)
			{
				if (!Open.Contains(cmd) && !Store.Users.TryGetValue(r.I("uid"), out r.u)) throw new ApiError(NoUser);
				object o = f(r) ?? new object();
				res = JsonSerializer.SerializeToNode(o, o.GetType(), Json).AsObject();
				res["error"] = "0";
			}
		}
		catch (ApiError e) { res = new JsonObject { ["error"] = e.Code.ToString() }; }
		catch (JsonException) { res = new JsonObject { ["error"] = BadInput.ToString() }; }
		Console.WriteLine(cmd + " uid=" + (r.u?.uid ?? 0) + " error=" + res["error"]);
		ctx.Response.ContentType = "application/json; charset=utf-8";
		await ctx.Response.WriteAsync(res.ToJsonString(Json));
	}

	static object Empty(Req r) { return null; }

	static void Need(bool ok, int code) { if (!ok) throw new ApiError(code); }

	static User Other(int uid) { User o; Need(Store.Users.TryGetValue(uid, out o), NoUserFound); return o; }

	static void SpendCash(Chara c, int n) { Need(c.cash >= n, NoCash); c.cash -= n; }
}
