// Stand-in for the Project Heist game server: the map's rules and the hot cash's burn time.
using System;
using System.Linq;

public static partial class Rules
{
	// Rule: hot cash burns an hour after it was got (hotcash_time); BURN_TIME tells the seconds left,
	// 0 once it has burnt or when the account holds none.
	public static readonly TimeSpan HotCashLife = TimeSpan.FromHours (1);

	public static int BurnTime (Account a, DateTime now)
	{
		if (a.HotCash <= 0)
			return 0;
		return Math.Max (0, (int)(a.HotCashTime + HotCashLife - now).TotalSeconds);
	}

	// Rule: a hood's gas station (shops 6-10, GET_SHOP_INFO's shopid) has its scratch-off tickets (ScratchOffs) to play,
	// less those sold out for this player.
	public static int PlayableTickets (Account a, int shopId, DateTime now)
	{
		return ScratchOffs.Count (t => t.ShopId == shopId && TicketTimeLeft (a, t.TicketId, now) == 0);
	}

	// Rule: the players one can rob at a hood's gas station are the others inside it (locationid that shop, is_inside).
	public static int RobbablePlayers (ServerState state, Account a, int shopId)
	{
		return state.Accounts.FindAll (x => x != a && x.LocationId == shopId && x.IsInside).Count;
	}
}
