/*
 * Drives an accuracy-training screen where the player stages accuracy points up to a cap set by
 * their level, sees the summed cost and training minutes, and buys them through the game server.
 * OnEnable reads player data and a server clock offset to decide whether a training timer is still
 * running, then shows either the buying panel or the in-progress panel. Update ticks that timer on
 * a slider and switches back to buying when it ends. The plus, minus, max and clear handlers keep
 * accuracyBuying, accuracyCost and accuracyTrainingMinutes in step, and server events refresh the
 * panels and text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class AcurracyMenu : MonoBehaviour {

	private Text maxAcurracyText;
	private Text currentAcurracyText;
	private Text classMaxText;

	public Text midDisplayText;
	public Text payAmount;

	/// <summary>
	/// Points staged by the player but not yet bought. accuracyCost and accuracyTrainingMinutes
	/// hold the running totals for exactly these points.
	/// </summary>
	private int accuracyBuying;
	private int accuracyCost;
	private int accuracyTrainingMinutes;
	private int remainingTrainingMinutes;
	/// <summary>
	/// Class cap for the player's level, assigned in OnEnable; plus and max stop when staged points
	/// would pass it.
	/// </summary>
	private int accuracyMax;

	public GameObject buyingAccuracyPanel;
	public GameObject trainingInProgressPanel;


	public Text sliderText;
	public Slider sliderAcc;
	/// <summary>
	/// Marks that the slider's maxValue has been set for the current timer, so the bar fills from 0
	/// instead of being reset each frame.
	/// </summary>
	public bool setSlider = false;
	public Text pointsRemainingText;


	public GameObject videoButton;


	/// <summary>
	/// Subscriptions are made once here and removed in OnDestroy; the handlers cast EventArgs to
	/// JsonEventArg, so a raiser passing another type would throw InvalidCastException.
	/// </summary>
	void Start () {
		GameManager.Instance.mainEventManager.GetDataOk += new EventHandler(OnGetDataOk);
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesOk += new EventHandler(OnBuyAccuracyMinutesOk);
		GameManager.Instance.mainEventManager.SpeedUpTrainingOk += new EventHandler(OnSpeedUpTrainingOk);
		GameManager.Instance.mainEventManager.SpeedUpTrainingError += new EventHandler(OnSpeedUpTrainingError);
	}

	void OnDestroy()
	{
		GameManager.Instance.mainEventManager.GetDataOk -= new EventHandler(OnGetDataOk);
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesOk -= new EventHandler(OnBuyAccuracyMinutesOk);
		GameManager.Instance.mainEventManager.SpeedUpTrainingOk -= new EventHandler(OnSpeedUpTrainingOk);
		GameManager.Instance.mainEventManager.SpeedUpTrainingError -= new EventHandler(OnSpeedUpTrainingError);
	}

	/// <summary>
	/// After the server accepts a purchase, the staged totals are cleared and the timer panel is
	/// shown.
	/// </summary>
	public void OnBuyAccuracyMinutesOk(object sender,EventArgs e)
	{
		JsonEventArg js = (JsonEventArg) e;
		Debug.Log ("BuyAccuracyMinutesOk: " + js.json);
		buyingAccuracyPanel.SetActive (false);
		trainingInProgressPanel.SetActive (true);
		accuracyBuying = 0;		
		accuracyCost = 0;
		accuracyTrainingMinutes = 0;
	}

	/// <summary>
	/// Runs each time the menu is shown. It clears staged values, recomputes timer state and clamps
	/// accuracy to the level cap.
	/// </summary>
	void OnEnable () {
		GameManager.Instance.server.GetTime ();
		Debug.Log("ACC " + GameManager.Instance.playerData.Accuracy);
		maxAcurracyText = GameObject.Find("MaxAccuracyText").GetComponent<Text>();
		currentAcurracyText = GameObject.Find("CurrentAccuracyText").GetComponent<Text>();
		classMaxText = GameObject.Find("ClassMaxText").GetComponent<Text>();
		accuracyBuying = 0;		
		accuracyCost = 0;
		accuracyTrainingMinutes = 0;

		payAmount.text = accuracyCost.ToString();
		midDisplayText.text = accuracyBuying.ToString();
		int level = GameManager.Instance.playerData.Level;
		float acc = GameManager.Instance.playerData.Accuracy;
		Debug.Log("ACC2 " + acc);
		// Server-adjusted now is UtcNow minus timeDiffNow. Example: AccuracyTime 10:00, 30
		// training minutes, adjusted now 10:20 gives 20 elapsed minutes and 10 remaining.
		TimeSpan passedTime =  DateTime.UtcNow - GameManager.Instance.timeDiffNow - GameManager.Instance.playerData.AccuracyTime;
		TimeSpan remainingTime =  DateTime.Parse((GameManager.Instance.playerData.AccuracyTime + new TimeSpan(0, GameManager.Instance.playerData.AccuracyTrainingMinutes,0)).ToString()).Subtract(DateTime.UtcNow - GameManager.Instance.timeDiffNow);
		int elapsedMinutes = (int)passedTime.TotalMinutes;
		remainingTrainingMinutes = GameManager.Instance.playerData.AccuracyTrainingMinutes - elapsedMinutes;
		Debug.Log(string.Empty+elapsedMinutes+" "+remainingTrainingMinutes);
		currentAcurracyText.text = acc + " / ";

		// Levels 1 to 5 map to caps 40, 50, 60, 70 and 75. Accuracy above the cap is lowered
		// locally and pushed with SetData so the server matches the screen.
		if (level == 1) {
			maxAcurracyText.text = "40%";
			accuracyMax = 40;
			classMaxText.text = "(CLASS 1 MAX)";
			if (acc > accuracyMax) {
				GameManager.Instance.playerData.Accuracy = accuracyMax;
				GameManager.Instance.server.SetData ();
				currentAcurracyText.text = accuracyMax + " / ";
				}
		} else if (level == 2) {
			maxAcurracyText.text = "50%";
			accuracyMax = 50;
			classMaxText.text = "(CLASS 2 MAX)";
			if (acc > accuracyMax) {
				GameManager.Instance.playerData.Accuracy = accuracyMax;
				GameManager.Instance.server.SetData ();
				currentAcurracyText.text = "50 / ";
			}
		} else if (level == 3) {
			maxAcurracyText.text = "60%";
			accuracyMax = 60;
			classMaxText.text = "(CLASS 3 MAX)";
			if (acc > accuracyMax) {
				GameManager.Instance.playerData.Accuracy = accuracyMax;
				GameManager.Instance.server.SetData ();
				currentAcurracyText.text = "60 / ";
			}
		} else if (level == 4) {
			maxAcurracyText.text = "70%";
			accuracyMax = 70;
			classMaxText.text = "(CLASS 4 MAX)";
			if (acc > accuracyMax) {
				GameManager.Instance.playerData.Accuracy = accuracyMax;
				GameManager.Instance.server.SetData ();
				currentAcurracyText.text = "70 / ";
			}
		} else if (level == 5) {
			maxAcurracyText.text = "75%";
			accuracyMax = 75;
			classMaxText.text = "(CLASS 5 MAX)";
			if (acc > accuracyMax) {
				GameManager.Instance.playerData.Accuracy = accuracyMax;
				GameManager.Instance.server.SetData ();
				currentAcurracyText.text = "75 / ";
			}
		}
		// A non-negative remainder means training is still running. Otherwise fresh data is
		// fetched and buying is allowed again.
		if (remainingTime.TotalSeconds >= 0) {
			trainingInProgressPanel.SetActive(true);
			buyingAccuracyPanel.SetActive(false);
			pointsRemainingText.text = "(" +(accuracyMax - GameManager.Instance.playerData.Accuracy).ToString() + " % Pts remaining to  train till maxed.)";
		}
		else {
			print("get data from");
			GameManager.Instance.server.GetData ();
			buyingAccuracyPanel.SetActive(true);
			trainingInProgressPanel.SetActive(false);
		}
	}

	/// <summary>
	/// While the timer panel is visible, the remaining time is recomputed every frame from the same
	/// server-adjusted clock used in OnEnable.
	/// </summary>
	void Update()
	{
		if (trainingInProgressPanel.activeSelf) {
			TimeSpan passedTime = DateTime.UtcNow - GameManager.Instance.timeDiffNow - GameManager.Instance.playerData.AccuracyTime;
			TimeSpan remainingTime = DateTime.Parse ((GameManager.Instance.playerData.AccuracyTime + new TimeSpan (0, GameManager.Instance.playerData.AccuracyTrainingMinutes, 0)).ToString ()).Subtract (DateTime.UtcNow - GameManager.Instance.timeDiffNow);

			if ((int)passedTime.TotalMinutes < GameManager.Instance.playerData.AccuracyTrainingMinutes)  {
				print("if ((int)passedTime.TotalMinutes < GameManager.Instance.playerData.AccuracyTrainingMinutes)  " + (int)passedTime.TotalMinutes);
				// The first frame fixes maxValue to the seconds left. value is then max minus
				// remaining, so the bar grows toward full as time runs out.
				if (!setSlider) {
					sliderAcc.maxValue = (float)remainingTime.TotalSeconds;
					setSlider = true;
				}
				// Only the Hours, Minutes and Seconds components are printed, so a remainder of a
				// day or more shows without its days.
				if (remainingTime.Hours > 0) {
					sliderText.text = remainingTime.Hours + "h " + remainingTime.Minutes + "m " + remainingTime.Seconds + "s";
				}
				else if (remainingTime.Minutes > 0) {
					sliderText.text = remainingTime.Minutes + "m " + remainingTime.Seconds + "s";
				}
				else if (remainingTime.Minutes == 0) {
					sliderText.text =  remainingTime.Seconds + "s";
				}
				sliderAcc.value = sliderAcc.maxValue - (float)remainingTime.TotalSeconds;

				if (remainingTime.TotalSeconds >= 0.1) {
					trainingInProgressPanel.SetActive(true);
					buyingAccuracyPanel.SetActive(false);
					pointsRemainingText.text = "(" +(accuracyMax - GameManager.Instance.playerData.Accuracy).ToString() + " % Pts remaining to train till maxed.)";
				}
				else if (setSlider) {
					buyingAccuracyPanel.SetActive(true);
					trainingInProgressPanel.SetActive(false);
					setSlider = false;
					print("get data from");
					GameManager.Instance.server.GetData ();
				}
			} else if (setSlider) {
				buyingAccuracyPanel.SetActive(true);
				trainingInProgressPanel.SetActive(false);
				setSlider = false;
			}
		}

	}

	/// <summary>
	/// Increments before pricing, so AddMinutes uses the tier of the new total. With accuracy 40,
	/// the first point makes 41 and is priced at the ≤50 tier.
	/// </summary>
	public void OnBtnPlusClick() {
		if (accuracyBuying + GameManager.Instance.playerData.Accuracy < accuracyMax) {
			accuracyBuying++;
			AddMinutes (1);
			midDisplayText.text = accuracyBuying.ToString ();
		}
	}

	/// <summary>
	/// Prices before decrementing, so the removed point is charged back at the same tier the plus
	/// handler used. With accuracy 40 and one point staged, 41 is still in the ≤50 tier.
	/// </summary>
	public void OnBtnMinusClick() {
		if (accuracyBuying > 0) {
			SubMinutes (1);
			accuracyBuying--;
			midDisplayText.text = accuracyBuying.ToString ();
		}
	}

	public void OnBtnClearClick() {
		accuracyBuying = 0;
		accuracyTrainingMinutes = 0;
		accuracyCost = 0;
		payAmount.text = accuracyCost.ToString();
		midDisplayText.text = accuracyBuying.ToString ();
	}

	/// <summary>
	/// Restages from zero and then presses plus until the staged total reaches the cap. Example:
	/// accuracy 35 with cap 40 stages 5 points, each priced at the ≤40 tier.
	/// </summary>
	public void OnBtnMaxClick() {
		if (accuracyBuying + GameManager.Instance.playerData.Accuracy < accuracyMax) {
			accuracyTrainingMinutes = 0;
			accuracyCost = 0;
			accuracyBuying = 0;
			while (accuracyBuying + GameManager.Instance.playerData.Accuracy < accuracyMax)
				OnBtnPlusClick ();
			midDisplayText.text = accuracyBuying.ToString ();
		}
	}

	/// <summary>
	/// A purchase needs a cost strictly below the wallet and at least one staged minute.
	/// </summary>
	public void OnBtnBuyClick() {
		GameManager.Instance.server.GetTime ();
		if (accuracyCost < GameManager.Instance.playerData.WalletAmount && accuracyTrainingMinutes > 0) {
			print("accuracy tr minL " + accuracyTrainingMinutes);

			// The point count sent to the server is read back from the displayed text, not from
			// accuracyBuying.
			int points = int.Parse(midDisplayText.text);
			GameManager.Instance.server.BuyAccuracyMinutes(points, 0);
			print("get data from");
			midDisplayText.text = string.Empty;
			// The wallet is debited locally and saved before fresh data is requested. The staged
			// fields are cleared only when BuyAccuracyMinutesOk arrives.
			GameManager.Instance.playerData.WalletAmount -= accuracyCost;
			GameManager.Instance.server.SetData();
			GameManager.Instance.server.GetData();
		}
	}

	/// <summary>
	/// Each point adds the duration and cost of the tier holding accuracy plus staged points. Tiers
	/// are ≤40, ≤50, ≤60, ≤70 and ≤75, with values from gameData; a total above 75 adds nothing.
	/// </summary>
	private void AddMinutes(int points) {
		while (0 < points) {
			if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 40) {
				accuracyTrainingMinutes += GameManager.Instance.gameData.AccuracyDuration1;
				accuracyCost += GameManager.Instance.gameData.AccuracyCost1;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 50) {
				accuracyTrainingMinutes += GameManager.Instance.gameData.AccuracyDuration2;
				accuracyCost += GameManager.Instance.gameData.AccuracyCost2;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 60) {
				accuracyTrainingMinutes += GameManager.Instance.gameData.AccuracyDuration3;
				accuracyCost += GameManager.Instance.gameData.AccuracyCost3;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 70) {
				accuracyTrainingMinutes += GameManager.Instance.gameData.AccuracyDuration4;
				accuracyCost += GameManager.Instance.gameData.AccuracyCost4;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 75) {
				accuracyTrainingMinutes += GameManager.Instance.gameData.AccuracyDuration5;
				accuracyCost += GameManager.Instance.gameData.AccuracyCost5;
			}
			points--;
		}
		payAmount.text = accuracyCost.ToString();
	}

	/// <summary>
	/// This mirrors AddMinutes with subtraction, and callers must run it before lowering
	/// accuracyBuying so the same tier is chosen.
	/// </summary>
	private void SubMinutes(int points) {
		while (0 < points) {
			if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 40) {
				accuracyTrainingMinutes -= GameManager.Instance.gameData.AccuracyDuration1;
				accuracyCost -= GameManager.Instance.gameData.AccuracyCost1;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 50) {
				accuracyTrainingMinutes -= GameManager.Instance.gameData.AccuracyDuration2;
				accuracyCost -= GameManager.Instance.gameData.AccuracyCost2;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 60) {
				accuracyTrainingMinutes -= GameManager.Instance.gameData.AccuracyDuration3;
				accuracyCost -= GameManager.Instance.gameData.AccuracyCost3;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 70) {
				accuracyTrainingMinutes -= GameManager.Instance.gameData.AccuracyDuration4;
				accuracyCost -= GameManager.Instance.gameData.AccuracyCost4;
			} else if (GameManager.Instance.playerData.Accuracy + accuracyBuying <= 75) {
				accuracyTrainingMinutes -= GameManager.Instance.gameData.AccuracyDuration5;
				accuracyCost -= GameManager.Instance.gameData.AccuracyCost5;
			}
			points--;
		}
		payAmount.text = accuracyCost.ToString();
	}

	/// <summary>
	/// Server data may have changed accuracy, for example after training ends, so the current value
	/// is redrawn.
	/// </summary>
	public void OnGetDataOk(object sender,EventArgs e)
	{
		currentAcurracyText.text = GameManager.Instance.playerData.Accuracy + " / ";
	}

	public void OnSpeedUpTrainingOk(object sender,EventArgs e)
	{		
		JsonEventArg js = (JsonEventArg) e;
		Debug.Log ("OnSpeedUpTrainingOk: " + js.json);
		// A speed-up success changes timer or accuracy values held by the server, so player data
		// is fetched again.
		GameManager.Instance.server.GetData ();	
	}

	public void OnSpeedUpTrainingError(object sender,EventArgs e)
	{		
		JsonEventArg js = (JsonEventArg) e;
		Debug.Log ("OnSpeedUpTrainingError: " + js.json);
	}

	/// <summary>
	/// Nothing happens unless the rewardedVideo placement is ready. The result arrives in
	/// OnAccuracyAd.
	/// </summary>
	public void OnBtnVideoClick() {
		if (Advertisement.IsReady("rewardedVideo")) {
			var options = new ShowOptions { resultCallback = OnAccuracyAd };
			Advertisement.Show("rewardedVideo", options);
		}
	}

	void OnAccuracyAd(ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			Debug.Log ("Calling buyaccuracy with time");
			// Only a fully watched ad grants a reward, calling BuyAccuracyMinutes with zero points
			// and 5 as the second argument, the reverse of the buy button's (points, 0). Skipped
			// or failed ads only log.
			GameManager.Instance.server.BuyAccuracyMinutes (0, 5);
			midDisplayText.text = string.Empty;
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}

}
