// Stand-in for the Project Heist game server: the game rules, all in one place, rule by rule.
using System;
using System.Collections.Generic;

public class BowPrize
{
	public int Colour;			// 1..5: red, blue, yellow, pink, black
	public string Description;
	public int Balls;
	public int Subtype;			// what the client is told it won: an item subtype, or a money amount
	public int Credit;			// money put in the wallet (0 for an item)
}

public static partial class Rules
{
	// Message types (GlobalMessageType in the client).
	public const int BowMsg = 0, LoansMsg = 1, ClassUpMsg = 2, ClassDownMsg = 3, FinanceMsg = 4, ItemTaken = 5;

	public static readonly string[] Colours = { "red", "blue", "yellow", "pink", "black" };

	// Rule: a new account starts at level 1 with 10000 in the wallet, 0 in the bank, a full tank (20: BuyGasGasStation fills it up to 20),
	// everything else 0/false/"", every date its creation time, and a random access code.
	public static Account NewAccount (ServerState state, string username, string password, DateTime now, Random random)
	{
		Account a = new Account ();
		a.PlayerId = state.NextPlayerId++;
		a.Username = username;
		a.Password = password;
		a.AccessCode = random.Next (100000000, 1000000000).ToString ();
		a.Level = 1;
		a.Wallet = 10000;
		a.Fuel = 20;
		a.HotCashTime = a.AccuracyTime = a.AtmLevelTime = a.MapStartTime = a.MapEndTime = now;
		for (int i = 0; i < 5; i++) {
			a.PawnOpenTime [i] = now;
			a.PawnLaunderTime [i] = now;
		}
		state.Accounts.Add (a);
		return a;
	}

	// Rule: the item type follows from the subtype: 1-5 cars, 6-10 houses, 11-14 guns, 15-17 masks;
	// colour pieces (18-22) and anything else are type 0 (money).
	public static int ItemTypeOf (int subtype)
	{
		if (subtype >= 1 && subtype <= 5) return 1;
		if (subtype >= 6 && subtype <= 10) return 2;
		if (subtype >= 11 && subtype <= 14) return 3;
		if (subtype >= 15 && subtype <= 17) return 4;
		return 0;
	}

	// Rule: item ids come from one counter for all accounts; a new item is unpawned, unlocked, not financed,
	// and every date is the time it was got.
	public static AccountItem NewItem (ServerState state, Account a, int subtype, DateTime now)
	{
		AccountItem item = new AccountItem ();
		item.ItemId = state.NextItemId++;
		item.ItemType = ItemTypeOf (subtype);
		item.ItemSubtype = subtype;
		item.FinanceTime = item.NextDueTime = item.BuyTime = now;
		a.Items.Add (item);
		return item;
	}

	// Rule: colour pieces are items of subtype 18..22 (red, blue, yellow, pink, black); the ones counted are
	// those not yet put on a gift card (giftcardid 0).
	public const int FirstColourPiece = 18;

	public static int[] ColourPieceCounts (Account a)
	{
		int[] counts = new int[5];
		foreach (AccountItem item in a.Items) {
			int c = item.ItemSubtype - FirstColourPiece;
			if (c >= 0 && c < 5 && item.GiftCardId == 0)
				counts [c]++;
		}
		return counts;
	}

	// Rule: what the bank asks per day is the sum of the hourly finance rates of the financed items, times 24.
	public static int BankTotal (Account a)
	{
		int total = 0;
		foreach (AccountItem item in a.Items) {
			if (item.IsFinanced)
				total += item.FinanceHourlyRate * 24;
		}
		return total;
	}

	// Rule: the Balls Of Wealth prize table, in colour order. 100 balls; the 61 not listed win nothing.
	// Red's prize is told as 50 but credits 10, since the client shows 50 as "10".
	public const int TotalBalls = 100;
	public static readonly TimeSpan DrawInterval = TimeSpan.FromHours (24);
	public static readonly BowPrize[] Prizes = {
		new BowPrize { Colour = 1, Description = "$10", Balls = 20, Subtype = 50, Credit = 10 },
		new BowPrize { Colour = 2, Description = "$100", Balls = 10, Subtype = 100, Credit = 100 },
		new BowPrize { Colour = 3, Description = "Revolver .38", Balls = 5, Subtype = 11 },
		new BowPrize { Colour = 4, Description = "Jason mask", Balls = 3, Subtype = 15 },
		new BowPrize { Colour = 5, Description = "Hoopty", Balls = 1, Subtype = 1 },
	};

