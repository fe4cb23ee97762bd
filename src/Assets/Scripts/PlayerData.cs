/*
 * Holds one player's state in memory. Scalar fields cover money, level, fuel, location and five
 * numbered sets of Pawn fields, and lists hold items, loans, messages, scratch-offs and gift
 * cards. Items go in through _AddInventoryItem, which files each one into Inventory and at most
 * one kind list, and _ClearInventory empties all six lists together. Reflection-based printers
 * write any of this to the Unity log, and two lookups turn an item subtype into its kind or its
 * banner class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerData {

	public int PlayerID;
	public string Username = "";
	public string Country = "";
	public string FacebokID = "";
	public string Email = "";
	public int WalletAmount;
	public int BankAmount;
	public float Accuracy;
	public int Level;
	public string LocationName = "";
	public int LocationID;
	public int MaskID;
	public int Fuel;
	public bool IsInside;
	public int XP;
	public int HotCash;
	public bool Pawn1IsOpen;
	public bool Pawn2IsOpen;
	public bool Pawn3IsOpen;
	public bool Pawn4IsOpen;
	public bool Pawn5IsOpen;
	public int Pawn1TrustMeter;
	public int Pawn2TrustMeter;
	public int Pawn3TrustMeter;
	public int Pawn4TrustMeter;
	public int Pawn5TrustMeter;
	public DateTime Pawn1OpenTime;
	public DateTime Pawn2OpenTime;
	public DateTime Pawn3OpenTime;
	public DateTime Pawn4OpenTime;
	public DateTime Pawn5OpenTime;
	public DateTime AccuracyTime;
	public int AccuracyTrainingMinutes;
	public DateTime HotcashTime;
	public int LoanCount;
	public int Pawn1LaunderCount;
	public int Pawn2LaunderCount;
	public int Pawn3LaunderCount;
	public int Pawn4LaunderCount;
	public int Pawn5LaunderCount;
	public int AtmLevel;
	public DateTime AtmLevelTime;
	public DateTime Pawn1LaunderTime;
	public DateTime Pawn2LaunderTime;
	public DateTime Pawn3LaunderTime;
	public DateTime Pawn4LaunderTime;
	public DateTime Pawn5LaunderTime;
	public int Pawn1BribeVideo;
	public int Pawn2BribeVideo;
	public int Pawn3BribeVideo;
	public int Pawn4BribeVideo;
	public int Pawn5BribeVideo;
	public bool ColorPieceAdded;
	public DateTime ServerTime;

	public int MapStartId;
	public int MapEndId;
	public Vector3 MapPos;
	public DateTime MapStartTime;
	public DateTime MapEndTime;

	/// <summary>
	/// Inventory holds every item, and the five lists after it hold the same items split by kind.
	/// Each list keeps its own struct copy, so updating an item in one list leaves the others
	/// unchanged.
	/// </summary>
	public List<InventoryItem> Inventory = new List<InventoryItem>();
	public List<InventoryItem> Cars = new List<InventoryItem>();
	public List<InventoryItem> Houses = new List<InventoryItem>();
	public List<InventoryItem> Guns = new List<InventoryItem>();
	public List<InventoryItem> Masks = new List<InventoryItem>();
	public List<InventoryItem> ColorPieces = new List<InventoryItem>();
	public List<Loan> Loans = new List<Loan>();
	public List<Message> Messages = new List<Message>();
	public List<ScratchoffsItem> ScratchOffsList = new List<ScratchoffsItem>();
	public List<GiftCard> giftCardsList = new List<GiftCard>();

	/// <summary>
	/// Clears only the item lists; loans, messages and scratch-offs each have their own clear
	/// method.
	/// </summary>
	public void _ClearInventory()
	{
		Inventory.Clear();
		Cars.Clear();
		Houses.Clear();
		Guns.Clear();
		Masks.Clear();
		ColorPieces.Clear();
	}

	public void _AddInventoryItem(InventoryItem item)
	{
		Inventory.Add(item);
		if (item.type == ItemType.Car) {
			Cars.Add(item);
		} else if (item.type == ItemType.House) {
			Houses.Add(item);
		} else if (item.type == ItemType.Gun) {
			Guns.Add(item);
		} else if (item.type == ItemType.Mask) {
			Masks.Add(item);
		} else if (item.subType >= ItemSubType.Red && item.subType <= ItemSubType.Black) {
			// Reached only when the type is none of the four kinds. Subtypes 18 to 22 are kept as
			// colour pieces, and any other such item stays in Inventory alone.
			ColorPieces.Add(item);
		}
	}

	public void _ClearLoans()
	{
		Loans.Clear();
	}

	public void _AddLoan(Loan loan)
	{
		Loans.Add(loan);
	}

	public void _ClearMessages()
	{
		Messages.Clear();
	}

	public void _AddMessage(Message message)
	{
		Messages.Add(message);
	}

	public void _ClearScratchOffsList()
	{
		ScratchOffsList.Clear();
	}

	public void _AddScratchOffListItem(ScratchoffsItem item)
	{
		ScratchOffsList.Add(item);
	}

	// the debug panel's printouts: each object's fields on one line
	public void DebugPrintData()
	{
		Debug.Log("PlayerData " + DebugFields(this));
	}

	public void DebugPrintInventory()
	{
		DebugPrintList("Inventory", Inventory);
	}

	public void DebugPrintLoans()
	{
		DebugPrintList("Loans", Loans);
	}

	public void DebugPrintMessages()
	{
		DebugPrintList("Messages", Messages);
	}

	public void DebugPrintScratchOffsList()
	{
		DebugPrintList("ScratchOffsList", ScratchOffsList);
	}

	/// <summary>
	/// Takes the non-generic IList so that lists of structs and lists of classes share one printer;
	/// each element is printed through DebugFields.
	/// </summary>
	void DebugPrintList(string name, IList list)
	{
		Debug.Log(name + ": " + list.Count);
		foreach (object o in list) {
			Debug.Log("  " + DebugFields(o));
		}
	}

	/// <summary>
	/// Joins every public field as name=value. Fields whose value is a list are left out, so
	/// PlayerData prints only its scalars, and a null field prints as an empty value.
	/// </summary>
	static string DebugFields(object o)
	{
		return string.Join(", ", o.GetType().GetFields().Where(f => !(f.GetValue(o) is IList)).Select(f => f.Name + "=" + f.GetValue(o)));
	}

	// the kind (ItemType) of an item subtype; every other number is an amount of money
	public int GetItemFromSubtype(int subtype)
	{
		// Checks the ItemSubType ranges in order: 7 gives House (2), while 18 (Red) or 0 gives
		// Money (0).
		if (subtype >= (int)ItemSubType.Hoopty && subtype <= (int)ItemSubType.LuxurySedan) {
			return (int)ItemType.Car;
		}
		if (subtype >= (int)ItemSubType.CrackHouse && subtype <= (int)ItemSubType.Estate) {
			return (int)ItemType.House;
		}
		if (subtype >= (int)ItemSubType.Revolver38 && subtype <= (int)ItemSubType.Tech9) {
			return (int)ItemType.Gun;
		}
		if (subtype >= (int)ItemSubType.Jason && subtype <= (int)ItemSubType.Minecraft) {
			return (int)ItemType.Mask;
		}
		return (int)ItemType.Money;
	}

	// the class an item counts towards (the bank's next-class lists), for the level banner of a loan's items;
	// 6 ("X") for the items no class asks for, 0 for what is no item
	static readonly int[] bannerClass = { 0, 1, 2, 3, 4, 5, 2, 3, 4, 5, 6, 1, 2, 3, 6, 2, 3, 4 };

	/// <summary>
	/// Reads bannerClass by subtype: 8 (LargeHouse) gives 4, and 10 (Estate) and 14 (Tech9) give 6.
	/// Zero, negative numbers and anything from 18 up give 0.
	/// </summary>
	public int GetBannerFromSubtype(int subtype)
	{
		if (subtype > 0 && subtype < bannerClass.Length) {
			return bannerClass[subtype];
		}
		return 0;
	}
}
