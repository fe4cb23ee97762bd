// Stand-in for the Project Heist game server: the home menus' requests (equip, accuracy training, gift cards).
using System;
using System.Text.Json.Nodes;

public partial class GameServer
{
	// EQUIP_ITEM {itemid}: EQUIP_ITEM_OK with the whole inventory, as GET_INVENTORY_OK.
	private JsonObject EquipItem (Account a, JsonObject req)
	{
		int itemId = Int (req, "itemid", 0);
		AccountItem item = a.Items.Find (i => i.ItemId == itemId);
		if (item == null)
			return Reply ("EQUIP_ITEM_ERROR");
		Rules.Equip (a, item);
		Save ();
		JsonObject r = Inventory (a);
		r ["type"] = "EQUIP_ITEM_OK";
		return r;
	}

	// BUY_ACCURACY_MINUTES {minutes: the points bought, skipValue: minutes to skip}. Buying no points (the video's
	// reward) is a speed-up and is answered as one: the accuracy menu asks for the data again on SPEEDUP_TRAINING_OK.
	private JsonObject BuyAccuracyMinutes (Account a, JsonObject req, DateTime now)
	{
		int points = Int (req, "minutes", 0);
		if (points <= 0)
			return SpeedUpTraining (a, Int (req, "skipValue", 0), now);
		Rules.FinishTraining (a, now);
		if (Rules.Training (a, now))
			return Reply ("BUY_ACCURACY_MINUTES_ERROR");
		Rules.StartTraining (a, points, now);
		Rules.SkipTraining (a, Int (req, "skipValue", 0));
		Save ();
		return Reply ("BUY_ACCURACY_MINUTES_OK");
	}

	// SPEEDUP_TRAINING {minutes}
	private JsonObject SpeedUpTraining (Account a, int minutes, DateTime now)
	{
		if (!Rules.Training (a, now))
			return Reply ("SPEEDUP_TRAINING_ERROR");
		Rules.SkipTraining (a, minutes);
		Save ();
		return Reply ("SPEEDUP_TRAINING_OK");
	}

	private JsonObject GiftCards (Account a)
	{
		JsonArray cards = new JsonArray ();
		foreach (AccountGiftCard card in a.GiftCards) {
			int[] counts = Rules.CardCounts (a, card);
			JsonObject c = new JsonObject { ["cardId"] = card.CardId, ["item_subtype_id"] = card.Subtype, ["start_time"] = Date (card.StartTime) };
			for (int i = 0; i < 5; i++)
				c [Rules.Colours [i] + "_count"] = counts [i];
			cards.Add (c);
		}
		JsonObject r = Reply ("GET_GIFT_CARDS_OK");
		r ["cards"] = cards;
		return r;
	}

	// SPEND_PIECE {gift_card_subtype_id, color_piece_id: the piece's item id}: answered SPEND_COLORPIECE_OK, the name
	// Server.cs dispatches.
	private JsonObject SpendPiece (Account a, JsonObject req, DateTime now)
	{
		if (!Rules.SpendPiece (state, a, Int (req, "gift_card_subtype_id", 0), Int (req, "color_piece_id", 0), now))
			return Reply ("SPEND_PIECE_ERROR");
		Save ();
		return Reply ("SPEND_COLORPIECE_OK");
	}

	// REDEEM_CARD {gift_card_id: the card's subtype, as the client sends it}
	private JsonObject RedeemCard (Account a, JsonObject req)
	{
		if (!Rules.RedeemCard (a, Int (req, "gift_card_id", 0)))
			return Reply ("REDEEM_CARD_ERROR");
		Save ();
		return Reply ("REDEEM_CARD_OK");
	}
}
