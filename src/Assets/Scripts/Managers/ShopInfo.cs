/*
 * Requests shop info for location IDs 6 to 10, one at a time: each success or error handler sends
 * the next request. Each response fills ticket and player counts into a matching pin info object.
 * It also fills the gas station panel when the location is the player's current one and that panel
 * is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopInfo : MonoBehaviour {

	/// <summary>
	/// This is the location ID of the pending request; past 10, no more are sent.
	/// </summary>
	int counter = 6;
	public GameObject pinPanelGasStation;

	// Use this for initialization
	void Start () {
		GameManager.Instance.mainEventManager.GetShopInfoOk += OnGetShopInfoOk;
		GameManager.Instance.mainEventManager.GetShopInfoError += OnGetShopInfoError;
		GameManager.Instance.server.GetShopInfo (counter);
	}

	void OnDestroy() {
		GameManager.Instance.mainEventManager.GetShopInfoOk -= OnGetShopInfoOk;
		GameManager.Instance.mainEventManager.GetShopInfoError -= OnGetShopInfoError;
	}

	public void OnGetShopInfoOk(object sender, EventArgs e) {
		JsonEventArg jsonEventArgs = (JsonEventArg) e;

		if (counter <= 10) {
			if (counter == GameManager.Instance.playerData.LocationID) {
				if (pinPanelGasStation.activeSelf) {
					GameObject.Find ("NumberOfTickets").gameObject.GetComponent<Text> ().text = jsonEventArgs.json ["playable_tickets"].ToString();
					GameObject.Find ("NumberOfPlayers").gameObject.GetComponent<Text> ().text = jsonEventArgs.json ["robbable_players"].ToString();
				}
			}

			// The object is found by name; for example, counter 7 looks up "Pin7Info", and a
			// missing pin is skipped.
			if (GameObject.Find ("Pin" + counter + "Info")) {
				GameObject.Find ("Pin" + counter + "Info").transform.Find("TicketsNumberText").GetComponent<Text> ().text = jsonEventArgs.json ["playable_tickets"].ToString ();
				GameObject.Find ("Pin" + counter + "Info").transform.Find("PlayersNumberText").GetComponent<Text> ().text = jsonEventArgs.json ["robbable_players"].ToString ();
			}

			counter += 1;
			if (counter <= 10) {
				GameManager.Instance.server.GetShopInfo (counter);
			}
		}
	}

	public void OnGetShopInfoError(object sender, EventArgs e) {
		JsonEventArg jsonEventArgs = (JsonEventArg) e;
		Debug.Log ("OnGetShopInfoError: " + jsonEventArgs.json.ToString ());
		// Errors also advance the counter, so one failed location doesn't stop the later requests.
		counter += 1;
		if (counter <= 10) {
			GameManager.Instance.server.GetShopInfo (counter);
		}
	}
}
