/*
 * Map tests reach scn_map as a registered player, drive to pins through Map and MapCanvasScript
 * clicks, and time trips with Time.time. They check the results against the server's records of
 * fuel, location and trip start and end. Several tests first put a trip or a class change on the
 * server Account and let the map pick it up. Helpers wait for ShopInfo's pin numbers before any
 * pin is read, and the intro video test removes its SceneManager.sceneLoaded handler even when an
 * assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The city map (P1-P6) and the intro video (L7).
public class MapTests
{
	// a new player, from the home screen's map button onto the map
	static void ToMap(Harness game, string name)
	{
		game.Register(name);
		game.Do("click HomeScreen.OnBtnMapClick");
		game.Until(() => Harness.Scene == "scn_map" && Player.Script("Map") != null);
		// A short run of frames after the Map script appears lets the map finish setting up before
		// the first click.
		game.Frames(0.2f);
	}

	static string PinText(int pin, string what)
	{
		// Reads the label named after the requested value, such as TicketsNumberText, under the
		// info panel of pin pin, such as Pin10Info.
		return Harness.Object("Pin" + pin + "Info").transform.Find(what + "NumberText").GetComponent<Text>().text;
	}

	[Fact]
	public void TravelToAPinDrivesThereAndEntersTheShop()
	{
		using (Harness game = new Harness()) {
			ToMap(game, "tom");
			game.Do("click Map.ChooseLocation 3");
			// Choosing a pin shows the travel marker and the drive panel, and aims the travel
			// indicator at that pin.
			Assert.True(Harness.Object("TravelMarker").activeSelf);
			Assert.True(Harness.Object("DriveHerePanel").activeSelf);
			Assert.Equal("Pin3", ((IndicatorTravel)Player.Script("IndicatorTravel")).target.name);
			game.Do("click MapCanvasScript.TakeCarToPosition");
			game.Do("click Map.Drive");
			// Time.time is Unity's game time, so the trip is measured in game seconds and not by
			// the wall clock.
			float start = Time.time;
			game.Until(() => Harness.Scene == "scn_pawn_shop");
			Assert.InRange(Time.time - start, 1.9f, 2.2f);	// 8 away at the speed of no car (Car1Speed 4)
			Assert.Equal(3, Harness.Data.LocationID);
			Account tom = game.server.FindAccount("tom");
			// The server's location arrives after the scene change, so the test waits for it.
			game.Until(() => tom.LocationId == 3);
			Assert.Equal(19, tom.Fuel);	// the trip burnt one of the new tank's 20
			Assert.Equal(3, tom.MapEndId);
			// The server records the trip as taking 2 seconds from MapStartTime to MapEndTime.
			Assert.Equal(2, (tom.MapEndTime - tom.MapStartTime).TotalSeconds);
		}
	}

	[Fact]
	public void GoPayDrivesToThatShopByItself()
	{
		using (Harness game = new Harness()) {
			game.Register("uma");
			// With goPay set and a location given, the map drives there on its own as soon as it
			// loads.
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 2;
			game.Do("load scn_map");
			game.Until(() => Harness.Scene == "scn_pawn_shop");
			Assert.Equal(2, Harness.Data.LocationID);
			// Arrival clears goPay, so the next visit to the map does not drive again.
			Assert.False(GameManager.Instance.goPay);
			game.Until(() => game.server.FindAccount("uma").LocationId == 2);
		}
	}

	[Fact]
	public void ATripUnderWayGoesOnAtTheEquippedCarsSpeedAndEndsOnArrival()
	{
		using (Harness game = new Harness()) {
			game.Register("vic");
			Account vic = game.server.FindAccount("vic");
			Harness.Give(vic, ItemSubType.HyperCar).IsEquipped = true;
			// A trip to 7 is already under way on the server, with the stored position at 44, and
			// both fetches must land before the map opens.
			vic.MapEndId = 7;
			vic.PosZ = 44;
			game.Do("click Server.GetMapData");
			game.Do("click Server.GetInventory");
			game.Until(() => Harness.Data.MapEndId == 7 && Harness.Data.Cars.Count == 1);
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Harness.Scene == "scn_map");
			float start = Time.time;
			game.Until(() => Harness.Scene == "scn_gas_station");
			Assert.InRange(Time.time - start, 1.9f, 2.2f);	// 40 away at the HyperCar's Car4Speed 20
			Assert.Equal(7, Harness.Data.LocationID);

			// Reloading the map after arrival stays on the map, because the trip has ended and
			// does not start again.
			game.Do("load scn_map");
			game.Until(() => Player.Script("Map") != null);
			game.Frames(0.5f);
			Assert.Equal("scn_map", Harness.Scene);
		}
	}

	// the map, once ShopInfo has given each hood's pin its numbers
	static void OnMap(Harness game)
	{
		// Pin 10 reading 4 tickets shows that ShopInfo has filled the pins, and a short run of
		// frames then lets the rest settle.
		game.Until(() => Harness.Scene == "scn_map" && Player.Script("Map") != null && PinText(10, "Tickets") == "4");
		game.Frames(0.3f);
	}

	// into pawn shop 1, the clicks there that move the class, and out onto the map
	static void MoveTheClassInShop1(Harness game, params string[] clicks)
	{
		PawnShopTests.Enter(game);
		foreach (string click in clicks) {
			game.Do("click " + click);
			game.Frames(0.1f);
		}
		// Waits for either flag, because one sequence of clicks raises the class and the other
		// lowers it.
		game.Until(() => GameManager.Instance.hoodLocked || GameManager.Instance.hoodUnlocked);
		game.Do("click PawnShop.OnBtnExitClick");
		OnMap(game);
	}

	static string PopupText(string popup, string child)
	{
		return Harness.Object(popup + "(Clone)").transform.Find(child).GetComponent<Text>().text;
	}

	[Fact]
	public void AClassChangeShowsItsHoodPopupOnTheMapOnce()
	{
		using (Harness game = new Harness()) {
			game.Register("hal");
			Account hal = game.server.FindAccount("hal");
			Harness.Give(hal, ItemSubType.CrackHouse);
			Harness.Give(hal, ItemSubType.NineMM);
			Harness.Give(hal, ItemSubType.Jason);
			hal.TicketPlayTime[5] = DateTime.UtcNow;	// a ticket of hood 7 sold out: 3 there, 4 in each other hood
			MoveTheClassInShop1(game, "PawnShop.OnBtnCarsClick", "CarsPawnShop.OnBtnCarBuyClick 2", "CarsPawnShop.OnBtnCarYesClick");
			Assert.Equal("HOOD 2 UNLOCKED", PopupText("UnLockerPrefab", "Level"));
			Assert.Equal("NEW MAX\n ACCURACY \n50%", PopupText("UnLockerPrefab", "Accuracy"));
			// Pins 6 to 10 in order: only pin 7 shows 3 tickets, as set up above.
			Assert.Equal(new[] { "4", "3", "4", "4", "4" }, Enumerable.Range(6, 5).Select(pin => PinText(pin, "Tickets")));

			game.Do("load scn_home");
			game.Until(() => Harness.Scene == "scn_home" && hal.Level == 2);
			game.Do("click HomeScreen.OnBtnMapClick");
			OnMap(game);
			// Back on the map with no new class change, the unlock popup does not show again.
			Assert.True(Harness.Object("UnLockerPrefab(Clone)") == null);

			// Taking a loan on an item moves the class back, so this time the map shows HOOD 2
			// LOCKED.
			MoveTheClassInShop1(game, "PawnShop.OnBtnLoansClick", "ScrollSnapRect.NextScreen", "PawnShop.OnBtnSelectItemClick", "PawnShop.ConfirmTakeLoan");
			Assert.Equal("HOOD 2 LOCKED", PopupText("LockerPrefab", "Level"));
		}
	}

	[Fact]
	public void BillboardShowsOneAdThatFitsThePlayerEverySevenOrEightSeconds()
	{
		using (Harness game = new Harness()) {
			game.Register("xena");
			Account xena = game.server.FindAccount("xena");
			// The billboard chooses its ads from these account values, 5 fuel and 10 hot cash.
			xena.Fuel = 5;
			xena.HotCash = 10;
			game.Do("load scn_home");
			game.Until(() => Harness.Data.Fuel == 5);
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Player.Script("Billboard") != null);
			Transform billboard = Harness.Object("Billboard").transform;
			for (int cycle = 1; cycle <= 2; cycle++) {
				// Each cycle lasts 8.1 seconds, which covers the seven or eight second change, so
				// each check sees a newly chosen ad.
				float next = Time.time + 8.1f;
				game.Until(() => Time.time > next);
				// The billboard's first six children are its ads, and exactly one of them is
				// active.
				int[] shown = Enumerable.Range(0, 6).Where(i => billboard.GetChild(i).gameObject.activeSelf).ToArray();
				Assert.Single(shown);
				Assert.Contains(shown[0], new[] { 0, 1, 4, 5 });	// low fuel, hot cash, next item, welcome; the draw is far, the wallet full
			}
			// This player has no car, and the item image shows the first car sprite.
			Assert.Equal(BillboardSprites.instance.carSprites[0], ((Billboard)Player.Script("Billboard")).itemImage.sprite);
		}
	}

	[Fact]
	public void ShopPinsShowEachHoodsTicketsAndPlayersInside()
	{
		using (Harness game = new Harness()) {
			game.LogIn("yan", "pw");
			Account yan = game.server.FindAccount("yan");
			// yan is put inside shop 8 on the server before zed logs in, so zed's map counts one
			// player there.
			yan.LocationId = 8;
			yan.IsInside = true;
			game.LogIn("zed", "pw");
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Harness.Scene == "scn_map" && PinText(10, "Tickets") == "4");
			Assert.Equal("1", PinText(8, "Players"));
			// No account is inside shop 7.
			Assert.Equal("0", PinText(7, "Players"));
			Assert.Equal("4", PinText(6, "Tickets"));
		}
	}

	[Fact]
	public void PoliceFogTravelMarkerAndBlinkingHomeButton()
	{
		using (Harness game = new Harness()) {
			ToMap(game, "amy");
			MistSorting mist = MistSorting._instance;
			Assert.True(mist.mist1.activeSelf);
			Assert.False(mist.mist2.activeSelf);
			// The first mist layer draws at sorting order 10.
			Assert.Equal(10, mist.mist1.GetComponent<MeshRenderer>().sortingOrder);
			PoliceController police = (PoliceController)Player.Script("PoliceController");
			// The north-east police car uses the fourth sprite in PoliceCarSprites.
			Assert.Equal(police.PoliceCarSprites[3], police.NE.GetComponent<SpriteRenderer>().sprite);

			game.Do("click Map.ChooseLocation 4");
			game.Frames(0.3f);
			// The travel marker sits above pin 4 in world space.
			Assert.True(Harness.Object("TravelMarker").transform.position.y > GameObject.Find("Pin4").transform.position.y);
			Assert.Equal("shopSprites3", ((IndicatorTravel)Player.Script("IndicatorTravel")).travelToImage.sprite.name);

			Image home = Harness.Object("HomeButton").GetComponent<Image>();
			// The home button blinks: its alpha reaches 0 and then rises again.
			game.Until(() => home.color.a == 0f);
			game.Until(() => home.color.a > 0f);
		}
	}

	[Fact]
	public void TheGameStartsWithTheIntroVideoThenTheTutorial()
	{
		List<string> scenes = new List<string>();
		Action<string> loaded = scenes.Add;
		// Subscribed before the Harness starts the game, so the load of the intro scene is
		// recorded.
		SceneManager.sceneLoaded += loaded;
		try {
			using (Harness game = new Harness()) {
				Assert.NotNull(Player.Script("RegisterUser"));
			}
		} finally {
			// Removed in finally so that later tests do not keep adding to this list.
			SceneManager.sceneLoaded -= loaded;
		}
		// Only the first two loads are checked, because the game may load more scenes afterward.
		Assert.Equal(new[] { "scn_intro", "scn_tutorial" }, scenes.Take(2));
	}
}
