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
	}

	static Entry Active(string name, Type script, params string[] fields)
	{
		return new Entry { name = name, script = script, active = true, fields = fields };
	}

	static Entry Inactive(string name, Type script, params string[] fields)
	{
		return new Entry { name = name, script = script, active = false, fields = fields };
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
			Inactive("BowMessage", null, "HomeScreen.bowMessage"),
			Inactive("FinanceMessage", null, "HomeScreen.financeMessage"),
		} },
		{ "TestScene", new[] {
			Active("TestScene", typeof(TestScene)),
		} },
		{ "scn_map", new[] {
			Active("Player", null),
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
			Inactive("PayFinanceButton", null, "PawnShop.payFinanceButton"),
			Inactive("PayFinancePanel", null, "PawnShop.payFinancePanel"),
			Inactive("TerminateFinancePanel", null, "PawnShop.terminateFinancePanel"),
			Active("Wallet", null),
			Active("Wallet/WalletAmount", null),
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
			// the ticket being played; its cells' covers tell ScratchOffTickets, above them, when scratched
			Inactive("ScratchOffs/TicketScratchPanel", null, "ScratchOffTickets.ticketHorizontalPanelBuy", "ScratchOffTickets.TicketBuyPanel", "GasStation.TicketHorizontalBuy"),
			Active("ScratchOffs/TicketScratchPanel/ScratchPlane", null),
			Active("ScratchOffs/TicketScratchPanel/ScratchPlane/WinningPlane", null),
			Active("ScratchOffs/TicketScratchPanel/ScratchPlane/YourPlane", null),
			Active("ScratchOffs/TicketScratchPanel/NumberPanel", null),
			Active("ScratchOffs/TicketScratchPanel/NumberPanel/WinningNumbers", null),
			Active("ScratchOffs/TicketScratchPanel/NumberPanel/YourNumbers", null),
		}.Concat(Cells("ScratchOffs/TicketScratchPanel/ScratchPlane/WinningPlane/W", 5, typeof(RemoveTexture)))
		.Concat(Cells("ScratchOffs/TicketScratchPanel/ScratchPlane/YourPlane/Y", 16, typeof(RemoveTexture))).ToArray() },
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
				else
					f.SetValue(holder, made[e].GetComponentsInChildren<Component>(true).First(c => f.FieldType.IsInstanceOfType(c)));
			}
		}
		foreach (Entry e in entries)
			if (e.active)
				made[e].SetActive(true);
	}
}
