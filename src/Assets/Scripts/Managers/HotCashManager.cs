/*
 * Counts down the hot cash's burn time, once a second, from a value in seconds that the server
 * sends back after each GetDataOk. The count is written into the tagged "HotCash" object,
 * whichever is shown, and that object is destroyed when the count reaches zero.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HotCashManager : MonoBehaviour {

	public static HotCashManager _instance;

	public int burnTime;
	public GameObject hotCashPrefab;

	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		GameManager.Instance.mainEventManager.GetDataOk += OnGetDataOk;
		GameManager.Instance.mainEventManager.BurnTimeOk += OnGetBurnTime;
		StartCoroutine(BurnTimer());
	}

	void OnDestroy()
	{
		GameManager.Instance.mainEventManager.GetDataOk -= OnGetDataOk;
		GameManager.Instance.mainEventManager.BurnTimeOk -= OnGetBurnTime;
	}

	void OnGetDataOk(object sender, EventArgs e)
	{
		GameManager.Instance.server.GetBurnTime();
	}

	void OnGetBurnTime(object sender, EventArgs e)
	{
		burnTime = ((JsonEventArg)e).json["time"].AsInt;
	}

	// as GasStation.StartBurnTimer: "XhYmZs" into child 3 of the hot cash shown
	IEnumerator BurnTimer()
	{
		while (true) {
			yield return new WaitForSeconds(1);
			// At zero or below the timer idles until a new BurnTimeOk reply sets the count again.
			if (burnTime > 0) {
				burnTime--;
				GameObject hotCash = GameObject.FindGameObjectWithTag("HotCash");
				TimeSpan delta = TimeSpan.FromSeconds(burnTime);
				// Zero parts are left out: 3725 seconds shows "1h2m5s", and 3600 shows "1h".
				if (hotCash != null)
					hotCash.transform.GetChild(3).GetComponent<Text>().text = (delta.Hours > 0 ? delta.Hours + "h" : "") +
						(delta.Minutes > 0 ? delta.Minutes + "m" : "") + (delta.Seconds > 0 ? delta.Seconds + "s" : "");
				if (burnTime == 0) {
					DestroyExistingHotCash();
				}
			}
		}
	}

	public void InstantiateHotCash()
	{
		// The tag is how BurnTimer and DestroyExistingHotCash find the copy, so at most one is
		// made.
		if (GameObject.FindGameObjectWithTag("HotCash") == null) {
			Instantiate(hotCashPrefab).tag = "HotCash";
		}
	}

	public void DestroyExistingHotCash()
	{
		Destroy(GameObject.FindGameObjectWithTag("HotCash"));
	}
}
