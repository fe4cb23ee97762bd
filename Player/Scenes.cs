// The scenes' script objects (there are no scene files): for each scene the code loads, which objects hold
// which of the game's scripts, which start inactive, and which script fields point at them. A name "A/B" is the
// object B made a child of the object A listed before it (a scroller's content is its first child).
// Nothing more: everything else a script uses is a blank placeholder. "Name#Tag" has that tag, for an object the
// code finds by its tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public class Entry
	{
		public string name;
		public Type script;
		public bool active;
		public string[] fields;
		public Vector3 position;
	}

	static Entry Active(string name, Type script, params string[] fields)
	{
		return new Entry { name = name, script = script, active = true, fields = fields };
	}

	static Entry Inactive(string name, Type script, params string[] fields)
	{
		return new Entry { name = name, script = script, active = false, fields = fields };
	}

	// a place the car drives to, on the ground at (x, z): "1" to "5" the pawn shops, "6" to "10" the hoods
	static Entry Location(int id, float x, float z)
	{
		Entry e = Active(id.ToString(), null);
		e.position = new Vector3(x, 0, z);
		return e;
	}

	// the persistent object, made once at the start and kept across scene loads (GameManager.Awake keeps it)
	public static readonly Type[] GameManagerObject = {
		typeof(GameManager), typeof(Server), typeof(MainEventManager), typeof(GameData),
		typeof(SoundManager), typeof(ItemImagesScript), typeof(LevelImagesScript), typeof(HotCashManager)
	};

	public const string FirstScene = "scn_intro";

	public static readonly Dictionary<string, Entry[]> Table = new Dictionary<string, Entry[]> {
		{ "scn_intro", new[] {
			Active("Playback", typeof(Playback)),
		} },
		{ "scn_tutorial", new[] {
			Active("RegisterUser", typeof(RegisterUser)),
			Inactive("SuccesText", null, "RegisterUser.SuccesText"),
			Inactive("FailureText", null, "RegisterUser.FailureText"),
			Inactive("LinkDevicePanel", null, "RegisterUser.LinkDevicePanel"),
			Inactive("RegisterCodePanel", null, "RegisterUser.RegisterCodePanel"),
			Inactive("duplicatePanel", null, "RegisterUser.duplicatePanel"),
		} },
		{ "START_SCENE", new[] {
			Active("Login", typeof(Login)),
			Inactive("FacebookLogin", typeof(LoginManager)),
		} },
		{ "scn_home", new[] {
			Active("HomeScreen", typeof(HomeScreen)),
			Active("MainMenu", null, "HomeScreen.mainMenu"),
			Inactive("BankMenu", null, "HomeScreen.bankMenu"),
			Inactive("AccuracyMenu", typeof(AcurracyMenu), "HomeScreen.accuracyMenu"),
			Inactive("CarsMenu", typeof(CarsMenu), "HomeScreen.carsMenu"),
			Active("CarsMenu/ScrollSnap", typeof(ScrollSnapRect), "CarsMenu.scrollSnapObject"),
			Active("CarsMenu/ScrollSnap/ContentCars", null, "CarsMenu.contentCars"),
			Inactive("MasksMenu", typeof(GunsMasksMenu), "HomeScreen.masksMenu"),
			Active("MasksMenu/ScrollSnap", typeof(ScrollSnapRect), "GunsMasksMenu.scrollSnapObject"),
			Active("MasksMenu/ScrollSnap/ContentGunsMasks", null, "GunsMasksMenu.contentGunsMasks"),
			Inactive("HousesMenu", typeof(HousesMenu), "HomeScreen.houseMenu"),
			Active("HousesMenu/ScrollSnap", typeof(ScrollSnapRect), "HousesMenu.scrollSnapObject"),
			Active("HousesMenu/ScrollSnap/ContentHouses", null, "HousesMenu.contentHouses"),
			Inactive("HousesMenu/NoHouse", null, "HousesMenu.noHouse"),
			Inactive("LoansMenu", typeof(LoansMenu), "HomeScreen.loansMenu"),
			Active("LoansMenu/ScrollSnap", typeof(ScrollSnapRect), "LoansMenu.scrollSnapObject", "LoansMenu.scrollSnapLoansPay"),
			Active("LoansMenu/ScrollSnap/ContentOutstandingLoans", null, "LoansMenu.contentOutstandingLoans"),
			Inactive("MessagesMenu", null, "HomeScreen.messagesMenu"),
			Inactive("SettingsMenu", null, "HomeScreen.settingsMenu"),
			Inactive("GiftCardsMenu", typeof(GiftCardsMenu), "HomeScreen.giftCardsMenu"),
			// each store's card scroller, its pages the $25, $50 and $100 cards
			Active("GiftCardsMenu/ScrollCardsApple", null, "GiftCardsMenu.scroolCardsApple"),
			Active("GiftCardsMenu/ScrollCardsApple/ScrollSnap", typeof(ScrollSnapRect)),
			Active("GiftCardsMenu/ScrollCardsApple/ScrollSnap/ContentCardsApple", null),
			Active("GiftCardsMenu/ScrollCardsGoogle", null, "GiftCardsMenu.scrollCardsGoogle"),
			Active("GiftCardsMenu/ScrollCardsGoogle/ScrollSnap", typeof(ScrollSnapRect)),
			Active("GiftCardsMenu/ScrollCardsGoogle/ScrollSnap/ContentCardsGoogle", null),
			Active("GiftCardsMenu/ScrollCardsAmazon", null, "GiftCardsMenu.scrollCardsAmazon"),
			Active("GiftCardsMenu/ScrollCardsAmazon/ScrollSnap", typeof(ScrollSnapRect)),
			Active("GiftCardsMenu/ScrollCardsAmazon/ScrollSnap/ContentCardsAmazon", null),
			Inactive("BowMessage", null, "HomeScreen.bowMessage"),
			Inactive("FinanceMessage", null, "HomeScreen.financeMessage"),
			Active("MessagesButton", typeof(ButtonSounds)),
		}.Concat(Cells("GiftCardsMenu/ScrollCardsApple/ScrollSnap/ContentCardsApple/Card", 3, null))
		.Concat(Cells("GiftCardsMenu/ScrollCardsGoogle/ScrollSnap/ContentCardsGoogle/Card", 3, null))
		.Concat(Cells("GiftCardsMenu/ScrollCardsAmazon/ScrollSnap/ContentCardsAmazon/Card", 3, null)).ToArray() },
		{ "TestScene", new[] {
			Active("TestScene", typeof(TestScene)),
		} },
		{ "scn_map", new[] {
			Active("Player", null),
			Location(1, 4, 0),
			Location(2, 8, 0),
			Location(3, 0, 8),
			Location(4, -4, 0),
			Location(5, -8, 0),
			Location(6, 0, -4),
			Location(7, 0, 4),
			Location(8, 0, -8),
			Location(9, 12, 0),
			Location(10, 0, 12),
			Active("SceneManager", typeof(Map)),
			Active("MapCanvas", typeof(MapCanvasScript)),
			Inactive("DriveHerePanel", null, "MapCanvasScript.driveHerePanel"),
			Inactive("TravelMarker", typeof(IndicatorTravel), "Map.travelMarker"),
			Active("Indicator", typeof(IndicatorScript)),
			Active("BillboardSprites", typeof(BillboardSprites)),
			Active("Billboard", typeof(Billboard)),
			Active("ShopInfo", typeof(ShopInfo)),
			Active("Pin6Info", null),
			Active("Pin7Info", null),
			Active("Pin8Info", null),
			Active("Pin9Info", null),
			Active("Pin10Info", null),
			Active("PoliceCar", typeof(PoliceController)),
			Active("PoliceCar2", typeof(PoliceScript)),
			Active("Mist", typeof(MistSorting)),
			Active("Pins", typeof(PreserveSize)),
			Active("Spinner", typeof(RotateAround)),
			Active("HomeButton", typeof(HomeButtonBlink)),
			Active("MessagesMenu", typeof(MessagesMenu)),
		} },
		{ "scn_pawn_shop", new[] {
			Active("SceneManager", typeof(PawnShop)),
			Inactive("CarScroll", typeof(CarsPawnShop), "PawnShop.carScroll"),
			Inactive("HouseScroll", typeof(HousesPawnShop), "PawnShop.houseScroll"),
			Active("MasksPawnShop", typeof(MasksPawnShop)),
			Active("GunsPawnShop", typeof(GunsPawnShop)),
			Active("Finance", typeof(Finance)),
			Inactive("BuyCarPanel", null, "PawnShop.buyCarPanel", "CarsPawnShop.buyCarPanel"),
			Inactive("BuyHousePanel", null, "PawnShop.buyHousePanel", "HousesPawnShop.buyHousePanel"),
			Inactive("MaskDisplay", null, "PawnShop.maskDisplay", "MasksPawnShop.maskDisplay"),
			Inactive("BuyMaskPanel", null, "PawnShop.buyMaskPanel", "MasksPawnShop.buyMaskPanel"),
			Inactive("GunsDisplay", null, "PawnShop.gunsDisplay", "GunsPawnShop.gunDisplay"),
			Inactive("BuyGunPanel", null, "PawnShop.buyGunPanel", "GunsPawnShop.buyGunPanel"),
			Inactive("LoansDisplay", null, "PawnShop.loansDisplay"),
			Active("LoansDisplay/ScrollSnap", typeof(ScrollSnapRect), "PawnShop.scrollSnapObject"),
			Active("LoansDisplay/ScrollSnap/ContentLoanItems", null, "PawnShop.contentLoanItems"),
			Inactive("LoansPayOff", null, "PawnShop.LoansPayOff"),
			Active("LoansPayOff/ScrollSnap", typeof(ScrollSnapRect), "PawnShop.scrollSnapLoansPay"),
			Active("LoansPayOff/ScrollSnap/ContentOutstandingLoans", null, "PawnShop.contentOutstandingLoans"),
			// the loan panel's bottom: child 0 the interest due, child 1 the pay-off
			Inactive("LoanPayOffDisplay", null, "PawnShop.loanPayOffDispaly"),
			Inactive("LoanPayOffDisplay/LoanPaymentDue", null, "PawnShop.loanPaymentDue"),
			Inactive("LoanPayOffDisplay/LoanPayOff", null, "PawnShop.loanPayOff"),
			Inactive("PayFinanceButton", null, "PawnShop.payFinanceButton"),
			Inactive("PayFinancePanel", null, "PawnShop.payFinancePanel"),
			Inactive("TerminateFinancePanel", null, "PawnShop.terminateFinancePanel"),
			Active("Wallet", null),
			Active("Wallet/WalletAmount", null),
			// the speech bubbles, and the press beside them that hides them
			Active("BubbleTommy", null, "PawnShop.bubbleTommy"),
			Active("BubbleNephew", null, "PawnShop.bubbleNephew"),
			Active("ClearBubblesButton", typeof(ClearBubblesButton)),
		} },
		{ "scn_gas_station", new[] {
			Active("SceneManager", typeof(GasStation)),
			Active("GasStationCanvas", typeof(GasStationCanvas)),
			Active("WalletAmount", typeof(Text)),
			Active("RobbedPanel", typeof(RobbedPanelScript), "GasStation.robbedPanelPrefab"),
			Inactive("RobberyEndPanel", null, "GasStation.robberyEndPanel"),
			Active("RobberyEndPanel/EndText", typeof(Text), "GasStation.robberyEndPanelText"),
			Inactive("BuyGasPanel", typeof(BuyGasGasStation)),
			// the ATM's "watch a video or pay the fee" prefab: its buttons are children 1 and 2
			Active("AtmVideoPrefab", null, "GasStation.AtmVideoPrefab"),
			Active("AtmVideoPrefab/VideoText", null),
			Active("AtmVideoPrefab/WatchButton", null),
			Active("AtmVideoPrefab/PayButton", null),
			Active("ScratchOffs", typeof(ScratchOffTickets)),
			Inactive("TicketPanel", null, "ScratchOffTickets.ticketHorizontalPanel", "GasStation.ticketHorizontalPanel"),
			Inactive("BuyTicketPanel", null, "ScratchOffTickets.BuyTicketPanel"),
			Inactive("WonItemPanel", null, "ScratchOffTickets.WonItemPanel"),
			Active("WonItemPanel/Prize", null),
			Active("WonItemPanel/Prize/PrizeImage#ItemWon", null),
			Active("HotCash#HotCash", null),
			// the ticket being played
			Inactive("ScratchOffs/TicketScratchPanel", null, "ScratchOffTickets.ticketHorizontalPanelBuy", "ScratchOffTickets.TicketBuyPanel", "GasStation.TicketHorizontalBuy"),
			// the tickets' prefab, an asset under an inactive holder: each ticket made from it has its own scratch area
			// and numbers; its cells' covers tell ScratchOffTickets, above the ticket played, when scratched
			Inactive("TicketPrefabs", null),
			Active("TicketPrefabs/Ticket", null, "ScratchOffTickets.ticketPrefabs"),
			Active("TicketPrefabs/Ticket/ScratchPlane", null),
			Active("TicketPrefabs/Ticket/ScratchPlane/WinningPlane", null),
			Active("TicketPrefabs/Ticket/ScratchPlane/YourPlane", null),
			Active("TicketPrefabs/Ticket/NumberPanel", null),
			Active("TicketPrefabs/Ticket/NumberPanel/WinningNumbers", null),
			Active("TicketPrefabs/Ticket/NumberPanel/YourNumbers", null),
		}.Concat(Cells("TicketPrefabs/Ticket/ScratchPlane/WinningPlane/W", 5, typeof(RemoveTexture)))
		.Concat(Cells("TicketPrefabs/Ticket/ScratchPlane/YourPlane/Y", 16, typeof(RemoveTexture))).ToArray() },
	};

	// cells named prefix1, prefix2..., each holding that script
	static IEnumerable<Entry> Cells(string prefix, int count, Type script)
	{
		return Enumerable.Range(1, count).Select(i => Active(prefix + i, script));
	}

	// makes the scene's objects inactive, adds their scripts and points the fields at them, then activates them
	public static void Build(string scene)
	{
		Entry[] entries;
		if (!Table.TryGetValue(scene, out entries))
			return;
		Dictionary<Entry, GameObject> made = new Dictionary<Entry, GameObject>();
		foreach (Entry e in entries) {
			int slash = e.name.LastIndexOf('/');
			string[] nameTag = e.name.Substring(slash + 1).Split('#');
			GameObject go = new GameObject(nameTag[0]);
			go.tag = nameTag.Length > 1 ? nameTag[1] : go.tag;
			go.SetActive(false);
			if (slash > 0)
				go.transform.SetParent(made[entries.First(p => p.name == e.name.Substring(0, slash))].transform);
			go.transform.position = e.position;
			if (e.script != null)
				go.AddComponent(e.script);
			made[e] = go;
		}
		foreach (Entry e in entries) {
			foreach (string link in e.fields) {
				string[] parts = link.Split('.');
				Component holder = made.Values.SelectMany(go => go.GetComponentsInChildren<MonoBehaviour>(true)).First(c => c.GetType().Name == parts[0]);
				System.Reflection.FieldInfo f = holder.GetType().GetField(parts[1]);
				if (f.FieldType == typeof(GameObject))
					f.SetValue(holder, made[e]);
				else if (f.FieldType == typeof(GameObject[]))	// one prefab for each element (ticket ids run to 20)
					f.SetValue(holder, Enumerable.Repeat(made[e], 20).ToArray());
				else
					f.SetValue(holder, made[e].GetComponentsInChildren<Component>(true).First(c => f.FieldType.IsInstanceOfType(c)));
			}
		}
		foreach (Entry e in entries)
			if (e.active)
				made[e].SetActive(true);
	}
}
