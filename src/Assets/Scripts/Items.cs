/*
 * Plain data shapes for the player's items, loans, scratch-off tickets, prizes, gift cards and
 * messages, plus enums whose numbers follow the server's. All but Message are structs, so an
 * element read out of a list is a copy.
 */
using System;

/// <summary>
/// A value type: a field changed on an element taken from a List is lost unless the changed copy is
/// stored back into the list.
/// </summary>
public struct InventoryItem {
	public int itemID;
	public ItemType type;
	public ItemSubType subType;
	public bool pawned;
	public bool locked;
	public int giftcardID;
	public int loanID;
	public bool isFinanced;
	public int financeHourlyRate;
	public int finance_pawnshopid;
	public bool isSpend;
	public DateTime financeTime;
	public bool isEquipped;
	public DateTime financeDueTime;
	public DateTime buyTime;
}

public struct Loan {
	public int loanID;
	public DateTime loanTime;
	public int interestRate;
	public int loanAmount;
	public int pawnShopId;
}

public struct ScratchoffsItem {
	public int ticketid;
	public int hood;
	public int shopid;
	public int price;
	public int commonPrize;
	public int grandPrize;
	public int itemId;
	public float chance;
}

public struct Prize {
	public int color;
	public string description;
	public int numberOfBalls;
}

// a gift card being filled with colour pieces (GET_GIFT_CARDS), built with an initializer
public struct GiftCard {
	public int red_count;
	public int blue_count;
	public int yellow_count;
	public int pink_count;
	public int black_count;
	public int cardId;
	public int item_subtype_id;
	public DateTime start_time;
}

/// <summary>
/// A class, unlike the structs here: a change such as isRead set on an element alters the very
/// object the list holds.
/// </summary>
public class Message {
	public int messageID;
	public string message;
	public int bowid;
	public int numBOWTickets;
	public GlobalMessageType messageType;
	public DateTime messageTime;
	public bool isRead;
	public int loanid;
	public int itemid;
	public int level;
}

// the server's item_type numbers
public enum ItemType {
	Money,
	Car,
	House,
	Gun,
	Mask
}

// the server's item_subtype numbers: cars, houses, guns, masks, then colour pieces
public enum ItemSubType {
	/// <summary>
	/// Cars are 1 to 5, houses 6 to 10, guns 11 to 14, masks 15 to 17 and colour pieces 18 to 22.
	/// The range checks and sprite offsets in the other scripts depend on this order.
	/// </summary>
	Hoopty = 1,
	RegularSedan,
	RedFerrari,
	HyperCar,
	LuxurySedan,
	CrackHouse,
	RegularHouse,
	LargeHouse,
	Mansion,
	Estate,
	Revolver38,
	NineMM,
	SawedOff,
	Tech9,
	Jason,
	Batman,
	Minecraft,
	Red,
	Blue,
	Yellow,
	Pink,
	Black
}

// the server's msg_type numbers
public enum GlobalMessageType {
	BowMsg,
	LoansMsg,
	ClassUpMsg,
	ClassDownMsg,
	FinanceMsg,
	ItemTaken
}
