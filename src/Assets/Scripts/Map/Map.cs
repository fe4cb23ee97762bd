using System;
using UnityEngine;
using UnityEngine.AI;

public class Map : MonoBehaviour {

	// the location chosen: the object named by its id, "1" to "10" (its pin is "Pin" + that name)
	public Transform target;
	// the travel marker (IndicatorTravel), shown over the chosen pin
	public GameObject travelMarker;

	NavMeshAgent agent;
	bool driving;
	int shopInfoReplies;

	void Awake()
	{
		agent = GameObject.Find("Player").GetComponent<NavMeshAgent>();
	}

	void Start()
	{
		PlayerData data = GameManager.Instance.playerData;
		// the billboard's draw countdown, and the hot cash on the map
		GameManager.Instance.server.GetBowPrizes();
		MapCanvasScript._instance.InitiateHotCash();
		GameManager.Instance.mainEventManager.GetShopInfoOk += OnGetShopInfoOk;
		if (GameManager.Instance.goPay) {
			GameManager.Instance.goPay = false;
			ChooseLocation(GameManager.Instance.AutoDriveLocation);
			MapCanvasScript._instance.TakeCarToPosition();
			Drive();
		} else if (data.MapEndId != 0 && data.MapEndId != data.LocationID) {
			agent.transform.position = data.MapPos;
			ChooseLocation(data.MapEndId);
			Go();
		} else if (data.LocationID != 0) {
			agent.transform.position = GameObject.Find(data.LocationID.ToString()).transform.position;
		}
	}

	void OnDestroy()
	{
		GameManager.Instance.mainEventManager.GetShopInfoOk -= OnGetShopInfoOk;
	}

	void Update()
	{
		// The trip ends when no path is pending and nothing is left to cover.
		if (driving && !agent.pathPending && agent.remainingDistance == 0f) {
			driving = false;
			// Location names must parse as integers.
			GameManager.Instance.playerData.LocationID = int.Parse(target.name);
			// Each trip costs one fuel. SetData goes before the scene load, so the server has the
			// new location.
			GameManager.Instance.playerData.Fuel--;
			GameManager.Instance.server.SetData();
			// Ids 1 to 5 are pawn shops; any other is a gas station.
			Application.LoadLevel(GameManager.Instance.playerData.LocationID <= 5 ? "scn_pawn_shop" : "scn_gas_station");
		}
	}

	// after a class change, the hood popup once ShopInfo has the five hoods' numbers, so that its own request comes after theirs
	void OnGetShopInfoOk(object sender, EventArgs e)
	{
		GameManager game = GameManager.Instance;
		// Only the fifth reply acts. The count is never reset, so the popup comes at most once per
		// map scene.
		if (++shopInfoReplies != 5)
			return;
		if (game.hoodUnlocked)
			MapCanvasScript._instance.InstantiateUnLockerPrefab("HOOD UNLOCKED", "UNLOCKED", game.hoodLevelNew, game.hoodLevelOld);
		else if (game.hoodLocked)
			MapCanvasScript._instance.InstantiateLockerPrefab("HOOD LOCKED", "LOCKED", game.hoodLevelNew, game.hoodLevelOld);
		game.hoodLocked = game.hoodUnlocked = false;
	}

	public void ChooseLocation(int location)
	{
		target = GameObject.Find(location.ToString()).transform;
		// Off then on, so the marker's OnEnable runs again at the new pin.
		travelMarker.SetActive(false);
		travelMarker.SetActive(true);
		MapCanvasScript._instance.driveHerePanel.SetActive(true);
	}

	// the trip from here to the target, kept on the server, then the drive
	public void Drive()
	{
		PlayerData data = GameManager.Instance.playerData;
		data.MapStartId = data.LocationID;
		data.MapEndId = int.Parse(target.name);
		data.MapPos = agent.transform.position;
		// Go must come first: the end time below uses the speed it sets.
		Go();
		data.MapStartTime = DateTime.UtcNow - GameManager.Instance.timeDiffNow;
		// Straight-line distance, not the path's length. Example: 30 units at speed 5 ends 6s
		// after the start, on the server's clock.
		data.MapEndTime = data.MapStartTime.AddSeconds(Vector3.Distance(data.MapPos, target.position) / agent.speed);
		GameManager.Instance.server.SetMapData();
	}

	// at the speed of the equipped car (Car1Speed..Car5Speed by its subtype; the first without one)
	void Go()
	{
		GameData game = GameManager.Instance.gameData;
		float[] speeds = { game.Car1Speed, game.Car2Speed, game.Car3Speed, game.Car4Speed, game.Car5Speed };
		InventoryItem car = GameManager.Instance.playerData.Cars.Find(c => c.isEquipped);
		// Subtypes 1 to 5 map to indices 0 to 4; 0 or less uses Car1Speed. An equipped car must
		// exist.
		agent.speed = speeds[Math.Max(0, (int)car.subType - 1)];
		agent.destination = target.position;
		driving = true;
	}
}
