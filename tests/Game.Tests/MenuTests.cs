/*
 * Home menu tests put items, loans and gift cards on the server Account, and then Arrive reloads
 * scn_home until the client's inventory count matches. A menu is then opened and paged with
 * ScrollSnapRect clicks, and each page's text and panels are awaited and checked against the item
 * shown on it. Go-pay buttons are checked by the map load they cause and by the goPay and
 * AutoDriveLocation values they leave in GameManager. The accuracy and gift card tests check the
 * server side of purchases and redemptions: wallet, training minutes, accuracy, and which pieces
 * and cards remain.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The home menus (M1-M6) through the Player, then the rules and guards they rest on.
public class MenuTests
{
	static T Menu<T>() where T : MonoBehaviour
	{
		// Menus are looked up by their type's name, so T's class name must match the name under
		// which the Player finds the script.
		return (T)Player.Script(typeof(T).Name);
	}

	static AccountItem Financed(AccountItem item)
	{
		item.IsFinanced = true;
		item.FinancePawnshopId = 1;
		// Due in two hours at shop 1, so the countdown reads 1h 59min once the first seconds pass,
		// and go-pay targets shop 1.
		item.NextDueTime = DateTime.UtcNow.AddHours(2);
		return item;
	}

	// the home screen again, once the items given on the server are loaded
	static void Arrive(Harness game, int items)
	{
		game.Do("load scn_home");
		// Waiting on the inventory count makes sure the given items reached the client; a count of
		// 0 waits only for the home scene.
		game.Until(() => Harness.Scene == "scn_home" && Harness.Data.Inventory.Count == items);
		game.Frames(0.3f);
	}

	static void GoesToPay(Harness game, string click, int shop)
	{
		game.Do("click " + click);
		game.Until(() => Harness.Scene == "scn_map");
		// Go-pay loads the map and leaves goPay and the target shop in GameManager for the map to
		// act on.
		Assert.True(GameManager.Instance.goPay);
		Assert.Equal(shop, GameManager.Instance.AutoDriveLocation);
	}

	[Fact]
	public void CarsShowPageByPageEquipOneAndGoPayForTheFinancedOne()
	{
		using (Harness game = new Harness()) {
			game.Register("cara");
			Account cara = game.server.FindAccount("cara");
			AccountItem hoopty = Harness.Give(cara, ItemSubType.Hoopty);
			// The Hoopty starts equipped, so equipping the sedan must clear the equip flag on the
			// Hoopty's server record.
			hoopty.IsEquipped = true;
			AccountItem sedan = Harness.Give(cara, ItemSubType.RegularSedan);
			Financed(Harness.Give(cara, ItemSubType.RegularSedan));
			Arrive(game, 3);
			game.Do("click HomeScreen.OnBtnCarsClick");
			CarsMenu cars = Menu<CarsMenu>();
			game.Until(() => cars.carInfoText.text == "Owned: 1" && cars.equipped.activeSelf);
			// The car pages carry these names, one page for each car in the order the cars were
			// given.
			Assert.Equal(new[] { "1", "2", "7" }, cars.contentCars.transform.Cast<Transform>().Select(t => t.name));

			game.Do("click ScrollSnapRect.NextScreen");
			// The second page is the plain sedan: its speed boost reads 4 and it is not equipped
			// yet.
			game.Until(() => cars.SpeedBoostText.transform.GetChild(0).GetComponent<Text>().text == "4");
			Assert.False(cars.equipped.activeSelf);
			game.Do("click CarsMenu.OnBtnEquipClick");
			// The equip is confirmed first in the client's copy of the sedan and then on the
			// Hoopty's server record.
			game.Until(() => Harness.Data.Cars.Any(c => c.itemID == sedan.ItemId && c.isEquipped));
			Assert.False(hoopty.IsEquipped);
			game.Do("click ScrollSnapRect.PreviousScreen");
			// Paging away and back shows that the equipped marker follows the car on the page.
			game.Until(() => !cars.equipped.activeSelf);
			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => cars.equipped.activeSelf);

			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => cars.paymentDue.activeSelf);
			// The third page is the financed sedan due in two hours, so its countdown starts at 1h
			// 59min.
			game.Until(() => cars.LoseItemText.GetComponent<Text>().text.StartsWith("1h 59min "));
			Assert.True(cars.paymentDue.transform.Find("GoPayButton").gameObject.activeSelf);
			GoesToPay(game, "CarsMenu.OnBtnGoPayClick", 1);
		}
	}

	[Fact]
	public void HousesShowWhatIsOwnedAndTheFinancedOnesCountdown()
	{
		using (Harness game = new Harness()) {
			game.Register("hugo");
			Account hugo = game.server.FindAccount("hugo");
			Harness.Give(hugo, ItemSubType.CrackHouse);
			// One owned house and one financed house, each on its own page.
			Financed(Harness.Give(hugo, ItemSubType.CrackHouse));
			Arrive(game, 2);
			game.Do("click HomeScreen.OnBtnHousesClick");
			HousesMenu houses = Menu<HousesMenu>();
			game.Until(() => houses.houseInfoText.text == "Owned: 1");
			Assert.Equal("Pawned: 0", houses.houseInfoPawnedText.text);

			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => houses.paymentDue.activeSelf && Harness.Text("LoseItemTimeText").StartsWith("1h 59min "));
			// On the financed house's page, the info reads Financed instead of Owned.
			Assert.Equal("Financed: 1", houses.houseInfoText.text);
			GoesToPay(game, "HousesMenu.OnBtnGoPayClick", 1);
		}
	}

	[Fact]
	public void GunsAndMasksShowWhatIsOwnedEquipAndGoPay()
	{
		using (Harness game = new Harness()) {
			game.Register("gus");
			Account gus = game.server.FindAccount("gus");
			Harness.Give(gus, ItemSubType.NineMM);
			Financed(Harness.Give(gus, ItemSubType.NineMM));
			AccountItem jason = Harness.Give(gus, ItemSubType.Jason);
			Arrive(game, 3);
			game.Do("click HomeScreen.OnBtnMasksClick");
			GunsMasksMenu menu = Menu<GunsMasksMenu>();
			// With no condition to wait on, frames run for a fixed time before the first page is
			// read.
			game.Frames(0.3f);
			Assert.Equal("Owned: 1", menu.gunsMasksInfoText.text);
			Assert.Equal("Accuracy Boost:", Harness.Text("AccuracyBoostText"));
			// The first page is the owned 9mm with its 7 percent accuracy boost, and the Jason on
			// the third page shows a speed boost instead.
			Assert.Equal("+7%", Harness.Text("AccuracyBoostTextPrecentage"));

			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => menu.paymentDue.activeSelf);
			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => Harness.Text("AccuracyBoostText") == "Speed Boost:");
			game.Do("click GunsMasksMenu.OnBtnEquipClick");
			// Equipping the Jason is confirmed on its server record.
			game.Until(() => jason.IsEquipped);
			Assert.True(menu.equipped.activeSelf);

			game.Do("click ScrollSnapRect.PreviousScreen");
			// Back on the financed gun's page, go-pay targets its shop 1.
			game.Until(() => menu.paymentDue.activeSelf);
			GoesToPay(game, "GunsMasksMenu.OnBtnGoPayClick", 1);
		}
	}

	[Fact]
	public void LoansOfEveryShopWithTheirCountdownAndGoPay()
	{
		using (Harness game = new Harness()) {
			game.Register("lola");
			Account lola = game.server.FindAccount("lola");
			lola.Loans.Add(new AccountLoan { LoanId = 1, LoanTime = DateTime.UtcNow.AddHours(-1), InterestRate = 10, LoanAmount = 500, PawnshopId = 3 });
			// Two loans, one of 500 from shop 3 taken an hour ago and one of 700 from shop 1 taken
			// three hours ago, each with one item pawned against it through LoanId.
			lola.Loans.Add(new AccountLoan { LoanId = 2, LoanTime = DateTime.UtcNow.AddHours(-3), InterestRate = 10, LoanAmount = 700, PawnshopId = 1 });
			AccountItem car = Harness.Give(lola, ItemSubType.RedFerrari);
			car.Pawned = true;
			car.LoanId = 1;
			AccountItem house = Harness.Give(lola, ItemSubType.RegularHouse);
			house.Pawned = true;
			house.LoanId = 2;
			Arrive(game, 2);
			// Loans reach the client apart from the inventory, so the test waits for them too.
			game.Until(() => Harness.Data.Loans.Count == 2);
			game.Do("click HomeScreen.OnBtnLoansClick");
			LoansMenu menu = Menu<LoansMenu>();
			game.Until(() => menu.contentOutstandingLoans.transform.childCount == 2);
			// Loans are listed in the order they were added.
			Assert.Equal(new[] { "500", "700" }, menu.contentOutstandingLoans.transform.Cast<Transform>().Select(c => c.Find("LoanAmount").Find("LoanAmountText").GetComponent<Text>().text));
			Assert.All(menu.contentOutstandingLoans.transform.Cast<Transform>(), c => Assert.Equal(Color.red, c.GetChild(0).GetComponent<Image>().color));	// interest due
			// The first loan's countdown reads 22h 59m and the second's reads 20h 59m, two hours
			// less, matching LoanTimes of one and three hours ago.
			game.Until(() => Harness.Text("LoseItemTimeText").StartsWith("22h 59m "));
			// The first page's hood picture follows that loan's shop 3.
			Assert.Equal("hoodDisplaySprites2", menu.hoodDisplay.sprite.name);

			game.Do("click ScrollSnapRect.NextScreen");
			game.Until(() => Harness.Text("LoseItemTimeText").StartsWith("20h 59m "));
			// The second loan is from shop 1, so go-pay targets 1.
			GoesToPay(game, "LoansMenu.GoPayNowBtn", 1);
		}
	}

	[Fact]
	public void AccuracyTrainingRunsOnTheSliderAndTheVideoSkipsItsEnd()
	{
		using (Harness game = new Harness()) {
			game.Register("ace");
			Account ace = game.server.FindAccount("ace");
			game.Do("click HomeScreen.OnBtnAccuracyClick");
			AcurracyMenu menu = Menu<AcurracyMenu>();
			game.Do("click AcurracyMenu.OnBtnPlusClick");
			game.Do("click AcurracyMenu.OnBtnPlusClick");
			game.Do("click AcurracyMenu.OnBtnPlusClick");
			// Three pluses and one minus leave 2 points, and at class 1 each point costs 1, so the
			// price is 2.
			game.Do("click AcurracyMenu.OnBtnMinusClick");
			Assert.Equal("2", menu.midDisplayText.text);
			Assert.Equal("2", menu.payAmount.text);
			game.Do("click AcurracyMenu.OnBtnBuyClick");
			// Buying starts training, and the slider's remaining time reads under two minutes plus
			// some seconds.
			game.Until(() => menu.trainingInProgressPanel.activeSelf && menu.sliderAcc.value > 0);
			Assert.Matches(@"^[12]m \d+s$", menu.sliderText.text);
			Assert.Equal(2, ace.AccuracyTrainingMinutes);
			// The server takes the price from the wallet: 10000 − 2 = 9998.
			game.Until(() => ace.Wallet == 9998);
			Assert.Equal(9998, Harness.Data.WalletAmount);

			// The video skips the rest of the training, and the two points then show as current
			// accuracy on the menu and on the home screen.
			game.Do("click AcurracyMenu.OnBtnVideoClick");
			game.Until(() => menu.buyingAccuracyPanel.activeSelf && Harness.Text("CurrentAccuracyText") == "2 / ");
			Assert.Equal(2f, ace.Accuracy);
			Assert.Equal("2/40%", ((HomeScreen)Player.Script("HomeScreen")).homeScreenAcurracyDisplayText.text);
		}
	}

	[Fact]
	public void AGiftCardTakesAColourPieceAndOnceFullIsRedeemed()
	{
		using (Harness game = new Harness()) {
			game.Register("gina");
			Account gina = game.server.FindAccount("gina");
			// Card 500 with subtype 33; the pieces given next are tied to it through GiftCardId.
			AccountGiftCard google25 = new AccountGiftCard { CardId = 500, Subtype = 33, StartTime = DateTime.UtcNow };
			gina.GiftCards.Add(google25);
			// The card holds 24 pieces in five colours counted up from Red: 9 + 5 + 3 + 2 + 5 =
			// 24.
			int[] onCard = { 9, 5, 3, 2, 5 };
			for (int c = 0; c < 5; c++)
				for (int n = 0; n < onCard[c]; n++)
					Harness.Give(gina, ItemSubType.Red + c).GiftCardId = 500;
			// Three free pieces on no card; with the 24 on the card, that makes 27 items to wait
			// for.
			AccountItem red = Harness.Give(gina, ItemSubType.Red);
			AccountItem blue = Harness.Give(gina, ItemSubType.Blue);
			AccountItem pink = Harness.Give(gina, ItemSubType.Pink);
			Arrive(game, 27);
			game.Do("click HomeScreen.OnBtnGiftCardsClick");
			GiftCardsMenu menu = Menu<GiftCardsMenu>();
			Text percent = menu.googleCardBig.transform.Find("Card").Find("PercentText").GetComponent<Text>();
			// 24 pieces show as 96%, so 24 of 25 are on the card and one more fills it.
			game.Until(() => percent.text == "96%" && Harness.Object(red.ItemId.ToString()) != null);
			game.Do("click GiftCardsMenu.OnBtnRedeemClick");	// not full yet: the server refuses, and the redeemed screen goes
			game.Until(() => !menu.redeemedCardScreen.activeSelf);

			// Pressing a piece by its ItemId opens the screen that puts it on the current card.
			game.Do("press " + red.ItemId);
			Assert.True(menu.applyColorPieceScreen.activeSelf);
			game.Do("click GiftCardsMenu.OnBtnSpendColorPieceClick");
			game.Until(() => percent.text == "100%");
			// The red piece is now tied to card 500 on the server.
			Assert.Equal(500, red.GiftCardId);

			game.Do("click GiftCardsMenu.OnBtnRedeemClick");
			Assert.True(menu.redeemedCardScreen.activeSelf);
			// Redeeming removes the card and the 25 pieces on it, which leaves only the blue and
			// the pink.
			game.Until(() => gina.GiftCards.Count == 0);
			Assert.Equal(new[] { blue, pink }, gina.Items);

			// the other stores and tiers: a piece on Apple's $25 card, then one on Amazon's $50 card (its second page)
			foreach (string pick in new[] { "GiftCardsMenu.OnBtnAppleClick", "GiftCardsMenu.OnBtnAmazonClick ScrollSnapRect.NextScreen" }) {
				// Each pass takes a piece that is on no card, picks the store and page, spends the
				// piece, and waits until the server ties it to a card the client also lists.
				AccountItem piece = gina.Items.Find(i => i.GiftCardId == 0);
				foreach (string click in pick.Split(' ')) {
					game.Do("click " + click);
					game.Frames(0.1f);
				}
				game.Do("press " + piece.ItemId);
				game.Do("click GiftCardsMenu.OnBtnSpendColorPieceClick");
				game.Until(() => piece.GiftCardId != 0 && Harness.Data.giftCardsList.Any(c => c.cardId == piece.GiftCardId));
			}
			// Each remaining piece's card subtype, in item order: the blue on Apple's card gives
			// 23 and the pink on Amazon's gives 35.
			Assert.Equal(new[] { 23, 35 }, gina.Items.Select(i => gina.GiftCards.Find(c => c.CardId == i.GiftCardId).Subtype));

			// left on Amazon's $50 card and opened again: the cards come back on Google's $25 card (redeemed above, so
			// empty) with its own numbers, not Amazon's, and the next piece goes on it
			game.Do("click GiftCardsMenu.OnBtnAmazonClick");
			game.Frames(0.1f);
			menu.gameObject.SetActive(false);	// its back button
			// Cleared so the wait below sees the text set by reopening the menu.
			percent.text = "";
			game.Do("click HomeScreen.OnBtnGiftCardsClick");
			game.Until(() => percent.text != "");
			Assert.Equal("0%", percent.text);
			// Reopening returns to subtype 33 and shows its own 0%, not Amazon's numbers.
			Assert.Equal(33, menu.currentGiftCardSubtype);
		}
	}

	[Fact]
	public void EachAccuracyPointCostsTheRateOfItsOwnClass()
	{
		using (Harness game = new Harness()) {
			game.Register("cal");
			Account cal = game.server.FindAccount("cal");
			// Set on the server and then reloaded; the wait on Level below makes sure the menu
			// prices points for class 2.
			cal.Level = 2;
			cal.Accuracy = 38;
			Arrive(game, 0);
			game.Until(() => Harness.Data.Level == 2);
			game.Do("click HomeScreen.OnBtnAccuracyClick");
			AcurracyMenu menu = Menu<AcurracyMenu>();
			for (int i = 0; i < 3; i++)
				game.Do("click AcurracyMenu.OnBtnPlusClick");
			Assert.Equal("4", menu.payAmount.text);	// 39 and 40 at 1 each, 41 at 2
			game.Do("click AcurracyMenu.OnBtnMinusClick");
			Assert.Equal("2", menu.payAmount.text);
			game.Do("click AcurracyMenu.OnBtnMaxClick");
			// Max buys up to the class 2 cap: 38 + 12 = 50.
			Assert.Equal("12", menu.midDisplayText.text);
			Assert.Equal("22", menu.payAmount.text);	// 2 at 1, then 10 at 2
		}
	}

	[Fact]
	public void BuyingAccuracyStopsAtTheClassMaxAndNeedsMoreThanItsCostInTheWallet()
	{
		using (Harness game = new Harness()) {
			game.Register("bob");
			Account bob = game.server.FindAccount("bob");
			bob.Accuracy = 38;
			// A wallet of 2 and 38 accuracy at class 1, whose cap of 40 is 2 points away.
			bob.Wallet = 2;
			Arrive(game, 0);
			game.Until(() => Harness.Data.WalletAmount == 2);
			game.Do("click HomeScreen.OnBtnAccuracyClick");
			AcurracyMenu menu = Menu<AcurracyMenu>();
			for (int i = 0; i < 3; i++)
				game.Do("click AcurracyMenu.OnBtnPlusClick");
			// Plus stops at 2 points, where the class cap is reached.
			Assert.Equal("2", menu.midDisplayText.text);
			for (int i = 0; i < 3; i++)
				game.Do("click AcurracyMenu.OnBtnMinusClick");
			// Minus stops at 0.
			Assert.Equal("0", menu.midDisplayText.text);

			game.Do("click AcurracyMenu.OnBtnBuyClick");
			game.Do("click AcurracyMenu.OnBtnMaxClick");
			// Max picks the 2 points up to the cap at a price of 2, which equals the wallet.
			Assert.Equal("2", menu.payAmount.text);
			game.Do("click AcurracyMenu.OnBtnBuyClick");
			game.Frames(0.5f);
			// The purchase is refused because the wallet holds no more than the price: the buying
			// panel stays, no training starts and the wallet is unchanged.
			Assert.True(menu.buyingAccuracyPanel.activeSelf);
			Assert.Equal(0, bob.AccuracyTrainingMinutes);
			Assert.Equal(2, bob.Wallet);
		}
	}
}
