// Stand-in for the game's server: user detail, title and message, and friends (requests, offers, accept, reject,
// release). The stand-in's own players (Alpha, Bravo, Charlie) accept a request at once.
static partial class Api
{
	/// <summary>
	/// Builds profiles of other users and keeps friend lists matched on both sides. Body armour is
	/// the equipped one of type 2, else the second, else the first. MakeFriends checks both
	/// FriendMax limits, links both users and drops their offers; FriendRequest uses it for npc
	/// users or the target's pending offer.
	/// </summary>
	static object OtherUser(User o)
	{
		var c = o.Cur();
		var eq = o.armours.Where(a => c.eq_armours.Contains(a.dbid)).ToList();
		var body = eq.FirstOrDefault(a => Master.Int(Master.Row("Armour", a.id), "type") == 2) ?? eq.Skip(1).FirstOrDefault() ?? eq.FirstOrDefault();
		return new { uid = o.uid, name = o.name, title = o.title, chara = c.id, lv = c.clv, login = o.login, eq_armour_body = body, message = o.message };
	}

	static object UserDetail(Req r)
	{
		var o = Other(r.I("target_uid"));
		var c = o.Cur();
		var user = new { uid = o.uid, name = o.name, title = o.title, chara = c.id, lv = c.clv, progress = o.progress, single = o.singles, multi = o.multis,
			message = o.message, relation = r.u.friends.Contains(o.uid) ? 1 : 0,
			eq_loadouts = c.eq_loadouts.Select(id => o.loadouts.FirstOrDefault(l => l.id == id)).Where(l => l != null).ToList(),
			eq_armours = o.armours.Where(a => c.eq_armours.Contains(a.dbid)).ToList() };
		return new { user, current_time = User.Now };
	}

	static object TitleSet(Req r)
	{
		int id = r.I("title_id");
		Need(r.u.titles.Contains(id), BadInput);
		r.u.title = id;
		return null;
	}

	static object MessageSet(Req r)
	{
		string m = r.S("message") ?? "";
		Need(m.Length <= Master.Const(8, 40), BadInput);
		r.u.message = m;
		return null;
	}

	static object TitleProgress(Req r)
	{
		var progress = Master.Ids("Title", 1).Select(id => new { id, progress = Math.Min(r.u.TitleCount(id), Master.Int(Master.Row("Title", id), "terms_goal")) }).ToList();
		return new { titles = r.u.Titles(), title_progress = progress };
	}

	static object FriendList(Req r)
	{
		return new { friends = r.u.friends.Select(id => OtherUser(Store.Users[id])).ToList(), friend_offer_num = r.u.offers.Count, current_time = User.Now };
	}

	static object FriendOffers(Req r)
	{
		int limit = r.I("limit");
		var offers = r.u.offers.Skip(r.I("offset")).Take(limit > 0 ? limit : r.u.offers.Count).Select(id => OtherUser(Store.Users[id])).ToList();
		return new { friend_offers = offers, current_time = User.Now, friend_offer_num = r.u.offers.Count };
	}

	static void MakeFriends(User a, User b)
	{
		Need(!a.friends.Contains(b.uid), FriendAlready);
		Need(a.friends.Count < FriendMax, FriendMine);
		Need(b.friends.Count < FriendMax, FriendTheirs);
		a.friends.Add(b.uid); b.friends.Add(a.uid);
		a.offers.Remove(b.uid); b.offers.Remove(a.uid);
	}

	static object FriendAccept(Req r)
	{
		var o = Other(r.I("target_uid"));
		Need(r.u.offers.Contains(o.uid) || r.u.friends.Contains(o.uid), BadInput);
		MakeFriends(r.u, o);
		return null;
	}

	static object FriendReject(Req r) { r.u.offers.Remove(r.I("target_uid")); return null; }

	static object FriendRequest(Req r)
	{
		var o = Other(r.I("target_uid"));
		Need(o != r.u, BadInput);
		if (o.npc || r.u.offers.Contains(o.uid)) MakeFriends(r.u, o);
		else
		{
			Need(!r.u.friends.Contains(o.uid), FriendAlready);
			Need(r.u.friends.Count < FriendMax, FriendMine);
			Need(o.friends.Count < FriendMax, FriendTheirs);
			if (!o.offers.Contains(r.u.uid)) o.offers.Add(r.u.uid);
		}
		return null;
	}

	static object FriendRelease(Req r)
	{
		var o = Other(r.I("target_uid"));
		r.u.friends.Remove(o.uid); o.friends.Remove(r.u.uid);
		return null;
	}
}
