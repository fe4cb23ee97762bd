/*
 * Home screen tests that each start a fresh Harness, and so a fresh server and PlayerPrefs, then
 * register a player. Each test changes that player's Account on the server object directly, then
 * reloads scn_home or clicks a home button so the client fetches the account again. Until runs
 * frames because replies come back over the socket; Frames is used where replies must settle
 * before a click or must change nothing. Assertions read HomeScreen fields, scene objects found by
 * name, and the server Account, which a test can read and edit at any moment. GameManager,
 * SoundManager and SmartIAPListener statics outlive a test, and the assembly's disabled test
 * parallelization keeps tests from sharing them at the same time.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests
{
	/// <summary>
	/// Looked up through the Player on every access, so after a load of scn_home it returns the new
	/// scene's script and not one from before the reload.
	/// </summary>
	static HomeScreen Home
	{
		get { return (HomeScreen)Player.Script("HomeScreen"); }
	}

	/// <summary>
	/// Returns the badge text of a home button, or the empty string when the button's Notifications
	/// child is hidden, so a hidden badge differs from one reading zero.
	/// </summary>
	static string Badge(string button)
	{
		GameObject notifications = GameObject.Find(button).transform.Find("Notifications").gameObject;
		return notifications.activeSelf ? Harness.Text("NotificationsNumber") : "";
	}

	/// <summary>
	/// Each message card is a child of messagesHolder, so its childCount is the number of cards
	/// listed.
	/// </summary>
	static Transform Cards()
	{
		return GameObject.Find("ContentMessages").transform.Find("messagesHolder");
	}

	[Fact]
	public void ArrivalShowsAccuracyClockBadgesAndPieces()
	{
		using (Harness game = new Harness()) {
			game.Register("hank");
			// A newly registered account starts with 0 accuracy, shown against its class cap.
			Assert.Equal("0/40%", Home.homeScreenAcurracyDisplayText.text);
			// The clock shows a one or two digit hour and two digit minutes, with no seconds.
			Assert.Matches(@"^\d{1,2}:\d\d$", Home.timeDisplay.text);
			Assert.False(Home.carNotIcon.activeSelf);

			// This is the server's own record, so the items added below exist on the server at
			// once, and the client sees them only on its next fetch.
			Account hank = game.server.FindAccount("hank");
			AccountItem car = Harness.Give(hank, ItemSubType.RegularSedan);
			car.IsFinanced = true;
			// Due a minute ago, so this financed car is already past due when the home screen
			// loads, and the car icon's count below reads 1.
			car.NextDueTime = DateTime.UtcNow.AddMinutes(-1);
			Harness.Give(hank, ItemSubType.NineMM).Pawned = true;
			Harness.Give(hank, ItemSubType.Blue);
			Harness.Give(hank, ItemSubType.Blue);
			// Reloading the scene makes the home screen request the account again.
			game.Do("load scn_home");
			// Waits for both the two blue pieces and the car icon before reading anything that the
			// reload fills in.
			game.Until(() => GameManager.Instance.bluePieces == 2 && Home.carNotIcon.activeSelf);
			Assert.Equal("1", Home.carNotIcon.transform.GetChild(0).GetComponent<Text>().text);
			// No house was given, so the house icon stays off.
			Assert.False(Home.houseNotIcon.activeSelf);
			// The messages badge is awaited, and the loans and gift card badges are read right
			// after it without a wait.
			game.Until(() => Badge("MessagesButton") == "1");
			Assert.Equal("1", Badge("LoansButton"));
			Assert.Equal("", Badge("GiftCardsButton"));
		}
	}

	[Fact]
	public void MessagesListOneCardEachAndOpeningOneMarksItRead()
	{
		using (Harness game = new Harness()) {
			game.Register("ivy");
			Account ivy = game.server.FindAccount("ivy");
			foreach (ItemSubType s in new[] { ItemSubType.RegularSedan, ItemSubType.CrackHouse, ItemSubType.NineMM, ItemSubType.Jason })
				Harness.Give(ivy, s);
			// Buys a ticket for the Balls Of Wealth draw and runs the draw at once through the
			// debug call, which adds a result message.
			game.Do("click Server.BuyBOWTicket 2");
			game.Do("click Server.DebugExecBOW");
			game.Do("click HomeScreen.OnBtnMessagesClick");
			game.Until(() => Cards().childCount == 2);
			string[] infos = Cards().Cast<Transform>().Select(c => c.Find("Info").GetComponent<Text>().text).ToArray();
			Assert.Contains("Balls Of Wealth Drawing Results!", infos);
			Assert.Contains("You moved up to class 2", infos);

			// The message is found on the server so that its card can be pressed by MessageId and
			// the server record watched afterward.
			AccountMessage classUp = ivy.Messages.Find(m => m.MsgType == Rules.ClassUpMsg);
			game.Do("press " + classUp.MessageId);
			// Opening the card on the client sets IsRead on the server's copy of the message.
			game.Until(() => classUp.IsRead);
		}
	}

	[Fact]
	public void BallsOfWealthResultShowsWonPrizesOrBetterLuck()
	{
		using (Harness game = new Harness()) {
			game.Register("jack");
			Account jack = game.server.FindAccount("jack");
			game.Do("click Server.BuyBOWTicket 3");
			game.Do("click Server.DebugExecBOW");
			game.Do("click HomeScreen.OnBtnMessagesClick");
			game.Until(() => Cards().childCount == 1);
			// The server keeps the draw result in BowResults, so editing Won here changes what the
			// next opening of the message shows.
			BowResult result = jack.BowResults[0];
			// Emptying every Won list turns this draw into a loss.
			foreach (var won in result.Won)
				won.Clear();
			// The Level label of the panel tagged Item5 reads Car once the results panel is
			// filled, and the waits below use it as their signal.
			Text label5 = GameObject.FindGameObjectWithTag("Item5").transform.parent.parent.Find("Level").GetChild(0).GetComponent<Text>();

			game.Do("press " + jack.Messages[0].MessageId);
			game.Until(() => label5.text == "Car");
			// Skipping to the end with nothing won shows the loss message.
			game.Do("click HomeScreen.OnBtnSkipResultsClick");
			Assert.Equal("Better Luck Next Time!!", Home.wonBowMessage.transform.GetChild(0).Find("Text").GetComponent<Text>().text);

			// Adds a prize to the first list and a Hoopty to the fifth, which then show in that
			// order as 10 and Car.
			result.Won[0].Add(50);
			result.Won[4].Add((int)ItemSubType.Hoopty);
			game.Do("click HomeScreen.OnBtnBackToMessagesClick");
			game.Do("press " + jack.Messages[0].MessageId);
			// Cleared so the wait below sees the panel refilled by this opening, and not the text
			// left from the first.
			label5.text = "";
			game.Until(() => label5.text == "Car");
			game.Do("click HomeScreen.OnBtnSkipResultsClick");
			// Each prize is a PrizePanelPrefab clone under wonBowMessage, and its label sits three
			// children deep under BowPrizeItem.
			string[] prizes = Home.wonBowMessage.transform.Cast<Transform>().Where(t => t.name == "PrizePanelPrefab(Clone)")
				.Select(t => t.Find("BowPrizeItem").GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text).ToArray();
			Assert.Equal(new[] { "10", "Car" }, prizes);

			// Watching the drawing leaves home for the draw's own scene.
			game.Do("click HomeScreen.OnBtnWatchDrawingClick");
			game.Until(() => Harness.Scene == "scn_ballsOfWealth");
		}
	}

	[Fact]
	public void BankShowsTotalDueSavingsWalletAndNextClass()
	{
		using (Harness game = new Harness()) {
			game.Register("kim");
			Account kim = game.server.FindAccount("kim");
			AccountItem car = Harness.Give(kim, ItemSubType.RegularSedan);
			car.IsFinanced = true;
			// Financed at 14 an hour, so the bank shows 336 due per day: 14 × 24 = 336.
			car.FinanceHourlyRate = 14;
			car.NextDueTime = DateTime.UtcNow.AddDays(2);
			kim.Bank = 2500;
			game.Do("load scn_home");
			game.Until(() => Harness.Data.BankAmount == 2500 && Harness.Data.Cars.Count == 1);
			// Lets the remaining home replies arrive before the bank opens.
			game.Frames(0.3f);
			game.Do("click HomeScreen.OnBtnBankClick");
			game.Until(() => Harness.Text("CostPerDay") == "336");
			Assert.Contains("Savings active text \"2,500\"", game.Show("Savings"));	// the Player's show finds what the code found by name
			// The new account's wallet of 10000 is shown abbreviated as 10K.
			Assert.Equal("10K", Harness.Text("Wallet"));
			// Asked twice, because if the first show had created an object the second show would
			// not report it missing.
			for (int i = 0; i < 2; i++)
				Assert.Contains("NoSuchName missing", game.Show("NoSuchName"));	// and makes nothing
			Assert.Equal("1/4", Home.precentageToNextLevel.text);
			Assert.True(Home.classCard1.activeSelf);
			// With one car and no house, the second house slot shows the no-item sprite and the
			// second car slot has no sprite.
			Assert.Equal(Home.noItemSprite, GameObject.Find("House2").GetComponent<Image>().sprite);
			Assert.Null(GameObject.Find("Car2").GetComponent<Image>().sprite);
			// The player name is shown in capitals.
			Assert.Equal("KIM", Harness.Text("PlayerName"));
		}
	}

	[Fact]
	public void LoansShowNoLoansUntilALoanHoldsPawnedItems()
	{
		using (Harness game = new Harness()) {
			game.Register("lee");
			game.Do("click HomeScreen.OnBtnLoansClick");
			// With no loan on the server, the loans menu opens on its no-loans text.
			Assert.True(Home.noLoansText.activeSelf);
			Assert.True(Home.loansMenu.activeSelf);

			Account lee = game.server.FindAccount("lee");
			// A loan of 500 from shop 1, with the gun's LoanId 7 tying the pawned gun to it.
			lee.Loans.Add(new AccountLoan { LoanId = 7, LoanTime = DateTime.UtcNow, InterestRate = 10, LoanAmount = 500, PawnshopId = 1 });
			AccountItem gun = Harness.Give(lee, ItemSubType.NineMM);
			gun.Pawned = true;
			gun.LoanId = 7;
			game.Do("load scn_home");
			// Waits until both the loan and the pawned gun reach the client before the menu is
			// opened again.
			game.Until(() => Harness.Data.Loans.Count == 1 && Harness.Data.Guns.Count == 1);
			game.Frames(0.3f);
			game.Do("click HomeScreen.OnBtnLoansClick");
			Assert.False(Home.noLoansText.activeSelf);
		}
	}

	[Fact]
	public void SettingsSwitchMusicAndSound()
	{
		using (Harness game = new Harness()) {
			game.Register("max");
			SoundManager sound = SoundManager.instance;
			// Cleared so that the assertion below sees a clip set by this press and not one left
			// from earlier.
			sound.efxSource.clip = null;
			game.Do("press MessagesButton");	// a touch on a home button plays one of its sounds (ButtonSounds)
			Assert.Contains(sound.efxSource.clip, new[] { sound.buttonPress1, sound.buttonPress2, sound.buttonPress3 });
			game.Do("click HomeScreen.OnBtnSettingsClick");
			// The music toggle is pressed and then its handler called, which takes both music
			// sources to 0, while the sound handler leaves effects at full volume.
			game.Do("press musicToggle");
			game.Do("click HomeScreen.OnToggleMusic");
			Assert.Equal(0f, sound.musicSource.volume);
			Assert.Equal(0f, sound.musicSource2.volume);
			game.Do("click HomeScreen.OnToggleSound");
			Assert.Equal(1f, sound.efxSource.volume);

			// The Switch buttons reverse each setting: music goes back to 1 with the label On, and
			// effects go to 0 with the label Off.
			game.Do("click HomeScreen.SwitchMusic");
			Assert.Equal(1f, sound.musicSource.volume);
			Assert.Equal("On", GameObject.Find("MusicBtn").transform.GetChild(0).GetComponent<Text>().text);
			game.Do("click HomeScreen.SwitchSound");
			Assert.Equal(0f, sound.efxSource.volume);
			Assert.Equal("Off", GameObject.Find("SoundFxBtn").transform.GetChild(0).GetComponent<Text>().text);
		}
	}

	[Fact]
	public void LogOutReturnsToStartAndTheNextLoginConnectsAgain()
	{
		using (Harness game = new Harness()) {
			game.LogIn("ned", "pw");
			// Set after login so that the logout's reset of rememberMe can be seen.
			PlayerPrefs.SetInt("rememberMe", 1);
			game.Do("click HomeScreen.OnBtnLogOutClick");
			game.Until(() => Harness.Scene == "START_SCENE");
			// Logout writes rememberMe back as the string 0 and clears the GameManager flag.
			Assert.Equal("0", PlayerPrefs.GetString("rememberMe"));
			Assert.False(GameManager.Instance.RemberMe);
			// A second login after logout reaches the home screen again on the same server.
			game.LogIn("ned", "pw");

			Account ned = game.server.FindAccount("ned");
			// Puts a trip ending at 7 on ned's account and fetches it, so the client holds ned's
			// map state before the next logout.
			ned.MapEndId = 7;
			game.Do("click Server.GetMapData");
			game.Until(() => Harness.Data.MapEndId == 7);
			game.Do("click HomeScreen.OnBtnLogOutClick");
			game.LogIn("ola", "pw");
			game.Until(() => Harness.Data.MapEndId == 0);	// the next account's map has its own trip, not ned's
		}
	}

	[Fact]
	public void PurchaseIsUnpaidHereAndAPaidOneAddsCoins()
	{
		using (Harness game = new Harness()) {
			game.Register("olga");
			Account olga = game.server.FindAccount("olga");
			// errorCode is 1 after any earlier Harness.Dispose, so this test purchase goes unpaid
			// and the wallet stays at 10000 on both client and server.
			game.Do("click HomeScreen.OnTestPurchase");
			game.Frames(0.5f);
			Assert.Equal(10000, Harness.Data.WalletAmount);
			Assert.Equal(10000, olga.Wallet);

			// With errorCode 0 the purchase is paid and the server adds 500 coins: 10000 + 500 =
			// 10500, and the client's wallet follows.
			SmartIAPListener.errorCode = 0;
			game.Do("click HomeScreen.OnTestPurchase");
			game.Until(() => olga.Wallet == 10500);
			Assert.Equal(10500, Harness.Data.WalletAmount);
		}
	}

	[Fact]
	public void ColourPiecePanelOpensItsInfoAndClosesIt()
	{
		using (Harness game = new Harness()) {
			game.Register("pia");
			game.Do("click HomeScreen.OnBtnColorPiece");
			// The colour piece menu is found by its tag, and opening it hides the main menu.
			GameObject panel = GameObject.FindGameObjectWithTag("ColorPiece");
			Assert.Equal("ColorPieceMenu", panel.name);
			Assert.False(Home.mainMenu.activeSelf);
			// The second child is turned off first so that the Info press has something to show.
			panel.transform.GetChild(1).gameObject.SetActive(false);
			game.Do("press Info");
			Assert.True(panel.transform.GetChild(1).gameObject.activeSelf);
			game.Do("press CloseBtn");
			Assert.False(panel.transform.Find("InfoPanel").gameObject.activeSelf);
			game.Do("click HomeScreen.OnBtnHomeClick");
			game.Frames(0.1f);
			// Unity's == reports a destroyed object as null, and the tenth of a second of frames
			// lets the destroy take effect.
			Assert.True(panel == null);
			Assert.True(Home.mainMenu.activeSelf);
		}
	}

	[Fact]
	public void DebugButtonsAddHotCashAndAColourPieceAndShowTheLinkPanel()
	{
		using (Harness game = new Harness()) {
			game.Register("quinn");
			Account quinn = game.server.FindAccount("quinn");
			// The debug button adds 1000 hot cash on the server.
			game.Do("click HomeScreen.AddCash");
			game.Until(() => quinn.HotCash == 1000);
			GameManager gm = GameManager.Instance;
			gm.bluePieces = gm.yellowPieces = gm.pinkPieces = gm.blackPieces = -1;	// until the reply sets them
			game.Do("click HomeScreen.AddCP");
			game.Until(() => gm.bluePieces != -1);
			// AddCP gives exactly one colour piece of a subtype the server picks, so the expected
			// counts are built from that subtype.
			int colour = Assert.Single(quinn.Items).ItemSubtype;
			// Index is the subtype's offset from Blue, matching the blue, yellow, pink, black
			// order of the counts compared below.
			int[] pieces = { 0, 0, 0, 0 };
			if (colour != (int)ItemSubType.Red)	// the client keeps no count of red
				pieces[colour - (int)ItemSubType.Blue] = 1;
			Assert.Equal(pieces, new[] { gm.bluePieces, gm.yellowPieces, gm.pinkPieces, gm.blackPieces });

			// Whatever the panel's state beforehand, the link button reverses it.
			bool shown = Home.LinkDevicePanel.activeSelf;
			game.Do("click HomeScreen.OnLinkBtn");
			Assert.NotEqual(shown, Home.LinkDevicePanel.activeSelf);
		}
	}
}