	// Rule: a draw (every 24 h, or DEBUG_EXEC_BOW) gets a new bow id. Each account holding tickets draws one
	// ball per ticket (out of all 100, put back each time); a coloured ball wins its prize: money goes to the
	// wallet, an item becomes a new inventory item. The tickets are used up, the result is kept for CHECK_BOW,
	// and the account gets a BowMsg.
	public static void RunDraw (ServerState state, DateTime now, Random random)
	{
		int bowId = state.NextBowId++;
		foreach (Account a in state.Accounts) {
			if (a.BowTickets <= 0)
				continue;
			BowResult result = new BowResult ();
			result.BowId = bowId;
			for (int t = 0; t < a.BowTickets; t++) {
				int ball = random.Next (TotalBalls);
				foreach (BowPrize p in Prizes) {
					if (ball < p.Balls) {
						result.Won [p.Colour - 1].Add (p.Subtype);
						if (p.Credit > 0)
							a.Wallet += p.Credit;
						else
							NewItem (state, a, p.Subtype, now);
						break;
					}
					ball -= p.Balls;
				}
			}
			a.BowResults.Add (result);
			AccountMessage m = AddMessage (state, a, BowMsg, "Balls Of Wealth drawing results", now);
			m.BowId = bowId;
			m.NumBowTickets = a.BowTickets;
			a.BowTickets = 0;
		}
	}

	// Rule: the items (subtypes) a class needs, index = level: level 1->2 RegularSedan, CrackHouse, NineMM, Jason;
	// 2->3 RedFerrari, RegularHouse, SawedOff, Batman; 3->4 HyperCar, LargeHouse, Minecraft; 4->5 LuxurySedan, Mansion.
	static readonly int[][] ClassItems = {
		new int[0], new int[0], new int[] { 2, 6, 12, 15 }, new int[] { 3, 7, 13, 16 }, new int[] { 4, 8, 17 }, new int[] { 5, 9 }
	};

	static bool OwnsAll (Account a, int[] subtypes)
	{
		foreach (int s in subtypes) {
			if (!a.Items.Exists (i => i.ItemSubtype == s && !i.Pawned))
				return false;
		}
		return true;
	}

	// Rule: the class the account's unpawned items hold it at: from its level, down while it no longer owns all the
	// items that brought it there, then up while it owns all the next class's items.
	public static int ClassOf (Account a)
	{
		int level = a.Level;
		while (level > 1 && level < ClassItems.Length && !OwnsAll (a, ClassItems [level]))
			level--;
		while (level >= 1 && level + 1 < ClassItems.Length && OwnsAll (a, ClassItems [level + 1]))
			level++;
		return level;
	}

	// Message rules, applied on CHECK_MESSAGES.
	public static void ApplyMessageRules (ServerState state, Account a, DateTime now)
	{
		// Rule: the class moves to the one the account's items hold it at (ClassOf), one level at a time: a
		// ClassDownMsg for each level down, a ClassUpMsg for each level up, with the new level.
		int level = ClassOf (a);
		while (a.Level > level) {
			a.Level--;
			AddMessage (state, a, ClassDownMsg, "You dropped to class " + a.Level, now).Level = a.Level;
		}
		while (a.Level < level) {
			a.Level++;
			AddMessage (state, a, ClassUpMsg, "You moved up to class " + a.Level, now).Level = a.Level;
		}
		// Rule: a loan whose day is over (loan_time + 24 h < now) gets one LoansMsg.
		foreach (AccountLoan loan in a.Loans) {
			if (!loan.Messaged && loan.LoanTime.AddHours (24) < now) {
				loan.Messaged = true;
				AddMessage (state, a, LoansMsg, "Your loan is due", now).LoanId = loan.LoanId;
			}
		}
		// Rule: a financed item whose payment is due (nextDue_time < now) gets one FinanceMsg per due time;
		// item_id is the item's SUBTYPE, since the client routes on it (>10 masks, >5 houses, else cars).
		foreach (AccountItem item in a.Items) {
			if (item.IsFinanced && item.NextDueTime < now && item.MessagedDueTime != item.NextDueTime) {
				item.MessagedDueTime = item.NextDueTime;
				AddMessage (state, a, FinanceMsg, "A finance payment is due", now).ItemId = item.ItemSubtype;
			}
		}
	}

	// Rule: a message has every field; msg_time is when it was made; it starts unread.
	public static AccountMessage AddMessage (ServerState state, Account a, int type, string text, DateTime now)
	{
		AccountMessage m = new AccountMessage ();
		m.MessageId = state.NextMessageId++;
		m.MsgType = type;
		m.Text = text;
		m.MsgTime = now;
		a.Messages.Add (m);
		return m;
	}
}
