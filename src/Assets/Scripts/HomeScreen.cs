/*
 * Drives the home screen of the game: it shows the clock and switches between the main menu and
 * its sub-menus, and it turns server replies into what the player sees. Start subscribes handlers
 * to GameManager's event manager and then fires a batch of server requests. Each reply handler
 * copies data into GameManager or fields here, or writes it straight into UI objects. Button
 * handlers read that stored data back, so most screens only show correct values once the matching
 * reply has arrived. OnDestroy removes every subscription, including the drawing-check handler
 * that is only added when a drawing message is opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen controller whose UI references are wired in the Inspector; many objects are also looked
/// up at run time by name or tag, so renaming scene objects breaks those lookups silently or with a
/// null reference.
/// </summary>
public class HomeScreen: MonoBehaviour {
	public FadeOut fadeControl;
	public UnityEngine.UI.Text timeDisplay;
	public GameObject glowHomeButton;
	
	/// <summary>
	/// Top-level panels; navigation works by activating one of these and deactivating mainMenu, and
	/// OnBtnHomeClick reverses it.
	/// </summary>
	[Header("Menus")]
	public GameObject mainMenu;
	public GameObject bankMenu;
	public GameObject accuracyMenu;
	public GameObject carsMenu;
	public GameObject masksMenu;
	public GameObject houseMenu;
	public GameObject loansMenu;
	public GameObject messagesMenu;
	public GameObject settingsMenu;
	public GameObject giftCardsMenu;
	public GameObject colorPieceMenu;

	/// <summary>
	/// One class card per player level plus "next class" cards for levels 2 to 5; OnBtnBankClick
	/// shows the pair for the current level and OnBtnHomeClick hides them all again.
	/// </summary>
	[Header("Class Cards")]
	public GameObject messageCard;
	public GameObject classCard1;
	public GameObject classCard2;
	public GameObject classCard3;
	public GameObject classCard4;
	public GameObject classCard5;
	public Sprite level1CardSprite;
	public Sprite level2CardSprite;
	public Sprite level3CardSprite;
	public Sprite level4CardSprite;
	public Sprite level5CardSprite;
	public GameObject nextClass2;
	public GameObject nextClass3;
	public GameObject nextClass4;
	public GameObject nextClass5;
	public Text precentageToNextLevel;
	public Sprite noItemSprite;

	[Header("Item List Panels")]
	public GameObject itemInfo;
	public GameObject loansInfo;
	/// <summary>
	/// These four public lists are overwritten with the player's inventory lists in
	/// OnGetInventoryOk, so Inspector contents only matter until that reply arrives.
	/// </summary>
	public List<InventoryItem> cars;
	public List<InventoryItem> houses;
	public List<InventoryItem> guns;
	public List<InventoryItem> masks;
	private List<InventoryItem> items;
	private List<Message> messages;
	private List<Loan> loans;
	private int carCounter = 0;
	private int houseCounter = 0;
	private int masksCounter = 0;
	private int gunsCounter = 0;
	/// <summary>
	/// messagesCounter is reset and reused as the row index while the message list is rebuilt in
	/// OnCheckMessagesOk.
	/// </summary>
	private int loanCounter;
	private int messagesCounter;
	public GameObject noLoansText;
	public GameObject revolverInfo;
	public GameObject ninemmInfo;
	public GameObject shotgunInfo;
	public GameObject tech9Info;
	public GameObject batmanInfo;
	public GameObject jasonInfo;
	public GameObject minecraftInfo;

	[Header("Accuracy")]
	public Text homeScreenAcurracyDisplayText;

	[Header("Settings")]
	public Toggle musicToggle;
	public Toggle soundToggle;

	[Header("Messgaes")]
	public GameObject bowMessage;
	public GameObject LevelUpCardDisplay;
	public GameObject LevelUpNextCardDisplay;
	public GameObject LevelDownCardDisplay;
	public GameObject LevelDownNextCardDisplay;
	public GameObject financeMessage;
	public GameObject startBowMessage;
	public GameObject wonBowMessage;
	public GameObject lostBowMessage;
	public GameObject messageInfoBOW;
	public GameObject messageInfoLevel;
	public GameObject messageInfoLoans;
	public GameObject messageInfoFinance;
	public Scrollbar scrollbarMessages;
	public GameObject arrowMessagesUp;
	public GameObject arrowMessagesDown;

	[Header("BowMessage")]
	public Text bowMessageTicketNumber;
	/// <summary>
	/// Total ball count from the prizes reply, used as a factor in every odds figure.
	/// </summary>
	public int totalNumberOfTickets = 0;
	public Text[] prizeOddsText;

	/// <summary>
	/// Filled once per prizes reply; entries are appended, so a second reply adds duplicates rather
	/// than replacing them.
	/// </summary>
	private List<Prize> prizes = new List<Prize>();

	[Header("Buttons")]
	public GameObject[] AllMenuButtons;


	int[] allItems = { 1, 2, 3, 4, 5 };
	/// <summary>
	/// Amount from the bank data reply, shown in the finance panel.
	/// </summary>
	int totalDue;
	public GameObject houseNotIcon;
	public GameObject carNotIcon;
	public GameObject gunNotIcon;
	public Sprite moneyLevelImage;
	/// <summary>
	/// Every winning item id from the last drawing check, gathered in the order red, blue, yellow,
	/// pink, black; OnBtnSkipResultsClick builds one prize panel per entry.
	/// </summary>
	List<int> WonItems = new List<int>();
	public Image WonItem1;
	public Image WonItem2;
	public Image WonItem3;
	public Image WonItem4;
	public Image WonItem5;
	/// <summary>
	/// Number of winning items per ball colour in the last drawing check reply; each one bounds a
	/// loop that copies that colour's ids into WonItems.
	/// </summary>
	int redCount = 0;
	int blueCount = 0;
	int yellowCount = 0;
	int pinkCount = 0;
	int blackCount = 0;

	public GameObject PrizePanelPrefab;
	public GameObject myCanvas;

	public GameObject LinkDevicePanel;

	void Start() {
		noLoansText.SetActive(false);
		// Fade runs as a coroutine, so the rest of Start continues at once without waiting for it
		// to finish.
		StartCoroutine(fadeControl.FadeIn());

		Screen.orientation = ScreenOrientation.Portrait;

		// Handlers are attached before any request is sent so that a fast reply cannot arrive with
		// nobody listening.
		GameManager.Instance.mainEventManager.GetDataOk += OnGetDataOk;
		GameManager.Instance.mainEventManager.GetInventoryOk += OnGetInventoryOk;
		GameManager.Instance.mainEventManager.GetLoansOk += OnGetLoansOk;
		GameManager.Instance.mainEventManager.CheckMessagesOk += OnCheckMessagesOk;
		GameManager.Instance.mainEventManager.CheckMessagesError += OnCheckMessagesError;
		GameManager.Instance.mainEventManager.EquipItemOk += OnEquipItemOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesOk += OnGetBOWPrizesOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesError += OnGetBOWPrizesError;
		GameManager.Instance.mainEventManager.CheckLocker += OnCheckLocker;
		GameManager.Instance.mainEventManager.GetBankData += OnGetBankDataOk;
		GameManager.Instance.mainEventManager.AddCoinOK += OnAddCoin;
		GameManager.Instance.mainEventManager.GetColorPiece += OnGetColorPiece;

		GameManager.Instance.server.GetTime();
		GameManager.Instance.server.GetBowPrizes();
		GameManager.Instance.server.GetInventory();
		print ("get data from homescreen");
		GameManager.Instance.server.GetData();
		GameManager.Instance.server.GetLoans();
		GameManager.Instance.server.CheckMessages();
		// initCheck lives on the persistent GameManager, so map data is fetched only on the first
		// home screen visit after login; logging out clears the flag so the next login fetches it
		// again.
		if (!GameManager.Instance.initCheck) {
			GameManager.Instance.server.GetMapData();
			GameManager.Instance.initCheck = true;
		}
		GameManager.Instance.server.GetColorPiece ();
	}

	void OnDestroy() {
		// Every += in Start has a matching -= here; without them the persistent event manager
		// would keep calling handlers on this destroyed screen after a scene change.
		GameManager.Instance.mainEventManager.GetDataOk -= OnGetDataOk;
		GameManager.Instance.mainEventManager.GetInventoryOk -= OnGetInventoryOk;
		GameManager.Instance.mainEventManager.GetLoansOk -= OnGetLoansOk;
		GameManager.Instance.mainEventManager.CheckMessagesOk -= OnCheckMessagesOk;
		GameManager.Instance.mainEventManager.CheckMessagesError -= OnCheckMessagesError;
		GameManager.Instance.mainEventManager.EquipItemOk -= OnEquipItemOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesOk -= OnGetBOWPrizesOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesError -= OnGetBOWPrizesError;
		GameManager.Instance.mainEventManager.CheckLocker -= OnCheckLocker;
		GameManager.Instance.mainEventManager.GetBankData -= OnGetBankDataOk;
		GameManager.Instance.mainEventManager.AddCoinOK -= OnAddCoin;
		GameManager.Instance.mainEventManager.GetColorPiece -= OnGetColorPiece;
		// CheckBOWOk is subscribed only in OnBtnMessageClick, but removing a handler that was
		// never added is harmless, so it is always removed here.
		GameManager.Instance.mainEventManager.CheckBOWOk -= OnCheckBOWOk;
	}

	void Update() {
		// Builds a 12-hour clock from UTC time, rebuilt every frame: hour modulo 12, with 0 shown
		// as 12 and single-digit minutes padded. For example 15:07 UTC gives "3:07", and 00:45 or
		// 12:45 gives "12:45".
		if (DateTime.UtcNow.Hour % 12 != 0) {
			if (DateTime.UtcNow.Minute < 10) {
				timeDisplay.text = (DateTime.UtcNow.Hour % 12).ToString() + ":0" + DateTime.UtcNow.Minute.ToString();
			}
			else {
				timeDisplay.text = (DateTime.UtcNow.Hour % 12).ToString() + ":" + DateTime.UtcNow.Minute.ToString();
			}				
		}
		else {
			if (DateTime.UtcNow.Minute < 10) {
				timeDisplay.text = "12:0" + DateTime.UtcNow.Minute.ToString();
			}
			else {
				timeDisplay.text = "12:" + DateTime.UtcNow.Minute.ToString();
			}				
		}
	}

	//When getData() is requested from the server OnGetDataOk is called after getting response
	public void OnGetDataOk (object sender, EventArgs e) {
		// Shows current accuracy against the target for the player's level, for example accuracy
		// 35 at level 2 gives "35/50%". Any level outside 1 to 5 leaves the previous text
		// unchanged.
		if (GameManager.Instance.playerData.Level == 1) {
			homeScreenAcurracyDisplayText.text = GameManager.Instance.playerData.Accuracy + "/40%";
		}
		else if (GameManager.Instance.playerData.Level == 2) {
			homeScreenAcurracyDisplayText.text = GameManager.Instance.playerData.Accuracy + "/50%";
		}
		else if (GameManager.Instance.playerData.Level == 3) {
			homeScreenAcurracyDisplayText.text = GameManager.Instance.playerData.Accuracy + "/60%";
		}
		else if (GameManager.Instance.playerData.Level == 4) {
			homeScreenAcurracyDisplayText.text = GameManager.Instance.playerData.Accuracy + "/70%";
		}
		else if (GameManager.Instance.playerData.Level == 5) { 
			homeScreenAcurracyDisplayText.text = GameManager.Instance.playerData.Accuracy + "/75%";
		}						
	}

	//When GetColorPiece() is requested from the server OnGetColorPiece is called after getting response
	public void OnGetColorPiece (object sender, EventArgs e) {
		// Copies the blue, yellow, pink and black piece counts into GameManager; red is not read
		// from this reply.
		JsonEventArg je = (JsonEventArg) e;
		Debug.Log (je.json.ToString ());
		GameManager.Instance.bluePieces = je.json ["blue"].AsInt;
		GameManager.Instance.yellowPieces = je.json ["yellow"].AsInt;
		GameManager.Instance.pinkPieces = je.json ["pink"].AsInt;
		GameManager.Instance.blackPieces = je.json ["black"].AsInt;
	}

	//When getInventory() is requested from the server OnGetInventory() is called after getting response
	public void OnGetInventoryOk(object sender, EventArgs e) {
		// The class lists are pointed at the player data lists themselves, so later changes to
		// player data are seen here without another reply.
		cars = GameManager.Instance.playerData.Cars;
		houses = GameManager.Instance.playerData.Houses;
		masks = GameManager.Instance.playerData.Masks;
		guns = GameManager.Instance.playerData.Guns;

		items = GameManager.Instance.playerData.Inventory;

		int houseNotCount = 0;
		int carNotCount = 0;
		int gunNotCount = 0;
		int maskNotCount = 0;

		// Counts financed items whose payment is due within 24 hours, per type, for the badges on
		// the house, car and gun buttons.
		foreach (InventoryItem it in items.Where(i => i.isFinanced == true)) {
			if (it.type == ItemType.House) {
				// Hours left equals tSpan.Hours plus Days times 24 when Days is positive. For
				// example 1 day 3 hours gives 27 and is not counted, while 20 hours gives 20 and
				// is counted. An overdue item has a negative span, so its total is negative and it
				// is also counted.
				TimeSpan tSpan = it.financeDueTime - DateTime.UtcNow;
				int totalHours = tSpan.Hours;
				if (tSpan.Days > 0) {
					totalHours += (tSpan.Days * 24);
				}
				if (totalHours <= 24) {
					houseNotCount++;
				}
			}
			if (it.type == ItemType.Car) {
				TimeSpan tSpan = it.financeDueTime - DateTime.UtcNow;
				int totalHours = tSpan.Hours;
				if (tSpan.Days > 0) {
					totalHours += (tSpan.Days * 24);
				}
				if (totalHours <= 24) {
					carNotCount++;
				}
			}

			if (it.type == ItemType.Gun) {
				TimeSpan tSpan = it.financeDueTime - DateTime.UtcNow;
				int totalHours = tSpan.Hours;
				if (tSpan.Days > 0) {
					totalHours += (tSpan.Days * 24);
				}
				if (totalHours <= 24) {
					gunNotCount++;
				}
			}

			if (it.type == ItemType.Mask) {
				TimeSpan tSpan = it.financeDueTime - DateTime.UtcNow;
				int totalHours = tSpan.Hours;
				if (tSpan.Days > 0) {
					totalHours += (tSpan.Days * 24);
				}
				if (totalHours <= 24) {
					maskNotCount++;
				}
			}
		}
		// Each badge is switched on and its number written first, then switched off below if its
		// count is zero. Masks have no badge of their own and are added to the gun badge, so 1 gun
		// and 2 masks show "3".
		houseNotIcon.SetActive(true);
		houseNotIcon.transform.GetChild(0).GetComponent<Text>().text = houseNotCount.ToString();
		carNotIcon.SetActive(true);
		carNotIcon.transform.GetChild(0).GetComponent<Text>().text = carNotCount.ToString();
		gunNotIcon.SetActive(true);
		gunNotIcon.transform.GetChild(0).GetComponent<Text>().text = (gunNotCount + maskNotCount).ToString();

		if (houseNotCount == 0) {
			houseNotIcon.SetActive(false);
		}
		if (carNotCount == 0) {
			carNotIcon.SetActive(false);
		}
		if (gunNotCount == 0 && maskNotCount == 0) {
			gunNotIcon.SetActive(false);
		}

		// Run after the badges are set; the expiry check itself is in GameManager.
		GameManager.Instance.CheckFinanceExpired();
	}

	public void OnGetLoansOk(object sender, EventArgs e) {
		// Keeps a reference to the player's loans for OnBtnLoansClick.
		loans = GameManager.Instance.playerData.Loans;
	}

	void OnCheckLocker(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		// Stores neighbourhood lock state and the current and previous level for other screens to
		// read from GameManager.
		GameManager.Instance.hoodLocked = je.json ["locked"].AsBool;
		GameManager.Instance.hoodUnlocked = je.json ["unlocked"].AsBool;
		GameManager.Instance.hoodLevelNew = je.json ["currentLevel"].AsInt;
		GameManager.Instance.hoodLevelOld = je.json ["previousLevel"].AsInt;

		Debug.Log ("Hood lock status OnCheckLocker:  " + je.json.ToString ());
		Debug.Log ("locked:  " + GameManager.Instance.hoodLocked + " unlocked: "+GameManager.Instance.hoodUnlocked);
	}

	void OnGetBankDataOk(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		totalDue = je.json ["totalAmount"].AsInt;
		Debug.Log ("total due: " + totalDue);
		// GameObject.Find skips inactive objects, so this lookup needs BankMenu to be active when
		// the reply arrives.
		GameObject.Find ("BankMenu").transform.FindChild ("FinancePanel").transform.FindChild ("CostPerDay").GetComponent<Text> ().text = totalDue.ToString();
	}

	void OnAddCoin(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		Debug.Log (je.json);
		// The coin amount from the reply is added to the local wallet, and SetData then sends the
		// updated player data back to the server.
		GameManager.Instance.playerData.WalletAmount += je.json["coin"].AsInt;
		print("wallet: "+GameManager.Instance.playerData.WalletAmount);
		GameManager.Instance.server.SetData();
	}

	//When CheckMessage() is requested from the server OnCheckMessagseOk() is called after getting response
	public void OnCheckMessagesOk(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		Debug.Log ("OnCheckMessagesOk: " + je.json.ToString());
		// Messages are sorted newest first; the sorted copy is also what the rows are built from
		// below.
		messages = GameManager.Instance.playerData.Messages.OrderByDescending(x => x.messageTime).ToList();
		// Three badge counts: pawned inventory items for Loans, unread drawing messages for Gift
		// Cards, and all unread messages for Messages.
		int pawnedCount = GameManager.Instance.playerData.Inventory.Where(i => i.pawned == true).Count();
		int BowMessageCount= messages.Where(i => i.messageType == GlobalMessageType.BowMsg && i.isRead == false).Count();
		int totalUnreadMessages = messages.Where(i => i.isRead == false).Count();

		// The reply is used in one of two ways, depending on which panel is showing: badge refresh
		// on the main menu, or a full rebuild of the message list on the messages panel. With any
		// other panel active it only logs.
		if (mainMenu.activeSelf) {
			// All three badges are hidden first, so a count that has dropped to zero also clears
			// its badge.
			GameObject.Find ("MessagesButton").transform.FindChild ("Notifications").gameObject.SetActive (false);
			GameObject.Find ("LoansButton").transform.FindChild ("Notifications").gameObject.SetActive (false);
			GameObject.Find ("GiftCardsButton").transform.FindChild ("Notifications").gameObject.SetActive (false);
			if (totalUnreadMessages > 0) {
				GameObject.Find ("MessagesButton").transform.FindChild ("Notifications").gameObject.SetActive (true);
				GameObject.Find ("MessagesButton").transform.FindChild ("Notifications").transform.FindChild("NotificationsNumber").GetComponent<Text>().text = "" + totalUnreadMessages;
			}
			if (pawnedCount > 0) {
				GameObject.Find ("LoansButton").transform.FindChild ("Notifications").gameObject.SetActive (true);
				GameObject.Find ("LoansButton").transform.FindChild ("Notifications").transform.FindChild("NotificationsNumber").GetComponent<Text>().text = "" + pawnedCount;
			}
			if (BowMessageCount > 0) {
				GameObject.Find ("GiftCardsButton").transform.FindChild ("Notifications").gameObject.SetActive (true);
				GameObject.Find ("GiftCardsButton").transform.FindChild ("Notifications").transform.FindChild("NotificationsNumber").GetComponent<Text>().text = "" + BowMessageCount;
			}
		}
		else if (messagesMenu.activeSelf) {
			// The previous holder is destroyed so that repeated checks rebuild the list instead of
			// stacking a second copy on top.
			if (GameObject.Find ("messagesHolder")) {
				Destroy (GameObject.Find ("messagesHolder"));
			}
			Transform contentMessages = GameObject.Find ("ContentMessages").transform;
			// messagesCounter is reset here, so the check below always passes and the whole list
			// is built on every reply.
			messagesCounter = 0;
			// Content size and position are zeroed before the rows are added; offsetMax is set
			// from the final row count afterwards.
			contentMessages.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0, 0);
			contentMessages.GetComponent<RectTransform> ().localPosition = new Vector3 (0, 0, 0);
			GameObject messagesHolder = new GameObject ();
			messagesHolder.transform.SetParent (contentMessages);
			messagesHolder.name = "messagesHolder";
			messagesHolder.transform.localPosition = new Vector3 (0f, 0f, 0f);
			messagesHolder.transform.localScale = new Vector3 (1f, 1f, 1f);
			if (messagesCounter == 0) {
				foreach (Message message in messages) {
					GameObject clone = null;
					// The prefab and text depend on the message type; class up and class down
					// share one prefab. Item-taken messages reuse the loans prefab with its second
					// text line blanked.
					if (message.messageType == GlobalMessageType.BowMsg) {
						clone = Instantiate (messageInfoBOW);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "Balls Of Wealth Drawing Results!";
					} else if (message.messageType == GlobalMessageType.LoansMsg) {
						clone = Instantiate (messageInfoLoans);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "" + message.message;
					} else if (message.messageType == GlobalMessageType.ClassUpMsg) {
						clone = Instantiate (messageInfoLevel);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "" + message.message;
					} else if (message.messageType == GlobalMessageType.ClassDownMsg) {
						clone = Instantiate (messageInfoLevel);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "" + message.message;
					} else if (message.messageType == GlobalMessageType.FinanceMsg) {
						clone = Instantiate (messageInfoFinance);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "" + message.message;
					}
					else if (message.messageType == GlobalMessageType.ItemTaken) {
						clone = Instantiate (messageInfoLoans);
						clone.transform.Find ("Info").GetComponent<Text> ().text = "" + message.message;
						clone.transform.Find ("Text").GetComponent<Text> ().text = "";
					}
					clone.transform.SetParent (messagesHolder.transform);
					clone.transform.localScale = new Vector3 (0.53f, 0.53f, 1f);
					// Rows are stacked down 240 units apart: row 0 sits at y = -90, row 1 at -330,
					// row 2 at -570.
					clone.transform.localPosition = new Vector3 (10f, -80 + ((-240 * messagesCounter) - 10), 0f);
					// The message id is stored in the object name and parsed back in the click
					// handler.
					clone.transform.name = "" + message.messageID;
					Debug.Log ("item id for finance message: " + message.itemid);
					// clone and message are declared per iteration, so each listener keeps its own
					// row's id and item id.
					clone.GetComponent<Button> ().onClick.AddListener (() => {
						OnBtnMessageClick (int.Parse (clone.transform.name), message.itemid);
					});
						// Read messages lose their unread indicator and are drawn at alpha 100 of
						// 255.
						if(message.isRead == true) {
						clone.transform.Find("Indicator").gameObject.SetActive(false);
						clone.GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
					}
					// Age text: spans of a day or more show days, hours and minutes; under a day
					// but at least an hour show hours and minutes. Under an hour shows minutes
					// plus one, so a message only seconds old reads "1m ago".
					if ((DateTime.UtcNow - message.messageTime).Days > 0) {
						if ((DateTime.UtcNow - message.messageTime).Days == 1) {
							clone.transform.Find ("TimeText").GetComponent<Text> ().text = string.Format ("{0}d {1}h {2}m ago", (DateTime.UtcNow - message.messageTime).Days, (DateTime.UtcNow - message.messageTime).Hours, (DateTime.UtcNow - message.messageTime).Minutes);
						} else {
							clone.transform.Find ("TimeText").GetComponent<Text> ().text = string.Format ("{0}d {1}h {2}m ago", (DateTime.UtcNow - message.messageTime).Days, (DateTime.UtcNow - message.messageTime).Hours, (DateTime.UtcNow - message.messageTime).Minutes);
						}
					} else if ((DateTime.UtcNow - message.messageTime).Hours > 0) {
						clone.transform.Find ("TimeText").GetComponent<Text> ().text = string.Format ("{0}h {1}m ago", (DateTime.UtcNow - message.messageTime).Hours, (DateTime.UtcNow - message.messageTime).Minutes);
					}
					else {
						clone.transform.Find ("TimeText").GetComponent<Text> ().text = string.Format ("{0}m ago", (DateTime.UtcNow - message.messageTime).Minutes + 1);
					}
					messagesCounter++;
				}
				Debug.Log (messagesCounter);
				// Content height is 240 per row, matching the row spacing, so the scroll range
				// covers all rows; it is then scrolled back to the top.
				contentMessages.GetComponent<RectTransform> ().offsetMax = new Vector2 (0, messagesCounter * 240);
				contentMessages.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			}
			Debug.Log ("check bow id to get prizes: : " + GameManager.Instance.bowId);
		}

		
	}

	public void OnCheckMessagesError(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		Debug.Log ("OnCheckMessagesError: " + je.json.ToString());
	}


	//Changes the screen when home button is touched
	public void OnBtnHomeClick() {
		// Returns to the main menu and hides every sub-panel, including the message detail panels.
		mainMenu.SetActive (true);
		bankMenu.SetActive (false);
		accuracyMenu.SetActive (false);
		carsMenu.SetActive (false);
		houseMenu.SetActive (false);
		masksMenu.SetActive (false);
		loansMenu.SetActive (false);
		messagesMenu.SetActive (false);
		settingsMenu.SetActive (false);
		bowMessage.SetActive (false);
		financeMessage.SetActive (false);
		glowHomeButton.SetActive (false);
		// The colour piece panel is created at run time by OnBtnColorPiece, so it is found by the
		// name given there and destroyed rather than deactivated.
		Destroy (GameObject.Find ("ColorPieceMenu"));
		// Asked again with the main menu active, so the reply runs the badge branch of
		// OnCheckMessagesOk.
		GameManager.Instance.server.CheckMessages ();
		// Class cards are hidden so that the next bank visit shows only the pair for the level at
		// that time.
		classCard1.SetActive (false);
		classCard2.SetActive (false);
		classCard3.SetActive (false);
		classCard4.SetActive (false);
		classCard5.SetActive (false);
		nextClass2.SetActive (false);
		nextClass3.SetActive (false);
		nextClass4.SetActive (false);
		nextClass5.SetActive (false);
	}

	//Changes the screen when bank button is touched
	public void OnBtnBankClick() {
		// Bank data arrives later through OnGetBankDataOk; the wallet and savings lines below use
		// values already held locally.
		GameManager.Instance.server.GetBankData ();
		GameManager.Instance.CheckFinanceExpired ();
		// bankMenu is activated before the GameObject.Find calls below, which would return null
		// for objects under an inactive panel.
		bankMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
		GameObject.Find ("Savings").GetComponent<Text> ().text = "" + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.BankAmount);
		GameObject.Find ("Wallet").GetComponent<Text> ().text = "" + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.WalletAmount);
		// Counts the required items for the next class that the player owns and has not pawned,
		// and writes "owned/required". For example a level 2 player with an unpawned RedFerrari
		// and Batman mask but neither of the other two sees "2/4".
		int cardsWon = 0;

		// Level 1 checks four subtypes, level 2 four, level 3 three (no gun), level 4 two (car and
		// house). Level 5 shows no progress text.
		if (GameManager.Instance.playerData.Level == 1) {
			classCard1.SetActive (true);
			nextClass2.SetActive (true);
			if (cars.Where(i => i.subType == ItemSubType.RegularSedan && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				// A missing item has its slot image replaced with noItemSprite; nothing here sets
				// it back, so the replacement remains for the rest of the scene.
				GameObject.Find ("Car2").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (houses.Where(i => i.subType == ItemSubType.CrackHouse && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("House2").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (guns.Where(i => i.subType == ItemSubType.NineMM && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Gun2").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (masks.Where(i => i.subType == ItemSubType.Jason && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Mask2").GetComponent<Image> ().sprite = noItemSprite;
			}
			precentageToNextLevel.gameObject.SetActive (true);
			precentageToNextLevel.text = cardsWon.ToString() + "/4";
		}
		else if (GameManager.Instance.playerData.Level == 2) {
			classCard2.SetActive (true);
			nextClass3.SetActive (true);
			if (cars.Where(i => i.subType == ItemSubType.RedFerrari && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Car3").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (houses.Where(i => i.subType == ItemSubType.RegularHouse && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("House3").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (guns.Where(i => i.subType == ItemSubType.SawedOff && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Gun3").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (masks.Where(i => i.subType == ItemSubType.Batman && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Mask3").GetComponent<Image> ().sprite = noItemSprite;
			}
			precentageToNextLevel.gameObject.SetActive (true);
			precentageToNextLevel.text = cardsWon.ToString() + "/4";
		}
		else if (GameManager.Instance.playerData.Level == 3) {
			classCard3.SetActive (true);
			nextClass4.SetActive (true);
			if (cars.Where(i => i.subType == ItemSubType.HyperCar && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Car4").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (houses.Where(i => i.subType == ItemSubType.LargeHouse && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("House4").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (masks.Where(i => i.subType == ItemSubType.Minecraft && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Mask4").GetComponent<Image> ().sprite = noItemSprite;
			}
			precentageToNextLevel.gameObject.SetActive (true);
			precentageToNextLevel.text = cardsWon.ToString() + "/3";
		}
		else if (GameManager.Instance.playerData.Level == 4) {
			classCard4.SetActive (true);
			nextClass5.SetActive (true);
			if (cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("Car5").GetComponent<Image> ().sprite = noItemSprite;
			}
			if (houses.Where(i => i.subType == ItemSubType.Mansion && i.pawned == false).Count() > 0) {
				cardsWon++;
			}
			else {
				GameObject.Find ("House5").GetComponent<Image> ().sprite = noItemSprite;
			}
			precentageToNextLevel.gameObject.SetActive (true);
			precentageToNextLevel.text = cardsWon.ToString() + "/2";
		}
		else if (GameManager.Instance.playerData.Level == 5) { 
			classCard5.SetActive (true);
			precentageToNextLevel.gameObject.SetActive (false);
		}
		// Username shown upper case; needs player data already loaded.
		GameObject.Find ("PlayerName").GetComponent<Text> ().text = GameManager.Instance.playerData.Username.ToUpper();
	}

	//Changes the screen when accuracy button is touched
	public void OnBtnAccuracyClick() {
		// Calls the home handler first so every other panel is reset, then swaps the main menu for
		// the accuracy panel.
		OnBtnHomeClick ();
		accuracyMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
	}

	//Changes the screen when my houses button is touched
	public void OnBtnHousesClick() {
		// Finance expiry is checked again before the inventory panels open, so their contents
		// reflect current due times.
		GameManager.Instance.CheckFinanceExpired ();
		houseMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
	}

	//Changes the screen when my cars button is touched
	public void OnBtnCarsClick() {
		GameManager.Instance.CheckFinanceExpired ();
		carsMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
	}

	//Changes the screen when my masks & guns button is touched
	public void OnBtnMasksClick() {
		GameManager.Instance.CheckFinanceExpired ();
		masksMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
	}

	//Changes the screen when loans button is touched
	public void OnBtnLoansClick() {
		loansMenu.SetActive(true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive(false);
		// Any loan rows left from a previous visit are removed before the panel is filled again.
		if (GameObject.Find ("loansHolder")) {
			Destroy (GameObject.Find("loansHolder"));
		}
		// CheckLoans takes the stored loans and inventory and returns the list to use; the
		// empty-state text is shown only when that list is empty.
		loans = GameManager.Instance.CheckLoans(loans, items);
		if (loans.Count == 0) {
			noLoansText.SetActive (true);
		}
	}

	//Changes the screen when messages button is touched
	public void OnBtnMessagesClick() {
		messagesMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
		// The messages panel is active before the request, so the reply runs the list-rebuild
		// branch of OnCheckMessagesOk.
		GameManager.Instance.server.CheckMessages ();
	}

	//Changes the screen when a message is touched
	public void OnBtnMessageClick(int Id, int itemId) {
		Debug.Log("OnBtnMessage click with id: " + Id);

		// Looks the message up by the id taken from the row name, in the player data list rather
		// than the sorted copy, and marks it read on the server.
		Message m = GameManager.Instance.playerData.Messages.Find(i => i.messageID == Id);
		GameManager.Instance.server.SetMessageAsRead(Id);
		print ("Msg type:  " + m.messageType.ToString ());
		if (m.messageType == GlobalMessageType.BowMsg) {
			bowMessage.SetActive (true);
			startBowMessage.SetActive (true);
			lostBowMessage.SetActive (false);
			wonBowMessage.SetActive (false);
			// Ticket count and drawing id are stored in GameManager for the drawing scene and for
			// the odds text in OnGetBOWPrizesOk.
			GameManager.Instance.bowId = m.bowid;
			GameManager.Instance.numberOfTickets = m.numBOWTickets;
			messagesMenu.SetActive (false);
			bowMessageTicketNumber.text = "" + GameManager.Instance.numberOfTickets;
			Debug.Log ("Messages clicked and bow id fetched: " + GameManager.Instance.bowId);
			Debug.Log ("Calling check bow: ");
			GameManager.Instance.server.CheckBOW (GameManager.Instance.bowId);
			// Removing then adding keeps exactly one subscription, however many drawing messages
			// are opened.
			GameManager.Instance.mainEventManager.CheckBOWOk -= OnCheckBOWOk;
			GameManager.Instance.mainEventManager.CheckBOWOk += OnCheckBOWOk;
		} 
		else if (m.messageType == GlobalMessageType.FinanceMsg) {
			Debug.Log ("Inside FinanceMsg click");
			print("item id in finance click:  " + itemId);
			messagesMenu.SetActive (false);
			// The finance item id picks the inventory panel: above 10 opens masks, 6 to 10 houses,
			// and 5 or less cars. For example id 7 opens the house panel.
			if (itemId > 10) {
				masksMenu.SetActive (true);
			} else if (itemId > 5) {
				houseMenu.SetActive (true);
			} else {
				carsMenu.SetActive (true);
			}
		} 
		else if (m.messageType == GlobalMessageType.LoansMsg) {
			print ("inside type == loansmsg");
			messagesMenu.SetActive (false);
			loansMenu.SetActive (true);
		} else if (m.messageType == GlobalMessageType.ItemTaken) {
			print ("inside type == itemtaken");
		}
		// Writes the message age into the MessageTime text of the detail panel, found by name so
		// it must be active at this point.
		if ((DateTime.UtcNow - m.messageTime).Days >= 0) {
			if ((DateTime.UtcNow - m.messageTime).Days == 1) {
				GameObject.Find ("MessageTime").GetComponent<Text> ().text = string.Format ("{0}d {1}h {2}mn ago", (DateTime.UtcNow - m.messageTime).Days, (DateTime.UtcNow - m.messageTime).Hours, (DateTime.UtcNow - m.messageTime).Minutes);
			} 
			else {
				GameObject.Find ("MessageTime").GetComponent<Text> ().text = string.Format ("{0}d {1}h {2}m ago", (DateTime.UtcNow - m.messageTime).Days, (DateTime.UtcNow - m.messageTime).Hours, (DateTime.UtcNow - m.messageTime).Minutes);
			}
		}
	}

	public void OnCheckBOWOk(object sender, System.EventArgs e) {
		// Only runs outside the drawing scene and while a BowMessage object is active, since
		// GameObject.Find ignores inactive objects.
		if (Application.loadedLevelName != "scn_ballsOfWealth" && GameObject.Find ("BowMessage") != null) {
			// Cleared first so results from an earlier drawing are not shown again.
			WonItems.Clear ();
			JsonEventArg je = (JsonEventArg)e;
			Debug.Log ("OnCheckBOWOk: " + je.json.ToString ());
			// The five defaultPrize values, one per ball colour, fill the five preview slots
			// tagged Item1 to Item5.
			int wonItem1 = je.json ["winning_items"] ["defaultPrize"] ["red"].AsInt;
			int wonItem2 = je.json ["winning_items"] ["defaultPrize"] ["blue"].AsInt;
			int wonItem3 = je.json ["winning_items"] ["defaultPrize"] ["yellow"].AsInt;
			int wonItem4 = je.json ["winning_items"] ["defaultPrize"] ["pink"].AsInt;
			int wonItem5 = je.json ["winning_items"] ["defaultPrize"] ["black"].AsInt;
			print ("%%%%%%%%%%%%%%%%%%% " + wonItem1 + " " + wonItem2 + " " + wonItem3 + " " + wonItem4 + " " + wonItem5);

			// Each colour array may list several winning ids; all of them are collected into
			// WonItems for the prize panels.
			redCount = je.json ["winning_items"] ["red"].Count;
			blueCount = je.json ["winning_items"] ["blue"].Count;
			yellowCount = je.json ["winning_items"] ["yellow"].Count;
			pinkCount = je.json ["winning_items"] ["pink"].Count;
			blackCount = je.json ["winning_items"] ["black"].Count;
			for (int i = 0; i < redCount; i++) {
				WonItems.Add (je.json ["winning_items"] ["red"] [i].AsInt);
			}
			for (int i = 0; i < blueCount; i++) {
				WonItems.Add (je.json ["winning_items"] ["blue"] [i].AsInt);
			}
			for (int i = 0; i < yellowCount; i++) {
				WonItems.Add (je.json ["winning_items"] ["yellow"] [i].AsInt);
			}
			for (int i = 0; i < pinkCount; i++) {
				WonItems.Add (je.json ["winning_items"] ["pink"] [i].AsInt);
			}
			for (int i = 0; i < blackCount; i++) {
				WonItems.Add (je.json ["winning_items"] ["black"] [i].AsInt);
			}
			// Each slot gets the item picture and level badge for its id, then the item type from
			// GetItemFromSubtype. Money swaps in the money badge and shows the amount; any other
			// type shows its type name.
			GameObject.FindGameObjectWithTag ("Item1").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem1);
			GameObject.FindGameObjectWithTag ("Item1").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem1);
			int id = GameManager.Instance.playerData.GetItemFromSubtype (wonItem1);
			ItemType itemType1 = (ItemType)System.Enum.ToObject (typeof(ItemType), id);
			if (itemType1 == ItemType.Money) {
				GameObject.FindGameObjectWithTag ("Item1").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = moneyLevelImage;
				// In this first slot only, a money value of 50 is shown as "10"; the other four
				// slots show the value as it is.
				if (wonItem1.ToString () == "50") {
					GameObject.FindGameObjectWithTag ("Item1").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = "10";
				} else {
					GameObject.FindGameObjectWithTag ("Item1").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = wonItem1.ToString ();
				}
			} else {
				GameObject.FindGameObjectWithTag ("Item1").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = itemType1.ToString ();
			}

			GameObject.FindGameObjectWithTag ("Item2").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem2);
			GameObject.FindGameObjectWithTag ("Item2").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem2);
			int id2 = GameManager.Instance.playerData.GetItemFromSubtype (wonItem2);
			ItemType itemType2 = (ItemType)System.Enum.ToObject (typeof(ItemType), id2);
			if (itemType2 == ItemType.Money) {
				GameObject.FindGameObjectWithTag ("Item2").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = moneyLevelImage;
				GameObject.FindGameObjectWithTag ("Item2").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = wonItem2.ToString ();
			} else {
				GameObject.FindGameObjectWithTag ("Item2").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = itemType2.ToString ();
			}

			GameObject.FindGameObjectWithTag ("Item3").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem3);
			GameObject.FindGameObjectWithTag ("Item3").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem3);
			int id3 = GameManager.Instance.playerData.GetItemFromSubtype (wonItem3);
			ItemType itemType3 = (ItemType)System.Enum.ToObject (typeof(ItemType), id3);
			if (itemType3 == ItemType.Money) {
				GameObject.FindGameObjectWithTag ("Item3").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = moneyLevelImage;
				GameObject.FindGameObjectWithTag ("Item3").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = wonItem3.ToString ();
			} else {
				GameObject.FindGameObjectWithTag ("Item3").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = itemType3.ToString ();
			}

			GameObject.FindGameObjectWithTag ("Item4").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem4);
			GameObject.FindGameObjectWithTag ("Item4").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem4);
			int id4 = GameManager.Instance.playerData.GetItemFromSubtype (wonItem4);
			ItemType itemType4 = (ItemType)System.Enum.ToObject (typeof(ItemType), id4);
			if (itemType4 == ItemType.Money) {
				GameObject.FindGameObjectWithTag ("Item4").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = moneyLevelImage;
				GameObject.FindGameObjectWithTag ("Item4").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = wonItem4.ToString ();
			} else {
				GameObject.FindGameObjectWithTag ("Item4").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = itemType4.ToString ();
			}

			GameObject.FindGameObjectWithTag ("Item5").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem5);
			GameObject.FindGameObjectWithTag ("Item5").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem5);
			int id5 = GameManager.Instance.playerData.GetItemFromSubtype (wonItem5);
			ItemType itemType5 = (ItemType)System.Enum.ToObject (typeof(ItemType), id5);
			if (itemType5 == ItemType.Money) {
				GameObject.FindGameObjectWithTag ("Item5").transform.parent.parent.transform.FindChild ("Level").GetComponent<Image> ().sprite = moneyLevelImage;
				GameObject.FindGameObjectWithTag ("Item5").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = wonItem5.ToString ();
			} else {
				GameObject.FindGameObjectWithTag ("Item5").transform.parent.parent.transform.FindChild ("Level").GetChild (0).GetComponent<Text> ().text = itemType5.ToString ();
			}
		}
	}

	//Changes the screen when back button is touched
	public void OnBtnBackToMessagesClick() {
		// Returns from a drawing or finance message detail to the list and asks again, so the
		// rebuilt list shows the message as read.
		messagesMenu.SetActive (true);
		glowHomeButton.SetActive (true);
		bowMessage.SetActive (false);
		financeMessage.SetActive (false);
		GameManager.Instance.server.CheckMessages ();
	}

	//Changes the screen to watch drawing button is touched
	public void OnBtnWatchDrawingClick() {
		// Loads the drawing scene; OnCheckBOWOk ignores replies while that scene is loaded.
		Application.LoadLevel ("scn_ballsOfWealth");
	}

	public void OnBtnSkipResultsClick() {
		print("*********** OnBtnSkipResultsClick");
		// Needs WonItems from a previous OnCheckBOWOk; an empty list shows the no-win text instead
		// of panels.
		startBowMessage.SetActive (false);
		wonBowMessage.SetActive (true);
		if (WonItems.Count == 0) {
			wonBowMessage.transform.GetChild (0).FindChild ("Text").GetComponent<Text> ().text = "Better Luck Next Time!!";
			wonBowMessage.transform.GetChild (0).FindChild ("Text (1)").GetComponent<Text> ().text = "";
		}
		foreach (int wonItem in WonItems) {
			print ("items generated :  " + wonItem);
			// Every panel is placed at the same position, so they stack and the newest covers the
			// rest. Claiming destroys only the top one, revealing the next.
			GameObject prizePanel = Instantiate (PrizePanelPrefab);
			prizePanel.transform.SetParent (wonBowMessage.transform);
			prizePanel.transform.localScale = new Vector3 (1f, 1f, 1f);
			prizePanel.transform.localPosition = new Vector3 (0f, -250f, 0f);
			prizePanel.transform.FindChild ("BowPrizeItem").GetChild (1).GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (wonItem);
			prizePanel.transform.FindChild ("BowPrizeItem").GetChild (2).gameObject.SetActive (true);
			prizePanel.transform.FindChild ("BowPrizeItem").GetChild (2).GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (wonItem);
			// Same type logic as the preview slots: money shows the money badge, and a value of 50
			// sets the amount text to "10". Other money values leave the prefab's text as it is.
			ItemType itemType = (ItemType)System.Enum.ToObject (typeof(ItemType), GameManager.Instance.playerData.GetItemFromSubtype (wonItem));
			if (itemType == ItemType.Money) {
				prizePanel.transform.FindChild ("BowPrizeItem").GetChild (2).GetComponent<Image> ().sprite = moneyLevelImage;
				if (wonItem == 50) {
					prizePanel.transform.FindChild ("BowPrizeItem").GetChild (2).GetChild (0).GetChild (0).GetComponent<Text> ().text = "10";
				}
			} else {
				prizePanel.transform.FindChild ("BowPrizeItem").GetChild (2).GetChild (0).GetChild (0).GetComponent<Text> ().text = itemType.ToString ();
			}
				
			// The listener closes over this iteration's prizePanel, so each claim button destroys
			// its own panel.
			prizePanel.transform.GetChild (4).GetComponent<Button> ().onClick.AddListener (() => {
				OnBtnClaimPrizes (prizePanel);
			});
		}
	}

	void OnBtnClaimPrizes(GameObject go) {
		// Claiming only removes the panel locally; no server request is made here.
		Destroy (go);
	}

	//Changes the screen to the map when back button is touched
	public void OnBtnMapClick() {
		// Time is requested and the loader shown before the map scene starts loading in the
		// background.
		GameManager.Instance.server.GetTime ();
		print ("activating loader");
		GameObject.FindGameObjectWithTag ("Loader").transform.GetChild(0).gameObject.SetActive (true);
		Application.LoadLevelAsync ("scn_map");
	}

	public void OnBtnColorPiece() {
		// The panel is created on each call and parented to the canvas. Its name is what
		// OnBtnHomeClick uses to find and destroy it.
		GameObject go = Instantiate (colorPieceMenu);
		go.transform.SetParent (myCanvas.transform);
		go.transform.localScale = new Vector3 (1f, 1f, 1f);
		go.transform.localPosition = new Vector2 (0f, 0f);
		go.name = "ColorPieceMenu";
		go.tag = "ColorPiece";
		// The Info button gets a listener that shows the info panel for this instance.
		go.transform.GetChild (0).FindChild ("Info").GetComponent<Button> ().onClick.AddListener (() => {
			ShowInfo (go);
		});
		glowHomeButton.SetActive (true);
		mainMenu.SetActive (false);
	}

	public void ShowInfo(GameObject go) {
		// Child 1 is the info panel; each call adds another close listener to its button.
		go.transform.GetChild (1).gameObject.SetActive (true);
		go.transform.GetChild (1).FindChild ("CloseBtn").GetComponent<Button> ().onClick.AddListener (() => {
			closeInfo (go);
		});
	}

	public void closeInfo(GameObject go) {
		// Hides the panel by name, the same child that ShowInfo activates by index.
		go.transform.FindChild ("InfoPanel").gameObject.SetActive (false);
	}

	//Changes the screen when gift cards button is touched
	public void OnBtnGiftCardsClick() {
		giftCardsMenu.SetActive(true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive(false);
	}

	//Changes the screen when settings button is touched
	public void OnBtnSettingsClick() {
		settingsMenu.SetActive(true);
		glowHomeButton.SetActive (true);
		mainMenu.SetActive(false);
	}

	//Sets the music on and off when the toggle is touched
	public void OnToggleMusic() {
		// Mutes or restores both music sources according to the toggle state.
		if (!musicToggle.isOn) {
			SoundManager.instance.musicSource.volume = 0f;
			SoundManager.instance.musicSource2.volume = 0f;
		}
		else {
			SoundManager.instance.musicSource.volume = 1f;
			SoundManager.instance.musicSource2.volume = 1f;
		}
	}

	//Sets the sound on and off when the toggle is touched
	public void OnToggleSound() {
		if (!soundToggle.isOn) {
			// Sound effects have a single source, switched between 0 and full volume.
			SoundManager.instance.efxSource.volume = 0f;
		} else {
			SoundManager.instance.efxSource.volume = 1f;
		}
	}

	//Switches the music on and off 
	public void SwitchMusic() {
		// Toggles by reading the current volume, and changes only the first music source; the
		// label is kept in step with it.
		if(SoundManager.instance.musicSource.volume == 0){
			SoundManager.instance.musicSource.volume = 1f;
			GameObject.Find("MusicBtn").transform.GetChild(0).GetComponent<Text>().text = "On";
		}
		else {
			SoundManager.instance.musicSource.volume = 0f;
			GameObject.Find("MusicBtn").transform.GetChild(0).GetComponent<Text>().text = "Off";
		}
	}

	//Switches the sound on and off 
	public void SwitchSound() {
		// Same toggle as SwitchMusic, for the effects source.
		if (SoundManager.instance.efxSource.volume == 0) {
			SoundManager.instance.efxSource.volume = 1f;
			GameObject.Find("SoundFxBtn").transform.GetChild(0).GetComponent<Text>().text = "On";
		} else {
			SoundManager.instance.efxSource.volume = 0f;
			GameObject.Find("SoundFxBtn").transform.GetChild(0).GetComponent<Text>().text = "Off";
		}		
	}

	//When equipItem() is requested from the server OnEquipItemOk() is called after getting response
	public void OnEquipItemOk(object sender, EventArgs e) {
		// The reply is cast but not used further.
		JsonEventArg je = (JsonEventArg)e;
	}

	//Logout function
	public void OnBtnLogOutClick() {
		// Clears the remembered login both in preferences and in GameManager. It resets initCheck
		// so the next Start fetches map data again, then closes the connection before loading the
		// start scene.
		PlayerPrefs.SetInt ("rememberMe", 0);
		GameManager.Instance.RemberMe = false;
		GameManager.Instance.initCheck = false;
		GameManager.Instance.server.Close ();
		Application.LoadLevel ("START_SCENE");
	}

	//Message Scrollbar arrows
	public void MessageScrollArrows() {
	}

	public void OnGetBOWPrizesOk(object sender, EventArgs e) {
		JsonEventArg je = (JsonEventArg)e;
		Debug.Log ("OnGetBOWPrizesOk: " + je.json.ToString ());
		// Odds for each colour are (tickets times total balls) divided by that prize's ball count,
		// with integer division. For example 2 tickets, 100 total and 8 balls gives 200/8 = 25,
		// shown as "1-in-25".
		totalNumberOfTickets = je.json ["total_num_of_bow_balls"].AsInt;

		for (int i = 0; i < je.json ["prizes"].Count; i++) {

			Prize prize;
			prize.color = je.json ["prizes"] [i]["color"].AsInt;
			prize.description = je.json ["prizes"] [i]["description"].Value;
			prize.numberOfBalls = je.json ["prizes"] [i]["num_of_balls"].AsInt;
			// The ticket count comes from the last opened drawing message; if none has been opened
			// it is 0, and it is treated as 1 so the odds stay non-zero.
			int tickets = GameManager.Instance.numberOfTickets;
			if (tickets == 0) {
				tickets = 1;
			}
			// Colours 1 to 5 write to prizeOddsText indexes 0 to 4, each with its own rich-text
			// colour; any other colour value writes no text but is still added to prizes.
			if (prize.color == 1) {				
				prizeOddsText [prize.color - 1].text = "1-in-<color=lime>" + ((tickets * totalNumberOfTickets) / prize.numberOfBalls) + "</color>";
			}
			else if (prize.color == 2) {				
				prizeOddsText [prize.color - 1].text = "1-in-<color=cyan>" + ((tickets * totalNumberOfTickets) / prize.numberOfBalls) + "</color>";
			}
			else if (prize.color == 3) {				
				prizeOddsText [prize.color - 1].text = "1-in-<color=yellow>" + ((tickets * totalNumberOfTickets) / prize.numberOfBalls) + "</color>";
			}
			else if (prize.color == 4) {				
				prizeOddsText [prize.color - 1].text = "1-in-<color=orange>" + ((tickets * totalNumberOfTickets) / prize.numberOfBalls) + "</color>";
			}
			else if (prize.color == 5) {
				prizeOddsText [prize.color - 1].text = "1-in-<color=red>" + ((tickets * totalNumberOfTickets) / prize.numberOfBalls) + "</color>";
			}

			// Prize values are filled field by field and then appended to the list.
			prizes.Add (prize);
		}
	}

	public void OnGetBOWPrizesError(object sender, EventArgs e) {

	}

	public void ClearPref(){
	}
	public void AddCash(){
		print("Adding cash");
		SimpleJSON.JSONNode msg = new SimpleJSON.JSONClass ();
		// Sends a message that carries only its type field; any reply arrives through the server's
		// own handling.
		msg ["type"] = "ADD_HOT_CASH";
		GameManager.Instance.server.SendMessage (msg);
	}
	public void AddCP(){
		print("Adding CP");
		SimpleJSON.JSONNode msg = new SimpleJSON.JSONClass ();
		// Same pattern as AddCash with a different message type.
		msg ["type"] = "ADD_COLORPIECE";
		GameManager.Instance.server.SendMessage (msg);
	}
	public void OnLinkBtn() {
		// Flips the link panel, using its active state in the hierarchy.
		if (LinkDevicePanel.activeInHierarchy) {
			LinkDevicePanel.SetActive (false);
		} else {
			LinkDevicePanel.SetActive (true);
		}
	}

	public void OnTestPurchase() {
		// Runs a purchase with the given product id; the callback treats error code 0 as success
		// and credits 500 coins through GameManager, while any other code only logs.
		SmartIAPListener.DoPurchase("android.test.purchased", (sku, errorCode) =>
			{
				if (errorCode == 0) { // success 
					GameManager.Instance.AddCoin(500);
				} else {
					Debug.Log("pucrchase failed");
				}	
			}
		);
	}



}
