using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GasStationCanvas : MonoBehaviour
{
	public static GasStationCanvas _instance;

	void Awake()
	{
		_instance = this;
	}

	public void StartBeingRobbedTimer(GameObject robbedPan)
	{
		StartCoroutine(BeingRobbedTimer(robbedPan));
	}

	// how long the robbery has run, for as long as the robbed panel is up
	IEnumerator BeingRobbedTimer(GameObject robbedPan)
	{
		int secs = 0;
		while (robbedPan != null)
		{
			robbedPan.transform.Find("RobberyStartPanel").Find("RobberyStartText").GetComponent<Text>().text = secs / 60 + "m " + secs % 60 + "s";
			secs++;
			yield return new WaitForSeconds(1);
		}
	}

	// the robbery is over: the end panel says why; its OK button asks the server for the player's data again
	public void EndPanel(string message)
	{
		GasStation._instance.robberyEndPanel.SetActive(true);
		GasStation._instance.robberyEndPanelText.text = message;
	}

	public void DisplayGunFightWon(GameObject robbedPan, GameObject panelPrefab, string accuracyDiff, int money)
	{
		DisplayGunFight(robbedPan, panelPrefab, accuracyDiff, "+" + GameManager.Instance.FormatKNumber(money));
	}

	public void DisplayGunFightLost(GameObject robbedPan, GameObject panelPrefab, string accuracyDiff, int money)
	{
		DisplayGunFight(robbedPan, panelPrefab, accuracyDiff, "-" + GameManager.Instance.FormatKNumber(money));
	}

	// the won or lost panel: the accuracy difference and the money; Continue closes it with the robbed panel
	void DisplayGunFight(GameObject robbedPan, GameObject panelPrefab, string accuracyDiff, string money)
	{
		GameObject panel = Instantiate(panelPrefab);
		panel.transform.SetParent(transform);
		panel.transform.Find("AccuracyDiffText").GetComponent<Text>().text = accuracyDiff + "%";
		panel.transform.Find("MoneyText").GetComponent<Text>().text = money;
		panel.transform.Find("ContinueButton").GetComponent<Button>().onClick.AddListener(delegate
		{
			Destroy(panel);
			Destroy(robbedPan);
		});
	}

	// the shot: the red blink and the bullet hole
	public void DisplayBullets(GameObject bullet, GameObject blinkRed)
	{
		StartCoroutine(Bullets(bullet, blinkRed));
	}

	IEnumerator Bullets(GameObject bullet, GameObject blinkRed)
	{
		blinkRed.SetActive(true);
		bullet.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		blinkRed.SetActive(false);
	}
}
