// Stand-in for the Project Heist game server: the gas stations' rules (scratch-off tickets, robberies between players).
using System;
using System.Collections.Generic;
using System.Linq;

public class ScratchOff
{
	public int TicketId;
	public int ItemId;			// the item it may win, a subtype
	public int Hood;
	public int ShopId;
	public int Price;
	public int CommonPrize;
	public int GrandPrize;
	public int Chances;			// in % of plays
}

// A robbery going on; kept in memory only.
public class Robbery
{
	public Account Robber;
	public Account Victim;
	public int Share;			// what each tick takes
	public int Taken;
	public int Ticks;
	public DateTime? PoliceCalled;
}

public partial class Account
{
	// when each scratch-off ticket (by id) was last played
	public Dictionary<int, DateTime> TicketPlayTime = new Dictionary<int, DateTime> ();
}

public static partial class Rules
{
	// Rule: the gas station of hood h (shop 5+h) sells four scratch-off tickets, ids 4h-3 .. 4h. Its k-th costs 100*k*h, its
	// common prize is twice the price and its grand prize fifty times; it wins in 40-5k % of plays; the item it may win is the
	// subtype (id-1)%17+1 (cars, houses, guns and masks in turn).
	public static readonly ScratchOff[] ScratchOffs = Enumerable.Range (1, 20).Select (id => {
		int h = (id + 3) / 4, k = id - 4 * (h - 1);
		return new ScratchOff { TicketId = id, ItemId = (id - 1) % 17 + 1, Hood = h, ShopId = h + 5, Price = 100 * k * h,
			CommonPrize = 200 * k * h, GrandPrize = 5000 * k * h, Chances = 40 - 5 * k };
	}).ToArray ();

	// Rule: a ticket played is sold out for RestockTime (6 minutes, as the client's own restock counts), then playable again.
	public static readonly TimeSpan RestockTime = TimeSpan.FromMinutes (6);

	public static int TicketTimeLeft (Account a, int ticketId, DateTime now)
	{
		DateTime played;
		if (!a.TicketPlayTime.TryGetValue (ticketId, out played))
			return 0;
		return Math.Max (0, (int)(played + RestockTime - now).TotalSeconds);
	}

	// Rule: a ticket that is playable and that the wallet can pay is played: its price is taken and it sells out. It wins in
	// Chances % of plays: one win in ten is the ticket's item (a new inventory item), one in ten the grand prize, the others
	// the common prize, paid into the wallet. Gives the money and the item (subtype) won, 0 for none; null if it can't be played.
	public static (int money, int item)? PlayScratchOff (ServerState state, Account a, ScratchOff t, DateTime now, Random random)
	{
		if (TicketTimeLeft (a, t.TicketId, now) > 0 || a.Wallet < t.Price)
			return null;
		a.Wallet -= t.Price;
		a.TicketPlayTime [t.TicketId] = now;
		if (random.Next (100) >= t.Chances)
			return (0, 0);
		int kind = random.Next (10);
		if (kind == 0) {
			NewItem (state, a, t.ItemId, now);
			return (0, t.ItemId);
		}
		int money = kind == 1 ? t.GrandPrize : t.CommonPrize;
		a.Wallet += money;
		return (money, 0);
	}

	// Rule: a player can rob another who is online, inside a gas station (is_inside at shops 6..10) and not in a robbery
	// already; not himself, and not while he robs someone else.
	public static bool CanRob (Account robber, Account victim, bool victimOnline, List<Robbery> robberies)
	{
		return victimOnline && robber != victim && victim.IsInside && victim.LocationId >= 6 && victim.LocationId <= 10
			&& !robberies.Exists (r => r.Victim == victim || r.Robber == robber || r.Robber == victim);
	}

	// Rule: a robbery runs in ticks of a second; each takes 1% of what the victim had at the start (at least 1), while the
	// wallet lasts, into the robber's. After RobberyTicks ticks, or once the wallet is empty, it runs out (true).
	public const int RobberyTicks = 30;

	public static Robbery StartRobbery (Account robber, Account victim)
	{
		return new Robbery { Robber = robber, Victim = victim, Share = Math.Max (1, victim.Wallet / 100) };
	}

	public static bool RobberyTick (Robbery r)
	{
		int take = Math.Min (r.Share, r.Victim.Wallet);
		r.Victim.Wallet -= take;
		r.Robber.Wallet += take;
		r.Taken += take;
		r.Ticks++;
		return r.Ticks >= RobberyTicks || r.Victim.Wallet == 0;
	}

	// Rule: a gunfight, which the victim calls, is won by the better accuracy, by the victim on a tie (true). Won: the robber
	// gives back what he took and as much again (the client adds that to a wallet it never took it from); lost: he keeps it.
	public static bool Gunfight (Robbery r)
	{
		bool won = r.Victim.Accuracy >= r.Robber.Accuracy;
		if (won) {
			r.Robber.Wallet -= 2 * r.Taken;
			r.Victim.Wallet += 2 * r.Taken;
		}
		return won;
	}

	// Rule: the police arrive PoliceDelay after the victim calls them (the robber's countdown), catch the robber and give the
	// victim back what was taken. A robber who leaves keeps it.
	public static readonly TimeSpan PoliceDelay = TimeSpan.FromSeconds (10);

	public static void PoliceArrive (Robbery r)
	{
		r.Robber.Wallet -= r.Taken;
		r.Victim.Wallet += r.Taken;
	}
}
