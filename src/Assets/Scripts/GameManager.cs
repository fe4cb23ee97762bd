using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

/// <summary>
/// Kept across scene loads; other scripts reach it through Instance, and Awake takes Server,
/// MainEventManager and GameData from this same GameObject.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager Instance;

	public Server server;
	public MainEventManager mainEventManager;
	public GameData gameData;
	public PlayerData playerData;

	public bool initCheck;
	public bool RemberMe;
	public int connectionTryCount;

	public int bowId;
	public int numberOfTickets;

	public int bluePieces;
	public int yellowPieces;
	public int pinkPieces;
	public int blackPieces;

	public bool hoodLocked;
	public bool hoodUnlocked;
	public int hoodLevelNew;
	public int hoodLevelOld;

	// a "Go pay" button sets these before loading the map, which then drives to that shop by itself
	public bool goPay;
	public int AutoDriveLocation;
	public bool buyGas;

	// the client's clock less the server's: UtcNow - timeDiffNow is the server's now
	public TimeSpan timeDiffNow;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		server = GetComponent<Server>();
		mainEventManager = GetComponent<MainEventManager>();
		gameData = GetComponent<GameData>();
		playerData = new PlayerData();
	}

	void Start()
	{
		mainEventManager.GetTimeOk += OnGetTimeOk;
	}

	void OnGetTimeOk(object sender, EventArgs e)
	{
		// Measured when the reply arrives, so the transit delay is in it too. Example: client
		// 12:00:05, server 12:00:00 gives 5s.
		timeDiffNow = DateTime.UtcNow - playerData.ServerTime;
	}

	// digits with commas below 10K (the pay buttons' amounts are parsed back), then K and M
	public string FormatKNumber(int number)
	{
		// Examples: 9999 is "9,999", 10000 is "10K", 12345 is "12.3K", 1500000 is "1.5M". Negative
		// amounts always take the comma branch: -50000 is "-50,000".
		if (number >= 1000000) {
			return (number / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";
		}
		if (number >= 10000) {
			return (number / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
		}
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// thousands separated by commas: 5000 is "5,000"
	public string FormatToComma(int number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// the wallet shown in the scene loaded: the shops' "WalletAmount", or the home screen's "Wallet"
	public void UpdateWalletDisplay()
	{
		GameObject wallet = GameObject.Find("WalletAmount");
		if (wallet == null) {
			wallet = GameObject.Find("Wallet");
		}
		if (wallet != null) {
			wallet.GetComponent<Text>().text = FormatKNumber(playerData.WalletAmount);
		}
	}

	// a financed item past its due time: ask for the messages, where the server tells what became of it
	public void CheckFinanceExpired()
	{
		// With an empty inventory nothing is asked.
		if (playerData.Inventory.Any(i => i.isFinanced && i.financeDueTime < DateTime.UtcNow)) {
			server.CheckMessages();
		}
	}

	// counts down, once a second, to the due time of the financed item of that subtype, as "Xh Ymin Zs" in the
	// payment-due panel's "LoseItemTimeText" while it is shown; at zero it hides it and asks for the inventory again
	// (CarsMenu.FinanceCountdown is its twin)
	public IEnumerator Countdown(int subtype)
	{
		// GameObject.Find sees only active objects, so this must start while the panel is shown.
		// An item of that subtype must be financed.
		GameObject loseItemTimeText = GameObject.Find("LoseItemTimeText");
		while (loseItemTimeText.activeSelf) {
			InventoryItem item = playerData.Inventory.FirstOrDefault(i => (int)i.subType == subtype && i.isFinanced);
			TimeSpan remainingTime = item.financeDueTime - DateTime.UtcNow;
			// Whole days count as hours: 1 day 2h 5min is "26h 5min 0s".
			int hour = remainingTime.Hours + remainingTime.Days * 24;
			loseItemTimeText.GetComponent<Text>().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";
			if (remainingTime.TotalSeconds <= 0) {
				// Hiding the panel ends the loop after the next wait, so the inventory is asked
				// for once.
				loseItemTimeText.SetActive(false);
				server.GetInventory();
			}
			yield return new WaitForSeconds(1);
		}
	}

	// the loans still outstanding: those with items still pawned for them
	public List<Loan> CheckLoans(List<Loan> loans, List<InventoryItem> items)
	{
		// A loan with no pawned item is dropped; with no items the list is empty.
		return loans.Where(l => items.Any(i => i.pawned && i.loanID == l.loanID)).ToList();
	}

	// accuracy points to training minutes and back: each point up to 40, 50, 60, 70 and 75 takes
	// GameData's AccuracyDuration1..5 minutes to train (as AcurracyMenu counts them); 75 is the most
	public int accuracyPercentToMin(int percent)
	{
		int minutes = 0;
		// Example: with durations 2 and 3, 45 points cost 40*2 + 5*3 = 95 minutes. Anything above
		// 75 costs as 75; zero or less costs 0.
		for (int point = 1; point <= percent && point <= 75; point++) {
			minutes += AccuracyPointMinutes(point);
		}
		return minutes;
	}

	public int accuracyMinToPercent(int minutes)
	{
		int percent = 0;
		// Rounds down: with the same durations, 100 minutes buy 46 points and 2 minutes are left
		// over. The cap of 75 ends the loop even when a duration is zero.
		while (percent < 75 && AccuracyPointMinutes(percent + 1) <= minutes) {
			percent++;
			minutes -= AccuracyPointMinutes(percent);
		}
		return percent;
	}

	int AccuracyPointMinutes(int point)
	{
		if (point <= 40) {
			return gameData.AccuracyDuration1;
		}
		if (point <= 50) {
			return gameData.AccuracyDuration2;
		}
		if (point <= 60) {
			return gameData.AccuracyDuration3;
		}
		if (point <= 70) {
			return gameData.AccuracyDuration4;
		}
		return gameData.AccuracyDuration5;
	}

	// coins bought in the store; the server's ADD_COIN_OK tells how many to add to the wallet
	public void AddCoin(int amount)
	{
		JSONNode json = new JSONClass();
		json["type"] = "ADD_COIN";
		json["coin"].AsInt = amount;
		server.SendMessage(json);
	}
}
