/*
 * Runs the gas station scene: the ambient clerk, customer and car animations and sounds, an ATM
 * that moves money between wallet and bank for a location-based fee, and the robbery and gunfight
 * screens. Server replies arrive as events on GameManager's mainEventManager, which Start
 * subscribes to and OnDestroy unsubscribes from. Most handlers cast the args to JsonEventArg and
 * then update playerData or the UI. The ATM is a prefab instance named "ATM" whose buttons are
 * wired in code, and its mode flags (withdrawing, depositing, fee shown, ad watched, paid) act as
 * a small state machine that OnATMCloseClick and each finished transaction reset. Robbery UI lives
 * in robbedPan, which is built when a robbery starts and destroyed when it ends, the robber leaves
 * or the police arrive. A burn-time reply is handed to Update through a flag, and Update starts a
 * one-second countdown on the HotCash object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GasStation : MonoBehaviour
{
    //ATM
    [Header("ATM")]
    public GameObject AtmPrefab;
    public GameObject atmPanel;
    public Text atmScreen;
    public GameObject atmFirstScreen;
    public GameObject atmOpeningScreen;
    public GameObject atmDepositScreen;
    public GameObject atmWithdrawScreen;
    public GameObject glowWithdraw;
    public GameObject glowDeposit;
    int walletMoney, bankMoney;
    /// <summary>
    /// The two ATM modes are set by the Withdraw and Deposit buttons and are never both true;
    /// digit, clear and enter input is ignored while both are false.
    /// </summary>
    bool isWithdrawing, isDepositing;
    /// <summary>
    /// Digits typed on the ATM keypad. It is empty after a mode switch or a clear, null after a
    /// successful transaction, and only grows while its parsed value stays within the relevant
    /// balance.
    /// </summary>
    string enteredAmount;
    /// <summary>
    /// Set when the rewarded ad finishes, which sends the pending transaction down the fee-free
    /// path.
    /// </summary>
    bool isAdWatched = false;
    /// <summary>
    /// Set when the player chooses to pay the fee in the video warning panel.
    /// </summary>
    bool isPay = false;
    /// <summary>
    /// False until the fee panel has been shown for the current entry, so the first Enter press
    /// only displays the fee.
    /// </summary>
    bool isShowAtmFee = false;
    public GameObject AtmVideoPrefab;
    //STICK UP
    [Header("Robbery")]
    public GameObject beingRobbedPanel;
    public Text beingRobbedPanelText;
    public GameObject robberyEndPanel;
    public Text robberyEndPanelText;
    /// <summary>
    /// True from the start of a robbery until it ends or the robber leaves; RandomRobber stops
    /// looping once it sees this set.
    /// </summary>
    public bool robberInProggres = false;
    public GameObject bulleltWin1, bulleltWin2, bulleltWin3;
    public GameObject bulleltLoss1, bulleltLoss2, bulleltLoss3;
    public GameObject blinkingRed;
    private bool shootoutFinished;

    public GameObject infoPanel;
    public Text infoPanelText;
    /// <summary>
    /// The OK button under robberyEndPanel, found by name in Start. The shootout animations hide it
    /// and show it again when they finish.
    /// </summary>
    GameObject robberyEndPanelOkButton;

    public Text timerText;
    /// <summary>
    /// Robber name from the last BeingRobbed reply, sent back to the server by the Defend and
    /// Police buttons.
    /// </summary>
    string robberName = string.Empty;

    //Animations
    [Header("Animators")]
    public Animator clerkAnimator;
    public Animator robberAnimator;

    //TICKET
    [Header("Tickets")]
    public RectTransform scratchTicketScroll;
    public GameObject ticketHorizontalPanel;
    public GameObject ticketVerticalPanel;
    public GameObject ticketInstance;
    public GameObject scratchPlane;
    public GameObject numbersPanel;
    public GameObject ticket1, ticket2, ticket3, ticket4, ticket5;
    public int ticketPrice;
    bool winningTicket;
    int maxYourNumbers, maxTicketNumbers;
    int ticketType;
    public int[] yourNumbers;
    public int[] winningNumbers;
    int itemWonScratch = 0;
    int moneyWonScratch = 0;
    bool wonMoney = false, wonItem = false;

    //SOUNDS
    [Header("Sounds")]
    public AudioClip gasStationBackgroundMusic;
    public AudioClip[] carSounds;
    public AudioClip atmEnterSound;
    public AudioClip atmButtonSound;
    public AudioClip atmErrorSound;
    public AudioClip atmDepostiSound;
    public AudioClip atmWithdrawSound;
    public AudioClip doorOpenClosesSound;
    public AudioClip customerEntersSound;
    public AudioClip customerLeftSound;
    public AudioClip customerRightSound;
    public AudioClip robberyStartSound;
    public AudioClip robberyFinishSound;
    public AudioClip robberyInProcess;
    public AudioClip callPoliceSound;
    public AudioClip gunFightSound, gunFightWon, gunFightLost;
    public AudioClip revolverShot, semiAutoShot, shotGunShot, submachineShot;

    //CARDS
    [Header("ClassCards")]
    public Sprite[] classCards;
    public TimeSpan robebryStartTime;

    [Header("ShopSigns")]
    public Sprite[] shopSignSprites;
    public GameObject shopSign;
    public GameObject BubbleGas;
    [Header("GunFight")]
    public GameObject WinPanelPrefab;
    public GameObject LostPanelPrefab;
    public GameObject myCanvas;
    /// <summary>
    /// Set in Awake; OnRobberyTickVictim writes moneyTillGunfight through it.
    /// </summary>
    public static GasStation _instance;
    public GameObject robbedPanelPrefab;
    /// <summary>
    /// Robbery panel for the current robbery, built by InstantiateRobbedPanel. Several end events
    /// destroy it, so the handlers that run later null-check it.
    /// </summary>
    GameObject robbedPan;
    public GameObject TicketHorizontalBuy;
    /// <summary>
    /// Cash taken so far, from the latest victim tick. A won gunfight adds it to the wallet and a
    /// lost one subtracts it.
    /// </summary>
    public int moneyTillGunfight;
    public GameObject Bullet, BlinkRed;
    /// <summary>
    /// Remaining HotCash seconds from the server, counted down by StartBurnTimer.
    /// </summary>
    int burnTime = 0;
    /// <summary>
    /// Set by OnGetBurnTime and cleared by Update when Update starts the countdown coroutine.
    /// </summary>
    bool burnTimer = false;
	[Header("IAP")]
	public GameObject iapPrefab;


    /// <summary>
    /// Sets the static instance before any Start runs, and starts the scene music that OnDestroy
    /// stops again.
    /// </summary>
    void Awake()
    {
        SoundManager.instance.PlayMusic(gasStationBackgroundMusic);
		Screen.orientation = ScreenOrientation.Landscape;
        _instance = this;

    }
    /// <summary>
    /// Subscribes every server-reply handler before sending any request, so the BurnTimeOk reply to
    /// GetBurnTime and any reply to SetData find a listener.
    /// </summary>
    void Start()
    {
        GameManager.Instance.mainEventManager.RobberyStartOk += new EventHandler(OnRobberyStart);
        GameManager.Instance.mainEventManager.RobberyTick += new EventHandler(OnRobberyTick);
        GameManager.Instance.mainEventManager.RobberyTickVictim += new EventHandler(OnRobberyTickVictim);
        GameManager.Instance.mainEventManager.RobberyStartERROR += new EventHandler(OnRobberyStartError);
        GameManager.Instance.mainEventManager.RobberyEnd += new EventHandler(OnRobberyEnd);
        GameManager.Instance.mainEventManager.GetDataOk += new EventHandler(OnGetData);
        GameManager.Instance.mainEventManager.RobberyShootOut += new EventHandler(OnRobberyShootout);
        GameManager.Instance.mainEventManager.BeingRobbed += new EventHandler(OnBeingRobbed);
        GameManager.Instance.mainEventManager.RobberLeft += new EventHandler(OnRobberLeft);
        GameManager.Instance.mainEventManager.GunfightWon += new EventHandler(OnGunfightWon);
        GameManager.Instance.mainEventManager.GunfightLost += new EventHandler(OnGunfightLost);
        GameManager.Instance.mainEventManager.PoliceArrived += new EventHandler(OnPoliceArrived);
        GameManager.Instance.mainEventManager.CallPolice += new EventHandler(OnCallPolice);
        GameManager.Instance.mainEventManager.BurnTimeOk += new System.EventHandler(OnGetBurnTime);
        GameManager.Instance.mainEventManager.CheckLocker += new EventHandler(OnCheckLocker);
        GameManager.Instance.mainEventManager.AddCoinOK += new EventHandler(OnAddCoin);
		GameManager.Instance.mainEventManager.GetColorPiece += new EventHandler (OnGetColorPiece);

        GameManager.Instance.server.GetBurnTime();

        // Marks the player as inside the station and pushes the change to the server;
        // OnBtnMapClick clears it again when the player leaves.
        GameManager.Instance.playerData.IsInside = true;
        GameManager.Instance.server.SetData();

        // These loops are started by name, like RandomRobber, which lets the robbery handlers stop
        // and restart RandomRobber by the same string.
        StartCoroutine("ClerkBlink");
        StartCoroutine("PlayCarSound");

        yourNumbers = new int[5];
        winningNumbers = new int[30];
        StartCoroutine("RandomRobber");
        // Looked up once here because the shootout handlers toggle it repeatedly.
        robberyEndPanelOkButton = robberyEndPanel.transform.Find("OK").gameObject;

        // The sprite index is LocationID minus 6, so location 6 shows sprite 0 and location 10
        // shows sprite 4. A location below 6 or past the end of the array raises an index error.
        shopSign.GetComponent<Image>().sprite = shopSignSprites[GameManager.Instance.playerData.LocationID - 6];

        // buyGas is a one-shot flag on GameManager: the gas bubble shows once, and the flag is
        // cleared so a later visit does not show it again.
        if (GameManager.Instance.buyGas)
        {
            BubbleGas.SetActive(true);
            GameManager.Instance.buyGas = false;
        }
    }

    /// <summary>
    /// Removing a newly built delegate works because delegate equality compares target and method.
    /// Without these removals, the destroyed component's handlers would stay on the event manager
    /// and touch destroyed objects.
    /// </summary>
    void OnDestroy()
    {
        GameManager.Instance.mainEventManager.RobberyStartOk -= new EventHandler(OnRobberyStart);
        GameManager.Instance.mainEventManager.RobberyStartERROR -= new EventHandler(OnRobberyStartError);
        GameManager.Instance.mainEventManager.RobberyTick -= new EventHandler(OnRobberyTick);
        GameManager.Instance.mainEventManager.RobberyTickVictim -= new EventHandler(OnRobberyTickVictim);
        GameManager.Instance.mainEventManager.RobberyEnd -= new EventHandler(OnRobberyEnd);
        GameManager.Instance.mainEventManager.GetDataOk -= new EventHandler(OnGetData);
        GameManager.Instance.mainEventManager.RobberyShootOut -= new EventHandler(OnRobberyShootout);
        GameManager.Instance.mainEventManager.BeingRobbed -= new EventHandler(OnBeingRobbed);
        GameManager.Instance.mainEventManager.RobberLeft -= new EventHandler(OnRobberLeft);
        GameManager.Instance.mainEventManager.GunfightWon -= new EventHandler(OnGunfightWon);
        GameManager.Instance.mainEventManager.GunfightLost -= new EventHandler(OnGunfightLost);
        GameManager.Instance.mainEventManager.PoliceArrived -= new EventHandler(OnPoliceArrived);
        GameManager.Instance.mainEventManager.CallPolice -= new EventHandler(OnCallPolice);
        GameManager.Instance.mainEventManager.BurnTimeOk -= new System.EventHandler(OnGetBurnTime);
        GameManager.Instance.mainEventManager.CheckLocker -= new EventHandler(OnCheckLocker);
        GameManager.Instance.mainEventManager.AddCoinOK -= new EventHandler(OnAddCoin);
		GameManager.Instance.mainEventManager.GetColorPiece -= new EventHandler (OnGetColorPiece);
        // Stops the music started in Awake when the scene's component goes away.
        SoundManager.instance.musicSource.Stop();
    }

	/// <summary>
	/// Copies the four colour piece counts from the reply into GameManager. Each count overwrites
	/// the stored value rather than adding to it.
	/// </summary>
	public void OnGetColorPiece(object sender, EventArgs e) {
		JsonEventArg arg = (JsonEventArg)e;
		Debug.Log(arg.json.ToString());

		GameManager.Instance.bluePieces = arg.json ["blue"].AsInt;
		GameManager.Instance.yellowPieces = arg.json ["yellow"].AsInt;
		GameManager.Instance.pinkPieces = arg.json ["pink"].AsInt;							
		GameManager.Instance.blackPieces = arg.json ["black"].AsInt;
	}

	/// <summary>
	/// Hands the burn countdown to a coroutine. The flag is cleared before the start, so each reply
	/// that set it starts exactly one StartBurnTimer.
	/// </summary>
	void Update() {
		if (burnTimer) {
			burnTimer = false;
			StartCoroutine (StartBurnTimer (burnTime));
		}
	}

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the clerk blinks every 2 or 3
    /// seconds for as long as the component lives.
    /// </summary>
    IEnumerator ClerkBlink()
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(2, 4));
            clerkAnimator.SetTrigger("trig_blink");
        }
    }

    /// <summary>
    /// Plays ambient customers while no robbery runs. The condition is checked only before each
    /// pass, so a robbery that starts during the wait still lets that customer walk in before the
    /// loop ends; the end handlers restart the loop.
    /// </summary>
    IEnumerator RandomRobber()
    {
        while (!robberInProggres)
        {
            // Waits 6 to 29 whole seconds between customers.
            yield return new WaitForSeconds(UnityEngine.Random.Range(6, 30));
            SoundManager.instance.PlaySingle2(doorOpenClosesSound);
            SoundManager.instance.PlaySingle3(customerEntersSound);
            robberAnimator.SetTrigger("trig_ulaz");
            clerkAnimator.SetBool("bool_lookLeft", true);
            // The clerk looks left while the customer enters and turns back once the 1.5 second
            // delay is over and a direction is picked.
            yield return new WaitForSeconds(1.5f);
            // Range(1, 3) yields 1 or 2, choosing between the two walk triggers with equal odds.
            int randomDirection = UnityEngine.Random.Range(1, 3);
            if (randomDirection == 1)
            {
                SoundManager.instance.PlaySingle3(customerLeftSound);
                robberAnimator.SetTrigger("trig_ulazLijevo");
                clerkAnimator.SetBool("bool_lookLeft", false);
            }
            else
            {
                SoundManager.instance.PlaySingle3(customerRightSound);
                robberAnimator.SetTrigger("trig_ulazDesno");
                clerkAnimator.SetBool("bool_lookLeft", false);
            }
        }

    }

    /// <summary>
    /// Adds the coin count from the reply to the wallet and pushes playerData back with SetData.
    /// Example: a wallet of 100 and a coin value of 25 give 125.
    /// </summary>
    void OnAddCoin(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json);
        GameManager.Instance.playerData.WalletAmount = GameManager.Instance.playerData.WalletAmount + arg.json["coin"].AsInt;
        print("wallet: " + GameManager.Instance.playerData.WalletAmount);
        GameManager.Instance.server.SetData();
    }

    /// <summary>
    /// Maps the location to a fee fraction. Location 6 gives 5%, and each higher location one point
    /// less, down to 1% at 10. Any other id falls through with no fee. Both the Enter press and the
    /// fee panel use this value.
    /// </summary>
    float CalculateAtmFee(int locationId)
    {
        

      print("atm level : "+locationId);
        float fee=0;

        switch (locationId )
        {
            case 6:
                fee=0.05f;
                break;
            case 7:
                fee = 0.04f;
                break;
            case 8:
                fee = 0.03f;
                break;
            case 9:
                fee = 0.02f;
                break;
            case 10:
                fee = 0.01f;
                break;            

        }
        return fee;

    }

    void CalculateAtmLevel()
    {
        if (GameManager.Instance.playerData.AtmLevel > 0)
        {
            TimeSpan delta = DateTime.UtcNow - GameManager.Instance.playerData.AtmLevelTime;
            Debug.Log("Minutes " + delta.TotalMinutes);
            if ((delta.TotalMinutes / 2) >= 1)
            {
                GameManager.Instance.playerData.AtmLevel--;
            }
            if ((delta.TotalMinutes / 2) >= 2)
            {
                GameManager.Instance.playerData.AtmLevel = GameManager.Instance.playerData.AtmLevel - 2;
            }
            if ((delta.TotalMinutes / 2) >= 3)
            {
                GameManager.Instance.playerData.AtmLevel = 0;
            }
        }
        Debug.Log("ATM Level: " + GameManager.Instance.playerData.AtmLevel);
    }

    void InstantiateObject(GameObject obj)
    {
        GameObject instance = Instantiate(obj);
        instance.transform.SetParent(myCanvas.transform);
        instance.transform.localScale = new Vector3(1f, 1f, 1f);
        instance.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Builds the robbery panel from a RobberyStartOk reply, filling in name, accuracy colours,
    /// mask, gun and class card from the JSON. Unlike OnBeingRobbed, it wires no buttons and does
    /// not store robberName.
    /// </summary>
    public void OnRobberyStart(System.Object sender, System.EventArgs e)
    {
        print("//// Inside OnRobberyStart....");
        SoundManager.instance.StopSource1();
        SoundManager.instance.PlaySingle3(robberyStartSound);
        // Setting this ends the RandomRobber loop after its current pass.
        robberInProggres = true;
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        InstantiateRobbedPanel();
        robbedPan.transform.Find("RightPanel").GetChild(1).FindChild("RobberNameText").GetComponent<Text>().text = (string)arg.json["robber_name"];
        int robberAccuracy = arg.json["robber_accuracy"].AsInt;

        // A strictly higher robber accuracy paints the player's value red and the robber's green.
        // A tie counts as the player's advantage.
        if (robberAccuracy > GameManager.Instance.playerData.Accuracy)
        {
            robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().color = Color.red;
            robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().color = Color.green;
        }
        else
        {
            robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().color = Color.green;
            robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().color = Color.red;
        }

        robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().text = GameManager.Instance.playerData.Accuracy + "%";
        // The displayed accuracy is the raw JSON value cast to string, while the comparison above
        // uses its integer form.
        robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().text = (string)arg.json["robber_accuracy"] + "%";
        beingRobbedPanelText.text = "You are being robbed by\n" + (string)arg.json["robber_name"];

        // The mask child index is maskId minus 14, so maskId 15 shows child 1. An id of 0 or less
        // falls back to child 0.
        int maskId = arg.json["robber_maskid"].AsInt;
        if (maskId > 0)
        {
            robbedPan.transform.Find("Robber").Find("Mask").GetChild(maskId - 14).gameObject.SetActive(true);
        }
        else
        {
            robbedPan.transform.Find("Robber").Find("Mask").GetChild(0).gameObject.SetActive(true);
        }

        // Gun ids above 11 map to child gun minus 11, so id 12 shows child 1. Ids up to 11 show
        // child 0.
        int gun = arg.json["robber_gun_id"].AsInt;
        if (gun > 11)
        {
            robbedPan.transform.Find("Robber").Find("Gun").GetChild(gun - 11).gameObject.SetActive(true);
        }
        else
        {
            robbedPan.transform.Find("Robber").Find("Gun").GetChild(0).gameObject.SetActive(true);
        }

        // Levels start at 1, so level 1 uses classCards[0].
        int robberLevel = arg.json["robber_level"].AsInt;
        robbedPan.transform.Find("RightPanel").FindChild("RobberCard").GetComponent<Image>().sprite = classCards[robberLevel - 1];
        // Both clerk bools stay set until OnRobberyEnd clears them.
        clerkAnimator.SetBool("bool_lookLeft", true);
        clerkAnimator.SetBool("bool_down", true);
    }

    /// <summary>
    /// Parents the new panel to the MainCanvas-tagged object, resets its scale and centres it, then
    /// points robbedPan at it. Every handler that touches robbedPan afterwards works on this latest
    /// panel.
    /// </summary>
    void InstantiateRobbedPanel()
    {
        GameObject instance = Instantiate(robbedPanelPrefab);
        instance.transform.SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform);
        instance.transform.localScale = new Vector3(1, 1, 1);
        instance.transform.localPosition = new Vector2(0, 0);
        robbedPan = instance;
    }

    /// <summary>
    /// Handles a BeingRobbed reply. It closes any open scratch ticket screens, builds the robbery
    /// panel with Fight and Police buttons, starts the panel timer on GasStationCanvas, and stores
    /// the robber's name for the server calls those buttons make.
    /// </summary>
    public void OnBeingRobbed(System.Object sender, System.EventArgs e)
    {
        SoundManager.instance.StopSource1();
        SoundManager.instance.PlaySingle(robberyInProcess);
        
        if(ticketHorizontalPanel.activeInHierarchy)
        {
            ticketHorizontalPanel.SetActive(false);
        }

        // Ticket objects are found by tag and destroyed before the purchase panel is hidden, so no
        // scratch ticket stays open during the robbery.
        if (TicketHorizontalBuy.activeInHierarchy)
        {
            GameObject[] ticketObjects = GameObject.FindGameObjectsWithTag("Ticket");
            foreach(GameObject ticketObject in ticketObjects)
            {
                Destroy(ticketObject);
            }
            TicketHorizontalBuy.SetActive(false);
        }
        
        print("//// Inside OnBeingRobbed....");

        SoundManager.instance.PlaySingle3(robberyStartSound);
        robberInProggres = true;
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        InstantiateRobbedPanel();
        robbedPan.transform.Find("FightButton").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDefendClick(); });
        robbedPan.transform.Find("PoliceButton").GetComponent<Button>().onClick.AddListener(delegate { OnBtnPoliceClick(); });

        // The timer lives on GasStationCanvas and is given the panel it updates.
        GasStationCanvas._instance.StartBeingRobbedTimer(robbedPan);

        // Here the name text sits under RobberCard, not under RightPanel's second child as in
        // OnRobberyStart.
        robbedPan.transform.Find("RightPanel").FindChild("RobberCard").FindChild("RobberNameText").GetComponent<Text>().text = (string)arg.json["robber_name"];
        // Kept for OnBtnDefendClick and OnBtnPoliceClick, which send it to the server.
        robberName = (string)arg.json["robber_name"];
        int robberAccuracy = arg.json["robber_accuracy"].AsInt;

        if (robberAccuracy > GameManager.Instance.playerData.Accuracy)
        {
            robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().color = Color.red;
            robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().color = Color.green;
        }
        else
        {
            robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().color = Color.green;
            robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().color = Color.red;
        }

        robbedPan.transform.Find("YourAccuracyPanel").FindChild("YourAccuracyText").GetComponent<Text>().text = GameManager.Instance.playerData.Accuracy + "%";
        robbedPan.transform.Find("RightPanel").GetChild(0).FindChild("RobberAccuracyText").GetComponent<Text>().text = (string)arg.json["robber_accuracy"] + "%";
        beingRobbedPanelText.text = "You are being robbed by\n" + (string)arg.json["robber_name"];

        // Uses the same mask, gun and card mapping as OnRobberyStart. For example, maskId 16 shows
        // child 2, gun 13 shows child 2, and level 3 shows classCards[2].
        int maskId = arg.json["robber_maskid"].AsInt;
        if (maskId > 0)
        {
            robbedPan.transform.Find("Robber").Find("Mask").GetChild(maskId - 14).gameObject.SetActive(true);
        }
        else
        {
            robbedPan.transform.Find("Robber").Find("Mask").GetChild(0).gameObject.SetActive(true);
        }

        int gun = arg.json["robber_gun_id"].AsInt;
        if (gun > 11)
        {
            robbedPan.transform.Find("Robber").Find("Gun").GetChild(gun - 11).gameObject.SetActive(true);
        }
        else
        {
            robbedPan.transform.Find("Robber").Find("Gun").GetChild(0).gameObject.SetActive(true);
        }

        int robberLevel = arg.json["robber_level"].AsInt;
        robbedPan.transform.Find("RightPanel").Find("RobberCard").GetComponent<Image>().sprite = classCards[robberLevel - 1];
    }

    /// <summary>
    /// Ends the robbery when the robber leaves. It restores the music, clears the flag, restarts
    /// the ambient customer loop, destroys the panel, and shows the server's message through
    /// GasStationCanvas.EndPanel.
    /// </summary>
    public void OnRobberLeft(System.Object sender, System.EventArgs e)
    {
        SoundManager.instance.PlayMusic(gasStationBackgroundMusic); 

        print("///// inside OnRobberLeft");
        SoundManager.instance.PlaySingle(robberyFinishSound);
        robberInProggres = false;
        // Stopping by name before starting ensures only one RandomRobber loop runs, even if the
        // old one is still waiting inside its delay.
        StopCoroutine("RandomRobber");
        StartCoroutine("RandomRobber");
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        Destroy(robbedPan);
        GasStationCanvas._instance.EndPanel((string)arg.json["message"]);

        shootoutFinished = true;
    }

    IEnumerator CountDownMoney()
    {
        GameObject StolenCashText = robbedPan.transform.Find("StolenCashPanel").transform.FindChild("StolenCashText").gameObject;
        StolenCashText.SetActive(true);
        int money = 0;
        while (StolenCashText.activeSelf)
        {
            money += 2;
            StolenCashText.GetComponent<Text>().text = string.Empty + money.ToString();
            yield return new WaitForSeconds(1f);
        }
    }

    IEnumerator BeingRobbedTimer()
    {
        int secs = 0;
        int min = 0;
        while (robbedPan != null && robbedPan.activeSelf)
        {
            secs++;
            if (secs >= 60)
            {
                secs = 0;
                min++;
            }

            robbedPan.transform.Find("RobberyStartPanel").FindChild("RobberyStartText").GetComponent<Text>().text = min + "m " + secs + "s";

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Plays the shot clip that matches the equipped gun's subtype. Then, only in the gas station
    /// scene, it swaps the panel's choice buttons and labels for its Progress view, shows the win
    /// panel with the accuracy difference and stolen sum, and credits moneyTillGunfight to the
    /// wallet.
    /// </summary>
    public void OnGunfightWon(System.Object sender, System.EventArgs e)
    {
        print("///// inside OnGunfightWon");
        SoundManager.instance.PlaySingle(robberyFinishSound);

        AudioClip clip = null;

        // The first equipped gun decides the sound. A subtype other than the four listed leaves
        // clip null, and no shot plays.
        InventoryItem equippedGun = (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped)).FirstOrDefault();
        Debug.Log("Gun subtype: " + equippedGun.subType.ToString());
        if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.Revolver38)
        {
            clip = revolverShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.NineMM)
        {
            clip = semiAutoShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.SawedOff)
        {
            clip = shotGunShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.Tech9)
        {
            clip = submachineShot;
        }

        if (clip != null)
        {
            SoundManager.instance.PlayMusic(clip);
        }

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
        // The UI and wallet changes are applied only while scn_gas_station is the loaded level.
        if (Application.loadedLevelName == "scn_gas_station")
        {
            if (robbedPan != null)
            {
                robbedPan.transform.FindChild("FightButton").gameObject.SetActive(false);
                robbedPan.transform.FindChild("PoliceButton").gameObject.SetActive(false);
                robbedPan.transform.FindChild("OrLabel").gameObject.SetActive(false);
                robbedPan.transform.FindChild("PickLabel").gameObject.SetActive(false);
                robbedPan.transform.FindChild("Progress").gameObject.SetActive(true);
            }

            // moneyTillGunfight holds the amount from the latest OnRobberyTickVictim.
            GasStationCanvas._instance.DisplayGunFightWon(robbedPan, WinPanelPrefab, arg.json["your_accuracy_diff"].ToString(), moneyTillGunfight);
            GasStationCanvas._instance.DisplayBullets(Bullet, BlinkRed);

            // Example: a wallet of 500 and 120 taken so far give 620 after a win.
            GameManager.Instance.playerData.WalletAmount = GameManager.Instance.playerData.WalletAmount + moneyTillGunfight;
            GameManager.Instance.UpdateWalletDisplay();
        }
    }

    /// <summary>
    /// Mirrors OnGunfightWon, but shows the lost panel and takes the same stolen sum from the
    /// wallet instead. A wallet of 500 with 120 taken leaves 380.
    /// </summary>
    public void OnGunfightLost(System.Object sender, System.EventArgs e)
    {
        print("///// inside OnGunfightLost");

        SoundManager.instance.PlaySingle(robberyFinishSound);

        InventoryItem equippedGun = (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped)).FirstOrDefault();
        Debug.Log("Gun subtype: " + equippedGun.subType.ToString());
        AudioClip clip = null;
        if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.Revolver38)
        {
            clip = revolverShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.NineMM)
        {
            clip = semiAutoShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.SawedOff)
        {
            clip = shotGunShot;
        }
        else if (GameManager.Instance.playerData.Guns.Where(i => i.isEquipped).FirstOrDefault().subType == ItemSubType.Tech9)
        {
            clip = submachineShot;
        }

        if (clip != null)
        {
            SoundManager.instance.PlayMusic(clip);
        }

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
        if (Application.loadedLevelName == "scn_gas_station")
        {
            if (robbedPan != null)
            {
                robbedPan.transform.FindChild("FightButton").gameObject.SetActive(false);
                robbedPan.transform.FindChild("PoliceButton").gameObject.SetActive(false);
                robbedPan.transform.FindChild("OrLabel").gameObject.SetActive(false);
                robbedPan.transform.FindChild("PickLabel").gameObject.SetActive(false);
                robbedPan.transform.FindChild("Progress").gameObject.SetActive(true);
            }

            GasStationCanvas._instance.DisplayGunFightLost(robbedPan, LostPanelPrefab, arg.json["your_accuracy_diff"].ToString(), moneyTillGunfight);
            GasStationCanvas._instance.DisplayBullets(Bullet, BlinkRed);
            GameManager.Instance.playerData.WalletAmount = GameManager.Instance.playerData.WalletAmount - moneyTillGunfight;

            GameManager.Instance.UpdateWalletDisplay();
        }
    }

    /// <summary>
    /// Stores the hood lock reply in GameManager: both lock flags plus the current and previous
    /// level, overwriting earlier values.
    /// </summary>
    void OnCheckLocker(object sender, EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        GameManager.Instance.hoodLocked=arg.json["locked"].AsBool;
        GameManager.Instance.hoodUnlocked=arg.json["unlocked"].AsBool;
        GameManager.Instance.hoodLevelNew = arg.json["currentLevel"].AsInt;
        GameManager.Instance.hoodLevelOld = arg.json["previousLevel"].AsInt;

        Debug.Log("Hood lock status OnCheckLocker:  "+arg.json.ToString());
        Debug.Log("locked:  " + GameManager.Instance.hoodLocked + " unlocked: " + GameManager.Instance.hoodUnlocked);
    }
    /// <summary>
    /// Once the police call comes back, both choice buttons are made non-interactive so the player
    /// cannot fight or call again, and the PoliceText label appears. The panel stays until
    /// OnPoliceArrived or another end event destroys it.
    /// </summary>
    void OnCallPolice(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        if (Application.loadedLevelName == "scn_gas_station")
        {
            print("turn off buttons");
            if (robbedPan != null)
            {
                robbedPan.transform.FindChild("FightButton").GetComponent<Button>().interactable = false;
                robbedPan.transform.FindChild("PoliceButton").GetComponent<Button>().interactable = false;
                robbedPan.transform.FindChild("PoliceText").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Destroys the robbery panel and shows a fixed caught message rather than one from the server.
    /// </summary>
    void OnPoliceArrived(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
        if (Application.loadedLevelName == "scn_gas_station")
        {
            Destroy(robbedPan);
            GasStationCanvas._instance.EndPanel("Robber was Caught!");
        }
    }

    /// <summary>
    /// Closes a robbery with the server's message. It hides mask and gun children 0 to 3 on the
    /// panel, clears the robbery flag, restarts the ambient customer loop, destroys the panel,
    /// resets the clerk pose and shows robberyEndPanel.
    /// </summary>
    public void OnRobberyEnd(System.Object sender, System.EventArgs e)
    {
        SoundManager.instance.PlayMusic(gasStationBackgroundMusic);
        print("///// inside OnRobberyEnd....");
        SoundManager.instance.PlaySingle(robberyFinishSound);
        if (robbedPan != null)
        {
            // GetChild needs at least four children under both Mask and Gun.
            for (int i = 0; i < 4; i++)
            {
                robbedPan.transform.Find("Robber").Find("Mask").GetChild(i).gameObject.SetActive(false);
                robbedPan.transform.Find("Robber").Find("Gun").GetChild(i).gameObject.SetActive(false);
            }
        }

        robberInProggres = false;
        StopCoroutine("RandomRobber");
        StartCoroutine("RandomRobber");
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        Destroy(robbedPan);
        clerkAnimator.SetBool("bool_lookLeft", false);
        clerkAnimator.SetBool("bool_down", false);
        // OnBtnOkClick hides this panel again and asks for fresh data.
        robberyEndPanel.SetActive(true);
        robberyEndPanelText.text = (string)arg.json["message"];

        shootoutFinished = true;
    }

    /// <summary>
    /// Replaces the robbery panel with the end panel, with its text prefixed SHOOTOUT!!!. Code 1
    /// plays the loss bullets and code 2 the win bullets, and each hides OK until its animation has
    /// played. Any other code shows OK at once.
    /// </summary>
    public void OnRobberyShootout(System.Object sender, System.EventArgs e)
    {
        print("/////....OnRobberyShootout....");
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());

        Destroy(robbedPan);
        robberyEndPanel.SetActive(true);
        robberyEndPanelText.text = "SHOOTOUT!!!\n"+(string)arg.json["message"];
        if (arg.json["code"].AsInt == 1)
        {
            Debug.Log("Loss");
            StartCoroutine("BulletsLoss");
            robberyEndPanelOkButton.SetActive(false);
        }
        else if (arg.json["code"].AsInt == 2)
        {
            Debug.Log("Won");
            StartCoroutine("BulletsWin");
            robberyEndPanelOkButton.SetActive(false);
        }
        else
        {
            robberyEndPanelOkButton.SetActive(true);
        }
    }

    /// <summary>
    /// Flashes the red overlay and reveals the three win bullets 0.1 seconds apart. After a further
    /// 0.2 seconds, 0.5 seconds in all, it hides the flash and brings back OK. The bullets stay
    /// visible afterwards.
    /// </summary>
    IEnumerator BulletsWin()
    {
        blinkingRed.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltWin1.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltWin2.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltWin3.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        blinkingRed.SetActive(false);
        robberyEndPanelOkButton.SetActive(true);
    }

    /// <summary>
    /// The same 0.5 second sequence, using the loss bullets.
    /// </summary>
    IEnumerator BulletsLoss()
    {
        blinkingRed.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltLoss1.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltLoss2.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        bulleltLoss3.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        blinkingRed.SetActive(false);
        robberyEndPanelOkButton.SetActive(true);
    }

    /// <summary>
    /// Reply to GetData, for example after OnBtnOkClick. It only redraws the wallet display through
    /// GameManager.
    /// </summary>
    public void OnGetData(System.Object sender, System.EventArgs e)
    {
        print("OnGetData of GasStation script");
        GameManager.Instance.UpdateWalletDisplay();
    }

    /// <summary>
    /// Hides the end panel and asks the server for fresh data; the GetDataOk reply lands in
    /// OnGetData.
    /// </summary>
    public void OnBtnOkClick()
    {
        robberyEndPanel.SetActive(false);
        print("get data by Clickin OK");
        GameManager.Instance.server.GetData();
    }

    /// <summary>
    /// Sends the stored robber name to start a gunfight; the result comes back as GunfightWon or
    /// GunfightLost.
    /// </summary>
    public void OnBtnDefendClick()
    {
        SoundManager.instance.PlaySingle3(gunFightSound);
        GameManager.Instance.server.StartGunFight(robberName);
    }

    /// <summary>
    /// Asks the server to call the police. OnCallPolice then locks the buttons, and OnPoliceArrived
    /// closes the panel.
    /// </summary>
    public void OnBtnPoliceClick()
    {
        SoundManager.instance.PlaySingle3(callPoliceSound);
        GameManager.Instance.server.CallPoliceRobbery(robberName);
    }

    /// <summary>
    /// Clears IsInside and pushes it before leaving, shows the first child of the Loader2-tagged
    /// object as a loading screen, then loads scn_map asynchronously.
    /// </summary>
    public void OnBtnMapClick()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.buttonPress3);
        GameManager.Instance.playerData.IsInside = false;
        GameManager.Instance.server.SetData();
        GameObject.FindGameObjectWithTag("Loader2").transform.GetChild(0).gameObject.SetActive(true);
        Application.LoadLevelAsync("scn_map");
    }

    /// <summary>
    /// Opens the ATM only when no Ticket-tagged object exists, so it cannot overlap a scratch
    /// ticket. The instance is named ATM because later ATM methods find it by that name. All keypad
    /// buttons are wired here, each with its digit as a literal string.
    /// </summary>
    public void OnBtnAtmClick()
    {
        if (!GameObject.FindGameObjectWithTag("Ticket"))
        {
            GameObject obj = Instantiate(AtmPrefab);
            obj.transform.SetParent(myCanvas.transform);
            obj.name = "ATM";
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector2(0, 0);
            // Child 0 and the Close button both close the ATM.
            obj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(delegate { OnATMCloseClick(); });

            obj.transform.FindChild("ATMFirstScreen").gameObject.SetActive(true);
            obj.transform.FindChild("Glow Deposit").gameObject.SetActive(true);
            obj.transform.FindChild("Glow Withdraw").gameObject.SetActive(true);
            obj.transform.FindChild("Close").GetComponent<Button>().onClick.AddListener(delegate { OnATMCloseClick(); });
            obj.transform.FindChild("Withdraw").GetComponent<Button>().onClick.AddListener(delegate { OnBtnWithdrawClick(); });
            obj.transform.FindChild("Deposit").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDepositClick(); });
            obj.transform.FindChild("Enter").GetComponent<Button>().onClick.AddListener(delegate { OnBtnEnterClick(); });
            obj.transform.FindChild("Clear").GetComponent<Button>().onClick.AddListener(delegate { OnBtnClearClick(); });
            obj.transform.FindChild("0").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("0"); });
            obj.transform.FindChild("1").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("1"); });
            obj.transform.FindChild("2").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("2"); });
            obj.transform.FindChild("3").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("3"); });
            obj.transform.FindChild("4").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("4"); });
            obj.transform.FindChild("5").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("5"); });
            obj.transform.FindChild("6").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("6"); });
            obj.transform.FindChild("7").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("7"); });
            obj.transform.FindChild("8").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("8"); });
            obj.transform.FindChild("9").GetComponent<Button>().onClick.AddListener(delegate { OnBtnDigitClick("9"); });
            // The first screen shows the bank balance in GameManager's K format.
            obj.transform.FindChild("ATMFirstScreen").GetChild(1).GetChild(0).GetComponent<Text>().text = string.Empty + GameManager .Instance.FormatKNumber( GameManager.Instance.playerData.BankAmount);
        }
    }

    /// <summary>
    /// Resets all five ATM flags so the next opening starts fresh, then destroys the instance by
    /// name. Without the reset, a half-finished fee step would carry over into the next visit.
    /// </summary>
    public void OnATMCloseClick()
    {
        isWithdrawing = false;
        isDepositing = false;
        isAdWatched = false;
        isPay = false;
        isShowAtmFee = false;
        Destroy(GameObject.Find("ATM"));

    }

    /// <summary>
    /// Switches to the withdraw screen, hides the other screens and glows, clears the typed amount
    /// and shows the bank balance. Setting isWithdrawing and clearing isDepositing keeps the two
    /// modes apart.
    /// </summary>
    public void OnBtnWithdrawClick()
    {
        SoundManager.instance.PlaySingle(atmButtonSound);
        GameObject atm = GameObject.Find("ATM");
        atm.transform.FindChild("ATMOpeningScreen").gameObject.SetActive(false);
        atm.transform.FindChild("ATMFirstScreen").gameObject.SetActive(false);
        atm.transform.FindChild("ATMDepositScreen").gameObject.SetActive(false);
        atm.transform.FindChild("Glow Deposit").gameObject.SetActive(false);
        atm.transform.FindChild("Glow Withdraw").gameObject.SetActive(false);
        atm.transform.FindChild("ATMWithdrawScreen").gameObject.SetActive(true);
        enteredAmount = string.Empty;
        atm.transform.FindChild("ATMWithdrawScreen").transform.GetChild(1).GetChild(0).GetComponent<Text>().text = enteredAmount;
        atm.transform.FindChild("ATMWithdrawScreen").transform.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.BankAmount);

        isWithdrawing = true;
        isDepositing = false;
    }

    /// <summary>
    /// Works like the withdraw button but for the deposit screen. This screen also shows the bank
    /// balance, while OnBtnDigitClick limits deposits by the wallet.
    /// </summary>
    public void OnBtnDepositClick()
    {
        SoundManager.instance.PlaySingle(atmButtonSound);
        GameObject atm = GameObject.Find("ATM");
        atm.transform.FindChild("ATMOpeningScreen").gameObject.SetActive(false);
        atm.transform.FindChild("ATMFirstScreen").gameObject.SetActive(false);
        atm.transform.FindChild("ATMDepositScreen").gameObject.SetActive(true);
        atm.transform.FindChild("Glow Deposit").gameObject.SetActive(false);
        atm.transform.FindChild("Glow Withdraw").gameObject.SetActive(false);
        atm.transform.FindChild("ATMWithdrawScreen").gameObject.SetActive(false);
        enteredAmount = string.Empty;
        atm.transform.FindChild("ATMDepositScreen").transform.GetChild(1).GetChild(0).GetComponent<Text>().text = enteredAmount;
        atm.transform.FindChild("ATMDepositScreen").transform.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.BankAmount);

        isDepositing = true;
        isWithdrawing = false;
    }

    /// <summary>
    /// Appends a digit only if the resulting number stays within the limit: the bank balance for
    /// withdrawals, the wallet for deposits. With a bank of 120, the digits 1, 2 and 0 are
    /// accepted, but a further 5 would make 1205 and is dropped. Leading zeros parse away, so 0
    /// then 7 reads as 7.
    /// </summary>
    public void OnBtnDigitClick(string digit)
    {
        if (isWithdrawing || isDepositing)
        {
            SoundManager.instance.PlaySingle(atmButtonSound);
            string newAmount = enteredAmount + digit;
            if (isWithdrawing)
            {
                if (int.Parse(newAmount) <= GameManager.Instance.playerData.BankAmount)
                {
                    enteredAmount = newAmount;
                }
            }
            else if (isDepositing)
            {
                if (int.Parse(newAmount) <= GameManager.Instance.playerData.WalletAmount)
                {
                    enteredAmount = newAmount;
                }
            }
            // GameObject.Find only returns active objects, so this reaches the entered-amount
            // label on whichever screen is showing.
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = enteredAmount;
        }
    }


    /// <summary>
    /// Clears the typed amount but keeps the mode and fee flags.
    /// </summary>
    public void OnBtnClearClick()
    {
        SoundManager.instance.PlaySingle(atmButtonSound);
        if (isWithdrawing || isDepositing)
        {
            enteredAmount = string.Empty;
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = enteredAmount;
        }
    }

    /// <summary>
    /// A two-step confirm. The first press with an amount only shows the fee panel and sets
    /// isShowAtmFee. A later press runs the transaction with the fee if an ad was watched or paying
    /// was chosen, and otherwise opens the video warning. An empty amount does nothing.
    /// </summary>
    public void OnBtnEnterClick()
    {
        SoundManager.instance.PlaySingle(atmEnterSound);
        if (isWithdrawing || isDepositing)
        {
            float atmFee = CalculateAtmFee(GameManager.Instance.playerData.LocationID);
            GameObject atm = GameObject.Find("ATM");
            if (isWithdrawing)
            {
                if (!string.IsNullOrEmpty(enteredAmount))
                {
                    int amount = 0;
                    int atmFeeAmount = 0;
                    // The fee is the amount times the location fraction, floored: 250 at location
                    // 8 gives floor(7.5) = 7.
                    atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount) * atmFee);

                    if (!isShowAtmFee)
                    {
                        ShowATMFee(atm, atmFeeAmount);
                    }
                    else if (isAdWatched)
                    {
                        // The amount is passed as 0; WithDrawAmount parses enteredAmount itself
                        // and recomputes the fee from atmFee.
                        WithDrawAmount(atm, amount, atmFeeAmount, atmFee);
                    }
                    else if (isPay)
                    {
                        WithDrawAmount(atm, amount, atmFeeAmount, atmFee);
                    }
                    else
                    {
                        InstantiateVideoWarning();
                    }
                }
            }
            else if (isDepositing)
            {
                if (!string.IsNullOrEmpty(enteredAmount))
                {
                    int amount = 0;
                    int atmFeeAmount = 0;
                    // Same floored fee as for withdrawals: 400 at location 6 gives 20.
                    atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount) * atmFee);

                    if (!isShowAtmFee)
                    {
                        ShowATMFee(atm, atmFeeAmount);
                    }
                    else if (isAdWatched)
                    {
                        DepositAmount(atm, amount, atmFeeAmount, atmFee);
                    }
                    else if (isPay)
                    {
                        DepositAmount(atm, amount, atmFeeAmount, atmFee);
                    }
                    else
                    {
                        InstantiateVideoWarning();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The fee-free path used after the rewarded ad. It skips the fee panel and calls the
    /// transaction with a fee fraction of 0, so the floored fee recomputed inside is 0 and the full
    /// amount moves. Withdrawing 250 this way credits the wallet with 250.
    /// </summary>
    public void OnBtnADEnterClick()
    {
        SoundManager.instance.PlaySingle(atmEnterSound);
        if (isWithdrawing || isDepositing)
        {
            float atmFee = CalculateAtmFee(GameManager.Instance.playerData.LocationID);
            GameObject atm = GameObject.Find("ATM");
            if (isWithdrawing)
            {
                if (!string.IsNullOrEmpty(enteredAmount))
                {
                    int amount = 0;
                    int atmFeeAmount = 0;
                    // This value is replaced inside WithDrawAmount, which recomputes the fee from
                    // the 0 fraction.
                    atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount));
                    WithDrawAmount(atm, amount, atmFeeAmount, 0);
                }
            }
            else if (isDepositing)
            {
                if (!string.IsNullOrEmpty(enteredAmount))
                {
                    int amount = 0;
                    int atmFeeAmount = 0;
                    atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount));
                    DepositAmount(atm, amount, atmFeeAmount, 0);
                }
            }
        }
    }

    /// <summary>
    /// Offers two ways past the fee: child 1 watches a video and child 2 pays. The panel is named
    /// VideoPanel so that either choice can destroy it by name.
    /// </summary>
    void InstantiateVideoWarning()
    {
        GameObject obj = Instantiate(AtmVideoPrefab);
        obj.transform.SetParent(myCanvas.transform);
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(delegate { VideoPanelWatchVideo(); });
        obj.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { VideoPanelPay(); });
        obj.name = "VideoPanel";
    }

    void VideoPanelWatchVideo()
    {
        WatchATMVideo();
        Destroy(GameObject.Find("VideoPanel"));
    }

    /// <summary>
    /// isPay must be set before calling OnBtnEnterClick again. Since isShowAtmFee is already true,
    /// that call reaches the paid branch and charges the fee.
    /// </summary>
    void VideoPanelPay()
    {
        isPay = true;
        OnBtnEnterClick();
        Destroy(GameObject.Find("VideoPanel"));
    }

    /// <summary>
    /// Marks the fee as shown, fills in child 11's fee amount and percentage (the fee fraction
    /// times 100), and hides children 12 and 13. Listeners on child 11's button are removed before
    /// one is added, so repeated shows do not stack WatchATMVideo calls.
    /// </summary>
    void ShowATMFee(GameObject atm, int atmFeeAmount)
    {
        isShowAtmFee = true;
        atm.transform.GetChild(11).gameObject.SetActive(true);
        atm.transform.GetChild(11).transform.GetChild(1).Find("ATMFeeAmount").GetComponent<Text>().text = string.Empty + atmFeeAmount;
        atm.transform.GetChild(11).transform.GetChild(1).Find("ATMFeeText").GetComponent<Text>().text = "(" + CalculateAtmFee(GameManager.Instance.playerData.LocationID) * 100 + "%)";
        atm.transform.GetChild(12).gameObject.SetActive(false);
        atm.transform.GetChild(13).gameObject.SetActive(false);
        atm.transform.GetChild(11).transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
        atm.transform.GetChild(11).transform.GetChild(2).GetComponent<Button>().onClick.AddListener(delegate { WatchATMVideo(); });
    }

    void WatchATMVideo()
    {
        print("Inside watch atm video");
        ShowATMAd();
    }

    /// <summary>
    /// Shows the ad only when the rewardedVideo placement is ready. Otherwise nothing happens and
    /// the flags stay as they were.
    /// </summary>
    public void ShowATMAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleATMResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Finished sets isAdWatched and runs the fee-free transaction, and Failed also runs the
    /// fee-free transaction. Skipped leaves the transaction pending.
    /// </summary>
    void HandleATMResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                isAdWatched = true;
                OnBtnADEnterClick();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                OnBtnADEnterClick();
                break;
        }
    }

    /// <summary>
    /// Parses enteredAmount itself; the moneyAmount argument only serves as the out target. On
    /// success the bank loses the full amount and the wallet gains it minus the floored fee:
    /// withdrawing 250 from a bank of 1000 at 3% leaves 750 and adds 243 to the wallet. Every
    /// outcome ends by clearing the five flags, so the next operation needs a fresh mode button
    /// press.
    /// </summary>
    void WithDrawAmount(GameObject atm, int moneyAmount, int atmFeeAmount, float atmFee)
    {
        SoundManager.instance.PlaySingle(atmWithdrawSound);
        Debug.Log("OLD AMOUNTS :" + GameManager.Instance.playerData.BankAmount + " " + GameManager.Instance.playerData.WalletAmount);
        if (int.TryParse(enteredAmount, out moneyAmount))
        {
            // A bank balance of zero is rejected, even when the entered amount is zero.
            if (GameManager.Instance.playerData.BankAmount >= moneyAmount && GameManager.Instance.playerData.BankAmount != 0)
            {
                GameManager.Instance.playerData.BankAmount -= moneyAmount;
                atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount) * atmFee);
                GameManager.Instance.playerData.WalletAmount += moneyAmount - atmFeeAmount;
                Debug.Log("NEW AMOUNTS :" + GameManager.Instance.playerData.BankAmount + " " + GameManager.Instance.playerData.WalletAmount);
                StopCoroutine("BlinkingLine");
                GameManager.Instance.UpdateWalletDisplay();
                enteredAmount = null;
                // Each successful transaction stamps the time and raises AtmLevel by one, up to a
                // cap of 3, before the data is pushed.
                GameManager.Instance.playerData.AtmLevelTime = DateTime.UtcNow;
                if (GameManager.Instance.playerData.AtmLevel != 3)
                {
                    GameManager.Instance.playerData.AtmLevel++;
                }
                GameManager.Instance.server.SetData();
            }
            else
            {
                SoundManager.instance.PlaySingle(atmErrorSound);
                StopCoroutine("BlinkingLine");
            }

            // After any attempt whose amount parsed, successful or not, this hides the fee panel
            // (child 11) and shows child 14.
            atm.transform.GetChild(11).gameObject.SetActive(false);
            atm.transform.GetChild(14).gameObject.SetActive(true);
            // ATMBankAmountText shows the unformatted balance here, unlike the K-formatted mode
            // screens.
            GameObject.Find("ATMBankAmountText").GetComponent<Text>().text = string.Empty + GameManager.Instance.playerData.BankAmount;
        }
        else
        {
            SoundManager.instance.PlaySingle(atmErrorSound);
            StopCoroutine("BlinkingLine");
        }
        isWithdrawing = false;
        isDepositing = false;
        isAdWatched = false;
        isPay = false;
        isShowAtmFee = false;

    }

    /// <summary>
    /// The deposit counterpart: the wallet loses the full amount and the bank gains it minus the
    /// floored fee. Depositing 400 at location 6 costs floor(20) = 20, so the wallet drops by 400
    /// and the bank rises by 380. Flags are cleared on every outcome, as in WithDrawAmount.
    /// </summary>
    void DepositAmount(GameObject atm, int moneyAmount, int atmFeeAmount, float atmFee)
    {
        SoundManager.instance.PlaySingle(atmDepostiSound);
        Debug.Log("OLD AMOUNTS :" + GameManager.Instance.playerData.BankAmount + " " + GameManager.Instance.playerData.WalletAmount);
        if (int.TryParse(enteredAmount, out moneyAmount))
        {
            if (GameManager.Instance.playerData.WalletAmount >= moneyAmount - atmFee && GameManager.Instance.playerData.WalletAmount != 0)
            {
                atmFeeAmount = Mathf.FloorToInt(float.Parse(enteredAmount) * atmFee);
                GameManager.Instance.playerData.BankAmount += moneyAmount - atmFeeAmount;
                GameManager.Instance.playerData.WalletAmount -= moneyAmount;
                Debug.Log("NEW AMOUNTS :" + GameManager.Instance.playerData.BankAmount + " " + GameManager.Instance.playerData.WalletAmount);
                StopCoroutine("BlinkingLine");
                GameManager.Instance.UpdateWalletDisplay();
                enteredAmount = null;
                // Same time stamp and capped level increase as a successful withdrawal.
                GameManager.Instance.playerData.AtmLevelTime = DateTime.UtcNow;
                if (GameManager.Instance.playerData.AtmLevel != 3)
                {
                    GameManager.Instance.playerData.AtmLevel++;
                }
                GameManager.Instance.server.SetData();
            }
            else
            {
                SoundManager.instance.PlaySingle(atmErrorSound);
                StopCoroutine("BlinkingLine");
            }
            atm.transform.GetChild(11).gameObject.SetActive(false);
            atm.transform.GetChild(14).gameObject.SetActive(true);
            GameObject.Find("ATMBankAmountText").GetComponent<Text>().text = string.Empty + GameManager.Instance.playerData.BankAmount;
        }
        else
        {
            SoundManager.instance.PlaySingle(atmErrorSound);
            StopCoroutine("BlinkingLine");
        }

        isWithdrawing = false;
        isDepositing = false;
        isAdWatched = false;
        isPay = false;
        isShowAtmFee = false;
    }

    IEnumerator BlinkingLine()
    {
        while (isWithdrawing)
        {
            yield return new WaitForSeconds(0.4f);
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text + "|";
            yield return new WaitForSeconds(0.4f);
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = string.Empty + enteredAmount;
        }
        while (isDepositing)
        {
            yield return new WaitForSeconds(0.4f);
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text + "|";
            yield return new WaitForSeconds(0.4f);
            GameObject.Find("ATMEnteredAmount").GetComponent<Text>().text = string.Empty + enteredAmount;
        }
    }

    void TicketGenerator()
    {
        if (ticketInstance.transform.name == "Ticket1" || ticketInstance.transform.name == "Ticket2")
        {
            ticketType = 1;
            maxYourNumbers = 5;
            maxTicketNumbers = 16;
        }
        else if (ticketInstance.transform.name == "Ticket3")
        {
            ticketType = 2;
            maxYourNumbers = 3;
            maxTicketNumbers = 12;
        }
        else if (ticketInstance.transform.name == "Ticket4")
        {
            ticketType = 3;
            maxYourNumbers = 3;
            maxTicketNumbers = 16;
        }


        //Your Numbers
        string yourNumbersString = string.Empty;
        Text yourNumbersText = GameObject.Find("WinningNumbers").GetComponent<Text>();

        for (int i = 0; i < maxYourNumbers; i++)
        {
            int randomNumber = UnityEngine.Random.Range(1, 31);
            while (yourNumbers.Contains(randomNumber))
            {
                randomNumber = UnityEngine.Random.Range(1, 31);
            }
            yourNumbers[i] = randomNumber;
            if (i == 2 && ticketType == 1)
            {
                yourNumbersString += "\n";
            }
            yourNumbersString = yourNumbersString + yourNumbers[i] + "  ";
            Debug.Log(yourNumbersString);
        }

        yourNumbersText.text = yourNumbersString;

        //YOUR TICKET
        string yourTicketsString = string.Empty;
        Text yourTicketText = GameObject.Find("Numbers").GetComponent<Text>();

        //LOSS TICKET
        if (!winningTicket)
        {
            for (int i = 0; i < maxTicketNumbers; i++)
            {
                int randomNumber = UnityEngine.Random.Range(1, 31);
                while (yourNumbers.Contains(randomNumber) || winningNumbers.Contains(randomNumber))
                {
                    randomNumber = UnityEngine.Random.Range(1, 31);
                }
                Debug.Log(randomNumber);
                winningNumbers[i] = randomNumber;
                if (i % 4 == 0 && i != 0)
                {
                    yourTicketsString += "\n";
                }
                if (randomNumber < 10)
                {
                    yourTicketsString = yourTicketsString + "  " + winningNumbers[i] + "   ";
                }
                else
                {
                    yourTicketsString = yourTicketsString + winningNumbers[i] + "   ";
                }
                Debug.Log(yourTicketsString);
            }
            yourTicketText.text = yourTicketsString;
        }
        //WINNING TICKET
        else
        {
            for (int i = 0; i < maxTicketNumbers; i++)
            {
                int randomNumber = UnityEngine.Random.Range(1, 31);
                while (yourNumbers.Contains(randomNumber) || winningNumbers.Contains(randomNumber))
                {
                    randomNumber = UnityEngine.Random.Range(1, 31);
                }
                Debug.Log(randomNumber);
                winningNumbers[i] = randomNumber;
            }
            int randomIndex = UnityEngine.Random.Range(0, maxTicketNumbers);
            for (int i = 0; i < maxYourNumbers; i++)
            {
                while (yourNumbers.Contains(winningNumbers[randomIndex]))
                {
                    randomIndex = UnityEngine.Random.Range(0, maxTicketNumbers);
                }
                winningNumbers[randomIndex] = yourNumbers[i];
            }

            for (int i = 0; i < maxTicketNumbers; i++)
            {
                if (i % 4 == 0 && i != 0)
                {
                    yourTicketsString += "\n";
                }
                if (winningNumbers[i] < 10)
                {
                    yourTicketsString = yourTicketsString + "  " + winningNumbers[i] + "   ";
                }
                else
                {
                    yourTicketsString = yourTicketsString + winningNumbers[i] + "   ";
                }
                Debug.Log(yourTicketsString);
            }
            yourTicketText.text = yourTicketsString;
        }
    }

    public void OnBtnInfoOkClick()
    {
        infoPanel.SetActive(false);
    }

    /// <summary>
    /// Shows the server's money_taken string in the active StolenCashText, found by name.
    /// </summary>
    public void OnRobberyTick(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
        string stolenCash = (string)arg.json["money_taken"];
        GameObject.Find("StolenCashText").GetComponent<Text>().text = stolenCash;
    }

    /// <summary>
    /// Makes the same display update for the victim and also stores the amount in moneyTillGunfight
    /// for the gunfight handlers. The string must parse as an int.
    /// </summary>
    public void OnRobberyTickVictim(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
        string stolenCash = (string)arg.json["money_taken"];
        GameObject.Find("StolenCashText").GetComponent<Text>().text = stolenCash;
        _instance.moneyTillGunfight = int.Parse(stolenCash);
    }

    public void OnRobberyStartError(System.Object sender, System.EventArgs e)
    {
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log(arg.json.ToString());
    }

    /// <summary>
    /// Plays one of the first four car clips (index 0 to 3), then waits 10 to 19 seconds, so
    /// carSounds needs at least four entries.
    /// </summary>
    IEnumerator PlayCarSound()
    {
        while (true)
        {
            SoundManager.instance.PlaySingle2(carSounds[UnityEngine.Random.Range(0, 4)]);
            yield return new WaitForSeconds(UnityEngine.Random.Range(10, 20));
        }
    }

    /// <summary>
    /// Acts only in the gas station scene and only when the player holds HotCash. A positive time
    /// schedules the countdown through the burnTimer flag, which Update consumes; zero or less
    /// destroys the HotCash object at once.
    /// </summary>
    void OnGetBurnTime(System.Object sender, System.EventArgs e)
    {
        if (Application.loadedLevelName == "scn_gas_station")
        {
            JsonEventArg arg = (JsonEventArg)e;
            Debug.Log(arg.json.ToString());

            burnTime = arg.json["time"].AsInt;


            if (GameManager.Instance.playerData.HotCash > 0)
            {
                if (burnTime > 0)
                {
                    burnTimer = true;
                }
                else
                {
                    Destroy(GameObject.FindGameObjectWithTag("HotCash"));
                }
            }
        }
    }

    /// <summary>
    /// Counts down once per second, decrementing before drawing, so a start of 3 shows 2s, then 1s,
    /// then clears. Zero components are left out: 3725 becomes 3724, shown as 1h2m4s. When seconds
    /// hits 0 the label is empty, HotCash is destroyed and seconds is set to -1 to end the loop.
    /// </summary>
    IEnumerator StartBurnTimer(int seconds)
    {
        while (seconds>=0)
        {
            seconds--;
            burnTime = seconds;
            GameObject hotCash = GameObject.FindGameObjectWithTag("HotCash");
            TimeSpan delta = TimeSpan.FromSeconds(burnTime);
            string displayTime = string.Empty;
            if (delta.Hours > 0)
            {
                displayTime = displayTime + delta.Hours.ToString() + "h";
            }
            if (delta.Minutes > 0)
            {
                displayTime = displayTime + delta.Minutes.ToString() + "m";
            }
            if (delta.Seconds > 0)
            {
                displayTime = displayTime + delta.Seconds.ToString() + "s";
            }
            hotCash.transform.GetChild(3).GetComponent<Text>().text = displayTime;

            if (seconds == 0)
            {
                Destroy(GameObject.FindGameObjectWithTag("HotCash"));
                StopCoroutine("StartBurnTimer");
                seconds = -1;
            }
            yield return new WaitForSeconds(1);
        }
    }

	/// <summary>
	/// Opens the IAP panel, centred under the MainCanvas-tagged object, with scale reset to 1; no
	/// buttons are wired here.
	/// </summary>
	public void OnTestPurchase() {
		// open the panel
		GameObject iapPrefInstance = Instantiate (iapPrefab);
		iapPrefInstance.transform.SetParent (GameObject.FindGameObjectWithTag ("MainCanvas").transform);
		iapPrefInstance.transform.localScale = new Vector3 (1, 1, 1);
		iapPrefInstance.transform.localPosition = new Vector3 (0, 0, 0);
	}
}
