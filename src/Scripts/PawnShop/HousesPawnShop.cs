/*
 * Drives the pawn shop's house screen for the player's current neighbourhood, chosen by LocationID
 * 1 to 5 and tied to one house subtype each. OnEnable counts owned and financed houses of that
 * subtype, shows the matching display and owned badge, then calls EnableFinanceButtonPanel. That
 * method jumps straight to the buy/finance view when a financed house exists. Select, buy and
 * confirm button handlers walk the player from choosing a house to a confirmation panel and an
 * inventory add on the server. FinancedSetup and the CountDownText coroutine share the houses list
 * and the NextDueText object to show the finance deadline. Both stay in step through
 * StopAllCoroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// UI controller for the houses tab. It reads player and game data from GameManager.Instance and
/// pushes buttons, bubbles and texts onto the shared PawnShop component.
/// </summary>
public class HousesPawnShop : MonoBehaviour {

	/* Private */
	private PawnShop pawnShop;

	/* Public */

	[Header("Houses")]
	public GameObject houseDisplayHood1;
	/// <summary>
	/// One display root per neighbourhood. Each is expected to contain children named "SelectPanel"
	/// and "BuyFinancePanel", which the handlers toggle between.
	/// </summary>
	public GameObject houseDisplayHood2;
	public GameObject houseDisplayHood3;
	public GameObject houseDisplayHood4;
	public GameObject houseDisplayHood5;
	/// <summary>
	/// Confirmation panel shown by OnBtnHouseBuyClick when the wallet covers the price, and hidden
	/// again by OnBtnHouseYesClick.
	/// </summary>
	public GameObject buyHousePanel;

	/// <summary>
	/// Shows the formatted price of the house awaiting confirmation.
	/// </summary>
	public Text buyHouseText;

	/// <summary>
	/// Holds the same list object as playerData.Houses, refreshed in OnEnable and
	/// OnBtnHouseSelectClick. FinancedSetup and CountDownText query it for the financed entry of a
	/// given subtype.
	/// </summary>
	List<InventoryItem> houses;
	/// <summary>
	/// Set by FinancedSetup before it starts CountDownText. The coroutine reads its first child, so
	/// that assignment must come first.
	/// </summary>
	GameObject NextDueText;

	void Awake () {
		// The PawnShop component lives on the scene object named "SelectPanel"'s sibling root
		// "SceneManager". If that object is missing or inactive, the lookup fails, and every later
		// pawnShop access fails with it.
		pawnShop = GameObject.Find ("SceneManager").GetComponent<PawnShop> ();
	}

	/// <summary>
	/// Runs each time the tab is activated, so the counts and panels reflect the latest house list.
	/// Coroutines stopped by deactivation are restarted only through the FinancedSetup call reached
	/// from here.
	/// </summary>
	void OnEnable () {


        houses = GameManager.Instance.playerData.Houses;

        // These count only houses bought outright, with isFinanced false, per subtype. For
        // example, two paid regular houses plus one financed one give owned2 = 2, so the badge
        // reads "2 Owned".
        int owned1 = houses.Where(i => i.subType == ItemSubType.CrackHouse && i.isFinanced == false).Count();
        int owned2 = houses.Where(i => i.subType == ItemSubType.RegularHouse && i.isFinanced == false).Count();
        int owned3 = houses.Where(i => i.subType == ItemSubType.LargeHouse && i.isFinanced == false).Count();
        int owned4 = houses.Where(i => i.subType == ItemSubType.Mansion && i.isFinanced == false).Count();
        int owned5 = houses.Where(i => i.subType == ItemSubType.Estate && i.isFinanced == false).Count();

        // Starts hidden. FinancedSetup, reached via EnableFinanceButtonPanel, turns it back on
        // only when a financed house of the current subtype exists.
        pawnShop.terminateFinanceButton.SetActive(false);
		

		// Only the display for the current LocationID is activated. A value outside 1 to 5
		// activates none, yet EnableFinanceButtonPanel is still called and does nothing.
		if (GameManager.Instance.playerData.LocationID == 1) {
			houseDisplayHood1.SetActive(true);
			// The select view starts visible and the buy/finance view hidden.
			// EnableFinanceButtonPanel may swap them right after.
			houseDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(true);
			houseDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

			// The "financed" label reflects whether any house of this neighbourhood's subtype is
			// still under financing.
			if (houses.Where(i => i.subType == ItemSubType.CrackHouse && i.isFinanced == true).Count() > 0) {
				pawnShop.financedText.SetActive(true);
			} else {
				pawnShop.financedText.SetActive(false);
			}

			if (owned1 > 0) {
				// GameObject.Find only returns active objects, so the QTY lookup works only after
				// the display root was activated above. With no paid house, the count text and its
				// parent's background image are hidden rather than showing "0 Owned".
				GameObject.Find ("House1QTY").GetComponent<Text> ().enabled = true;
				GameObject.Find ("House1QTY").transform.parent.GetComponent<Image> ().enabled = true;
				GameObject.Find ("House1QTY").GetComponent <Text>().text = owned1 + " Owned";
			} else {
				GameObject.Find ("House1QTY").GetComponent<Text> ().enabled = false;
				GameObject.Find ("House1QTY").transform.parent.GetComponent<Image> ().enabled = false;
			}

		} 
		else if (GameManager.Instance.playerData.LocationID == 2) {
			houseDisplayHood2.SetActive (true);
			houseDisplayHood2.transform.Find ("SelectPanel").gameObject.SetActive (true);
			houseDisplayHood2.transform.Find ("BuyFinancePanel").gameObject.SetActive (false);

			if (houses.Where(i => i.subType == ItemSubType.RegularHouse && i.isFinanced == true).Count() > 0) {
				pawnShop.financedText.SetActive(true);
			} else {
				pawnShop.financedText.SetActive(false);
			}

			if (owned2 > 0) {
				GameObject.Find ("House2QTY").GetComponent<Text> ().enabled = true;
				GameObject.Find ("House2QTY").transform.parent.GetComponent<Image> ().enabled = true;
				GameObject.Find ("House2QTY").GetComponent <Text>().text = owned2 + " Owned";
			} else {
				GameObject.Find ("House2QTY").GetComponent<Text> ().enabled = false;
				GameObject.Find ("House2QTY").transform.parent.GetComponent<Image> ().enabled = false;
			}

		} 
		else if (GameManager.Instance.playerData.LocationID == 3) {
			houseDisplayHood3.SetActive(true);
			houseDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(true);
			houseDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

			if (houses.Where(i => i.subType == ItemSubType.LargeHouse && i.isFinanced == true).Count() > 0) {
				pawnShop.financedText.SetActive(true);
			} else {
				pawnShop.financedText.SetActive(false);
			}

			if (owned3 > 0) {
				GameObject.Find ("House3QTY").GetComponent<Text> ().enabled = true;
				GameObject.Find ("House3QTY").transform.parent.GetComponent<Image> ().enabled = true;
				GameObject.Find ("House3QTY").GetComponent <Text> ().text = owned3 + " Owned";
			} else {
				GameObject.Find ("House3QTY").GetComponent<Text> ().enabled = false;
				GameObject.Find ("House3QTY").transform.parent.GetComponent<Image> ().enabled = false;
			}

		} 
		else if (GameManager.Instance.playerData.LocationID == 4) {
			houseDisplayHood4.SetActive(true);
			houseDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(true);
			houseDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

			if (houses.Where(i => i.subType == ItemSubType.Mansion && i.isFinanced == true).Count() > 0) {
				pawnShop.financedText.SetActive(true);
			} else {
				pawnShop.financedText.SetActive(false);
			}

			if (owned4 > 0) {
				GameObject.Find ("House4QTY").GetComponent<Text> ().enabled = true;
				GameObject.Find ("House4QTY").transform.parent.GetComponent<Image> ().enabled = true;
				GameObject.Find ("House4QTY").GetComponent <Text>().text = owned4 + " Owned";
			} else {
				GameObject.Find ("House4QTY").GetComponent<Text> ().enabled = false;
				GameObject.Find ("House4QTY").transform.parent.GetComponent<Image> ().enabled = false;
			}

		} 
		else if (GameManager.Instance.playerData.LocationID == 5) {
			houseDisplayHood5.SetActive(true);
			houseDisplayHood5.transform.Find("SelectPanel").gameObject.SetActive(true);
			houseDisplayHood5.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

			if (houses.Where(i => i.subType == ItemSubType.Estate && i.isFinanced == true).Count() > 0) {
				pawnShop.financedText.SetActive(true);
			} else {
				pawnShop.financedText.SetActive(false);
			}

			if (owned5 > 0) {
				GameObject.Find ("House5QTY").GetComponent<Text> ().enabled = true;
				GameObject.Find ("House5QTY").transform.parent.GetComponent<Image> ().enabled = true;
				GameObject.Find ("House5QTY").GetComponent <Text>().text = owned5 + " Owned";
			} else {
				GameObject.Find ("House5QTY").GetComponent<Text> ().enabled = false;
				GameObject.Find ("House5QTY").transform.parent.GetComponent<Image> ().enabled = false;
			}

		}
		// Must run after the branch above, because it reads the houses list set here and overrides
		// the panel visibility just chosen.
		EnableFinanceButtonPanel ();
	}

	/// <summary>
	/// Shows the buy/finance view and keeps it only when a financed house of the location's subtype
	/// exists. In that case FinancedSetup receives the subtype number 6 to 10 and the price labels
	/// are filled in. Otherwise it restores the select view, leaving OnEnable's state unchanged.
	/// </summary>
	void EnableFinanceButtonPanel(){
		print ("inside EnableFinanceButtonPanel");
		if(GameManager.Instance.playerData.LocationID == 1)
			{
				houseDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(false);
				houseDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

				if (houses.Where(i => i.subType == ItemSubType.CrackHouse && i.isFinanced == true).Count() > 0) {
					print ("if houses.Where (i => i.subType == ItemSubType.CrackHouse && i.isFinanced == true).Count () > 0)");
					// The argument is compared against the integer value of ItemSubType in
					// FinancedSetup. Location 1 passes 6, the same value OnBtnHouseYesClick
					// derives for house level 1 (1 + 5).
					FinancedSetup(6);

					// BuyButtonText and FinanceButtonText are found by name among active objects,
					// so these lines rely on the BuyFinancePanel having just been activated. The
					// finance rate is shown with a "/d" suffix.
					GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House1Price);
					GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House1FinanceRate+ "/d";
				} else {
					print ("Else part ");
					houseDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(true);
					houseDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(false);
				}
			}
			else if(GameManager.Instance.playerData.LocationID == 2)
			{
				houseDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(false);
				houseDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

				if (houses.Where(i => i.subType == ItemSubType.RegularHouse && i.isFinanced == true).Count() > 0) {
					FinancedSetup(7);

					GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House2Price);
					GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House2FinanceRate+ "/d";
				} else {
					houseDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(true);
					houseDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(false);
				}
			}
			else if(GameManager.Instance.playerData.LocationID == 3)
			{
				houseDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(false);
				houseDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

				if (houses.Where(i => i.subType == ItemSubType.LargeHouse && i.isFinanced == true).Count() > 0) {
					FinancedSetup(8);

					GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House3Price);
					GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House3FinanceRate + "/d";
				} else {
					houseDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(true);
					houseDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(false);
				}
			}
			else if(GameManager.Instance.playerData.LocationID == 4)
			{
				houseDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(false);
				houseDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

				if (houses.Where(i => i.subType == ItemSubType.Mansion && i.isFinanced == true).Count() > 0) {
					FinancedSetup(9);

					GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House4Price);
					GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House4FinanceRate + "/d";
				} else {
					houseDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(true);
					houseDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(false);
				}
			}
			else if(GameManager.Instance.playerData.LocationID == 5)
			{
				houseDisplayHood5.transform.Find("SelectPanel").gameObject.SetActive(false);
				houseDisplayHood5.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

				if (houses.Where(i => i.subType == ItemSubType.Estate && i.isFinanced == true).Count() > 0) {
					FinancedSetup(10);

					 GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House5Price);
					 GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House5FinanceRate + "/d";
				} else {
					houseDisplayHood5.transform.Find("SelectPanel").gameObject.SetActive(true);
					houseDisplayHood5.transform.Find("BuyFinancePanel").gameObject.SetActive(false);
				}
			}
	}

	/// <summary>
	/// Handler for a house on the select view. It refreshes houses, has Tommy ask buy or finance,
	/// and switches the location's display to the buy/finance view. It then either shows the active
	/// finance state or pre-wires the finance buttons for the subtype before filling the price
	/// labels.
	/// </summary>
	public void OnBtnHouseSelectClick () {
		
		// Re-read here because a purchase or finance change since OnEnable may have altered the
		// player's list.
		houses = GameManager.Instance.playerData.Houses;
		
		pawnShop.ClearBubbles ();
		pawnShop.bubbleNephew.SetActive (false);
		pawnShop.bubbleTommy.transform.Find("Text").GetComponent<Text> ().text = "Great choice! You wanna BUY or FINANCE it?";
		pawnShop.bubbleTommy.SetActive (true);
		pawnShop.tommyAnimator.SetTrigger ("trig_raiseBrows");

		if (GameManager.Instance.playerData.LocationID == 1) {
			houseDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(false);
			houseDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

			if (houses.Where(i => i.subType == ItemSubType.CrackHouse && i.isFinanced == true).Count() > 0) {
				FinancedSetup(6);
			} else {
				// With no financed house, RemoveAllListeners followed by AddListener leaves
				// exactly one listener bound to this subtype's number. Repeated clicks therefore
				// never stack handlers, and the terminate and pay buttons act on the right house
				// once financing begins.
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnTerminateFinanceClick (6);
				});

				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnPayFinanceClick(6);
				});
				// The financed label and terminate button stay hidden until a financed house of
				// this subtype exists.
				pawnShop.financedText.SetActive(false);
				pawnShop.terminateFinanceButton.SetActive(false);
			}

			// Set in both branches so the buy price and daily finance rate are always shown for
			// the chosen house.
			GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House1Price);
			GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House1FinanceRate + "/d";
		} 
		else if (GameManager.Instance.playerData.LocationID == 2) {
			houseDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(false);
			houseDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

			if (houses.Where(i => i.subType == ItemSubType.RegularHouse && i.isFinanced == true).Count() > 0) {
				FinancedSetup(7);
			} else {
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnTerminateFinanceClick (7);
				});

				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnPayFinanceClick(7);
				});
				pawnShop.financedText.SetActive(false);
				pawnShop.terminateFinanceButton.SetActive(false);
			}

			GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House2Price);
			GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House2FinanceRate+ "/d";
		} 
		else if (GameManager.Instance.playerData.LocationID == 3) {
			houseDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(false);
			houseDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

			if (houses.Where(i => i.subType == ItemSubType.LargeHouse && i.isFinanced == true).Count() > 0) {
				FinancedSetup(8);
			} else {
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnTerminateFinanceClick (8);
				});

				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnPayFinanceClick(8);
				});
				pawnShop.financedText.SetActive(false);
				pawnShop.terminateFinanceButton.SetActive(false);
			}

			GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House3Price);
			GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House3FinanceRate + "/d";
		} 
		else if (GameManager.Instance.playerData.LocationID == 4) {
			houseDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(false);
			houseDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

			if (houses.Where(i => i.subType == ItemSubType.Mansion && i.isFinanced == true).Count() > 0) {
				FinancedSetup(9);
			} else {
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnTerminateFinanceClick (9);
				});

				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnPayFinanceClick(9);
				});
				pawnShop.financedText.SetActive(false);
				pawnShop.terminateFinanceButton.SetActive(false);
			}

			GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House4Price);
			GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House4FinanceRate + "/d";
		} 
		else if (GameManager.Instance.playerData.LocationID == 5) {
			houseDisplayHood5.transform.Find("SelectPanel").gameObject.SetActive(false);
			houseDisplayHood5.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

			if (houses.Where(i => i.subType == ItemSubType.Estate && i.isFinanced == true).Count() > 0) {
				FinancedSetup(10);
			} else {
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnTerminateFinanceClick (10);
				});

				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
				pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
					pawnShop.OnBtnPayFinanceClick(10);
				});
				pawnShop.financedText.SetActive(false);
				pawnShop.terminateFinanceButton.SetActive(false);
			}

			GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House5Price);
			GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.House5FinanceRate + "/d";
		}

	}

	/// <summary>
	/// Stores the level on pawnShop so the later confirmation can build the right item. It then
	/// shows the confirmation panel only when WalletAmount is at least that level's price;
	/// otherwise Tommy's bubble explains the shortfall. A level outside 1 to 5 only clears the
	/// bubbles and panels and stores the level.
	/// </summary>
	public void OnBtnHouseBuyClick (int houseLevel) {
		pawnShop.ClearBubbles ();
		pawnShop.ClearMidPannel ();
		pawnShop.tommyAnimator.SetTrigger ("trig_raiseBrows");
		pawnShop.buyHouseLevel = houseLevel;

		switch (houseLevel) {
		case 1:
			// The comparison is inclusive: a wallet exactly equal to House1Price passes and opens
			// the confirmation panel.
			if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.House1Price) {
				buyHouseText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House1Price); 
				buyHousePanel.SetActive (true);
			} else {
				pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
				pawnShop.bubbleTommy.SetActive (true);
			}
			break;
		case 2:
			if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.House2Price) {
				buyHouseText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House2Price);
				buyHousePanel.SetActive (true);
			} else {
				pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
				pawnShop.bubbleTommy.SetActive (true);
			}
			break;
		case 3:
			if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.House3Price) {
				buyHouseText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House3Price);
				buyHousePanel.SetActive (true);
			} else {
				pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
				pawnShop.bubbleTommy.SetActive (true);
			}
			break;
		case 4:
			if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.House4Price) {
				buyHouseText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House4Price);
				buyHousePanel.SetActive (true);
			} else {
				pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
				pawnShop.bubbleTommy.SetActive (true);
			}
			break;
		case 5:
			if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.House5Price) {
				buyHouseText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.House5Price);
				buyHousePanel.SetActive (true);
			} else {
				pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
				pawnShop.bubbleTommy.SetActive (true);
			}
			break;
		}
	
	}

	/// <summary>
	/// Confirmation of a cash purchase. It builds an unlocked, unpawned house item from
	/// pawnShop.buyHouseLevel and hands it to the server's AddInventoryItem. It then hides the
	/// confirmation panel and the first child of the object named "ButtonHouses", and clears the
	/// bottom panel.
	/// </summary>
	public void OnBtnHouseYesClick () {
		SoundManager.instance.RandomizeSfx(SoundManager.instance.bigPurchasse);

		InventoryItem item = new InventoryItem ();

		item.type = ItemType.House;
		print ("++++++++++++++checking house: " + (ItemSubType)pawnShop.buyHouseLevel);
		// The subtype is the stored level shifted by 5. Level 3 gives 8, the same number
		// FinancedSetup(8) uses for the LargeHouse neighbourhood, so levels 1 to 5 map onto 6 to
		// 10.
		item.subType = (ItemSubType) (pawnShop.buyHouseLevel + 5);
		print ("++++++++++++++checking house type : " + item.subType.ToString ());
		item.locked = false;
		item.pawned = false;
		item.giftcardID = 0;

		GameManager.Instance.server.AddInventoryItem (item);
		buyHousePanel.SetActive (false);
				
		print ("inside on btn house yes click ....");
		GameObject.Find ("ButtonHouses").transform.GetChild (0).gameObject.SetActive (false);

		pawnShop.ClearBottomPanel ();
	}


	/// <summary>
	/// Puts the UI into financed mode for the house whose ItemSubType integer equals itemType. It
	/// requires at least one financed entry of that subtype in houses, since each query takes
	/// First(). It shows either the pay button or a live countdown, labels the pay button with the
	/// hourly rate, and binds pay and terminate to itemType.
	/// </summary>
	void FinancedSetup(int itemType){
		print ("inside FinancedSetup house");
		// Stops the CountDownText and GameManager Countdown coroutines started on this component
		// by an earlier call. Without this, each reopening of the tab or panel would add another
		// loop updating the same texts.
		StopAllCoroutines ();
		pawnShop.financedText.SetActive(true);
		pawnShop.terminateFinanceButton.SetActive(true);

		TimeSpan financeTime = DateTime.UtcNow - houses.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeTime;
		// Positive while the due time is in the future, negative once it has passed.
		TimeSpan remainingTime = houses.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;

		// Total whole hours until due: 1 day 3 hours gives 3 + 24 = 27. When overdue, Days is not
		// positive and Hours is negative, so hour stays below 24.
		int hour =  remainingTime.Hours;
		if (remainingTime.Days > 0) {
			hour += remainingTime.Days * 24;
		}

		// Below a day left, or overdue, the player gets the greyed terminate button and the pay
		// button. Otherwise the "Next Payment due in:" text and countdown are shown.
		if (hour < 24) {
			print ("inside if of FinancedSetup house < 24");
			pawnShop.terminateFinanceButtonGray.SetActive(true);
			pawnShop.payFinanceButton.SetActive(true);
		} else {
			print ("inside else of financed setup house >24");
			// NextDueText must be assigned before CountDownText starts, because the coroutine
			// reads its first child immediately.
			NextDueText = pawnShop.GetPaymentDueText ();
			NextDueText.SetActive (true);
			NextDueText.GetComponent<Text> ().text = "Next Payment due in:";
			StartCoroutine (CountDownText (itemType));
		}

		// The pay listener is replaced on every call so that exactly one handler, bound to this
		// itemType, remains.
		pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.RemoveAllListeners ();
		pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button> ().onClick.AddListener (() => {
			pawnShop.OnBtnPayFinanceClick(itemType);
		});
		pawnShop.payFinanceButton.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = string.Empty+GameManager.Instance.FormatKNumber(houses.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeHourlyRate);
		// Started through this component, so the StopAllCoroutines at the top of the next
		// FinancedSetup call also stops it.
		StartCoroutine(GameManager.Instance.Countdown(itemType));

		pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.RemoveAllListeners ();
		pawnShop.terminateFinanceButton.GetComponent<Button> ().onClick.AddListener (() => {
			pawnShop.OnBtnTerminateFinanceClick(itemType);
		});

	}

	/// <summary>
	/// Once per second, recomputes the time to the financed house's due time and writes it as
	/// hours, minutes and seconds into NextDueText's first child. For example, 1 day 2 hours 5
	/// minutes 9 seconds becomes "26h 5min 9s". Each tick requires a financed entry of itemType to
	/// still be in houses.
	/// </summary>
	IEnumerator CountDownText (int itemType) {
		GameObject loseItemTimeText = NextDueText.transform.GetChild (0).gameObject;

		loseItemTimeText.SetActive (true);

		// The loop ends only when the child text object is deactivated elsewhere, or when the
		// coroutine is stopped by StopAllCoroutines or by this GameObject being disabled.
		while (loseItemTimeText.activeSelf) {
			TimeSpan remainingTime = houses.Where (i => (int)i.subType == itemType && i.isFinanced == true).First ().financeDueTime - DateTime.UtcNow;
			int hour = remainingTime.Hours;

			if (remainingTime.Days > 0) {
				hour += remainingTime.Days * 24;
			}

			loseItemTimeText.GetComponent<Text> ().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";

			yield return new WaitForSeconds (1);
		}

	}

}
