// Stand-in for the Project Heist game server: the home menus' rules (equipping, accuracy training, gift cards).
using System;

public static partial class Rules
{
	// Rule: an item equipped is the only one of its type (car, house, gun, mask) equipped.
	public static void Equip (Account a, AccountItem item)
	{
		foreach (AccountItem other in a.Items) {
			if (other.ItemType == item.ItemType)
				other.IsEquipped = other == item;
		}
	}

	// Rule: a point of accuracy takes as many minutes to train as its tier (GameData's AccuracyDuration1..5):
	// 1 up to 40%, 2 up to 50%, 3 up to 60%, 4 up to 70%, 5 above.
	public static int TrainingMinutes (float accuracy, int points)
	{
		int minutes = 0;
		for (int p = 1; p <= points; p++) {
			float reached = accuracy + p;
			minutes += reached <= 40 ? 1 : reached <= 50 ? 2 : reached <= 60 ? 3 : reached <= 70 ? 4 : 5;
		}
		return minutes;
	}

	// Rule: a training runs from accuracy_time for accuracy_training_minutes, one at a time.
	public static bool Training (Account a, DateTime now)
	{
		return a.AccuracyTime.AddMinutes (a.AccuracyTrainingMinutes) > now;
	}

	// Rule: buying points (the client pays them itself, by SET_DATA) starts their training now.
	public static void StartTraining (Account a, int points, DateTime now)
	{
		a.AccuracyTime = now;
		a.AccuracyTrainingMinutes = TrainingMinutes (a.Accuracy, points);
		a.AccuracyTrainingPoints = points;
	}

	// Rule: when the training has run, the accuracy is up by the points trained.
	public static void FinishTraining (Account a, DateTime now)
	{
		if (a.AccuracyTrainingPoints > 0 && !Training (a, now)) {
			a.Accuracy += a.AccuracyTrainingPoints;
			a.AccuracyTrainingPoints = 0;
		}
	}

	// Rule: a speed-up (the video's skipValue, or SPEEDUP_TRAINING) takes that many minutes off the training left.
	public static void SkipTraining (Account a, int minutes)
	{
		a.AccuracyTime = a.AccuracyTime.AddMinutes (-minutes);
	}

	// Rule: a gift card's subtype names its store and tier: tier 1 ($25) Apple 23, Google 33, Amazon 24;
	// tier 2 ($50) 34, 36, 35; tier 3 ($100) 37, 39, 38. It is full with this many pieces of each colour
	// (red, blue, yellow, pink, black).
	static readonly int[][] CardSubtypes = { new[] { 23, 33, 24 }, new[] { 34, 36, 35 }, new[] { 37, 39, 38 } };
	static readonly int[][] CardPieces = { new[] { 10, 5, 3, 2, 5 }, new[] { 25, 15, 10, 5, 3 }, new[] { 50, 30, 20, 8, 2 } };

	// the pieces of each colour a card of that subtype takes, or null for no gift card
	public static int[] CardMaximum (int subtype)
	{
		int tier = Array.FindIndex (CardSubtypes, t => Array.IndexOf (t, subtype) >= 0);
		return tier < 0 ? null : CardPieces [tier];
	}

	public static int[] CardCounts (Account a, AccountGiftCard card)
	{
		int[] counts = new int[5];
		foreach (AccountItem item in a.Items) {
			if (item.GiftCardId == card.CardId)
				counts [item.ItemSubtype - FirstColourPiece]++;
		}
		return counts;
	}

	// Rule: a colour piece not yet on a card goes onto the player's card of that subtype (started, its 24 h
	// running, with the first piece), while that colour is short of its maximum.
	public static bool SpendPiece (ServerState state, Account a, int subtype, int pieceId, DateTime now)
	{
		AccountItem piece = a.Items.Find (i => i.ItemId == pieceId && i.GiftCardId == 0 && i.ItemSubtype >= FirstColourPiece && i.ItemSubtype < FirstColourPiece + 5);
		int[] max = CardMaximum (subtype);
		if (piece == null || max == null)
			return false;
		AccountGiftCard card = a.GiftCards.Find (c => c.Subtype == subtype);
		if (card == null) {
			card = new AccountGiftCard { CardId = state.NextItemId++, Subtype = subtype, StartTime = now };
			a.GiftCards.Add (card);
		}
		int colour = piece.ItemSubtype - FirstColourPiece;
		if (CardCounts (a, card) [colour] >= max [colour])
			return false;
		piece.GiftCardId = card.CardId;
		return true;
	}

	// Rule: a full card is redeemed: the card and its pieces are used up. The client names the card by its subtype.
	public static bool RedeemCard (Account a, int subtype)
	{
		AccountGiftCard card = a.GiftCards.Find (c => c.Subtype == subtype);
		if (card == null)
			return false;
		int[] counts = CardCounts (a, card);
		int[] max = CardMaximum (subtype);
		for (int c = 0; c < 5; c++) {
			if (counts [c] < max [c])
				return false;
		}
		a.Items.RemoveAll (i => i.GiftCardId == card.CardId);
		a.GiftCards.Remove (card);
		return true;
	}
}
