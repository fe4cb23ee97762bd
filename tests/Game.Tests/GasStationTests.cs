/*
 * Drives the game's gas station through a Harness. Each test registers a new player and uses Enter
 * to drive that player from the map into the station of hood 7. It then presses buttons or calls
 * scripts by name and waits until the server's Account and the texts on screen agree. The robbery
 * test also starts a second Player process on the same server, with its own prefs file, and sends
 * it commands on its standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GasStationTests
{
	// a new player, driven from the map into the gas station of hood 7 (a second away), with the shop's tickets listed
	static Account Enter(Harness game, string name, Action<Account> before = null)
	{
		game.Register(name);
		Account a = game.server.FindAccount(name);
		// The server account is changed first. Server.GetData then fetches it again, so the client
		// holds the changed values before it leaves for the map.
		if (before != null) {
			before(a);
			game.Do("click Server.GetData");
			game.Frames(0.5f);
		}
		game.Do("click HomeScreen.OnBtnMapClick");
		game.Until(() => Player.Script("Map") != null);
		game.Frames(0.2f);
		foreach (string click in new[] { "Map.ChooseLocation 7", "MapCanvasScript.TakeCarToPosition", "Map.Drive" })
			game.Do("click " + click);
		// A "/" in the ticket counter means the shop's ticket list has arrived, not only that the
		// player is inside.
		game.Until(() => a.IsInside && a.LocationId == 7 && Avail().Contains("/"));
		return a;
	}

	// "available / total" tickets
	static string Avail()
	{
		return Harness.Object("TicketsAvail").transform.GetChild(0).GetComponent<Text>().text;
	}

	// the text of that object's child, or grandchild ("Child/GrandChild")
	static string Text(string parent, string path)
	{
		Transform t = Harness.Object(parent).transform;
		// The path is split on '/', and each part is looked up as a child of the previous one.
		foreach (string child in path.Split('/'))
			t = t.Find(child);
		return t.GetComponent<Text>().text;
	}

	// a second Player on the same server, in the debug panel (TestScene), which logs in as player1 and robs player 10000002
	class SecondPlayer : IDisposable
	{
		readonly Process process;
		readonly StringBuilder output = new StringBuilder();
		readonly string prefs = Path.GetTempFileName();

		public SecondPlayer(GameServer server)
		{
			// Starts the Player program that sits next to the test assembly and points it at this
			// server's WebSocket port.
			ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Player"), "ws://127.0.0.1:" + server.Port);
			start.RedirectStandardInput = start.RedirectStandardOutput = true;
			// The PlayerPrefs stub reads this variable, so the second player keeps its prefs in
			// its own temporary file rather than in the test game's PlayerPrefs.txt.
			start.Environment["PLAYERPREFS"] = prefs;
			process = Process.Start(start);
			// Output lines arrive on another thread. Both appending here and reading in Got take
			// the lock on the builder.
			process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
			process.BeginOutputReadLine();
		}

		public void Do(string command)
		{
			process.StandardInput.WriteLine(command);
		}

		public bool Got(string text)
		{
			lock (output) return output.ToString().Contains(text);
		}

		public void Dispose()
		{
			// The process is killed and waited for before its prefs file is deleted.
			process.Kill();
			process.WaitForExit();
			File.Delete(prefs);
		}
	}

	[Fact]
	public void RobbedByAnotherPlayerTheMoneyGoesInTicksUntilAGunfightHeLeavesOrThePolice()
	{
		using (Harness game = new Harness())
		using (SecondPlayer robber = new SecondPlayer(game.server)) {
			// The robber's Player must reach its first scene before it is sent to TestScene. Its
			// panel then logs in as player1, which creates the account looked up next.
			game.Until(() => robber.Got("scene scn_tutorial"));
			robber.Do("load TestScene");
			game.Until(() => game.server.FindAccount("player1") != null);
			Account rob = game.server.FindAccount("player1");
			Account vic = Enter(game, "vic");
			// The second account registered is 10000002, the player the panel robs.
			Assert.Equal(10000002, vic.PlayerId);
			rob.Accuracy = 20;
			robber.Do("click TestScene.StartRobberyButton");
			game.Until(() => Harness.Text("RobberNameText") == "player1");
			Assert.Equal("0%", Harness.Text("YourAccuracyText"));
			game.Until(() => Harness.Text("StolenCashText") == "200");
			game.Do("press FightButton");
			game.Until(() => Harness.Object("LostPanelPrefab(Clone)") != null);
			// Victims start with 10000, so this is what the first robbery took.
			int taken = 10000 - vic.Wallet;
			Assert.Equal("-" + taken, Text("LostPanelPrefab(Clone)", "MoneyText"));
			Assert.Equal(vic.Wallet, Harness.Data.WalletAmount);
			game.Until(() => robber.Got("ROBBERY_TICK") && robber.Got("ROBBERY_SHOOTOUT"));
			game.Do("press ContinueButton");

			robber.Do("click TestScene.StartRobberyButton");
			game.Until(() => vic.Wallet < 10000 - taken);
			robber.Do("click Server.LeaveRobbery " + vic.PlayerId);
			game.Until(() => Harness.Text("EndText").StartsWith("player1 left with $"));
			game.Do("click GasStation.OnBtnOkClick");
			game.Until(() => Harness.Data.WalletAmount == vic.Wallet);
			// The count stays cumulative: it now holds what the first two robberies took together.
			taken = 10000 - vic.Wallet;

			robber.Do("click TestScene.StartRobberyButton");
			game.Until(() => vic.Wallet < 10000 - taken);
			game.Do("press PoliceButton");
			game.Until(() => !Harness.Object("FightButton").GetComponent<Button>().interactable);
			Assert.True(Harness.Object("PoliceText").activeSelf);
			game.Until(() => Harness.Text("EndText") == "Robber was Caught!", 15f);
			game.Until(() => robber.Got("POLICE_CAUGHT"));
			// The third robbery's money is back with the victim once the police catch the robber.
			// Both wallets therefore differ from 10000 only by what the first two robberies moved.
			// For example, 600 taken leaves 9400 and 10600.
			Assert.Equal((10000 - taken, 10000 + taken), (vic.Wallet, rob.Wallet));
		}
	}

	[Fact]
	public void AtmDepositsPayingTheFeeAndWithdrawsForAVideo()
	{
		using (Harness game = new Harness()) {
			Account a = Enter(game, "ann");
			game.Do("click GasStation.OnBtnAtmClick");
			game.Do("press Deposit");
			// Enter with nothing typed must pass without an exception.
			Assert.DoesNotContain("Exception", game.Printed("press Enter"));	// nothing typed yet: nothing to do
			foreach (string press in new[] { "Deposit", "1", "0", "0", "0", "Enter" })
				game.Do("press " + press);
			// The 1000 deposited pays a 4% fee, 40, so the bank receives 960 and the wallet drops
			// to 9000.
			Assert.Equal("40", Harness.Text("ATMFeeAmount"));
			Assert.Equal("(4%)", Harness.Text("ATMFeeText"));
			game.Do("press Enter");
			game.Do("press PayButton");
			game.Until(() => a.Bank == 960);
			Assert.Equal(9000, a.Wallet);
			Assert.Equal("9,000", Harness.Text("WalletAmount"));
			Assert.Equal("960", Harness.Text("ATMBankAmountText"));

			foreach (string press in new[] { "Withdraw", "9", "9", "9" })
				game.Do("press " + press);
			// The third 9 is not taken, which leaves 99 on the display.
			Assert.Equal("99", Harness.Text("ATMEnteredAmount"));
			foreach (string press in new[] { "Clear", "5", "0", "0", "Enter" })
				game.Do("press " + press);
			Assert.Equal("20", Harness.Text("ATMFeeAmount"));
			game.Do("press Enter");
			game.Do("press WatchButton");
			// Withdrawing 500 by watching a video costs no fee: the bank drops by 500 and the
			// wallet rises by 500, to 9500.
			game.Until(() => a.Bank == 460);
			Assert.Equal(9500, a.Wallet);
			Assert.True(GameObject.Find("VideoPanel") == null);
			game.Do("press Close");
			game.Frames(0.1f);
			Assert.True(GameObject.Find("ATM") == null);

			// the station goes on after the ATM: a car passes by, or a customer comes in, within 30 s
			SoundManager.instance.efxSource2.clip = null;
			// At 20 times speed, the 30 s of game time pass in 1.5 s, well inside the 5 s wait.
			Time.timeScale = 20f;
			game.Until(() => SoundManager.instance.efxSource2.clip != null, 5f);
		}
	}

	[Fact]
	public void BuyingGasRaisesFuelAndLowersTheWallet()
	{
		using (Harness game = new Harness()) {
			Account a = Enter(game, "gus");
			Assert.Equal(19, a.Fuel);	// the trip here burnt one of the new tank's 20
			game.Do("click BuyGasPanel.SetActive true");
			game.Do("click BuyGasGasStation.OnBtnPlusClick");
			// One press of plus adds one unit and shows its price, 2. Buying it fills the tank
			// from 19 to 20 and leaves 9998.
			Assert.Equal("2", ((BuyGasGasStation)Player.Script("BuyGasGasStation")).moneyDisplayText.text);
			game.Do("click BuyGasGasStation.OnBtnBuyGasClick");
			game.Until(() => a.Fuel == 20);
			Assert.Equal(9998, a.Wallet);
			Assert.Equal("9,998", Harness.Text("WalletAmount"));
			Assert.False(Harness.Object("BuyGasPanel").activeSelf);
		}
	}

	[Fact]
	public void ATicketBoughtScratchedAndClaimedPaysItsPrize()
	{
		using (Harness game = new Harness()) {
			Account a = Enter(game, "sal");
			Assert.Equal("4 / 4", Avail());
			Assert.Equal("200", Text("ticketDisplayPrefabs4(Clone)", "Price/PriceText"));
			game.Do("press ticketDisplayPrefabs4(Clone)");
			Assert.Equal("Buy this ticket?", Text("TicketPanel", "BuyTicketText"));
			game.Do("click ScratchOffTickets.OnTicketBuyBtn");
			game.Do("click ScratchOffTickets.OnBtnYesTicketClick");
			Assert.Equal("9,800", Harness.Text("WalletAmount"));
			game.Until(() => Avail() == "3 / 4");
			Transform numbers = Harness.Object("WinningNumbers").transform;
			Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual("", numbers.GetChild(i).GetComponent<Text>().text));

			// The scratch card has 21 covers: five W cells and sixteen Y cells. Pressing every one
			// scratches the card in full and hides the scratch plane.
			string[] cells = Enumerable.Range(1, 5).Select(i => "W" + i).Concat(Enumerable.Range(1, 16).Select(i => "Y" + i)).ToArray();
			foreach (string cell in cells)
				game.Do("press " + cell);
			Assert.False(Harness.Object("ScratchPlane").activeSelf);
			string result = Text("TicketScratchPanel", "BuyTicketText");
			string prize = Harness.Object("WonItemPanel").activeSelf ? Text("WonItemPanel", "Label/ItemName") : "";
			game.Do("click ScratchOffTickets.OnClaimWonItem");
			game.Do("click ScratchOffTickets.OnBtnResultClick");
			game.Until(() => Harness.Data.WalletAmount == a.Wallet);
			int won = a.Wallet - 9800;
			Assert.Contains(won, new[] { 0, 400, 10000 });
			// "Better Luck next time!" is expected only when the ticket paid no cash and gave no
			// item. The prize label shows either the formatted cash or "Car".
			Assert.Equal(won == 0 && a.Items.Count == 0 ? "Better Luck next time!" : "You Won", result);
			Assert.Equal(won > 0 ? GameManager.Instance.FormatKNumber(won) : a.Items.Count > 0 ? "Car" : "", prize);
			Assert.Equal(GameManager.Instance.FormatKNumber(a.Wallet), Harness.Text("WalletAmount"));

			// a second ticket in the same visit has a scratch area of its own, scratched by hand as the first
			game.Do("press ticketDisplayPrefabs5(Clone)");
			game.Do("click ScratchOffTickets.OnTicketBuyBtn");
			game.Do("click ScratchOffTickets.OnBtnYesTicketClick");
			game.Until(() => Avail() == "2 / 4");
			Assert.True(Harness.Object("ScratchPlane").activeSelf);
			foreach (string cell in cells)
				game.Do("press " + cell);
			Assert.False(Harness.Object("ScratchPlane").activeSelf);

			// a third one closed unscratched is scratched as it closes
			game.Do("click ScratchOffTickets.OnBtnResultClick");
			game.Frames(0.1f);
			game.Do("press ticketDisplayPrefabs6(Clone)");
			game.Do("click ScratchOffTickets.OnTicketBuyBtn");
			game.Do("click ScratchOffTickets.OnBtnYesTicketClick");
			game.Until(() => Avail() == "1 / 4");
			game.Do("click ScratchOffTickets.OnBtnNoTicketClick");
			Assert.False(Harness.Object("TicketScratchPanel").activeSelf);
			// A ticket closed unscratched still ends with one of the result texts; "You Won" is
			// also accepted with a trailing space.
			Assert.Contains(Text("TicketScratchPanel", "BuyTicketText"), new[] { "Better Luck next time!", "You Won", "You Won " });
		}
	}

	[Fact]
	public void ASoldOutTicketCountsDownAndRestocks()
	{
		using (Harness game = new Harness()) {
			// Ticket 5 was played 8 s short of the restock time, so it restocks within 8 s. Ticket
			// 6 was just played and stays sold out, which leaves 2 of 4 available.
			Account a = Enter(game, "tom", x => { x.TicketPlayTime[5] = DateTime.UtcNow - Rules.RestockTime + TimeSpan.FromSeconds(8); x.TicketPlayTime[6] = DateTime.UtcNow; });
			Assert.Equal("2 / 4", Avail());
			game.Do("press ticketDisplayPrefabs4(Clone)");
			Transform countdown = Harness.Object("TicketPanel").transform.Find("Text").GetChild(0).GetChild(0);
			Assert.Matches("^[1-8]s$", countdown.GetComponent<Text>().text);
			// another sold-out ticket looked at meanwhile: the first countdown still restocks its own ticket
			game.Do("click ScratchOffTickets.OnBtnNoTicketClick");
			game.Frames(0.1f);
			game.Do("press ticketDisplayPrefabs5(Clone)");
			// Up to 10 s is allowed for ticket 5's 8 s countdown to finish and its play time to be
			// removed, while ticket 6's remains.
			game.Until(() => Avail() == "3 / 4", 10f);
			Assert.False(a.TicketPlayTime.ContainsKey(5));
			Assert.True(a.TicketPlayTime.ContainsKey(6));
		}
	}

	[Fact]
	public void HotCashCountsDownAndBurns()
	{
		using (Harness game = new Harness()) {
			// The hot cash is given 8 s of life left. Its panel's fourth child counts down in
			// seconds, and the panel must be gone within 12 s.
			Enter(game, "hal", x => { x.HotCash = 1000; x.HotCashTime = DateTime.UtcNow.AddSeconds(8) - Rules.HotCashLife; });
			game.Until(() => Harness.Object("HotCash").transform.GetChild(3).GetComponent<Text>().text.EndsWith("s"));
			game.Until(() => Harness.Object("HotCash") == null, 12f);
		}
	}

	[Fact]
	public void LeavingSavesThePlayerOutsideAndLoadsTheMap()
	{
		using (Harness game = new Harness()) {
			Account a = Enter(game, "lou");
			game.Do("click GasStation.OnBtnMapClick");
			// The player has left the station only when the scene is the map and the server no
			// longer marks the player as inside.
			game.Until(() => Harness.Scene == "scn_map" && !a.IsInside);
		}
	}

	[Fact]
	public void FuelAndTicketsStopAtWhatTheTankAndTheWalletHold()
	{
		using (Harness game = new Harness()) {
			Account a = Enter(game, "fay", x => { x.Fuel = 19; x.Wallet = 100; });
			game.Do("click BuyGasPanel.SetActive true");
			for (int i = 0; i < 4; i++)
				game.Do("click BuyGasGasStation.OnBtnPlusClick");
			// With 19 in the tank, four presses of plus still leave the amount at 2.
			Assert.Equal("2", ((BuyGasGasStation)Player.Script("BuyGasGasStation")).gasAmountDisplayText.text);

			game.Do("press ticketDisplayPrefabs4(Clone)");
			// Yes is pressed with only 100 in the wallet, against a price of 200. The panel must
			// refuse the sale, and half a second later nothing has been charged or recorded as
			// played.
			game.Do("click ScratchOffTickets.OnBtnYesTicketClick");
			Assert.Equal("Not enough money!", Text("TicketPanel", "BuyTicketText"));
			Assert.True(Harness.Object("TicketPanel").transform.Find("ButtonOk").gameObject.activeSelf);
			game.Frames(0.5f);
			Assert.Equal(100, a.Wallet);
			Assert.Empty(a.TicketPlayTime);
		}
	}
}
