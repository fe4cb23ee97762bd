/*
 * Runs a scratch-off ticket shop. It requests the ticket catalog and the shop list for the
 * player's location, lists each ticket in a scrolling panel, and lets the player preview, buy and
 * reveal a ticket. Buying reduces the wallet locally and sends a play request. The reply states
 * whether money, an item or both were won, and TicketGenerator then lays out player and ticket
 * numbers with one planted match per prize. Sold-out tickets run a per-id, one-second countdown
 * coroutine whose remaining time is kept in a matching field; when it reaches zero, or after a
 * finished rewarded ad, the ticket is replenished on the server. Most UI is found by name or tag,
 * so the order in which panels are activated matters.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using System;
using UnityEngine.Advertisements;

public class ScratchOffTickets : MonoBehaviour
{

	private GasStation gasStation;

	/// <summary>
	/// Both prefab arrays are indexed by ticketId - 1, so ticket ids are 1-based; ticket 3 uses
	/// element 2. Display prefabs serve the list entries, the left-hand display and the sold-out
	/// preview. ticketPrefabs serve the playable preview and the bought ticket.
	/// </summary>
	public GameObject[] ticketDisplayPrefabs;
	public GameObject[] ticketPrefabs;
	/// <summary>
	/// Parent of the scrolling list entries. Its RectTransform height grows by each entry's height
	/// as entries are added and is reset to zero after a play, so the height tracks the stacked
	/// entries.
	/// </summary>
	public GameObject ticketsContent;
	[Header("Tickets")]
	public RectTransform scratchTicketScroll;
	public GameObject ticketHorizontalPanel;
	public GameObject ticketHorizontalPanelBuy;
	public GameObject ticketVerticalPanel;
	/// <summary>
	/// The ticket object shown in a panel, tagged "Ticket" so the click guards and close handlers
	/// can find it. Its name, "Ticket" plus the id, is compared in TicketGenerator and
	/// OnPlayScratchOffOk to choose the number counts and the scale.
	/// </summary>
	public GameObject ticketInstance;
	public GameObject scratchPlane;
	public GameObject numbersPanel;
	/// <summary>
	/// Price of the ticket last opened, read from ScratchOffsList. OnBtnYesTicketClick compares it
	/// with the wallet and subtracts it, and OnTicketBuyBtn displays it.
	/// </summary>
	public int ticketPrice;

	/// <summary>
	/// Id set at the end of OnBtnTicketClick and sent with the play request. Only playable tickets
	/// set it; a sold-out click leaves the earlier value in place.
	/// </summary>
	int playingTicketId;
	/// <summary>
	/// Set from the play reply: true when money, an item or both were won. TicketGenerator decides
	/// from it whether to plant matches, and OnBtnAutoClick decides which result text to show.
	/// </summary>
	bool winningTicket;
	/// <summary>
	/// How many player numbers (5 or 3) and ticket numbers (16) TicketGenerator fills. They must
	/// fit yourNumbers (length 5) and winningNumbers (length 30), and the number panels need at
	/// least as many children.
	/// </summary>
	int maxYourNumbers;
	int maxTicketNumbers;
	int ticketType;
	/// <summary>
	/// Player numbers are written to the children of the object named "WinningNumbers", and
	/// winningNumbers to the children of "YourNumbers". Values run from 1 to 30; a 0 marks a slot
	/// never filled, and GeneratePrizeInWin skips it.
	/// </summary>
	public int[] yourNumbers;
	public int[] winningNumbers;
	/// <summary>
	/// Item subtype and money amount from the last winning play reply. They fill the win panel and
	/// the labels on matching ticket numbers.
	/// </summary>
	int itemWonScratch;
	int moneyWonScratch;
	bool wonMoney;
	bool wonItem;
	public GameObject sparkle;
	public GameObject youWonPanel;
	public GameObject moneyWonImage;
	public GameObject prizeWonImage;
	/// <summary>
	/// Counts calls to CheckTicketScratched since the last play reply. When it reaches the total
	/// cell count of both planes, the full reveal runs.
	/// </summary>
	int scratchedCounter;
	/// <summary>
	/// Shown as "available / total" in TicketsAvail. It starts at the number of listed tickets and
	/// drops by one per ticket that isn't playable, so 8 listed with 3 sold out shows 5 / 8.
	/// </summary>
	int availableTicketCounter;
	public GameObject WalletAnimator;

	[Header ("Sounds")]
	public AudioClip scratchSound;
	public AudioClip cheapSound;
	public AudioClip midSound;
	public AudioClip superSound;
	public AudioClip smallPrize;
	public AudioClip midPrize;
	public AudioClip grandPrize;
	public AudioClip smallClaim;
	public AudioClip bigClaim;

	public GameObject TicketBuyPanel;
	/// <summary>
	/// One entry of the shop list reply. isPlayable chooses between the buy path and the sold-out
	/// path. timeLeft is the number of seconds a sold-out countdown starts from when no local
	/// remainder is stored.
	/// </summary>
	public struct Ticket
	{
		public int ticketId;
		public bool isPlayable;
		public DateTime timePlayed;
		public int timeLeft;
	}
	/// <summary>
	/// Cleared and rebuilt on every shop list reply, so it only ever holds the latest server state.
	/// </summary>
	List<Ticket> tickets = new List<Ticket>();
	/// <summary>
	/// Maps a ticket id to the item id shown as its possible prize, filled from the scratch-offs
	/// list reply. Dictionary.Add throws ArgumentException on a repeated ticket id, which ends that
	/// handler's loop early.
	/// </summary>
	Dictionary<int, int> ticketToItem = new Dictionary<int, int>();
	/// <summary>
	/// Id of the last sold-out ticket clicked. A finished rewarded ad replenishes this ticket and
	/// resets its countdown.
	/// </summary>
	int clickedTicket;
	/// <summary>
	/// One countdown coroutine handle per ticket id from 1 to 20. Keeping the handle lets a
	/// reopened sold-out ticket or a finished ad stop the running countdown before another starts
	/// for the same id. Ids above 20 match no switch case and get no countdown.
	/// </summary>
	Coroutine soldRoutine1, soldRoutine2, soldRoutine3, soldRoutine4, soldRoutine5, soldRoutine6, soldRoutine7, soldRoutine8, soldRoutine9, soldRoutine10, soldRoutine11, soldRoutine12, soldRoutine13,soldRoutine14,soldRoutine15,soldRoutine16,soldRoutine17,soldRoutine18,soldRoutine19,soldRoutine20;
	public GameObject TicketDisplayLeft,BuyTicketPanel,WonItemPanel;
	public Sprite moneyImage;
	public Sprite moneyLabel;
	/// <summary>
	/// Seconds left in each id's countdown, written on every tick. A nonzero value replaces the
	/// server's timeLeft when that sold-out ticket is reopened, so the countdown resumes. The value
	/// is 0 before any countdown and after one ends, and ResetTicketCountdown sets it to 360.
	/// </summary>
	int timeRemaining1,timeRemaining2,timeRemaining3,timeRemaining4,timeRemaining5,timeRemaining6,timeRemaining7,timeRemaining8,timeRemaining9,timeRemaining10,timeRemaining11,timeRemaining12,timeRemaining13,timeRemaining14,timeRemaining15,timeRemaining16,timeRemaining17,timeRemaining18,timeRemaining19,timeRemaining20;
	int totalTickets;
	/// <summary>
	/// X position given to each list entry. OnPlayScratchOffOk sets it to 187.5 before the list is
	/// rebuilt.
	/// </summary>
	public float offsetContent;
	/// <summary>
	/// Number of prizes on the current ticket, from 0 to 2: one for money and one for an item.
	/// TicketGenerator plants this many matches, and CheckTicketScratched lowers it by one per
	/// matched pair it finds, so sparkles never outnumber the prizes.
	/// </summary>
	public int winnings;
	/// <summary>
	/// Item id from the play reply, shown as the possible prize on the bought ticket.
	/// </summary>
	int possibleItemId;
	/// <summary>
	/// True from a play reply until a replenish or OnDisable. While it is true, OnBtnNoTicketClick
	/// reveals the result before closing a bought ticket.
	/// </summary>
	bool ticketIsBought;

	[Header("PrizesImages")]
	public Sprite hood1Banner;
	[Header("PrizesImages")]
	public Sprite hood2Banner;
	[Header("PrizesImages")]
	public Sprite hood3Banner;
	[Header("PrizesImages")]
	public Sprite hood4Banner;
	[Header("PrizesImages")]
	public Sprite hood5Banner;
	public Sprite FcImage;

	/// <summary>
	/// Sends both list requests and attaches the result handlers. The shop list handler looks up
	/// each ticket's possible item in ticketToItem, which the scratch-offs handler fills, and reads
	/// price and chance from playerData.ScratchOffsList.
	/// </summary>
	void Start ()
	{
		GameManager.Instance.server.GetScratchOffsList ();
		GameManager.Instance.server.GetShopTicketList (GameManager.Instance.playerData.LocationID);
		GameManager.Instance.mainEventManager.GetShopTicketListError += OnGetShopTicketListError;
		GameManager.Instance.mainEventManager.GetScratchOffsListOk += OnGetScratchOffsListOk;
		GameManager.Instance.mainEventManager.GetScratchOffsListError += OnGetScratchOffsListError;
		GameManager.Instance.mainEventManager.PlayScratchOffOk += OnPlayScratchOffOk;
		GameManager.Instance.mainEventManager.GetShopTicketListOk += OnGetShopTicketListOk;
		gasStation = GameObject.Find ("SceneManager").GetComponent<GasStation>();
		// initialize
		yourNumbers = new int[5];
		// Both arrays are allocated once and reused for every play. TicketGenerator writes into
		// them by index, so they must exist before the first play reply.
		winningNumbers = new int[30];
	}

	/// <summary>
	/// Detaches the five handlers that Start attached, so events raised after this component is
	/// destroyed no longer call into it.
	/// </summary>
	void OnDestroy ()
	{
		GameManager.Instance.mainEventManager.GetShopTicketListOk -= OnGetShopTicketListOk;
		GameManager.Instance.mainEventManager.GetShopTicketListError -= OnGetShopTicketListError;
		GameManager.Instance.mainEventManager.GetScratchOffsListOk -= OnGetScratchOffsListOk;
		GameManager.Instance.mainEventManager.GetScratchOffsListError -= OnGetScratchOffsListError;
		GameManager.Instance.mainEventManager.PlayScratchOffOk -= OnPlayScratchOffOk;
	}

	/// <summary>
	/// Opens the buy preview for a playable ticket. OnGetShopTicketListOk wires this to the
	/// ticket's list button, passing the ticket's possible item. The method resets the horizontal
	/// and vertical panels to their "Buy this ticket?" state, reads the price, chance and both
	/// prizes for the id, replaces the left-hand display and builds the preview. The purchase
	/// itself happens in OnBtnYesTicketClick, using the playingTicketId set at the end.
	/// </summary>
	public void OnBtnTicketClick (int ticketId, int possibleItem)
	{
		
		Debug.Log ("///=== inside OnBtnTicketClcik  tickedId:  " + ticketId);
		// The body runs only while no object tagged "Ticket" exists. A click made while a preview
		// or bought ticket is open does nothing until a close handler destroys that ticket.
		if (GameObject.FindGameObjectWithTag ("Ticket") == null) {
			Destroy (GameObject.FindGameObjectWithTag ("Ticket"));
			ticketHorizontalPanel.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Buy this ticket?";
			ticketHorizontalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (true);
			ticketHorizontalPanel.transform.FindChild ("ButtonNo").gameObject.SetActive (true);
			ticketHorizontalPanel.transform.FindChild ("ButtonVideo").gameObject.SetActive (false);
			print ("button auto scratch off");
			ticketHorizontalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (false);

			ticketVerticalPanel.SetActive (false);
			ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Buy this ticket?";
			ticketVerticalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (true);
			ticketVerticalPanel.transform.FindChild ("ButtonNo").gameObject.SetActive (true);
			print ("button auto scratch off");
			ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
			ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (false);
			// Each lookup takes the first catalog entry whose ticketid equals this id. The price,
			// chance and both prizes are read by four separate queries over the same list.
			ticketPrice = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().price;
			ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			float chance = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().chance;
			int commonPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().commonPrize;
			int grandPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().grandPrize;
			ticketHorizontalPanel.SetActive (true);
			//horizontal panel start here
			ticketHorizontalPanel.transform.Find ("CommonPrize").Find ("CommonPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(commonPrize);
			ticketHorizontalPanel.transform.Find ("GrandPrize").Find ("GrandPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(grandPrize);
			ticketHorizontalPanel.transform.Find ("ButtonYes").Find ("ButtonPriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			// Only the first child of TicketDisplayLeft is removed, so that area is expected to
			// hold a single display. Destroy takes effect at the end of the frame, so for one
			// frame the old display sits beside the new one added below.
			if (GameObject.Find ("TicketDisplayLeft").transform.childCount > 0) {
				Destroy (GameObject.Find ("TicketDisplayLeft").transform.GetChild (0).gameObject);
			}
			print ("yo yo instantriating ticketdisplayprefab  yoyo  =========");
			// Ids are 1-based, so ticket 1 uses index 0. An id larger than the prefab array throws
			// IndexOutOfRangeException.
			GameObject ticketDisplayPanel = Instantiate (ticketDisplayPrefabs [ticketId - 1]);
			ticketDisplayPanel.transform.SetParent (GameObject.Find ("TicketDisplayLeft").transform);
			ticketDisplayPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
			ticketDisplayPanel.transform.localPosition = new Vector3 (0, 0, 0);
			ticketDisplayPanel.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			ticketDisplayPanel.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt (chance) + "%";
			ticketDisplayPanel.transform.Find ("SoldOutImage").gameObject.SetActive (false);
			ticketDisplayPanel.transform.Find ("TicketCost").GetChild (0).GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			// Repeats the counts from the last shop list reply, for example 5 / 8.
			GameObject.Find ("TicketsAvail").transform.GetChild (0).gameObject.GetComponent<Text> ().text = availableTicketCounter.ToString () + " / " + totalTickets;

			ticketInstance = Instantiate (ticketPrefabs [ticketId - 1]);

			ticketInstance.transform.tag = "Ticket";
			ticketInstance.transform.name = "Ticket" + ticketId;
			ticketInstance.transform.SetParent (ticketHorizontalPanel.transform);
			ticketInstance.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			ticketInstance.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt (chance) + "%";
			// The possible item image comes from the item id the list button passed in, which
			// OnGetShopTicketListOk took from ticketToItem.
			ticketInstance.transform.Find ("PossibleItem").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (possibleItem);
			// The scale depends on whether TicketBuyPanel is active in the hierarchy. When it is,
			// tickets named Ticket1 to Ticket4 get 1.1 and all others 1.25, the same split
			// OnPlayScratchOffOk applies to that panel's child 10. When it isn't, the preview gets
			// 0.78, the scale of the bought ticket.
			if (TicketBuyPanel.activeInHierarchy) {
				Debug.Log("inside if scaling 1.1");
				if (ticketInstance.transform.name == "Ticket1" || ticketInstance.transform.name == "Ticket2" || ticketInstance.transform.name == "Ticket3" || ticketInstance.transform.name == "Ticket4") {
					ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (1.1f, 1.1f, 1.1f);
				
				}
				else {
					ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (1.25f, 1.25f, 1.25f);
				}
			}
			else {
				
				ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (0.78f, 0.78f, 0.78f);
			}
	
			ticketInstance.GetComponent<RectTransform> ().localPosition = new Vector3 (-30, 0, 0);

			// GameObject.Find returns only active objects, so ScratchPlane and NumberPanel must be
			// active when this runs. Keeping the references in fields lets OnBtnAutoClick hide the
			// plane later, when it can no longer be found by name.
			scratchPlane = GameObject.Find ("ScratchPlane");
			scratchPlane.SetActive (false);
			numbersPanel = GameObject.Find ("NumberPanel");
			numbersPanel.SetActive (false);
			playingTicketId = ticketId;
		}
	}
	/// <summary>
	/// Opens the preview for a ticket that isn't playable. The buy button is hidden, the video
	/// button and countdown text are shown, and this id's countdown coroutine is started or
	/// restarted. clickedTicket stores the id, so a finished rewarded ad in OnShowTicketAd
	/// replenishes this ticket.
	/// </summary>
	public void OnBtnTicketSoldOutClick (int ticketId, int timeLeft)
	{
		print ("soldout ticket id : " + ticketId);
		clickedTicket = ticketId;
		if (GameObject.FindGameObjectWithTag ("Ticket") == null) {
			Destroy (GameObject.FindGameObjectWithTag ("Ticket"));
			ticketHorizontalPanel.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "<color=black>Replenish</color> <color=red>1 ticket</color> <color=black>NOW!</color>";
			ticketHorizontalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("ButtonNo").gameObject.SetActive (true);
			ticketHorizontalPanel.transform.FindChild ("ButtonVideo").gameObject.SetActive (true);

			ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (true);
			print ("button auto scratch off");
			ticketHorizontalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (false);
			// The sold-out preview still reads the price, chance and prizes, so the horizontal
			// panel and both displays show the same figures as a playable ticket.
			ticketPrice = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().price;
			float chance = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().chance;
			int commonPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().commonPrize;
			int grandPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == ticketId).FirstOrDefault ().grandPrize;
			ticketHorizontalPanel.SetActive (true);
			ticketHorizontalPanel.transform.Find ("CommonPrize").Find ("CommonPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(commonPrize);
			ticketHorizontalPanel.transform.Find ("GrandPrize").Find ("GrandPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(grandPrize);
			// The first child of the Text object is renamed to this ticket's id. Each countdown
			// writes its time only when that name equals its own id, so only the coroutine for the
			// ticket now shown updates the label. Countdowns for other tickets keep ticking
			// without updating it.
			ticketHorizontalPanel.transform.Find ("Text").GetChild(0).name = ticketId.ToString();

			// For ids 1 to 20, each case stops any countdown already running for that id, so two
			// coroutines never write the same timeRemaining field. It then resumes from the stored
			// remainder when that is nonzero. Example: the server sent 300, and the player reopens
			// the ticket when 240 remain; the old coroutine is stopped and a new one starts from
			// 240.
			switch (ticketId) {
			case 1:
				if (soldRoutine1 != null) {
					StopCoroutine (soldRoutine1);
				}
				if (timeRemaining1 != 0) {
					timeLeft = timeRemaining1;
				}
				soldRoutine1 = StartCoroutine (CountDown1 (timeLeft, ticketHorizontalPanel, ticketId)); 
				break;
			case 2:
				if (soldRoutine2 != null) {
					StopCoroutine (soldRoutine2);
				}
				if (timeRemaining2 != 0) {
					timeLeft = timeRemaining2;
				}
				soldRoutine2 = StartCoroutine (CountDown2 (timeLeft, ticketHorizontalPanel, ticketId));
				break;
			case 3:
				if (soldRoutine3 != null) {
					StopCoroutine (soldRoutine3);
				}
				if (timeRemaining3 != 0) {
					timeLeft = timeRemaining3;
				}
				soldRoutine3 = StartCoroutine (CountDown3 (timeLeft, ticketHorizontalPanel, ticketId));
				break;
			case 4:
				if (soldRoutine4 != null) {
					StopCoroutine (soldRoutine4);
				}
				if (timeRemaining4 != 0) {
					timeLeft = timeRemaining4;
				}
				soldRoutine4 = StartCoroutine (CountDown4 (timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 5:
				if (soldRoutine5 != null) {
					StopCoroutine (soldRoutine5);
				}
				if (timeRemaining5 != 0) {
					timeLeft = timeRemaining5;
				}
				soldRoutine5 = StartCoroutine (CountDown5 (timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 6:
				if (soldRoutine6 != null) {
					StopCoroutine (soldRoutine6);
				}
				if (timeRemaining6 != 0) {
					timeLeft = timeRemaining6;
				}
				soldRoutine6 = StartCoroutine (CountDown6 (timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 7:
				if (soldRoutine7 != null) {
					StopCoroutine (soldRoutine7);
				}
				if (timeRemaining7 != 0) {
					timeLeft = timeRemaining7;
				}
				soldRoutine7 = StartCoroutine (CountDown7(timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 8:
				if (soldRoutine8 != null) {
					StopCoroutine (soldRoutine8);
				}
				if (timeRemaining8 != 0) {
					timeLeft = timeRemaining8;
				}
				soldRoutine8 = StartCoroutine (CountDown8(timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 9:
				if (soldRoutine9 != null) {
					StopCoroutine (soldRoutine9);
				}
				if (timeRemaining9 != 0) {
					timeLeft = timeRemaining9;
				}
				soldRoutine9= StartCoroutine (CountDown9(timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 10:
				if (soldRoutine10 != null) {
					StopCoroutine (soldRoutine10);
				}
				if (timeRemaining10 != 0) {
					timeLeft = timeRemaining10;
				}
				soldRoutine10 = StartCoroutine (CountDown10(timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 11:
				if (soldRoutine11 != null) {
					StopCoroutine (soldRoutine11);
				}
				if (timeRemaining11 != 0) {
					timeLeft = timeRemaining11;
				}
				soldRoutine11 = StartCoroutine (CountDown11(timeLeft, ticketHorizontalPanel, ticketId));
				break;
				case 12:
				if (soldRoutine12 != null) {
					StopCoroutine (soldRoutine12);
				}
				if (timeRemaining12 != 0) {
					timeLeft = timeRemaining12;
				}
				soldRoutine12 = StartCoroutine (CountDown12(timeLeft, ticketHorizontalPanel, ticketId));
				break;
						case 13:
				if (soldRoutine13 != null) {
					StopCoroutine (soldRoutine13);
				}
				if (timeRemaining13 != 0) {
					timeLeft = timeRemaining13;
				}
				soldRoutine13 = StartCoroutine (CountDown13(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 14:
				if (soldRoutine14 != null) {
					StopCoroutine (soldRoutine14);
				}
				if (timeRemaining14 != 0) {
					timeLeft = timeRemaining14;
				}
				soldRoutine14 = StartCoroutine (CountDown14(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 15:
				if (soldRoutine15 != null) {
					StopCoroutine (soldRoutine15);
				}
				if (timeRemaining15 != 0) {
					timeLeft = timeRemaining15;
				}
				soldRoutine15 = StartCoroutine (CountDown15(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 16:
				if (soldRoutine16 != null) {
					StopCoroutine (soldRoutine16);
				}
				if (timeRemaining16 != 0) {
					timeLeft = timeRemaining16;
				}
				soldRoutine16 = StartCoroutine (CountDown16(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 17:
				if (soldRoutine17 != null) {
					StopCoroutine (soldRoutine17);
				}
				if (timeRemaining17 != 0) {
					timeLeft = timeRemaining17;
				}
				soldRoutine17 = StartCoroutine (CountDown17(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 18:
				if (soldRoutine18 != null) {
					StopCoroutine (soldRoutine18);
				}
				if (timeRemaining18 != 0) {
					timeLeft = timeRemaining18;
				}
				soldRoutine18 = StartCoroutine (CountDown18(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 19:
				if (soldRoutine19 != null) {
					StopCoroutine (soldRoutine19);
				}
				if (timeRemaining19 != 0) {
					timeLeft = timeRemaining19;
				}
				soldRoutine19 = StartCoroutine (CountDown19(timeLeft, ticketHorizontalPanel, ticketId));
				break;
								case 20:
				if (soldRoutine20 != null) {
					StopCoroutine (soldRoutine20);
				}
				if (timeRemaining20 != 0) {
					timeLeft = timeRemaining20;
				}
				soldRoutine20 = StartCoroutine (CountDown20(timeLeft, ticketHorizontalPanel, ticketId));
				break;
			}
			if (GameObject.Find ("TicketDisplayLeft").transform.childCount > 0) {
				Destroy (GameObject.Find ("TicketDisplayLeft").transform.GetChild (0).gameObject);
			}
			print ("instantriating ticketdisplayprefab   =========");
			// The left-hand display and the preview both come from the display prefab with
			// SoldOutImage shown. Only the preview is renamed "Ticket" plus the id and tagged
			// "Ticket", so the close handlers and the click guards act on it alone.
			GameObject ticketDisplayPanel = Instantiate (ticketDisplayPrefabs [ticketId - 1]);
			ticketDisplayPanel.transform.SetParent (GameObject.Find ("TicketDisplayLeft").transform);
			ticketDisplayPanel.transform.name = ticketId.ToString ();
			ticketDisplayPanel.transform.localScale = new Vector3 (1f, 1f, 1f);
			ticketDisplayPanel.transform.localPosition = new Vector3 (0, 0, 0);
			ticketDisplayPanel.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			ticketDisplayPanel.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt (chance) + "%";
			ticketDisplayPanel.transform.Find ("SoldOutImage").gameObject.SetActive (true);

			print ("instantriating ticketdisplayprefab =========");
			ticketInstance = Instantiate (ticketDisplayPrefabs [ticketId - 1]);
			ticketInstance.transform.tag = "Ticket";
			ticketInstance.transform.name = "Ticket" + ticketId;
			ticketInstance.transform.SetParent (ticketHorizontalPanel.transform);
			ticketInstance.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			ticketInstance.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt (chance) + "%";

			ticketInstance.transform.Find ("SoldOutImage").gameObject.SetActive (true);
			// Anchors and pivot are centered so the fixed local position and scale below place the
			// preview relative to the panel's center.
			ticketInstance.GetComponent<RectTransform> ().anchorMin = new Vector2 (0.5f, 0.5f);
			ticketInstance.GetComponent<RectTransform> ().anchorMax = new Vector2 (0.5f, 0.5f);
			ticketInstance.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0.5f);
			ticketInstance.transform.FindChild("TicketCost").gameObject.SetActive(false);
			// A display prefab taller than 500 units is scaled 1.7 and a shorter one 2.2; a prefab
			// 600 units high gets 1.7.
			if (ticketInstance.GetComponent<RectTransform> ().sizeDelta.y > 500) {
				ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (1.7f, 1.7f, 1.7f);

			}
			else {
				
				ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (2.2f, 2.2f, 2.2f);
			}
			ticketInstance.GetComponent<RectTransform> ().localPosition = new Vector3 (-30, 0, 0);
		}
	}
	/// <summary>
	/// Counts down one second per loop for ticket id 1. Each pass formats the remaining time,
	/// writes it only if the label carries this id, decrements and stores the new value in
	/// timeRemaining1. Trace with time = 2: it shows "2s" and stores 1, waits, shows "1s" and
	/// stores 0, runs the replenish block, then waits one more second and ends. CountDown2 to
	/// CountDown20 follow the same steps, each with its own timeRemaining field.
	/// </summary>
	IEnumerator CountDown1(int time,GameObject ticketPanel, int ticketId)
	{
		
		while (time > 0)
		{
		
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			// Both Text components are re-enabled on every tick because OnBtnNoTicketClick
			// disables the outer one when the panel is closed.
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining1 = time;
			// At zero, every list entry and every object tagged "Ticket" is destroyed, a replenish
			// request is sent for this id and the player's location, and the panel and countdown
			// text are hidden. ticketIsBought is cleared so a later close doesn't trigger a
			// reveal.
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown2(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining2 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown3(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining3 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown4(int time,GameObject ticketPanel, int ticketId)
	{
		
		while (time > 0)
		{
	
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining4 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown5(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining5 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown6(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining6 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown7(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining7 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown8(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining8 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown9(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining9 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown10(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if (ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString()) {
				ticketPanel.transform.Find ("Text").GetChild(0).GetChild(0).GetComponent<Text>().text = timerFormatted;
			}
			time--;
			timeRemaining10 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown11(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining11 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown12(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining12 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown13(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining13 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown14(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining14 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown15(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining15 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown16(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining16 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown17(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining17 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown18(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining18 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown19(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining19 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	IEnumerator CountDown20(int time,GameObject ticketPanel, int ticketId)
	{
		while (time > 0)
		{
			TimeSpan t = TimeSpan.FromSeconds(time);
			string timerFormatted = ToShortForm(t);
			ticketPanel.transform.Find ("Text").GetComponent<Text> ().enabled = true;
			ticketPanel.transform.Find ("Text").GetChild (0).transform.GetChild (0).GetComponent<Text> ().enabled = true;

			if(ticketPanel.transform.Find ("Text").GetChild (0).name == ticketId.ToString())
			{
				ticketPanel.transform.Find ("Text").GetChild (0).GetChild(0).GetComponent<Text> ().text = timerFormatted;
			}
			time--;
			timeRemaining20 = time;
			if (time < 1) {
				foreach (Transform child in ticketsContent.transform) {
					Destroy (child.gameObject);
				}
				GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

				foreach (GameObject ticketObject in ticketObjects) {
					Destroy (ticketObject);
				}
				GameManager.Instance.server.ReplenishTicket (ticketId, GameManager.Instance.playerData.LocationID.ToString ());
				ticketHorizontalPanel.SetActive (false);
				ticketIsBought = false;
				ticketHorizontalPanel.transform.FindChild ("Text").gameObject.SetActive (false);
			}
			yield return new WaitForSeconds (1.0f);
		}
	}
	/// <summary>
	/// Joins the nonzero hour, minute and second parts with no separators. Example: 3725 seconds is
	/// 1 hour, 2 minutes and 5 seconds and becomes "1h2m5s"; 3605 seconds drops the zero minutes
	/// and becomes "1h5s".
	/// </summary>
	string ToShortForm(TimeSpan t) 
	{
		var shortForm = string.Empty;
		if (t.Hours > 0)
			shortForm += String.Format("{0}h", t.Hours.ToString());
		if (t.Minutes > 0)
			shortForm += String.Format("{0}m", t.Minutes.ToString()) ;
		if (t.Seconds > 0)
			shortForm += String.Format("{0}s",  t.Seconds.ToString()) ;

		return shortForm;
	}

	/// <summary>
	/// BuyTicketPanel is activated before it is looked up by name, because GameObject.Find skips
	/// inactive objects. The price is then written into the first child of the panel's second
	/// child.
	/// </summary>
	public void OnTicketBuyBtn()
	{
		BuyTicketPanel.SetActive (true);
		GameObject.Find ("BuyTicketPanel").transform.GetChild (1).GetChild (0).GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
	}

	/// <summary>
	/// Closes the confirmation without sending a request or changing the wallet.
	/// </summary>
	public void OnBuyNoClick()
	{
		BuyTicketPanel.SetActive (false);
	}

	/// <summary>
	/// Confirms the purchase of the ticket chosen in OnBtnTicketClick. When the wallet covers the
	/// price, it sends the play request, switches both panels to the scratch state with the
	/// auto-scratch button, reduces the wallet, replaces the preview with the bought ticket in
	/// ticketHorizontalPanelBuy and shows the scratch plane. Otherwise it shows a "Not enough
	/// money!" state and the wallet animation.
	/// </summary>
	public void OnBtnYesTicketClick ()
	{
		// The check uses the local balance and allows an exact match: a 500 ticket with a balance
		// of 500 is bought, leaving 0.
		if(GameManager.Instance.playerData.WalletAmount >= ticketPrice)
		{
			// The reply arrives in OnPlayScratchOffOk. That handler reads ticketInstance's name to
			// choose the number counts, and the bought ticket created below is named "Ticket" plus
			// playingTicketId for that check.
			GameManager.Instance.server.PlayScratchOff (playingTicketId);
			ticketHorizontalPanelBuy.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Scratch Ticket!";
			ticketHorizontalPanelBuy.transform.FindChild ("ButtonYes").gameObject.SetActive (false);
			print ("inside OnBtnYesTicketClick turning auto scratch button on");
			ticketHorizontalPanelBuy.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (true);
			ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Scratch Ticket";
			ticketVerticalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (false);
			ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (true);
			// The balance is reduced and redrawn locally here. OnBtnResultClick later asks the
			// server for fresh player data through GetData.
			GameManager.Instance.playerData.WalletAmount -= ticketPrice;
			GameManager.Instance.UpdateWalletDisplay ();
			// Removes the preview made in OnBtnTicketClick before the bought ticket replaces it in
			// ticketHorizontalPanelBuy.
			Destroy (GameObject.FindGameObjectWithTag ("Ticket"));
			ticketHorizontalPanel.SetActive (false);
			// The price is read again for playingTicketId, and the sound follows price bands:
			// below 1000 plays cheapSound, 1000 to 9999 plays midSound, and 10000 or more plays
			// superSound. A 2500 ticket plays midSound.
			ticketPrice =  GameManager.Instance.playerData.ScratchOffsList.Where(k => k.ticketid == playingTicketId).FirstOrDefault().price;
		
			//audio
			if (ticketPrice < 1000) {
				SoundManager.instance.PlaySingle (cheapSound);
			} else if (ticketPrice < 10000) {
				SoundManager.instance.PlaySingle (midSound);
			} else if (ticketPrice >= 10000) {
				SoundManager.instance.PlaySingle (superSound);
			}
			float chance = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == playingTicketId).FirstOrDefault ().chance;
			int commonPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == playingTicketId).FirstOrDefault ().commonPrize;
			int grandPrize = GameManager.Instance.playerData.ScratchOffsList.Where (k => k.ticketid == playingTicketId).FirstOrDefault().grandPrize;



			ticketHorizontalPanelBuy.SetActive (true);
			ticketHorizontalPanelBuy.transform.Find ("CommonPrize").Find ("CommonPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(commonPrize);
			ticketHorizontalPanelBuy.transform.Find ("GrandPrize").Find ("GrandPrizeText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(grandPrize);
			ticketHorizontalPanelBuy.transform.Find ("ButtonYes").Find ("ButtonPriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);





			// The bought ticket uses the playable prefab at scale 0.78, the scale the preview gets
			// when TicketBuyPanel isn't active, but sits further left at x = -250.
			ticketInstance = Instantiate (ticketPrefabs [playingTicketId - 1]);
			ticketInstance.transform.tag = "Ticket";
			ticketInstance.transform.name = "Ticket" + playingTicketId;
			ticketInstance.transform.SetParent (ticketHorizontalPanelBuy.transform);
			ticketInstance.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			ticketInstance.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt(chance) + "%";
			ticketInstance.GetComponent<RectTransform> ().localScale = new Vector3 (0.78f, 0.78f, 0.78f);
			ticketInstance.GetComponent<RectTransform> ().localPosition = new Vector3 (-250, 0, 0);

			// GameObject.Find returns only active objects, so both must be active in the hierarchy
			// here. The final two SetActive(true) calls leave the scratch plane and the numbers
			// shown for scratching.
			scratchPlane = GameObject.Find ("ScratchPlane");
			scratchPlane.SetActive (false);
			numbersPanel = GameObject.Find ("NumberPanel");
			numbersPanel.SetActive (false);
			scratchPlane.SetActive (true);
			numbersPanel.SetActive (true);
			BuyTicketPanel.SetActive (false);
		} else {
			// On this branch no request is sent and the balance is unchanged. Both panels show the
			// message, Yes and No give way to Ok, the confirmation closes and the wallet animation
			// plays.
			ticketHorizontalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Not enough money!";
			ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Not enough money!";
			ticketVerticalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (false);
			ticketVerticalPanel.transform.FindChild ("ButtonNo").gameObject.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("ButtonYes").gameObject.SetActive (false);
			ticketHorizontalPanel.transform.FindChild ("ButtonNo").gameObject.SetActive (false);
			print ("Inside else part turning ButtonOk on");
			print ("turning button ok ON");
			ticketHorizontalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
			ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
			BuyTicketPanel.SetActive (false);
			ShowWallet ();
		}
	}
	/// <summary>
	/// Hides the given object after seven seconds. Each ShowWallet call starts its own timer, so
	/// when calls overlap the earliest timer hides the wallet.
	/// </summary>
	IEnumerator TurnOffWallet(GameObject obj)
	{
		yield return new WaitForSeconds (7f);
		obj.SetActive (false);
	}
	void ShowWallet()
	{
		
		WalletAnimator.SetActive (true);
		StartCoroutine (TurnOffWallet(WalletAnimator));

	}
	/// <summary>
	/// Reveals the result in one step: hiding the scratch plane uncovers all numbers, and both
	/// panels switch to the result text with the Ok button. It is also reached from
	/// CheckTicketScratched once every cell is scratched, and from OnBtnNoTicketClick when a bought
	/// ticket is closed, so all three paths end in the same state.
	/// </summary>
	public void OnBtnAutoClick ()
	{

		scratchPlane.SetActive (false);
		if (winningTicket == true) {
			// Random.Range with int bounds excludes the upper bound, so winRandom is 1, 2 or 3.
			// Each of the three prize sounds is equally likely, whatever the actual prize.
			int winRandom = UnityEngine.Random.Range(1,4);
			if (winRandom == 1) {
				SoundManager.instance.PlaySingle (smallPrize);
			} else if (winRandom == 2) {
				SoundManager.instance.PlaySingle (midPrize);
			} else {
				SoundManager.instance.PlaySingle (grandPrize);
			}
			print ("if (winningTicket == true)");
			// When money and an item are both won, only the result text changes and WonItemPanel
			// stays closed. With a single prize, the panel opens and shows either the money image
			// or the item image.
			if (wonMoney == true && wonItem == true) {
				print ("if (wonMoney == true && wonItem == true)");
				ticketHorizontalPanelBuy.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won ";
				print ("button auto scratch off");
				print ("turning button ok ON");
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won ";
				print ("button auto scratch off");
				ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				print ("turning button ok ON");
				ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				StartCoroutine (YouWon ());
			} else if (wonMoney == true) {
				print ("else if (wonMoney == true)");
				// WonItemPanel is activated before it is filled because the fill method finds its
				// image by tag, and FindGameObjectWithTag skips inactive objects.
				WonItemPanel.SetActive (true);
				AssignMoneyImageToWinPanel ();
				ticketHorizontalPanelBuy.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won";
				print ("button auto scratch off");
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				print ("turning button ok ON");
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won";
				ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				print ("turning button ok ON");
				ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				StartCoroutine (YouWon ());
			} else if (wonItem == true) {
				print ("else if (wonItem == true)");
				WonItemPanel.SetActive (true);
				AssignImageToWinPanel (itemWonScratch);
				ticketHorizontalPanelBuy.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won";
				print ("button auto scratch off");
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				print ("turning button ok ON");
				ticketHorizontalPanelBuy.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "You Won";
				print ("button auto scratch off");
				ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
				print ("turning button ok ON");
				ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
				StartCoroutine (YouWon ());
			} else {
				print ("Not won anything");
			}
		} else {
			print ("else");
			ticketHorizontalPanelBuy.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Better Luck next time!";
			print ("button auto scratch off");
			ticketHorizontalPanelBuy.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
			print ("turning button ok ON");
			ticketHorizontalPanelBuy.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
			ticketVerticalPanel.transform.FindChild ("BuyTicketText").GetComponent<Text> ().text = "Better Luck next time!";
			print ("button auto scratch off");
			ticketVerticalPanel.transform.FindChild ("ButtonAutoScratch").gameObject.SetActive (false);
			print ("turning button ok ON");
			ticketVerticalPanel.transform.FindChild ("ButtonOk").gameObject.SetActive (true);
		
		}
	}
	/// <summary>
	/// Range(1, 3) yields 1 or 2, so bigClaim and smallClaim each play half the time before the win
	/// panel closes.
	/// </summary>
	public void OnClaimWonItem()
	{
		int chance = UnityEngine.Random.Range (1, 3);
		if (chance == 2) {
			SoundManager.instance.PlaySingle (bigClaim);
		} else {
			SoundManager.instance.PlaySingle (smallClaim);
		}
		WonItemPanel.SetActive (false);
	}
	/// <summary>
	/// Closes whichever ticket panel is open. If a ticket was bought and no active object named
	/// SoldOutImage exists in the scene, the result is revealed first through OnBtnAutoClick, so
	/// closing a bought ticket still shows its outcome. The countdown Text disabled here is
	/// re-enabled by the next countdown tick.
	/// </summary>
	public void OnBtnNoTicketClick ()
	{
		if (ticketIsBought && GameObject.Find("SoldOutImage") == null) {
			print ("calling on btn autoclick");
			OnBtnAutoClick ();
		}
		Destroy (GameObject.FindGameObjectWithTag ("Ticket"));
		ticketHorizontalPanel.transform.Find ("Text").GetComponent<Text> ().enabled = false;
		ticketHorizontalPanel.SetActive(false);
		ticketHorizontalPanelBuy.SetActive(false);
		ticketVerticalPanel.SetActive(false);
	}

	/// <summary>
	/// Handles the Ok button after a result. It removes the ticket, hides every ticket panel and
	/// the win panel, and asks the server for fresh player data, which also reflects the wallet
	/// change made locally at purchase.
	/// </summary>
	public void OnBtnResultClick ()
	{
		Destroy (GameObject.FindGameObjectWithTag ("Ticket"));
		ticketHorizontalPanel.SetActive(false);
		ticketHorizontalPanelBuy.SetActive(false);
		ticketVerticalPanel.SetActive(false);
		youWonPanel.SetActive(false);
		print ("get data from");
		GameManager.Instance.server.GetData();
	}
	/// <summary>
	/// Fills the panel tagged ItemWon: the item image, and, on the Label found two levels above it,
	/// the item type name and a level sprite for the subtype. The tagged object must be active,
	/// which OnBtnAutoClick ensures by activating WonItemPanel first.
	/// </summary>
	void AssignImageToWinPanel(int item)
	{
		GameObject.FindGameObjectWithTag ("ItemWon").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (item);
		GameObject.FindGameObjectWithTag ("ItemWon").transform.parent.parent.transform.FindChild ("Label").FindChild ("ItemName").GetComponent<Text>().text = GetItemOnTicketWon (item);
		GameObject.FindGameObjectWithTag ("ItemWon").transform.parent.parent.transform.FindChild ("Label").GetComponent<Image>().sprite = LevelImagesScript._instance.GetScratchLevelSprites(item);
	}

	/// <summary>
	/// Uses the money sprite and money label in place of item art, with the amount from the play
	/// reply formatted by FormatKNumber.
	/// </summary>
	private void AssignMoneyImageToWinPanel()
	{
		GameObject.FindGameObjectWithTag ("ItemWon").GetComponent<Image> ().sprite = moneyImage;
		GameObject.FindGameObjectWithTag ("ItemWon").transform.parent.parent.transform.FindChild ("Label").GetComponent<Image>().sprite = moneyLabel;
		GameObject.FindGameObjectWithTag ("ItemWon").transform.parent.parent.transform.FindChild ("Label").FindChild ("ItemName").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(moneyWonScratch);
	}

	/// <summary>
	/// Lays out the numbers for the ticket just played. It first shows the possible item image,
	/// level sprite and item name, then draws the player numbers, then the ticket numbers, planting
	/// one player number per prize when the ticket won. Player numbers go to children of
	/// "WinningNumbers" and ticket numbers to children of "YourNumbers". GeneratePrizeInWin then
	/// decorates the ticket numbers.
	/// </summary>
	void TicketGenerator(int item)
	{
		Debug.Log ("//// === Inside ticket generator, ticketInstance.transform.name:  " + ticketInstance.transform.name);
		GameObject possibleItem = GameObject.Find ("PossibleItem");
		possibleItem.GetComponent<Image> ().enabled = true;
		possibleItem.GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (possibleItemId);

		possibleItem.transform.FindChild ("Level").GetComponent<Image> ().enabled = true;
		possibleItem.transform.FindChild ("Level").GetComponent<Image> ().sprite = LevelImagesScript._instance.GetScratchLevelSprites (item);

		possibleItem.transform.FindChild ("Level").transform.GetChild (0).GetComponent<Text> ().enabled = true;
		possibleItem.transform.FindChild ("Level").transform.GetChild (0).GetComponent<Text> ().text = GetItemOnTicketWon (possibleItemId);
		// Tickets named Ticket1 and Ticket2 get 5 player numbers and all others get 3. Every
		// ticket gets 16 ticket numbers.
		if (ticketInstance.transform.name == "Ticket1" || ticketInstance.transform.name == "Ticket2") {
			maxYourNumbers = 5;
			maxTicketNumbers = 16;
		}
		else {
			maxYourNumbers = 3;
			maxTicketNumbers = 16;
		}
		for (int i = 0; i < maxYourNumbers; i++) {

			// Range(1, 31) yields 1 to 30. A value already in yourNumbers is drawn again, so the
			// player numbers are distinct; drawing 7, 12 and then 7 again redraws the third until
			// it differs.
			int randomNo = UnityEngine.Random.Range (1, 31);
			while (yourNumbers.Contains (randomNo)) {
				randomNo = UnityEngine.Random.Range (1, 31);
			}
			yourNumbers [i] = randomNo;
			GameObject.Find ("WinningNumbers").transform.GetChild (i).GetComponent<Text> ().text = yourNumbers [i].ToString ();

		}
		// For a losing ticket, each ticket number is redrawn until it appears in neither array. No
		// ticket number repeats, and none matches a player number.
		if (winningTicket == false) {
			for (int i = 0; i < maxTicketNumbers; i++) {
				int randomNo = UnityEngine.Random.Range (1, 31);
				while (yourNumbers.Contains (randomNo) || winningNumbers.Contains (randomNo)) {
					randomNo = UnityEngine.Random.Range (1, 31);
				}
				winningNumbers [i] = randomNo;
				GameObject.Find ("YourNumbers").transform.GetChild (i).GetComponent<Text> ().text = winningNumbers [i].ToString ();

			}
		} 
		else
		{
			// A winning ticket first gets the same non-matching fill as a losing one. The text is
			// written only after planting, so the displayed numbers include the matches.
			for (int i = 0; i < maxTicketNumbers; i++)
			{
				int randomNo = UnityEngine.Random.Range(1, 31);
				while (yourNumbers.Contains(randomNo) || winningNumbers.Contains(randomNo)) {
					randomNo = UnityEngine.Random.Range(1, 31);
				}
				winningNumbers[i] = randomNo;
			}
			// Planting: for each prize j, where winnings is 1 or 2, a slot is chosen whose value
			// isn't already a player number, and yourNumbers[j] is copied into it. Example with
			// winnings = 2 and player numbers 4, 9, 21: slot 6 gets 4; slot 6 is then rejected
			// because it now holds 4, a new slot such as 11 is drawn and gets 9, giving two
			// matches.
			int randomIndex = UnityEngine.Random.Range (0, maxTicketNumbers);
			for (int j = 0; j < winnings; j++) {
				while (yourNumbers.Contains (winningNumbers [randomIndex])) {
					randomIndex = UnityEngine.Random.Range (0, maxTicketNumbers);
				}
				winningNumbers[randomIndex] = yourNumbers [j];
			}
			for (int y = 0; y < maxTicketNumbers; y++) {
				GameObject.Find ("YourNumbers").transform.GetChild (y).GetComponent<Text> ().text = winningNumbers [y].ToString ();
			}
		}
			// Runs for both outcomes. On a losing ticket it only adds banners and random item
			// names to the ticket numbers.
			GeneratePrizeInWin();
	}

	/// <summary>
	/// Rebuilds the ticket list from the shop list reply. It parses each entry into a Ticket, then
	/// creates a display entry per ticket, stacks it under ticketsContent, fills in price, chance
	/// and possible prize, and wires its button to OnBtnTicketClick or OnBtnTicketSoldOutClick. It
	/// runs for the request made in Start and again after each play, because OnPlayScratchOffOk
	/// clears the list and requests it anew.
	/// </summary>
	public void OnGetShopTicketListOk (object sender, EventArgs e)
	{
		var jsonEventArg = (JsonEventArg)e;
		tickets.Clear ();
		// Both counters start at the number of entries, and the second loop then lowers
		// availableTicketCounter once for each ticket that isn't playable.
		availableTicketCounter = jsonEventArg.json ["tickets"].Count;
		totalTickets = availableTicketCounter;
		print ("total sold out tickets: " + jsonEventArg.json ["tickets"].Count);
		for (int ii = 0; ii < jsonEventArg.json ["tickets"].Count; ii++) {
			var i = ii;
			Ticket ticket;
			ticket.ticketId = jsonEventArg.json ["tickets"] [i] ["ticketid"].AsInt;
			ticket.isPlayable = jsonEventArg.json ["tickets"] [i] ["isPlayable"].AsBool;
			// DateTime.Parse throws FormatException when playtime isn't a recognizable date, which
			// stops the handler before any display entry is created.
			ticket.timePlayed =DateTime.Parse ((string)jsonEventArg.json ["tickets"] [i] ["playtime"]);
			ticket.timeLeft = jsonEventArg.json ["tickets"] [i] ["timeLeft"].AsInt;
			print ("time left from json : " + ticket.timeLeft);
			tickets.Add (ticket);
		}

		for (int i = 0; i < tickets.Count; i++) {
			int ticketIndex = tickets[i].ticketId -1;
			print("yo yo instantriating ticketdisplayprefab  yoyo  =========");
			// Entries follow the server's order. The prefab is chosen by id, so a listed id past
			// the end of ticketDisplayPrefabs throws.
			GameObject ticketDisplayPanel =  Instantiate (ticketDisplayPrefabs [ticketIndex] );
			ticketDisplayPanel.transform.SetParent (ticketsContent.transform);
			ticketDisplayPanel.transform.localScale =new Vector3 (1f, 1f, 1f);
			// Each entry is placed at the current content height, which then grows by the entry's
			// height, so entries stack downward. With 200-unit entries, the first sits at y = 0
			// and the content becomes 200 high, and the second sits at y = -200 with the content
			// 400 high.
			ticketDisplayPanel.transform.localPosition = new Vector3 (offsetContent,-ticketsContent.GetComponent<RectTransform>().sizeDelta.y, 0);
			ticketDisplayPanel.tag = "DisplayTickets";
			int ticketPrice = GameManager.Instance.playerData.ScratchOffsList.Where(k => k.ticketid == tickets[i].ticketId ).FirstOrDefault().price;
			print("zaltadex ticket id next: " + tickets[i].ticketId);
			// If ticketToItem has no entry for this id, FirstOrDefault returns a default pair, so
			// possibleItem is 0.
			int possibleItem = ticketToItem.Where(x => x.Key == tickets[i].ticketId).FirstOrDefault().Value;
			ticketDisplayPanel.transform.Find ("PossiblePrize").GetComponent<Image> ().sprite = ItemImagesScript._instance.DetermineItems (possibleItem);
			// PriceText gets the plain number, while TicketCost gets the comma-formatted one.
			ticketDisplayPanel.transform.Find ("Price").transform.Find ("PriceText").GetComponent<Text> ().text = "" + ticketPrice;
			ticketDisplayPanel.transform.Find ("TicketCost").GetChild(0).GetComponent<Text>().text = "" + GameManager.Instance.FormatToComma(ticketPrice);
			float chance = GameManager.Instance.playerData.ScratchOffsList.Where(k => k.ticketid == tickets[i].ticketId ).FirstOrDefault().chance;
			ticketDisplayPanel.transform.Find ("WinChance").transform.Find ("WinPrecentageText").GetComponent<Text> ().text = Mathf.FloorToInt (chance) + "%";
			if (tickets [i].isPlayable) {
				// ticketIdToPlay and possibleItem are declared inside the loop body, so each
				// button's listener keeps its own ticket's values. Capturing i instead would make
				// every button use the value i holds after the loop ends.
				int ticketIdToPlay = tickets[i].ticketId;
				ticketDisplayPanel.transform.Find ("SoldOutImage").gameObject.SetActive (false);
				ticketDisplayPanel.GetComponent<Button> ().onClick.AddListener (() => {
					OnBtnTicketClick (ticketIdToPlay, possibleItem);
				});

			} else {
				int ticketIdToPlay = tickets [i].ticketId;
				// The sold-out listener gets the server's timeLeft, which OnBtnTicketSoldOutClick
				// replaces with any nonzero stored remainder for that id.
				int timeLeft = tickets [i].timeLeft;

				ticketDisplayPanel.GetComponent<Button> ().onClick.AddListener (() => {
					OnBtnTicketSoldOutClick (ticketIdToPlay,timeLeft);
				});
				availableTicketCounter--;
			}

			// The content height grows after each entry is placed, so the next entry's y position
			// starts below this one.
			ticketsContent.GetComponent<RectTransform>().sizeDelta += new Vector2(0f,ticketDisplayPanel.GetComponent<RectTransform>().sizeDelta.y);
		}
		GameObject.Find ("TicketsAvail").transform.GetChild (0).gameObject.GetComponent<Text> ().text = availableTicketCounter.ToString () + " / " + totalTickets;
		// Turning the snap component off and on makes Unity call its disable and enable callbacks,
		// if it defines them, after the new entries are in place.
		GameObject.Find ("TicketScroll").transform.GetChild (0).GetComponent<GallaviaSnapRect> ().enabled = false;
		GameObject.Find ("TicketScroll").transform.GetChild (0).GetComponent<GallaviaSnapRect> ().enabled = true;
	}

	/// <summary>
	/// Only logs the reply. The existing list and counters stay as they were.
	/// </summary>
	public void OnGetShopTicketListError (object sender, EventArgs e)
	{
		var jsonEventArg = (JsonEventArg)e;
		Debug.Log ("OnGetShopTicketListError: " + jsonEventArg.json.ToString ());
	}

	/// <summary>
	/// Fills ticketToItem from the scratch-offs reply, pairing each ticketid with its itemid. The
	/// shop list handler reads this map to choose each entry's possible-prize image.
	/// </summary>
	public void OnGetScratchOffsListOk (object sender, EventArgs e)
	{
		var jsonEventArg = (JsonEventArg)e;
		Debug.Log ("OnGetScratchOffsListOk: " + jsonEventArg.json.ToString ());
		for (int ii = 0; ii < jsonEventArg.json ["scratchoffs"].Count; ii++) {
			var i = ii;
			int itemId =jsonEventArg.json ["scratchoffs"] [i] ["itemid"].AsInt;
			int ticketId = jsonEventArg.json ["scratchoffs"] [i] ["ticketid"].AsInt;
			ticketToItem.Add (ticketId, itemId);
		}
	}

	/// <summary>
	/// Only logs the reply, leaving ticketToItem unchanged, so list entries for missing ids show
	/// item 0.
	/// </summary>
	public void OnGetScratchOffsListError (object sender, EventArgs e)
	{
		var jsonEventArg = (JsonEventArg)e;
		Debug.Log ("OnGetScratchOffsListError: " + jsonEventArg.json.ToString ());
	}



	/// <summary>
	/// Handles the play reply. It sets child 10 of TicketBuyPanel to 1.1 for Ticket1 to Ticket4 and
	/// to 1.25 otherwise, reads the win flags, counts prizes into winnings, and builds the numbers
	/// through TicketGenerator. It then empties the list and requests it again so the played
	/// ticket's new state appears. ticketIsBought is set last.
	/// </summary>
	public void OnPlayScratchOffOk (object sender, EventArgs e)
	{
		if (ticketInstance.transform.name == "Ticket1" || ticketInstance.transform.name == "Ticket2" || ticketInstance.transform.name == "Ticket3" || ticketInstance.transform.name == "Ticket4") {
			TicketBuyPanel.transform.GetChild (10).transform.GetComponent<RectTransform> ().localScale = new Vector3 (1.1f, 1.1f, 1.1f);

		} else {
			TicketBuyPanel.transform.GetChild (10).transform.GetComponent<RectTransform> ().localScale = new Vector3 (1.25f, 1.25f, 1.25f);
		}
		// Both counters restart for each ticket, so scratch counts and match sparkles from an
		// earlier ticket don't carry over.
		winnings = 0;
		scratchedCounter = 0;
		var jsonEventArg = (JsonEventArg)e;
		Debug.Log ("OnPlayScratchOffOk: " + jsonEventArg.json.ToString ());
		wonMoney = jsonEventArg.json ["did_win_money"].AsBool;
		wonItem = jsonEventArg.json ["did_win_item"].AsBool;

		possibleItemId = jsonEventArg.json ["possible_item"].AsInt;
		print ("Possible item id on OnPlayScratchoff " + possibleItemId);
		// Money alone gives winnings = 1 and one planted match; money and an item give 2.
		// item_sub_type and money_amount_won are read only on a win, so after a loss the fields
		// keep the previous values.
		if (wonMoney || wonItem)
		{
			if (wonMoney) {
				winnings += 1;
			}
			if (wonItem) {
				winnings += 1;
			}
			Debug.Log ("WON");
			winningTicket = true;
			itemWonScratch = jsonEventArg.json ["item_sub_type"].AsInt;
			moneyWonScratch = jsonEventArg.json ["money_amount_won"].AsInt;
			Debug.Log ("Item won scratch:  " + itemWonScratch);
			Debug.Log ("Money won scratch: " + moneyWonScratch);
			TicketGenerator (possibleItemId);
		} else {
			Debug.Log ("LOST");
			winningTicket = false;
			TicketGenerator (possibleItemId);
		}
		// Destroy is deferred to the end of the frame, so childCount doesn't change during this
		// loop and every child is destroyed. DetachChildren then removes them from ticketsContent
		// at once, so the rebuilt list starts from an empty parent.
		for (int i = 0; i <  ticketsContent.transform.childCount; i++) {
			Destroy (ticketsContent.transform.GetChild (i).gameObject);
		}
		ticketsContent.transform.DetachChildren ();
		// The x offset and content height are reset so the rebuilt list lays out from the top,
		// matching a fresh load.
		offsetContent = 187.5f;
		ticketsContent.GetComponent<RectTransform>().sizeDelta = new Vector2(0f,0f);

		GameManager.Instance.server.GetShopTicketList (GameManager.Instance.playerData.LocationID);
		ticketIsBought = true;
	}

	/// <summary>
	/// Maps a subtype to the player's item type and returns that ItemType's name. If the value
	/// isn't defined in ItemType, Enum's ToString returns the number as text instead.
	/// </summary>
	string GetItemOnTicketWon(int subType)
	{
		int playerItemType =  GameManager.Instance.playerData.GetItemFromSubtype(subType);
		return ((ItemType)Enum.ToObject(typeof(ItemType), playerItemType)).ToString();
	}

	/// <summary>
	/// Clears the bought flag whenever this component is disabled, so a later close doesn't reveal
	/// a ticket from an earlier visit.
	/// </summary>
	void OnDisable()
	{
		ticketIsBought = false;
	}
	/// <summary>
	/// Called for each scratch. It plays the scratch sound and counts the call; when the count
	/// equals the combined cell count of both planes, for example 5 + 16 = 21, it runs the full
	/// reveal. It then compares every pair of scratched cells and marks matching numbers with a
	/// sparkle while winnings remain.
	/// </summary>
	public void CheckTicketScratched ()
	{
		
		SoundManager.instance.PlaySingle (scratchSound);
		GameObject winningPlane = GameObject.Find ("WinningPlane");
		GameObject yourPlane = GameObject.Find ("YourPlane");
		GameObject winningNumber = GameObject.Find ("WinningNumbers");
		GameObject yourNumber = GameObject.Find ("YourNumbers");
		Debug.Log ("SCRATCHED" );
		scratchedCounter++;
		if (scratchedCounter == winningPlane.transform.childCount + yourPlane.transform.childCount) {
			print ("Disable auto scratch here");
			OnBtnAutoClick ();
		}
		// Plane children line up with number children by index: cell i of WinningPlane covers
		// number i of WinningNumbers, and cell c of YourPlane covers number c of YourNumbers.
		for (int i = 0; i < winningPlane.transform.childCount; i++) {
			for (int c = 0; c < yourPlane.transform.childCount; c++) {
				if (winningPlane.transform.GetChild (i).GetComponent<RemoveTexture> ().scratched
				    && yourPlane.transform.GetChild (c).GetComponent<RemoveTexture> ().scratched
				    && winningNumber.transform.GetChild (i).GetComponent<Text>().text == yourNumber.transform.GetChild(c).GetComponent<Text>().text && winnings > 0) {
					Debug.Log ("WOOOOON");
					GameObject Sparkle = Instantiate (sparkle, yourNumber.transform.GetChild (c).position, Quaternion.Euler (0, 0, 0));
						// Decrementing winnings caps the sparkles. A pair seen again on a later
						// call is skipped once winnings reaches 0, so winnings = 1 yields one
						// sparkle in total.
						winnings -= 1;
						StartCoroutine ("YouWon");
				}
			}
		}
	}
	IEnumerator YouWon()
	{
		yield return new WaitForSeconds (2f);
	}
	/// <summary>
	/// Decorates the ticket numbers. Each filled slot that matches a player number gets a visible
	/// banner and the prize label; each other filled slot gets the location banner and a random
	/// item name. Slots holding 0 are skipped.
	/// </summary>
	public void GeneratePrizeInWin()
	{
		for (int i = 0; i < winningNumbers.Length; i++) {
			// A zero entry is never a drawn number, since draws run from 1 to 30, so the zero
			// check skips the unfilled tail of the 30-slot array.
			if (yourNumbers.Contains (winningNumbers [i]) && winningNumbers [i] != 0) {
				print ("this is the actual winning no: " + winningNumbers [i].ToString());
				GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().enabled = true;
				// LocationID 6 to 10 choose the banner. On these locations a money win uses
				// FcImage instead, and other ids match no case, leaving the prefab's sprite.
				switch (GameManager.Instance.playerData.LocationID) {
					case 6:
					if (wonMoney) {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = FcImage;
					}
					else {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood2Banner;
					}
						break;
					case 7:
					if (wonMoney) {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = FcImage;
					}
					else {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood3Banner;
					}
						break;
					case 8:
					if (wonMoney) {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = FcImage;
					}
					else {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood4Banner;
					}
						break;
					case 9:
					if (wonMoney) {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = FcImage;
					}
					else {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood5Banner;
					}
						break;
					case 10:
					if (wonMoney) {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = FcImage;
					}
					else {
						GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood5Banner;
					}
						break;
				}
				// An item name takes precedence over the money amount when both were won. With
				// neither, the label is cleared and the banner hidden.
				if (wonItem)
				{
					GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetChild (0).GetComponent<Text> ().text = GetItemOnTicketWon (itemWonScratch);
				}
				else if (wonMoney)
				{
					GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetChild (0).GetComponent<Text> ().text = moneyWonScratch.ToString ();
				}
				else
				{
					GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetChild (0).GetComponent<Text> ().text = string.Empty;
					GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().enabled = false;
				}
			} 
			else if (!yourNumbers.Contains(winningNumbers[i]) && winningNumbers[i] != 0 )
			{
				// Non-matching slots get a banner and a random item name so they look like prizes
				// too. Their banner image isn't enabled here.
				print ("location id in banner " + GameManager.Instance.playerData.LocationID);
				switch (GameManager.Instance.playerData.LocationID) {
				case 6:
					GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood2Banner;
					break;
				case 7:
					GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood3Banner;
					break;
				case 8:
					GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood4Banner;
					break;
				case 9:
					GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood5Banner;
					break;
				case 10:
					GameObject.Find("YourNumbers").transform.GetChild (i).GetChild (0).GetComponent<Image> ().sprite = hood5Banner;
					break;
				}

				// Range(1, 17) yields subtypes 1 to 16, converted to an item type name.
				int randomItem = UnityEngine.Random.Range (1, 17);
				GameObject.Find ("YourNumbers").transform.GetChild (i).GetChild (0).GetChild (0).GetComponent<Text> ().text = GetItemOnTicketWon (randomItem);
			}
		}
	}
	/// <summary>
	/// Shows the rewarded video only when the ad system reports it ready; otherwise the call does
	/// nothing. The outcome is handled in OnShowTicketAd.
	/// </summary>
	public void ReplenishTicket()
	{
		if (Advertisement.IsReady ("rewardedVideo")) {
			ShowOptions options = new ShowOptions{ resultCallback = OnShowTicketAd};
			Advertisement.Show ("rewardedVideo", options);
		}
	}
	/// <summary>
	/// Only a finished ad gives the reward: the list and all tickets are cleared, the ticket stored
	/// in clickedTicket is replenished on the server, the panel closes and that ticket's countdown
	/// is reset. A skipped or failed ad only logs a message.
	/// </summary>
	void OnShowTicketAd(ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			foreach (Transform child in ticketsContent.transform) {
				Destroy (child.gameObject);
			}
			GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag ("Ticket");

			foreach (GameObject ticketObject in ticketObjects) {
				Destroy (ticketObject);
			}
			// Replenishes the id stored in clickedTicket by OnBtnTicketSoldOutClick rather than
			// the ticket being played.
			GameManager.Instance.server.ReplenishTicket (clickedTicket, GameManager.Instance.playerData.LocationID.ToString ());
			ticketHorizontalPanel.SetActive (false);
			ticketIsBought = false;
			print ("XOXOX ticket id sent for resetcountdown " + clickedTicket);
			ResetTicketCountdown (clickedTicket);
			break;
		case ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
	/// <summary>
	/// Stops the countdown for the id and stores 360 as its remainder. The next sold-out click for
	/// that id therefore starts from 360 instead of the server's timeLeft. Ids outside 1 to 20
	/// match no case and change nothing.
	/// </summary>
	private void ResetTicketCountdown(int ticketId)
	{
		switch (ticketId)
		{
		case 1:
			timeRemaining1 = 360;
			if (soldRoutine1 != null) {
				
				StopCoroutine (soldRoutine1);
			}

			break;
		case 2:
			timeRemaining2 = 360;
			if (soldRoutine2 != null) {
				StopCoroutine (soldRoutine2);
			}
			break;
		case 3:
			timeRemaining3 = 360;
			if (soldRoutine3 != null) {
				StopCoroutine (soldRoutine3);
			}
			break;
		case 4:
			timeRemaining4 = 360;
			if (soldRoutine4 != null) {
				StopCoroutine (soldRoutine4);
			}
			break;
			case 5:
			timeRemaining5 = 360;
			if (soldRoutine5 != null) {
				StopCoroutine (soldRoutine5);
			}
			break;
			case 6:
			timeRemaining6 = 360;
			if (soldRoutine6 != null) {
				StopCoroutine (soldRoutine6);
			}
			break;
			case 7:
			timeRemaining7 = 360;
			if (soldRoutine7 != null) {
				StopCoroutine (soldRoutine7);
			}
			break;
		case 8:
			timeRemaining8 = 360;
			if (soldRoutine8 != null) {
				StopCoroutine (soldRoutine8);
			}
			break;
		case 9:
			timeRemaining9 = 360;
			if (soldRoutine9 != null) {
				StopCoroutine (soldRoutine9);
			}
			break;
			case 10:
			timeRemaining10 = 360;
			if (soldRoutine10 != null) {
				StopCoroutine (soldRoutine10);
			}
			break;
			case 11:
			timeRemaining11 = 360;
			if (soldRoutine11 != null) {
				StopCoroutine (soldRoutine11);
			}
			break;
			case 12:
			timeRemaining12 = 360;
			if (soldRoutine12 != null) {
				StopCoroutine (soldRoutine12);
			}
			break;
		case 13:
			timeRemaining13 = 360;
			if (soldRoutine13 != null) {
				StopCoroutine (soldRoutine13);
			}
			break;
		case 14:
			timeRemaining14 = 360;
			if (soldRoutine14 != null) {
				StopCoroutine (soldRoutine14);
			}
			break;
		case 15:
			timeRemaining15 = 360;
			if (soldRoutine15 != null) {
				StopCoroutine (soldRoutine15);
			}
			break;
		case 16:
			timeRemaining16 = 360;
			if (soldRoutine16 != null) {
				StopCoroutine (soldRoutine16);
			}
			break;
		case 17:
			timeRemaining17 = 360;
			if (soldRoutine17 != null) {
				StopCoroutine (soldRoutine17);
			}
			break;
		case 18:
			timeRemaining18 = 360;
			if (soldRoutine18 != null) {
				StopCoroutine (soldRoutine18);
			}
			break;
		case 19:
			timeRemaining19 = 360;
			if (soldRoutine19 != null) {
				StopCoroutine (soldRoutine19);
			}
			break;
		case 20:
			timeRemaining20 = 360;
			if (soldRoutine20 != null) {
				StopCoroutine (soldRoutine20);
			}
			break;
		}
	}
}
