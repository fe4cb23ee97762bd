// Stand-in for the Project Heist game server: the pawn shop's rules (buying, loans, laundering, financing), rule by rule.
using System;
using System.Collections.Generic;

public static partial class Rules
{
	// Rule: the price of an item subtype is GameData's (GetItemPrice): cars 2-5, houses 6-10, guns 11-14 (the .38
	// is priced as the 9mm), masks 15-17; anything else 500.
	static readonly int[] Prices = { 500, 500, 1000, 5000, 10000, 20000, 1000, 2500, 10000, 25000, 100000, 250, 250, 500, 2000, 500, 1850, 4500 };

	// Rule: the finance rate of an item subtype is GameData's (Car2FinanceRate...), paid every 24 h; 0 for the
	// Hoopty and the .38, which no shop sells.
	static readonly int[] FinanceRates = { 0, 0, 14, 70, 138, 278, 14, 35, 138, 347, 1389, 0, 5, 7, 28, 7, 26, 63 };

	public static int PriceOf (int subtype)
	{
		return subtype >= 0 && subtype < Prices.Length ? Prices [subtype] : 500;
	}

	// Rule: buying takes the item's price from the wallet and adds the item; a wallet short of the price, or a
	// subtype that is no car, house, gun or mask, buys nothing (null).
	public static AccountItem Buy (ServerState state, Account a, int subtype, DateTime now)
	{
		if (ItemTypeOf (subtype) == 0 || a.Wallet < PriceOf (subtype))
			return null;
		a.Wallet -= PriceOf (subtype);
		return NewItem (state, a, subtype, now);
	}

	// Rule: a loan credits its amount to the wallet and pawns its items, each tied to it by its loan id; its loan
	// time is when its interest is due (the client sends now, so at once). It needs at least one item, and each
	// must be the account's, neither pawned nor financed; else no loan (null).
	public static AccountLoan TakeLoan (ServerState state, Account a, AccountLoan loan, List<int> itemIds)
	{
		List<AccountItem> items = a.Items.FindAll (i => itemIds.Contains (i.ItemId) && !i.Pawned && !i.IsFinanced);
		if (itemIds.Count == 0 || items.Count != itemIds.Count)
			return null;
		loan.LoanId = state.NextLoanId++;
		foreach (AccountItem item in items) {
			item.Pawned = true;
			item.LoanId = loan.LoanId;
		}
		a.Wallet += loan.LoanAmount;
		a.Loans.Add (loan);
		return loan;
	}

	// Rule: paying a loan's interest takes amount * rate / 100 from the wallet and moves its due time on a day;
	// an unknown loan or a wallet short of it pays nothing (false).
	public static bool PayInterest (Account a, int loanId)
	{
		AccountLoan loan = a.Loans.Find (l => l.LoanId == loanId);
		if (loan == null || a.Wallet < loan.LoanAmount * loan.InterestRate / 100)
			return false;
		a.Wallet -= loan.LoanAmount * loan.InterestRate / 100;
		loan.LoanTime = loan.LoanTime.AddHours (24);
		return true;
	}

	// Rule: paying a loan off takes its amount from the wallet, gives its items back (unpawned, no loan) and ends
	// it; an unknown loan or a wallet short of it pays nothing (false).
	public static bool PayOff (Account a, int loanId)
	{
		AccountLoan loan = a.Loans.Find (l => l.LoanId == loanId);
		if (loan == null || a.Wallet < loan.LoanAmount)
			return false;
		a.Wallet -= loan.LoanAmount;
		foreach (AccountItem item in a.Items.FindAll (i => i.LoanId == loanId)) {
			item.Pawned = false;
			item.LoanId = 0;
		}
		a.Loans.Remove (loan);
		return true;
	}

	// Rule: laundering credits the amount (the client's hot cash less the shop's fee) to the wallet; the hot cash
	// itself goes with the SET_DATA the client sends next. More than the hot cash held, or nothing, launders
	// nothing (false).
	public static bool Launder (Account a, int amount)
	{
		if (amount <= 0 || amount > a.HotCash)
			return false;
		a.Wallet += amount;
		return true;
	}

	// Rule: financing adds the item, financed at that shop at the subtype's rate, nothing paid now, the first
	// payment due a day later; a subtype no shop finances gets nothing (null).
	public static AccountItem Finance (ServerState state, Account a, int subtype, int pawnshopId, DateTime now)
	{
		if (subtype < 0 || subtype >= FinanceRates.Length || FinanceRates [subtype] == 0)
			return null;
		AccountItem item = NewItem (state, a, subtype, now);
		item.IsFinanced = true;
		item.FinanceHourlyRate = FinanceRates [subtype];
		item.FinancePawnshopId = pawnshopId;
		item.NextDueTime = now.AddHours (24);
		return item;
	}

	// Rule: an instalment takes the item's rate from the wallet and moves its due time on a day; an item not
	// financed, or a wallet short of the rate, pays nothing (false).
	public static bool PayInstalment (Account a, int itemId)
	{
		AccountItem item = a.Items.Find (i => i.ItemId == itemId && i.IsFinanced);
		if (item == null || a.Wallet < item.FinanceHourlyRate)
			return false;
		a.Wallet -= item.FinanceHourlyRate;
		item.NextDueTime = item.NextDueTime.AddHours (24);
		return true;
	}

	// Rule: terminating a finance gives the item back to the shop: it leaves the inventory, nothing is refunded;
	// an item not financed stays (false).
	public static bool TerminateFinance (Account a, int itemId)
	{
		return a.Items.RemoveAll (i => i.ItemId == itemId && i.IsFinanced) > 0;
	}
}
