/*
 * drives the pawn shop end to end through a Harness: each test registers a player, often edits
 * that player's Account on the in-process server, and reloads the home screen when the client must
 * see the edit before Enter brings it into a shop. Shop and Tommy read the live PawnShop script
 * and its speech bubble, so most tests assert twice, on the server's Account and on what the
 * client shows. Clicks name script methods; a game.Until on a condition guards each server round
 * trip, and Frames waits out timed parts by seconds.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PawnShopTests
{
	/// <summary>
	/// looked up on each read rather than kept, so it follows whichever shop scene is loaded at the
	/// time, as after a second Enter.
	/// </summary>
	static PawnShop Shop
	{
		get { return (PawnShop)Player.Script("PawnShop"); }
	}

	static string Tommy
	{
		// most asserts compare the whole text; a few check only its start.
		get { return Shop.bubbleTommyText.text; }
	}

	// from the map into pawn shop 1 (or another), once its inventory has come and Tommy has greeted
	internal static void Enter(Harness game, int shop = 1)
	{
		// the map is loaded even when the player already stands in a shop, so Enter also takes a
		// player to a second shop or back in after a Reload.
		game.Do("load scn_map");
		game.Until(() => Player.Script("Map") != null);
		game.Frames(0.2f);
		game.Do("click Map.ChooseLocation " + shop);
		game.Do("click MapCanvasScript.TakeCarToPosition");
		game.Do("click Map.Drive");
		// the scene name alone is not enough: the wait also needs the shop's items to be the
		// client's inventory, which the item and loan lists below are built from.
		game.Until(() => Harness.Scene == "scn_pawn_shop" && Shop.items == Harness.Data.Inventory);
		Assert.Equal(shop, Harness.Data.LocationID);
		game.Frames(2.1f);
	}

	// the server's data changed: the home screen asks for it again
	static void Reload(Harness game, Func<bool> seen)
	{
		// loading scn_home makes the client fetch the player's data again; seen must test a value
		// the server edit changed, or the wait can pass on the old data.
		game.Do("load scn_home");
		game.Until(seen);
	}

	// the rows of the loan shown in the loans panel: item type and value
	static string[] LoanRows(int loanId)
	{
		// the loan's entry is found by its loan id as name, and its item rows sit under the child
		// path 4, 0, 0, so a change to that panel's layout breaks this lookup.
		Transform rows = Shop.contentOutstandingLoans.transform.Find(loanId.ToString()).GetChild(4).GetChild(0).GetChild(0);
		// each row gives its ItemTypeText and the text of its fourth child, joined by a space, as
		// "CAR 1500".
		return rows.Cast<Transform>().Select(r => r.Find("ItemTypeText").GetComponent<Text>().text + " " + r.GetChild(3).GetComponent<Text>().text).ToArray();
	}

	// a loan of 3000 at 1% at shop 1, due a minute ago, with that item pawned
	static AccountLoan GiveLoan(Account a, AccountItem item)
	{
		// a LoanTime a minute back makes the interest due on entry; 1% of 3000 gives the 30 that
		// the interest test waits for, and the fixed id 50 is what LoanRows(50) finds.
		AccountLoan loan = new AccountLoan { LoanId = 50, LoanTime = DateTime.UtcNow.AddMinutes(-1), InterestRate = 1, LoanAmount = 3000, PawnshopId = 1 };
		a.Loans.Add(loan);
		// only the server's item changes here; the client sees it pawned once it enters or
		// reloads.
		item.Pawned = true;
		item.LoanId = loan.LoanId;
		return loan;
	}

	[Fact]
	public void BuyingTakesThePriceAndAWalletShortOfItIsRefused()
	{
		using (Harness game = new Harness()) {
			game.Register("abe");
			Account abe = game.server.FindAccount("abe");
			// 2500 buys the car and the house, 1000 each by the wallet's drop, and leaves 500,
			// short of a second car.
			abe.Wallet = 2500;
			Reload(game, () => Harness.Data.WalletAmount == 2500);
			Enter(game);
			game.Do("click PawnShop.OnBtnCarsClick");
			game.Do("click CarsPawnShop.OnBtnCarSelectClick");
			// the 2 picks the level-2 car that Tommy names, which ends up as item subtype 2.
			game.Do("click CarsPawnShop.OnBtnCarBuyClick 2");
			game.Do("click CarsPawnShop.OnBtnCarYesClick");
			game.Until(() => Harness.Data.Cars.Count == 1);
			Assert.Equal("Congratulations you bought a level 2 car!", Tommy);
			// the wallet shows thousands with a comma, 1500 as "1,500"; larger sums are shortened,
			// as "11.9K" in the loan test.
			Assert.Equal("1,500", Harness.Text("WalletAmount"));
			Assert.Equal(1500, abe.Wallet);

			game.Do("click PawnShop.OnBtnHousesClick ButtonHouses");
			game.Do("click HousesPawnShop.OnBtnHouseSelectClick");
			game.Do("click HousesPawnShop.OnBtnHouseBuyClick 1");
			game.Do("click HousesPawnShop.OnBtnHouseYesClick");
			game.Until(() => Harness.Data.Houses.Count == 1);
			Assert.Equal("500", Harness.Text("WalletAmount"));

			game.Do("click PawnShop.OnBtnCarsClick");
			game.Do("click CarsPawnShop.OnBtnCarBuyClick 2");
			// at 500 the buy is refused at once: the buy panel stays closed, and the server keeps
			// its two items and the 500.
			Assert.StartsWith("Not enough cash in your wallet!", Tommy);
			Assert.False(Player.Object("BuyCarPanel").activeSelf);
			Assert.Equal(new[] { 2, 6 }, abe.Items.Select(i => i.ItemSubtype));
			Assert.Equal(500, abe.Wallet);
		}
	}

	[Fact]
	public void ALoanAgainstTwoItemsCreditsTheWalletAndPawnsThem()
	{
		using (Harness game = new Harness()) {
			game.Register("bea");
			Account bea = game.server.FindAccount("bea");
			AccountItem car = Harness.Give(bea, ItemSubType.RegularSedan);
			AccountItem house = Harness.Give(bea, ItemSubType.CrackHouse);
			AccountItem gun = Harness.Give(bea, ItemSubType.NineMM);
			Enter(game);
			game.Do("click PawnShop.OnBtnLoansClick");
			game.Frames(0.1f);
			// the loan list names each item by its subtype: 2 for the sedan, 6 for the crack
			// house, 12 for the 9mm.
			Assert.Equal(new[] { "2", "6", "12" }, Shop.contentLoanItems.transform.Cast<Transform>().Select(t => t.name));
			// the first item is selected, then the snap scroll moves on twice, selecting each of
			// the other two.
			game.Do("click PawnShop.OnBtnSelectItemClick");
			for (int i = 0; i < 2; i++) {
				game.Do("click ScrollSnapRect.NextScreen");
				game.Frames(0.1f);
				game.Do("click PawnShop.OnBtnSelectItemClick");
			}
			// all three selected give 3375: 1500 for the car, 1500 for the house and 375 for the
			// gun, as the drop below and the loan rows show.
			Assert.Equal("3,375", Harness.Text("LoanAmountText"));
			Transform carRow = GameObject.Find("ContentCollateral").transform.Find("2");
			// the collateral row is named by subtype and its fifth child takes that item back out,
			// so 3375 − 1500 = 1875.
			carRow.GetChild(4).GetComponent<Button>().onClick.Invoke();
			Assert.Equal("1,875", Harness.Text("LoanAmountText"));
			game.Do("click PawnShop.OnBtnTakeLoanYesClick");
			game.Do("click PawnShop.ConfirmTakeLoan");
			// the wait needs both Tommy's reply and two pawned items in the client's inventory.
			game.Until(() => Tommy == "Loan approved!" && Harness.Data.Inventory.Count(i => i.pawned) == 2);
			// the registered 10000 plus the 1875 loan; the car, taken out, stays unpawned.
			Assert.Equal(11875, bea.Wallet);
			Assert.Equal("11.9K", Harness.Text("WalletAmount"));
			Assert.Equal(new[] { false, true, true }, new[] { car.Pawned, house.Pawned, gun.Pawned });

			game.Do("click PawnShop.OnBtnLoansClick");
			game.Frames(0.2f);
			// only the house and the gun rows, since the car was taken out before the loan.
			Assert.Equal(new[] { "HOUSE 1500", "GUN 375" }, LoanRows(bea.Loans[0].LoanId));
		}
	}

	[Fact]
	public void PayingALoansInterestMovesItsDueTimeOnADay()
	{
		using (Harness game = new Harness()) {
			game.Register("cy");
			Account cy = game.server.FindAccount("cy");
			AccountLoan loan = GiveLoan(cy, Harness.Give(cy, ItemSubType.RegularSedan));
			DateTime due = loan.LoanTime;
			Enter(game);
			game.Do("click PawnShop.OnBtnLoansClick");
			// the due payment is 1% of 3000.
			game.Until(() => Harness.Text("ButtonPaymentDueText") == "30");
			Assert.Equal("You owe me an interest payment.\nSELECT A LOAN TO MAKE PAYMENT", Tommy);
			Assert.Equal(new[] { "CAR 1500" }, LoanRows(50));
			game.Do("click PawnShop.OnBtnLoanDuePayementClick");
			Assert.Equal("30", Shop.bubbleTommyDuePaymentLoan.transform.Find("DuePaymentLoanButton").Find("MoneyAmount").GetComponent<Text>().text);
			game.Do("click PawnShop.OnBtnLoanDuePayementConfirmClick");
			// the client's loanTime passing now shows the new due time has reached the client, not
			// only the server.
			game.Until(() => Tommy == "Loan payment approved!" && Harness.Data.Loans[0].loanTime > DateTime.UtcNow);
			// 10000 less the 30 interest; the new due time is the old one plus exactly 24 hours,
			// not the time of payment plus 24.
			Assert.Equal(9970, cy.Wallet);
			Assert.Equal(due.AddHours(24), loan.LoanTime);
			Assert.Equal("9,970", Harness.Text("WalletAmount"));
		}
	}

	[Fact]
	public void PayingALoanOffOnALaterVisitGivesItsItemsBack()
	{
		using (Harness game = new Harness()) {
			game.Register("dot");
			Account dot = game.server.FindAccount("dot");
			AccountItem house = Harness.Give(dot, ItemSubType.CrackHouse);
			GiveLoan(dot, house).LoanTime = DateTime.UtcNow.AddHours(23);	// its interest paid on an earlier visit
			Enter(game);
			game.Do("click PawnShop.OnBtnLoansClick");
			// paying off costs the whole 3000: the wallet goes from 10000 to 7000.
			game.Until(() => Harness.Text("ButtonPayOffText") == "3,000");
			game.Do("click PawnShop.OnBtnPayOffLoanClick");
			Assert.Equal("3,000", Shop.bubbleTommyPayOffLoan.transform.Find("DuePaymentLoanButton").Find("MoneyAmount").GetComponent<Text>().text);
			game.Do("click PawnShop.OnBtnPayOffLoanConfirmClick");
			// an unpawned house in the client data shows the item came back.
			game.Until(() => Tommy == "Loan repayed!" && Harness.Data.Houses.Count(h => !h.pawned) == 1);
			Assert.Empty(dot.Loans);
			Assert.False(house.Pawned);
			Assert.Equal(7000, dot.Wallet);
			Assert.Equal("7,000", Harness.Text("WalletAmount"));
		}
	}

	[Fact]
	public void ABribeOpensTheBlackMarketForMasksAndGuns()
	{
		using (Harness game = new Harness()) {
			game.Register("eve");
			Account eve = game.server.FindAccount("eve");
			// five hot cash pays for the five presses of the trust button below; after them hot
			// cash is 0 and the black market is open.
			eve.HotCash = 5;
			Reload(game, () => Harness.Data.HotCash == 5);
			Enter(game);
			game.Do("click MasksPawnShop.OnBtnMasksClick");
			Assert.Equal("You have to bribe me first to open the black market!", Tommy);
			game.Do("click GunsPawnShop.OnBtnGunsClick");
			Assert.Equal("You have to bribe me first to open the black market!", Tommy);
			for (int i = 0; i < 5; i++)
				game.Do("click PawnShop.OnBtnTrustClick");
			// PawnIsOpen is indexed from 0: index 0 is shop 1 here, index 1 is shop 2 below.
			game.Until(() => eve.PawnIsOpen[0] && eve.HotCash == 0);
			Assert.True(Shop.openDisplay.activeSelf);

			game.Do("click MasksPawnShop.OnBtnMasksClick");
			game.Do("click MasksPawnShop.OnBtnMaskSelectClick");
			game.Do("click MasksPawnShop.OnBtnMaskBuyClick 1");
			game.Do("click MasksPawnShop.OnBtnMaskYesClick");
			game.Until(() => Harness.Data.Masks.Count == 1);
			Assert.Equal("Congratulations you bought a Jason mask!", Tommy);
			game.Do("click GunsPawnShop.OnBtnGunsClick");
			game.Do("click GunsPawnShop.OnBtnGunSelectClick");
			game.Do("click GunsPawnShop.OnBtnGunBuyClick 1");
			game.Do("click GunsPawnShop.OnBtnGunYesClick");
			game.Until(() => Harness.Data.Guns.Count == 1);
			Assert.Equal(new[] { 15, 12 }, eve.Items.Select(i => i.ItemSubtype));
			// mask 1 and gun 1 together took 750 from the 10000; they are subtypes 15 and 12.
			Assert.Equal(9250, eve.Wallet);

			// with no hot cash left, shop 2 is opened by watching three videos instead.
			Enter(game, 2);
			for (int i = 1; i <= 3; i++) {
				game.Do("click PawnShop.OnBtnVideoBribeClick");
				game.Frames(0.1f);
				// the watched count rises by one per video; after the third the shop opens and the
				// server's video count for shop 2 is back at 0.
				Assert.Equal(i + "/<color=#34FD03FF>3</color> watched", Shop.VideoWatchedCountText.text);
			}
			game.Until(() => eve.PawnIsOpen[1]);
			Assert.Equal(0, eve.PawnBribeVideo[1]);
		}
	}

	[Fact]
	public void LaunderingTurnsHotCashIntoWalletCashLessTheFee()
	{
		using (Harness game = new Harness()) {
			game.Register("fay");
			Account fay = game.server.FindAccount("fay");
			fay.HotCash = 1000;
			// shop 1's black market is opened on the server, so laundering needs no bribe.
			fay.PawnIsOpen[0] = true;
			fay.PawnOpenTime[0] = DateTime.UtcNow;
			Reload(game, () => Harness.Data.HotCash == 1000);
			Enter(game);
			game.Do("click PawnShop.OnBtnLaunderClick");
			Assert.True(Shop.NewLaunderPanel.activeSelf);
			game.Do("click PawnShop.OnClickLaunder");
			game.Do("click PawnShop.OnLaunderMaxVal");
			// the max is all 1000 hot cash.
			Assert.Equal("1000", Shop.launderValueText.text);
			game.Do("click PawnShop.OnDoneBtnClick");
			Assert.True(Shop.SonLaunderNowPanel.activeSelf);
			game.Do("click PawnShop.OnBtnLaunderYesClick");
			game.Until(() => fay.HotCash == 0 && Tommy == "Pleasure doing business with you.");
			// 150 of the 1000 goes as the fee: 10000 + 850 = 10850.
			Assert.Equal(10850, fay.Wallet);
			Assert.Equal("10.9K", Harness.Text("WalletAmount"));
			Assert.Equal(1, fay.PawnLaunderCount[0]);

			// five minutes later that launder no longer counts: the lowest fee again
			fay.HotCash = 1000;
			// with the last launder set five minutes back the count starts again: the fee is 150
			// again, 10850 + 850 = 11700, and the count is 1, not 2.
			fay.PawnLaunderTime[0] = DateTime.UtcNow.AddMinutes(-5);
			Reload(game, () => Harness.Data.HotCash == 1000);
			Enter(game);
			game.Do("click PawnShop.OnBtnLaunderClick");
			game.Do("click PawnShop.OnClickLaunder");
			game.Do("click PawnShop.OnLaunderMaxVal");
			game.Do("click PawnShop.OnDoneBtnClick");
			game.Do("click PawnShop.OnBtnLaunderYesClick");
			game.Until(() => fay.HotCash == 0 && Tommy == "Pleasure doing business with you.");
			Assert.Equal(11700, fay.Wallet);
			Assert.Equal(1, fay.PawnLaunderCount[0]);
		}
	}

	[Fact]
	public void FinancingAddsTheItemFinancedWithItsInstalmentsUntilTerminated()
	{
		using (Harness game = new Harness()) {
			game.Register("gus");
			Account gus = game.server.FindAccount("gus");
			Enter(game);
			game.Do("click PawnShop.OnBtnCarsClick");
			game.Do("click CarsPawnShop.OnBtnCarSelectClick");
			// the 2 is the car's subtype, the same column the kinds table in the terminate test
			// passes here.
			game.Do("click PawnShop.OnBtnFinanceClick 2");
			game.Do("click Finance.OnBtnCommitFinanceClick");
			game.Until(() => Harness.Data.Cars.Any(c => c.isFinanced) && Tommy == "Pleasure doing business \n with you.");
			Assert.True(Shop.financedText.activeSelf);
			AccountItem car = gus.Items.Single();
			// the instalment is the hourly rate, 14, and the first falls due 24 hours after
			// purchase.
			Assert.Equal(14, car.FinanceHourlyRate);
			Assert.Equal(car.BuyTime.AddHours(24), car.NextDueTime);

			game.Do("click PawnShop.OnBtnCarsClick");
			game.Do("click PawnShop.OnBtnCarsClick");
			Assert.True(Shop.payFinanceButton.activeSelf);
			// just after buying, less than a day is left before the item is lost, so the countdown
			// reads 23h and some minutes.
			Assert.Matches(@"^23h \d+min \d+s$", Harness.Text("LoseItemTimeText"));
			Assert.Equal("14", Shop.payFinanceButton.transform.Find("Button").Find("Text").GetComponent<Text>().text);
			game.Do("click PawnShop.OnBtnPayFinanceClick 2");
			game.Do("click Finance.OnBtnPayFinanceNow");
			game.Until(() => Tommy == "Payment received." && !Shop.payFinanceButton.activeSelf);
			// 10000 less one instalment of 14; the due time then moves on a further 24 hours.
			Assert.Equal(9986, gus.Wallet);
			Assert.Equal(car.BuyTime.AddHours(48), car.NextDueTime);

			game.Do("click PawnShop.OnBtnTerminateFinanceClick 2");
			game.Do("click Finance.OnBtnTerminateNow");
			game.Until(() => Harness.Data.Cars.Count == 0 && Tommy == "Pleasure doing business \n with you.");
			// terminating takes the car back entirely: the server account has no items left.
			Assert.Empty(gus.Items);
			Assert.False(Shop.financedText.activeSelf);
		}
	}

	// the inventory requests made by one press of the terminate button
	static int TerminatePress(Harness game)
	{
		int asked = 0;
		// counts GetInventoryOk events only while attached; removing the handler after the half
		// second keeps each call's count apart from the next.
		EventHandler count = (sender, e) => asked++;
		GameManager.Instance.mainEventManager.GetInventoryOk += count;
		game.Do("press terminateFinanceButton");
		game.Frames(0.5f);
		GameManager.Instance.mainEventManager.GetInventoryOk -= count;
		return asked;
	}

	[Fact]
	public void OnePressOfTerminateActsOnceHoweverOftenTheItemWasShown()
	{
		using (Harness game = new Harness()) {
			game.Register("jo");
			Account jo = game.server.FindAccount("jo");
			// shop 1's black market is opened so masks and guns can be financed too.
			jo.PawnIsOpen[0] = true;
			jo.PawnOpenTime[0] = DateTime.UtcNow;
			Reload(game, () => Harness.Data.Pawn1IsOpen);
			Enter(game);
			// each row holds the button that shows a kind of item, its select button, and its
			// subtype, which finance takes and the inventory check compares.
			string[][] kinds = {
				new[] { "PawnShop.OnBtnCarsClick", "CarsPawnShop.OnBtnCarSelectClick", "2" },
				new[] { "PawnShop.OnBtnHousesClick ButtonHouses", "HousesPawnShop.OnBtnHouseSelectClick", "6" },
				new[] { "MasksPawnShop.OnBtnMasksClick", "MasksPawnShop.OnBtnMaskSelectClick", "15" },
				new[] { "GunsPawnShop.OnBtnGunsClick", "GunsPawnShop.OnBtnGunSelectClick", "12" },
			};
			// each kind of item of shop 1 is selected twice, financed, then selected twice more: a press still acts once
			foreach (string[] kind in kinds) {
				game.Do("click " + kind[0]);
				game.Do("click " + kind[1]);
				game.Do("click " + kind[1]);
				game.Do("click PawnShop.OnBtnFinanceClick " + kind[2]);
				game.Do("click Finance.OnBtnCommitFinanceClick");
				// the item financed in the client inventory and the terminate button shown mark
				// the finance as done.
				game.Until(() => Harness.Data.Inventory.Any(i => (int)i.subType == int.Parse(kind[2]) && i.isFinanced) && Shop.terminateFinanceButton.activeSelf);
				game.Frames(0.5f);
				// one inventory request per press, right after financing and again after two more
				// selects, and Finance.itemType still holds this kind's subtype.
				Assert.Equal(1, TerminatePress(game));
				game.Do("click " + kind[1]);
				game.Do("click " + kind[1]);
				Assert.Equal(1, TerminatePress(game));
				Assert.Equal(int.Parse(kind[2]), Finance.itemType);
			}
		}
	}

	[Fact]
	public void ExitGoesBackToTheMap()
	{
		using (Harness game = new Harness()) {
			game.Register("hal");
			Enter(game);
			Assert.True(Shop.bubbleTommy.activeSelf);
			game.Do("click ClearBubblesButton.OnClearBubblesClick");	// a press beside the bubbles hides them
			Assert.False(Shop.bubbleTommy.activeSelf);
			game.Do("click PawnShop.OnBtnExitClick");
			game.Until(() => Harness.Scene == "scn_map");
		}
	}

	[Fact]
	public void TheShopRefusesWhatTheWalletOrTheItemsCannotCover()
	{
		using (Harness game = new Harness()) {
			game.Register("ida");
			Account ida = game.server.FindAccount("ida");
			Enter(game);
			game.Do("click PawnShop.OnBtnLoansClick");
			// with no items and no loans, each button gets only a reply from Tommy.
			Assert.Equal("Come see me when \n you have something to pawn.", Tommy);
			game.Do("click PawnShop.OnBtnTakeNewLoanClick");
			Assert.Equal("You have no items to pawn!", Tommy);
			game.Do("click PawnShop.OnBtnLaunderClick");
			Assert.StartsWith("After you rob players", Tommy);
			game.Do("click PawnShop.OnBtnTrustClick");
			Assert.Equal("What black market? No idea what you’re talking about...", Tommy);

			// a loan of 1500000 makes the 1% interest 15000, shown as "15K", and the payoff
			// 1500000, both above the 10000 wallet.
			GiveLoan(ida, Harness.Give(ida, ItemSubType.RegularSedan)).LoanAmount = 1500000;
			// hot cash without an open black market, so laundering is refused for the bribe, not
			// for want of cash.
			ida.HotCash = 10;
			Reload(game, () => Harness.Data.Loans.Count == 1);
			Enter(game);
			game.Do("click PawnShop.OnBtnLoansClick");
			game.Until(() => Harness.Text("ButtonPaymentDueText") == "15K");
			game.Do("click PawnShop.OnBtnLoanDuePayementConfirmClick");
			Assert.Equal("Not enough money to pay off loan!", Tommy);
			game.Do("click PawnShop.OnBtnLoansClick");
			game.Until(() => Harness.Text("ButtonPaymentDueText") == "15K");
			game.Do("click PawnShop.OnBtnPayOffLoanClick");
			game.Do("click PawnShop.OnBtnPayOffLoanConfirmClick");
			Assert.Equal("Not enough money to repay loan!", Tommy);
			game.Do("click PawnShop.OnBtnLaunderClick");
			Assert.Equal("You have to bribe me first to open the black market!", Tommy);
			game.Frames(0.5f);
			// after half a second no refused request has reached the server: the wallet is still
			// 10000 and the loan is kept.
			Assert.Equal(10000, ida.Wallet);
			Assert.Single(ida.Loans);
		}
	}
}
