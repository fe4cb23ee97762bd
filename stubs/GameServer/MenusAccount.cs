// Stand-in for the Project Heist game server: what the home menus add to an account (accuracy training, gift cards).
using System;
using System.Collections.Generic;

public partial class Account
{
	public int AccuracyTrainingPoints;	// the points in training, added to Accuracy when it has run
	public List<AccountGiftCard> GiftCards = new List<AccountGiftCard> ();
}

// A gift card being filled: its colour pieces are the items whose GiftCardId is its CardId.
public class AccountGiftCard
{
	public int CardId;
	public int Subtype;
	public DateTime StartTime;
}
