using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The city map (P1-P6), the hot cash's burn timer and the intro video (L7).
public class MapTests
{
	// a new player, from the home screen's map button onto the map
	static void ToMap(Harness game, string name)
	{
		game.Register(name);
		game.Do("click HomeScreen.OnBtnMapClick");
		game.Until(() => Harness.Scene == "scn_map" && Player.Script("Map") != null);
		game.Frames(0.2f);
	}

	static string PinText(int pin, string what)
	{
		return Harness.Object("Pin" + pin + "Info").transform.Find(what + "NumberText").GetComponent<Text>().text;
	}

	[Fact]
	public void TravelToAPinDrivesThereAndEntersTheShop()
	{
		using (Harness game = new Harness()) {
			ToMap(game, "tom");
			game.Do("click Map.ChooseLocation 3");
			Assert.True(Harness.Object("TravelMarker").activeSelf);
			Assert.True(Harness.Object("DriveHerePanel").activeSelf);
			Assert.Equal("Pin3", ((IndicatorTravel)Player.Script("IndicatorTravel")).target.name);
			GameObject.Find("3").transform.position = new Vector3(0, 0, 8);
			game.Do("click MapCanvasScript.TakeCarToPosition");
			game.Do("click Map.Drive");
			float start = Time.time;
			game.Until(() => Harness.Scene == "scn_pawn_shop");
			Assert.InRange(Time.time - start, 1.9f, 2.2f);	// 8 away at the speed of no car (Car1Speed 4)
			Assert.Equal(3, Harness.Data.LocationID);
			Account tom = game.server.FindAccount("tom");
			game.Until(() => tom.LocationId == 3);
			Assert.Equal(3, tom.MapEndId);
			Assert.Equal(2, (tom.MapEndTime - tom.MapStartTime).TotalSeconds);
		}
	}

