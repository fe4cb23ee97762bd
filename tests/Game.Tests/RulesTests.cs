using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, without a server: the game manager's, the player data's and the home screen's.
public class RulesTests
{
	static GameManager NewGameManager()
	{
		Engine.Reset();
		return new GameObject("GameManager").AddComponent<GameManager>();
	}

	[Fact]
	public void AmountsKeepTheirDigitsBelowTenThousandThenShortenToKAndM()
	{
		GameManager gm = NewGameManager();
		Assert.Equal("999", gm.FormatKNumber(999));
		Assert.Equal("1,389", gm.FormatKNumber(1389));
		Assert.Equal(1389, int.Parse(gm.FormatKNumber(1389).Replace(",", string.Empty)));
		Assert.Equal("10K", gm.FormatKNumber(10000));
		Assert.Equal("12.5K", gm.FormatKNumber(12500));
		Assert.Equal("2.5M", gm.FormatKNumber(2500000));
	}

	[Fact]
	public void ItemsAreSortedByKindAndOtherSubtypesAreMoney()
	{
		PlayerData data = new PlayerData();
		Assert.Equal(ItemType.Car, (ItemType)data.GetItemFromSubtype((int)ItemSubType.LuxurySedan));
		Assert.Equal(ItemType.House, (ItemType)data.GetItemFromSubtype((int)ItemSubType.CrackHouse));
		Assert.Equal(ItemType.House, (ItemType)data.GetItemFromSubtype((int)ItemSubType.Estate));
		Assert.Equal(ItemType.Gun, (ItemType)data.GetItemFromSubtype((int)ItemSubType.Revolver38));
		Assert.Equal(ItemType.Mask, (ItemType)data.GetItemFromSubtype((int)ItemSubType.Minecraft));
		Assert.Equal(ItemType.Money, (ItemType)data.GetItemFromSubtype((int)ItemSubType.Red));
		Assert.Equal(ItemType.Money, (ItemType)data.GetItemFromSubtype(50));

		data._AddInventoryItem(new InventoryItem { type = ItemType.Car, subType = ItemSubType.Hoopty });
		data._AddInventoryItem(new InventoryItem { type = ItemType.Mask, subType = ItemSubType.Jason });
		data._AddInventoryItem(new InventoryItem { type = ItemType.Money, subType = ItemSubType.Pink });
		Assert.Single(data.Cars);
		Assert.Single(data.Masks);
		Assert.Single(data.ColorPieces);
		Assert.Empty(data.Houses);
		Assert.Equal(3, data.Inventory.Count);
		data._ClearInventory();
		Assert.Empty(data.Inventory);
		Assert.Empty(data.Cars);
		Assert.Empty(data.ColorPieces);
	}

	[Fact]
	public void OnlyLoansWithItemsStillPawnedAreOutstanding()
	{
		GameManager gm = NewGameManager();
		List<Loan> loans = new List<Loan> { new Loan { loanID = 1 }, new Loan { loanID = 2 }, new Loan { loanID = 3 } };
		List<InventoryItem> items = new List<InventoryItem> {
			new InventoryItem { loanID = 1, pawned = true },
			new InventoryItem { loanID = 2, pawned = false },
		};
		Assert.Equal(new[] { 1 }, gm.CheckLoans(loans, items).Select(l => l.loanID));
	}

	[Fact]
	public void TheAccuracyTargetFollowsTheLevel()
	{
		GameManager gm = NewGameManager();
		HomeScreen home = new GameObject("HomeScreen").AddComponent<HomeScreen>();
		gm.playerData.Accuracy = 35;
		string[] targets = { "40", "50", "60", "70", "75" };
		for (int level = 1; level <= 5; level++) {
			gm.playerData.Level = level;
			home.OnGetDataOk(null, EventArgs.Empty);
			Assert.Equal("35/" + targets[level - 1] + "%", home.homeScreenAcurracyDisplayText.text);
		}
	}
}
