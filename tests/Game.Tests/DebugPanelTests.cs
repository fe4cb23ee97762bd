/*
 * Runs the debug panel (TestScene) in a Harness game while catching everything written to the
 * console. It waits for the panel's login as player1, then checks that account's stored password
 * and the logged accuracy tier. It gives player1 item 378 and 100000 in the wallet, then clicks
 * each panel button in the table's order, waiting after each click for its expected line. By the
 * end, item 378 must be gone from the account.
 */
using System;
using System.IO;
using Xunit;

// D1: the protocol test panel (TestScene) and the accuracy tiers it logs.
public class DebugPanelTests
{
	// the console, kept while the panel logs
	class Log : StringWriter
	{
		/// <summary>
		/// Every write and Has lock the same writer, so a search never runs while a write is only
		/// part done.
		/// </summary>
		public override void Write(char c) { lock (this) base.Write(c); }
		public override void Write(string s) { lock (this) base.Write(s); }
		public override void WriteLine(string s) { lock (this) base.WriteLine(s); }
		public bool Has(string s) { lock (this) return ToString().Contains(s); }
	}

	[Fact]
	public void ThePanelLogsInAsPlayer1AndLogsEachReply()
	{
		TextWriter console = Console.Out;
		Log log = new Log();
		Console.SetOut(log);
		try {
			using (Harness game = new Harness()) {
				game.Do("load TestScene");
				game.Until(() => log.Has("GET LOANS OK"));
				Assert.Equal("PASSWORD_PLACEHOLDER", game.server.FindAccount("player1").Password);
				Assert.True(log.Has("PERCENT TO MIN 55 - 75"));
				game.server.FindAccount("player1").Items.Add(new AccountItem { ItemId = 378, ItemType = 1, ItemSubtype = 1 });
				game.server.FindAccount("player1").Wallet = 100000;	// for the ticket and the car it buys
				// Each row is a button on the panel and a text the log must show after it is
				// pressed. Several rows expect an ERROR reply. OnBtnDeleteInventoryItem is pressed
				// twice: the first press removes item 378 (DELETE OK), and the second finds it
				// already gone (DELETE ERROR).
				string[,] buttons = {
					{ "BtnPlayScratchOff", "OnPlayScratchOffOk" }, { "OnBtnAddInventoryItem", "ADD OK" }, { "OnBtnAddLoan", "ADD LOANS ERROR" }, { "OnBtnLoanPayment", "LOAN PAYMNET ERROR" },
					{ "OnBtnDeleteLoan", "DELETE LOAN ERROR" }, { "BtnSetMapData", "OnSetMapDataok" },
					{ "OnBtnSetTestdata", "SET_DATA_OK" }, { "OnBtnGetData", "Test scene getadataok" }, { "OnBtnGetInventory", "Inventory: " },
					{ "OnBtnDeleteInventoryItem", "DELETE OK" }, { "OnBtnDeleteInventoryItem", "DELETE ERROR" }, { "OnBtnGetLoans", "GET LOANS OK" },
					{ "BtnGetPlayersAtLocation", "10000001 player1 1" }, { "BtnGetTime", "GET TIME refresh" }, { "BtnBuyBOW", "BUY BOW OK" },
					{ "BtngetMapData", "GET_MAPDATA_OK" }, { "BtnCheckBOW", "OnCheckBOWERROR" }, { "BtnCheckMessages", "OnCheckMessagesOk" },
					{ "BtnGetBOWPrizes", "OnGetBOWPrizesOk" }, { "BtnSetMessageAsRead", "SetMessageAsReadError" }
				};
				for (int i = 0; i < buttons.GetLength(0); i++) {
					// Only output written after this click counts. GET LOANS OK, for instance, is
					// already in the log from the login, so without this offset its row would pass
					// before the click had any reply.
					int before = log.ToString().Length;
					game.Do("click TestScene." + buttons[i, 0]);
					game.Until(() => log.ToString().Substring(before).Contains(buttons[i, 1]));
				}
				Assert.DoesNotContain(game.server.FindAccount("player1").Items, item => item.ItemId == 378);
			}
		} finally {
			// The real console is put back even when an assertion throws, so later tests do not
			// write into this test's log.
			Console.SetOut(console);
		}
	}
}
