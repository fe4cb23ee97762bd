// Stand-in for the Project Heist game server: the state it keeps (accounts with their items, loans, messages and draw results), dumped as plain JSON.
using System;
using System.Collections.Generic;

public partial class Account
{
	public int PlayerId;
	public string Username = "";
	public string Password;			// null for an account made by USERNAME_LOGIN
	public string AccessCode = "";
	public string Country = "";
	public string FacebookId = "";
	public string Email = "";
	public int Wallet;
	public int Bank;
	public int Level;
	public string LocationName = "";
	public int LocationId;
	public int MaskId;
	public int Fuel;
	public bool IsInside;
	public int Xp;
	public int HotCash;
	public DateTime HotCashTime;
	public float Accuracy;
	public DateTime AccuracyTime;
	public int AccuracyTrainingMinutes;
	public int LoanCount;
	public int AtmLevel;
	public DateTime AtmLevelTime;

	// pawn shops 1..5 are at index 0..4
	public bool[] PawnIsOpen = new bool[5];
	public int[] PawnTrustMeter = new int[5];
	public DateTime[] PawnOpenTime = new DateTime[5];
	public int[] PawnLaunderCount = new int[5];
	public DateTime[] PawnLaunderTime = new DateTime[5];
	public int[] PawnBribeVideo = new int[5];

	// map position (GET_MAPDATA)
	public int MapStartId;
	public int MapEndId;
	public float PosX;
	public float PosY;
	public float PosZ;
	public DateTime MapStartTime;
	public DateTime MapEndTime;

	public int BowTickets;			// tickets bought for the next draw
	public List<AccountItem> Items = new List<AccountItem> ();
	public List<AccountLoan> Loans = new List<AccountLoan> ();
	public List<AccountMessage> Messages = new List<AccountMessage> ();
	public List<BowResult> BowResults = new List<BowResult> ();
}

public class AccountItem
{
	public int ItemId;
	public int ItemType;
	public int ItemSubtype;
	public bool Pawned;
	public bool Locked;
	public int GiftCardId;
	public int LoanId;
	public bool IsFinanced;
	public int FinanceHourlyRate;
	public int FinancePawnshopId;
	public bool IsSpend;
	public DateTime FinanceTime;
	public bool IsEquipped;
	public DateTime NextDueTime;
	public DateTime BuyTime;
	public DateTime MessagedDueTime;	// the due time a FinanceMsg was made for
}

public class AccountLoan
{
	public int LoanId;
	public DateTime LoanTime;
	public int InterestRate;
	public int LoanAmount;
	public int PawnshopId;
	public bool Messaged;			// a LoansMsg was made for it
}

public class AccountMessage
{
	public int MessageId;
	public string Text = "";
	public int BowId;
	public int NumBowTickets;
	public int MsgType;
	public DateTime MsgTime;
	public bool IsRead;
	public int LoanId;
	public int ItemId;
	public int Level;
}

// What one account won in one Balls Of Wealth draw: the prize subtypes per colour (red, blue, yellow, pink, black).
public class BowResult
{
	public int BowId;
	public List<List<int>> Won = new List<List<int>> { new List<int> (), new List<int> (), new List<int> (), new List<int> (), new List<int> () };
}

public class ServerState
{
	public int NextPlayerId = 10000001;
	public int NextItemId = 1;
	public int NextLoanId = 1;
	public int NextMessageId = 1;
	public int NextBowId = 1;
	public List<Account> Accounts = new List<Account> ();
}
