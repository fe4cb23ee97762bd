// Stand-in for the Project Heist game server: the pawn shop's requests (buying, loans, laundering, financing);
// the rules are in PawnShopRules.cs.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	// Each request answers OK, or ERROR when its rule refuses it. One that changes the class the account's items
	// hold it at is followed by CHECK_LOCKER_OK: the hood of the old class locked, or of the new one unlocked.
	private JsonObject PawnShop (GameConnection conn, Account a, string type, JsonObject req, DateTime now)
	{
		int before = Rules.ClassOf (a);
		bool done = false;
		JsonObject r = Reply (type + "_OK");
		switch (type) {
		case "ADD_INVENTORY_ITEM":
			done = Rules.Buy (state, a, Int (req, "item_subtype", 0), now) != null;
			r = Inventory (a);
			r ["type"] = type + "_OK";
			break;
		case "ADD_LOAN":
			List<int> itemIds = new List<int> ();
			foreach (JsonNode item in req ["pawned_items"] as JsonArray ?? new JsonArray ())
				itemIds.Add (Int (item.AsObject (), "itemid", 0));
			AccountLoan loan = new AccountLoan {
				LoanTime = Date (req, "loan_time", now), InterestRate = Int (req, "interest_rate", 0),
				LoanAmount = Int (req, "loan_amount", 0), PawnshopId = Int (req, "pawnshopid", 0)
			};
			done = Rules.TakeLoan (state, a, loan, itemIds) != null;
			r = Loans (a, type + "_OK");
			break;
		case "LOAN_PAYMENT":
			done = Rules.PayInterest (a, Int (req, "loanid", 0));
			break;
		case "DELETE_LOAN":
			done = Rules.PayOff (a, Int (req, "loanid", 0));
			r = Loans (a, type + "_OK");
			break;
		case "LAUNDER_CASH":
			done = Rules.Launder (a, Int (req, "amount", 0));
			r ["amount"] = Int (req, "amount", 0);
			break;
		case "FINANCE_ITEM":
			AccountItem financed = Rules.Finance (state, a, Int (req, "item_subtype", 0), Int (req, "finance_pawnshopid", 0), now);
			done = financed != null;
			r ["itemid"] = done ? financed.ItemId : 0;
			break;
		case "FINANCE_PAYMENT":
			done = Rules.PayInstalment (a, Int (req, "itemid", 0));
			break;
		case "FINANCE_TERMINATE":
			done = Rules.TerminateFinance (a, Int (req, "itemid", 0));
			break;
		}
		if (!done)
			return Reply (type + "_ERROR");
		Save ();
		int level = Rules.ClassOf (a);
		if (level != before) {
			JsonObject locker = Reply ("CHECK_LOCKER_OK");
			locker ["locked"] = level < before;
			locker ["unlocked"] = level > before;
			locker ["currentLevel"] = level;
			locker ["previousLevel"] = before;
			conn.Pushes.Add (locker);
		}
		return r;
	}

	// the account's loans, in the reply of that type
	private static JsonObject Loans (Account a, string type)
	{
		JsonArray loans = new JsonArray ();
		foreach (AccountLoan loan in a.Loans) {
			loans.Add (new JsonObject {
				["loanid"] = loan.LoanId, ["loan_time"] = Date (loan.LoanTime), ["interest_rate"] = loan.InterestRate,
				["loan_amount"] = loan.LoanAmount, ["pawnshopid"] = loan.PawnshopId
			});
		}
		JsonObject r = Reply (type);
		r ["loans"] = loans;
		return r;
	}
}
