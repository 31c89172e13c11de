// Stand-in for the game's server: patch, texts, the login chain, hand-over, name, tutorial and push settings.
// Every URL handed back is built from the request's own host and port.
using System.Text.Json;

static partial class Api
{
	static object Patch(Req r)
	{
		return new { asset_url = r.Base + "/assets/", main_url = r.Base + "/prelogin.cgi", app_url = "", asset_ver = Master.Data.Version, asset_cach_size = 50 };
	}

	// 1 terms of use (shown as text), 10005 event web view (JSON), the rest a page address (legal texts, site, store).
	static object ClientText(Req r)
	{
		int id = r.I("id");
		string url = r.Base + "/text/" + id;
		if (id == 1) return new { msg = "Terms of use of the stand-in server." };
		if (id == 10005) return new { msg = JsonSerializer.Serialize(new { webview = url, btn_txt = "", btn_arg = "" }, Json) };
		return new { msg = url };
	}

	static object LoginQueue(Req r) { return new { token_1 = User.Token(16), token_2 = User.Token(16) }; }

	static object PreLogin(Req r) { return new { login = r.Base + "/login/loginm.cgi", psid = User.Token(16) }; }

	static object Login(Req r)
	{
		var u = Store.Login(r.S("cid"));
		u.login = User.Now;
		return new { uid = u.uid, baseurl = r.Base + "/api/", api = "start.cgi" };
	}

	// character: the picked one (character_set), else the first (the client's user data always holds a character:
	// the title's character select and Top2 build it without asking for the list).
	static object Start(Req r)
	{
		var u = r.u;
		return new { uname = u.name, status = u.GetStatus(), character = u.Cur(), armours = u.armours, loadouts = u.loadouts,
			titles = u.titles, items = u.items, current_time = User.Now, push_off = u.push_off };
	}

	static object HandoverId(Req r)
	{
		if (r.u.handId == null) r.u.handId = User.Token(5).ToUpperInvariant();
		return new { id = r.u.handId };
	}

	static object HandoverPassword(Req r)
	{
		string pass = r.S("pass") ?? "";
		Need(pass.Length >= 6 && pass.Length <= 12, HandoverBadPass);
		r.u.handPass = pass;
		r.u.handLimit = User.Now + 7 * 86400;
		return new { limit_time = r.u.handLimit };
	}

	// The device (cid) of the request logs in as the user of the id from now on; the password works once.
	static object Handover(Req r)
	{
		string id = (r.S("id") ?? "").ToUpperInvariant(), cid = r.S("cid");
		var u = Store.Users.Values.FirstOrDefault(x => x.handId == id && x.handPass != null);
		Need(u != null && u.handPass == r.S("pass") && cid != null, HandoverWrong);
		Need(u.handLimit > User.Now, HandoverExpired);
		u.handPass = null;
		Store.Devices[cid] = u.uid;
		return null;
	}

	static object Regist(Req r)
	{
		string name = (r.S("name") ?? "").Trim();
		Need(name.Length > 0 && name.Length <= Master.Const(7, 12) && !name.Any(char.IsControl), NameBad);
		Need(!Store.Users.Values.Any(x => x != r.u && x.name == name), NameTaken);
		r.u.name = name;
		return null;
	}

	// Progress starts again at 0 when the character-select step (401) itself is reached; the later steps the client
	// sends first (501, the greeting after the tutorial battle) keep the tutorial battle's progress.
	static object Tutorial(Req r)
	{
		int state = r.I("tutorial_state");
		if (state > r.u.tutorial_state)
		{
			if (state == 401) r.u.progress = 0;
			r.u.tutorial_state = state;
		}
		return null;
	}

	static object PushOff(Req r) { r.u.push_off = r.I("push_off"); return null; }
}
