// Stand-in for the game's server: the shop. Gold bought with real money is never granted: both store receipts
// are refused as unpaid. Items are bought with gold (List_Item / List_ShopItem prices) and used here.
static partial class Api
{
	static object ShopCash(Req r)
	{
		var c = CharaOf(r);
		var row = Master.Row("ShopCash", r.I("cash_id"));
		Need(row != null || Master.Rows("ShopCash").Count == 0, BadInput);
		Need(r.u.SpendGold(Master.Int(row, "gold", 10)), NoGold);
		c.cash += Master.Int(row, "cash", 1000);
		return new { cash = c.cash, gold = r.u.gold };
	}

	static object ShopGold(Req r) { throw new ApiError(Unpaid); }

	static object ItemBuy(Req r)
	{
		int id = r.I("item_id");
		var row = Master.Row("Item", id);
		Need(row != null || Master.Rows("Item").Count == 0, BadInput);
		Need(r.u.SpendGold(Master.Int(row, "gold", 10)), NoGold);
		r.u.AddItem(id, 1);
		return new { gold = r.u.gold, items = r.u.items };
	}

	static object ItemSetBuy(Req r)
	{
		var row = Master.Row("ShopItem", r.I("id"));
		Need(row != null, BadInput);
		Need(r.u.SpendGold(Master.Int(row, "gold")), NoGold);
		r.u.AddItem(Master.Int(row, "item_id"), Math.Max(1, Master.Int(row, "num", 1)));
		return new { gold = r.u.gold, items = r.u.items };
	}

	// Item types 2 / 3 / 4 fill the single / multi / both tickets of the current character; others are only used up.
	static object ItemUse(Req r)
	{
		int id = r.I("item_id");
		Need(r.u.UseItem(id, 1), NoItem);
		int type = Master.Int(Master.Row("Item", id), "type", id == 100 ? 2 : id == 101 ? 3 : id == 102 ? 4 : 0);
		var c = r.u.Cur();
		if (type == 2 || type == 4) User.FillTicket(c.ticket_s);
		if (type == 3 || type == 4) User.FillTicket(c.ticket_m);
		return new { ticket_s = c.ticket_s, ticket_m = c.ticket_m, gold = r.u.gold, items = r.u.items };
	}
}