	[Fact]
	public void GoPayDrivesToThatShopByItself()
	{
		using (Harness game = new Harness()) {
			game.Register("uma");
			GameManager.Instance.goPay = true;
			GameManager.Instance.AutoDriveLocation = 2;
			game.Do("load scn_map");
			game.Until(() => Harness.Scene == "scn_pawn_shop");
			Assert.Equal(2, Harness.Data.LocationID);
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
			vic.MapEndId = 7;
			vic.PosZ = 40;
			game.Do("click Server.GetMapData");
			game.Do("click Server.GetInventory");
			game.Until(() => Harness.Data.MapEndId == 7 && Harness.Data.Cars.Count == 1);
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Harness.Scene == "scn_map");
			float start = Time.time;
			game.Until(() => Harness.Scene == "scn_gas_station");
			Assert.InRange(Time.time - start, 1.9f, 2.2f);	// 40 away at the HyperCar's Car4Speed 20
			Assert.Equal(7, Harness.Data.LocationID);

			game.Do("load scn_map");
			game.Until(() => Player.Script("Map") != null);
			game.Frames(0.5f);
			Assert.Equal("scn_map", Harness.Scene);
		}
	}

	[Fact]
	public void MapCanvasTimerArrestHoodPopupAndHotCash()
	{
		using (Harness game = new Harness()) {
			game.Register("wes");
			Account wes = game.server.FindAccount("wes");
			wes.HotCash = 1000;
			wes.HotCashTime = DateTime.UtcNow.AddSeconds(6) - Rules.HotCashLife;
			game.Do("load scn_home");
			game.Until(() => HotCashManager._instance.burnTime > 2);
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => GameObject.FindGameObjectWithTag("HotCash") != null);
			game.Until(() => GameObject.FindGameObjectWithTag("HotCash").transform.GetChild(3).GetComponent<Text>().text.EndsWith("s"));
			game.Until(() => GameObject.FindGameObjectWithTag("HotCash") == null);

			MapCanvasScript canvas = MapCanvasScript._instance;
			game.Do("click MapCanvasScript.StartRobberyCountDown");
			game.Until(() => canvas.RobberyTimer.text == "0m 2s");
			game.Do("click MapCanvasScript.InitiateArrestPanel");
			Assert.False(canvas.robbingInProgresPanel.activeSelf);
			game.Do("press OK");
			game.Until(() => Harness.Object("ArrestedPanel") == null);

			game.Until(() => PinText(10, "Players") == "0");
			Harness.Object("Pin7Info").transform.Find("TicketsNumberText").GetComponent<Text>().text = "";
			game.Do("click MapCanvasScript.InstantiateUnLockerPrefab HOOD UNLOCKED 2 1");
			Transform popup = Harness.Object("UnLockerPrefab(Clone)").transform;
			Assert.Equal("HOOD 2 UNLOCKED", popup.Find("Level").GetComponent<Text>().text);
			Assert.Equal("NEW MAX\n ACCURACY \n50%", popup.Find("Accuracy").GetComponent<Text>().text);
			game.Until(() => PinText(7, "Tickets") == "4");
		}
	}

	[Fact]
	public void BillboardShowsOneAdThatFitsThePlayerEverySevenOrEightSeconds()
	{
		using (Harness game = new Harness()) {
			game.Register("xena");
			Account xena = game.server.FindAccount("xena");
			xena.Fuel = 5;
			xena.HotCash = 10;
			game.Do("load scn_home");
			game.Until(() => Harness.Data.Fuel == 5);
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Player.Script("Billboard") != null);
			Transform billboard = Harness.Object("Billboard").transform;
			for (int cycle = 1; cycle <= 2; cycle++) {
				float next = Time.time + 8.1f;
				game.Until(() => Time.time > next);
				int[] shown = Enumerable.Range(0, 6).Where(i => billboard.GetChild(i).gameObject.activeSelf).ToArray();
				Assert.Single(shown);
				Assert.Contains(shown[0], new[] { 0, 1, 4, 5 });	// low fuel, hot cash, next item, welcome; the draw is far, the wallet full
			}
			Assert.Equal(BillboardSprites.instance.carSprites[0], ((Billboard)Player.Script("Billboard")).itemImage.sprite);
		}
	}

	[Fact]
	public void ShopPinsShowEachHoodsTicketsAndPlayersInside()
	{
		using (Harness game = new Harness()) {
			game.LogIn("yan", "pw");
			Account yan = game.server.FindAccount("yan");
			yan.LocationId = 8;
			yan.IsInside = true;
			game.LogIn("zed", "pw");
			game.Do("click HomeScreen.OnBtnMapClick");
			game.Until(() => Harness.Scene == "scn_map" && PinText(10, "Tickets") == "4");
			Assert.Equal("1", PinText(8, "Players"));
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
			Assert.Equal(10, mist.mist1.GetComponent<MeshRenderer>().sortingOrder);
			PoliceController police = (PoliceController)Player.Script("PoliceController");
			Assert.Equal(police.PoliceCarSprites[3], police.NE.GetComponent<SpriteRenderer>().sprite);

			game.Do("click Map.ChooseLocation 4");
			game.Frames(0.3f);
			Assert.True(Harness.Object("TravelMarker").transform.position.y > GameObject.Find("Pin4").transform.position.y);
			Assert.Equal("shopSprites3", ((IndicatorTravel)Player.Script("IndicatorTravel")).travelToImage.sprite.name);

			Image home = Harness.Object("HomeButton").GetComponent<Image>();
			game.Until(() => home.color.a == 0f);
			game.Until(() => home.color.a > 0f);
		}
	}

	[Fact]
	public void TheGameStartsWithTheIntroVideoThenTheTutorial()
	{
		List<string> scenes = new List<string>();
		Action<string> loaded = scenes.Add;
		SceneManager.sceneLoaded += loaded;
		try {
			using (Harness game = new Harness()) {
				Assert.NotNull(Player.Script("RegisterUser"));
			}
		} finally {
			SceneManager.sceneLoaded -= loaded;
		}
		Assert.Equal(new[] { "scn_intro", "scn_tutorial" }, scenes.Take(2));
	}

	[Fact]
	public void ServerRulesBurnTimeAndShopNumbers()
	{
		DateTime now = DateTime.UtcNow;
		Account a = new Account { HotCash = 1000, HotCashTime = now.AddMinutes(-10) };
		Assert.Equal(3000, Rules.BurnTime(a, now));
		Assert.Equal(0, Rules.BurnTime(a, now.AddHours(2)));
		a.HotCash = 0;
		Assert.Equal(0, Rules.BurnTime(a, now));

		ServerState state = new ServerState();
		System.Random random = new System.Random();
		Account me = Rules.NewAccount(state, "me", "pw", now, random);
		me.LocationId = 6;
		me.IsInside = true;
		Account inside = Rules.NewAccount(state, "in", "pw", now, random);
		inside.LocationId = 6;
		inside.IsInside = true;
		Rules.NewAccount(state, "out", "pw", now, random).LocationId = 6;
		Assert.Equal(1, Rules.RobbablePlayers(state, me, 6));
		Assert.Equal(0, Rules.RobbablePlayers(state, me, 7));
		Assert.Equal(4, Rules.PlayableTickets(a, 6, now));
		Assert.Equal(0, Rules.PlayableTickets(a, 3, now));
	}
}
