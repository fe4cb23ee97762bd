/*
 * Runs the pawn shop scene, where the player buys cars and houses, takes and repays loans against
 * owned items, opens the black market by bribing or by watching rewarded videos, and launders hot
 * cash into the wallet. Start subscribes this component's handlers to the shared main event
 * manager and only then asks the server for inventory, loans and burn time; each reply arrives as
 * an event that refreshes the cached lists and counters, and OnDestroy removes the same handlers.
 * Button handlers read and change GameManager.Instance.playerData directly and then call
 * server.SetData to save it. Update polls every frame to redraw the trust meter, swap the hot-cash
 * panels and relabel the loan carousels. Values that differ by shop, such as open windows, meter
 * size, bribe cost and loan percentage, are picked by LocationID 1 to 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.Advertisements;
using Random = UnityEngine.Random;

/// <summary>
/// MonoBehaviour for the pawn shop scene. Its state lives partly here and partly in
/// GameManager.Instance.playerData. The collateral-selection fields below must be reset together
/// (see ClearLoanVariables and InstantiateItems) whenever the collateral rows are rebuilt.
/// </summary>
public class PawnShop : MonoBehaviour
{

    #region FieldsAndProps

    /// <summary>
    /// Targets of the blink and eyebrow triggers fired by the bubble, blink and button handlers.
    /// </summary>
    public Animator nephewAnimator;
    public Animator tommyAnimator;
    /// <summary>
    /// OnGetInventoryOk replaces these five lists with references to the matching playerData lists.
    /// Until the first inventory reply they hold whatever the inspector assigned, so any code that
    /// reads `items` before then sees that list instead.
    /// </summary>
    public List<InventoryItem> cars;
    public List<InventoryItem> houses;
    public List<InventoryItem> guns;
    public List<InventoryItem> masks;
    public List<InventoryItem> items;

    [Header("Cars")]
    public GameObject carScroll;
    public GameObject buyCarPanel;
    public Text buyCarText;
    /// <summary>
    /// When nonzero, OnAddInventoryItemOk subtracts the matching car price from the wallet and
    /// updates the "Car{level}QTY" label. ClearBuying sets it back to 0.
    /// </summary>
    public int buyCarLevel;

    [Header("Houses")]
    public GameObject houseScroll;
    public GameObject buyHousePanel;
    public Text buyHouseText;
    /// <summary>
    /// When nonzero, OnAddInventoryItemOk subtracts the matching House1..House5 price and updates
    /// the "House{level}QTY" label. ClearBuying sets it back to 0.
    /// </summary>
    public int buyHouseLevel;

    [Header("Other")]
    public GameObject loansDisplay;
    public GameObject loanPayOffDispaly;
    public GameObject loanPaymentDue;
    public GameObject loanPayOff;
    public GameObject maskDisplay;
    public GameObject gunsDisplay;
    public GameObject buyMaskPanel;
    /// <summary>
    /// Mask level 1 to 3 chosen for purchase, and 0 when none is pending. OnAddInventoryItemOk maps
    /// it to Mask1Price..Mask3Price.
    /// </summary>
    public int buyMaskLevel;
    public GameObject buyGunPanel;
    /// <summary>
    /// Gun level 1 to 3 chosen for purchase. OnAddInventoryItemOk maps it one step up, to
    /// Gun2Price..Gun4Price.
    /// </summary>
    public int buyGunLevel;

    public GameObject bribeBottomPanel;
    public GameObject hotCashBribeBottomPanel;
    public GameObject noHotCashBribeBottomPanel;
    /// <summary>
    /// TrustMeterIndicator scales this bar on X to meter divided by the location's maximum, so 0
    /// gives an empty bar and the maximum gives a full one.
    /// </summary>
    public RectTransform trustMeter;
    public Text trustMeterText;
    public Text closingTimeText;
    /// <summary>
    /// TrustMeterIndicator and the bribe flow keep exactly one of these two active: closed while
    /// the black market is shut, open while its timed window runs.
    /// </summary>
    public GameObject closedDisplay;
    public GameObject openDisplay;

    public Slider bribeAmountSlider;
    /// <summary>
    /// OnBtnLaunderClick sets maxValue to 0 each time the launder view opens. The amount actually
    /// laundered comes from launderValueText, not from this slider.
    /// </summary>
    public Slider launderAmountSlider;
    public GameObject launderPanel;
    [Header("Loans")]
    private int totalMCV;
    private int loanAmount1;
    private int loanAmount2;
    private int loanAmount3;
    private int collateral1;
    private int collateral2;
    private int collateral3;
    public Text loanAmount1Label;
    public Text loanAmount2Label;
    public Text loanAmount3Label;
    public Text collateral1Label;
    public Text collateral2Label;
    public Text collateral3Label;
    public GameObject loanPanel;
    public Text loanValueLabel;
    public Text collateralReqLabel;
    private int paidCollateral;
    public GameObject itemLoans;
    private int selectedLoan;
    public GameObject moreCollateralSign;
    public GameObject myLoansPanel;


    /// <summary>
    /// Copy of loanAmount taken in ConfirmTakeLoan. OnAddLoanOk credits the wallet from this copy,
    /// so later edits to loanAmount after the request is sent do not change what is credited.
    /// </summary>
    private int takenLoanAmount;

    //Item Loans
    public GameObject itemMyLoans;


    public GameObject repayLoanPanel;
    /// <summary>
    /// loanToRepay and loanAmountToRepay carry the payoff from OnBtnPayOffLoanConfirmClick to
    /// OnDeleteLoanOk. The wallet is only charged once the server confirms the deletion.
    /// </summary>
    private int loanToRepay;
    private int loanAmountToRepay;
    /// <summary>
    /// Set by the payoff confirm click. OnDeleteLoanOk applies the deduction only while this is
    /// true and then clears it.
    /// </summary>
    private bool loanRepay;



    [Header("Speech Bubbles")]
    public GameObject bubbleTommy;
    public Text bubbleTommyText;
    public GameObject bubbleTommyTakeLoan;
    public GameObject bubbleTommyBuy;
    public GameObject bubbleNephew;
    public Text bubbleNephewText;


    [Header("Audio")]
    public AudioClip pawnshopBackgroundMusic;
    public AudioClip bribeMarketOpen;
    public AudioClip bribeMeter1;
    public AudioClip bribeMeter2;
    public AudioClip bribeMeter3;

    public AudioClip smallPurchase;
    public AudioClip bigPurchase;

    [Header("Empty Cards Images")]
    public Sprite car1Sprite;
    public Sprite car2Sprite;
    public Sprite car3Sprite;
    public Sprite car4Sprite;
    public Sprite car5Sprite;
    public Sprite house1Sprite;
    public Sprite house2Sprite;
    public Sprite house3Sprite;
    public Sprite house4Sprite;
    public Sprite house5Sprite;
    public Sprite gun1Sprite;
    public Sprite gun2Sprite;
    public Sprite gun3Sprite;
    public Sprite mask1Sprite;
    public Sprite mask2Sprite;
    public Sprite mask3Sprite;


    [Header("Finance Items")]
    public GameObject financePanel;
    public GameObject payFinancePanel;
    public GameObject payFinanceButton;
    public GameObject terminateFinancePanel;
    public GameObject terminateFinanceButton;
    public GameObject terminateFinanceButtonGray;
    public GameObject financedText;
    [Header("Item Prefabs")]
    public GameObject car2Prefab;
    public GameObject car3Prefab;
    public GameObject car4Prefab;
    public GameObject car5Prefab;
    public GameObject house1Prefab;
    public GameObject house2Prefab;
    public GameObject house3Prefab;
    public GameObject house4Prefab;
    public GameObject house5Prefab;
    public GameObject gun2Prefab;
    public GameObject gun3Prefab;
    public GameObject gun4Prefab;
    public GameObject mask1Prefab;
    public GameObject mask2Prefab;
    public GameObject mask3Prefab;
    public GameObject contentLoanItems;
    public Text loansOwnedText;
    public Text loansPawnedText;

    public GameObject scrollSnapObject;
    /// <summary>
    /// Snap scroller over contentLoanItems, cached in Start. Its _currentPage indexes a child whose
    /// name is the item's subtype number, which OnBtnSelectItemClick and Update parse with
    /// int.Parse.
    /// </summary>
    private ScrollSnapRect scrollSnap;
    /// <summary>
    /// While true, Update skips refreshing the owned/pawned labels. Update clears it whenever the
    /// snap scroller reports it is lerping.
    /// </summary>
    private bool stop;
    /// <summary>
    /// Snap scroller over contentOutstandingLoans. Its current page picks the loan card whose name
    /// is a loanID, which Update stores in loanDueId.
    /// </summary>
    public ScrollSnapRect scrollSnapLoansPay;
    [Header("Trust")]
    private TimeSpan pawnShop1OpenTime = new TimeSpan(1, 0, 0);
    private TimeSpan pawnShop2OpenTime = new TimeSpan(0, 0, 45, 0);
    private TimeSpan pawnShop3OpenTime = new TimeSpan(0, 0, 30, 0);
    private TimeSpan pawnShop4OpenTime = new TimeSpan(0, 0, 15, 0);
    private TimeSpan pawnShop5OpenTime = new TimeSpan(0, 0, 5, 0);

    /// <summary>
    /// One-shot flags. OnGetInventoryOk checks each one after the next inventory reply, shows the
    /// matching bubble and finance buttons, and then resets it to false.
    /// </summary>
    public bool financeOk;
    public bool financePaymentOk;
    public bool financeTerminateOk;


    /// <summary>
    /// itemIDs of the items chosen as collateral for the loan being built. OnBtnSelectItemClick
    /// adds to it, RemoveFromContentCollateral removes from it, and ConfirmTakeLoan sends it with
    /// AddLoan. Every rebuild of the collateral list clears it.
    /// </summary>
    private List<int> pawnedItems = new List<int>();

    public Color32 fontColorGreen = new Color32(36, 58, 36, 255);


    [Header("LoansNEW")]
    public Sprite levl2Banner, levl3Banner, levl4Banner, levl5Banner, levlXBanner;
    public GameObject itemToPawnPrefab, loansContainerPrefab;
    /// <summary>
    /// toPawnItemCount is the number of collateral rows, loanAmount is the running loan total shown
    /// in LoanAmountText, and itemNumber is the subtype of the last selected or removed item, which
    /// is also used as row names.
    /// </summary>
    private int toPawnItemCount, loanAmount, itemNumber;
    /// <summary>
    /// References into the newest collateral row, set by ItemSelectSetup so that
    /// OnBtnSelectItemClick can fill in the banner, type and price right after creating it.
    /// </summary>
    private Image cloneImageBanner;
    private Text cloneBannerText,clonePriceText,loanAmountDisplayText;
    /// <summary>
    /// Fraction of an item's price the current shop lends. ItemSelectSetup refreshes it from
    /// LoanPrecentage1..5. For example, a price of 8000 at 0.25 adds 2000 to the loan.
    /// </summary>
    private float pawnShopPrecentage;
  

    public GameObject contentOutstandingLoans, bubbleTommyDuePaymentLoan, bubbleTommyPayOffLoan;
    public Text videoNumberText;
    public GameObject videoPanel;


    public GameObject NextPaymentDueText;

    #endregion





    #region ItemLoans

    /// <summary>
    /// loanID of the loan card on the current page of the outstanding-loans carousel. Update
    /// refreshes it each frame while those panels show, and the payment and payoff buttons act on
    /// it.
    /// </summary>
    int loanDueId;
    /// <summary>
    /// Per-subtype count of items already added as collateral in the current selection.
    /// item2..item10 track subtypes 2..10, and item11..item16 track subtypes 12..17. Each value is
    /// also the index of the next unpawned item of that subtype to take, so it must stay in step
    /// with pawnedItems.
    /// </summary>
    int item1PawnedCount;
    int item2PawnedCount;
    int item3PawnedCount;
    int item4PawnedCount;
    int item5PawnedCount;
    int item6PawnedCount;
    int item7PawnedCount;
    int item8PawnedCount;
    int item9PawnedCount;
    int item10PawnedCount;
    int item11PawnedCount;
    int item12PawnedCount;
    int item13PawnedCount;
    int item14PawnedCount;
    int item15PawnedCount;
    int item16PawnedCount;
    /// <summary>
    /// Counts of owned items per subtype that are neither pawned nor financed, filled by
    /// CountItems, IsCarOwned and IsHouseOwned. OnBtnSelectItemClick uses them as the cap on how
    /// many of each subtype can be pawned.
    /// </summary>
    int house1CounterLoans;
    int house2CounterLoans;
    int house3CounterLoans;
    int house4CounterLoans;
    int house5CounterLoans;
    /// <summary>
    /// CountItems never assigns car1CounterLoans, so it stays 0 and subtype 1 never appears in the
    /// collateral carousel.
    /// </summary>
    int car1CounterLoans;
    int car2CounterLoans;
    int car3CounterLoans;
    int car4CounterLoans;
    int car5CounterLoans;
    int gun1CounterLoans;
    int gun2CounterLoans;
    int gun3CounterLoans;
    int mask1CounterLoans;
    int mask2CounterLoans;
    int mask3CounterLoans;
    bool timeOver = false;

    # endregion

    #region IAP

    [Header("IAP")]
    public GameObject iapPrefab;

    #endregion
    /// <summary>
    /// Count of loans at this shop whose loanTime has passed, computed in OnGetInventoryOk and
    /// shown on LoanButton's counter. OnLoanPayment decrements it after each interest payment.
    /// </summary>
    int loanInterestDueCounter;

    public GameObject LoanButton, ButtonNext, ButtonPrev, BubbleTakeLoan, LoansPayOff;

    /// <summary>
    /// Passed into InstantiateItems, which only reassigns its own parameter, so this field itself
    /// is never set by the shown code.
    /// </summary>
    GameObject clone;

    /// <summary>
    /// Number of this shop's loans whose loanTime is in the past, recounted on each Loans click to
    /// choose between the interest-due view and the payoff view.
    /// </summary>
    int paymentDueCounter;


    public GameObject contentCollateral, bubbleSonPopup;


    /// <summary>
    /// Subtypes with at least one pawned house or car, appended to by GetPawnedItems. That method
    /// never clears them, so each call adds entries again.
    /// </summary>
    private List<ItemSubType> PawnedHouses = new List<ItemSubType>();
    private List<ItemSubType> PawnedCars = new List<ItemSubType>();
    /// <summary>
    /// Collateral rows in the order they were added. ItemSelectSetup re-parents them newest first,
    /// RemoveFromContentCollateral drops a row, and ClearBottomPanel empties the list without
    /// destroying the rows.
    /// </summary>
    private List<GameObject> loanItemList = new List<GameObject>();
    private float lastPosition = 88.0f;


    /// <summary>
    /// Unpressed sprites that ClearBottomPanel restores on the six category buttons. Each click
    /// handler swaps its own button to the pressed sprite from its spriteState.
    /// </summary>
    public Sprite HouseBtnImg, CarBtnImg, LoanBtnImg, LaunderBtnImg, MasksBtnImg, GunsBtnImg;
    public Button HouseBtn, CarBtn, LoanBtn, LaunderBtn, MasksBtn, GunsBtn;

    public GameObject NewLaunderPanel, AdjustLaunderPanel, SonLaunderNowPanel;
    public Text launderValueText;
    /// <summary>
    /// Upper bound for the launder amount, captured as the current HotCash when the adjust panel
    /// opens. OnLaunderMaxVal writes it into launderValueText.
    /// </summary>
    private int MaxLaunderValue;
    private int MinLaunderValue;

    public Text VideoWatchedCountText;
    /// <summary>
    /// Seconds value read from the BurnTimeOk reply. burnTimer is set while hot cash is held and
    /// burnTime is above 0.
    /// </summary>
    private int burnTime;
    private bool burnTimer;

    /// <summary>
    /// Set by OnGetBurnTime when the burn time reaches 0. Update turns it into a StopAllCoroutines
    /// call on the main loop and clears it, which cancels every running coroutine of this
    /// component, including loan card building and CashAnimation.
    /// </summary>
    private bool stopRoutines;

    #region Awake / Start / unity funcs
    /// <summary>
    /// Forces landscape and starts this scene's music as soon as the object wakes, before Start
    /// sends any server requests.
    /// </summary>
    private void Awake()
    {
        Screen.orientation = ScreenOrientation.Landscape;
        var loanList = GameManager.Instance.playerData.Masks;
        SoundManager.instance.PlayMusic(pawnshopBackgroundMusic);
    }

    /// <summary>
    /// The order matters here: the handlers are registered before GetInventory, GetLoans and
    /// GetBurnTime are sent, so their replies cannot arrive with no listener. The trust meter is
    /// drawn once before the first Update.
    /// </summary>
    private void Start()
    {

        GenerateHandlers();
        print("Calling animations.");
        // Invoke with a 0 second delay runs the nephew greeting on a later frame rather than
        // inside Start. By then bubbleTommyText, assigned two statements below, is already set for
        // StartTommyBubbles.
        Invoke("StartingBubbles", 0.0f);
        //Tommy Speaking
        bubbleTommyText = bubbleTommy.transform.Find("Text").GetComponent<Text>();
        //Nephew Speaking
        bubbleNephewText = bubbleNephew.GetComponent<Text>();
        //Trust System
        TrustMeterIndicator();

        // The int overload of Random.Range excludes its maximum, so each character blinks once
        // after 2 to 7 seconds. Nothing schedules the blink again.
        Invoke("NephewBlink", Random.Range(2, 8));
        Invoke("TommyBlink", Random.Range(2, 8));

        GameManager.Instance.server.GetInventory();
        GameManager.Instance.server.GetLoans();
        GameManager.Instance.server.GetBurnTime();

        scrollSnap = scrollSnapObject.GetComponent<ScrollSnapRect>();
        // For Popup Hot Cash
        InitiateHotCash();
    }

    /// <summary>
    /// Every event subscribed here has a matching unsubscribe in OnDestroy. Add or remove handlers
    /// in both places, or the manager keeps calling into a destroyed scene.
    /// </summary>
    private void GenerateHandlers()
    {
        GameManager.Instance.mainEventManager.GetInventoryOk += OnGetInventoryOk;
        GameManager.Instance.mainEventManager.GetInventoryError += OnGetInventoryError;
        GameManager.Instance.mainEventManager.AddInventoryItemOk += OnAddInventoryItemOk;
        GameManager.Instance.mainEventManager.AddInventoryItemError += OnAddInventoryItemError;
        GameManager.Instance.mainEventManager.AddLoanOk += OnAddLoanOk;
        GameManager.Instance.mainEventManager.DeleteLoanOk += OnDeleteLoanOk;
        GameManager.Instance.mainEventManager.DeleteLoanError += OnDeleteLoanError;
        GameManager.Instance.mainEventManager.LoanPaymentOk += OnLoanPayment;
        GameManager.Instance.mainEventManager.LoanPaymentError += OnLoanPaymentError;
        GameManager.Instance.mainEventManager.BurnTimeOk += OnGetBurnTime;
        GameManager.Instance.mainEventManager.CashLaundered += OnCashLaundered;
        GameManager.Instance.mainEventManager.CheckLocker += OnCheckLocker;
        GameManager.Instance.mainEventManager.AddCoinOK += OnAddCoin;
    }

    /// <summary>
    /// With HotCash above 0, the hot-cash object is created only if HotCashManager reports more
    /// than 2 units of burn time left; otherwise nothing changes. With no hot cash, any existing
    /// object is destroyed.
    /// </summary>
    public void InitiateHotCash()
    {
        if (GameManager.Instance.playerData.HotCash > 0)
        {
            print("PAWNSHOP public void InitiateHotCash ()  if (GameManager.Instance.playerData.HotCash > 0)+ hotcash " + GameManager.Instance.playerData.HotCash);

            if (HotCashManager._instance.burnTime > 2)
            {
                HotCashManager._instance.InstantiateHotCash();
            }

        }
        else
        {
            print("no hot cash ??");
            HotCashManager._instance.DestroyExistingHotCash();
        }
    }

   

    /// <summary>
    /// Removes the same handlers that GenerateHandlers added and stops the music. The
    /// NullReferenceException catch covers the case where the GameManager, its event manager or the
    /// SoundManager is already gone while the scene unloads; it is only logged.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            GameManager.Instance.mainEventManager.GetInventoryOk -= OnGetInventoryOk;
            GameManager.Instance.mainEventManager.GetInventoryError -= OnGetInventoryError;
            GameManager.Instance.mainEventManager.AddInventoryItemOk -= OnAddInventoryItemOk;
            GameManager.Instance.mainEventManager.AddInventoryItemError -= OnAddInventoryItemError;
            GameManager.Instance.mainEventManager.AddLoanOk -= OnAddLoanOk;
            GameManager.Instance.mainEventManager.DeleteLoanOk -= OnDeleteLoanOk;
            GameManager.Instance.mainEventManager.DeleteLoanError -= OnDeleteLoanError;
            GameManager.Instance.mainEventManager.LoanPaymentOk -= OnLoanPayment;
            GameManager.Instance.mainEventManager.LoanPaymentError -= OnLoanPaymentError;
            GameManager.Instance.mainEventManager.BurnTimeOk -= OnGetBurnTime;
            GameManager.Instance.mainEventManager.CashLaundered -= OnCashLaundered;
            GameManager.Instance.mainEventManager.CheckLocker -= OnCheckLocker;
            GameManager.Instance.mainEventManager.AddCoinOK -= OnAddCoin;
            SoundManager.instance.musicSource.Stop();
        }
        catch (NullReferenceException ex)
        {
            Debug.Log(ex);
        }
    }


    #endregion

    #region test
    /// <summary>
    /// Opens the in-app purchase popup as a child of the object tagged MainCanvas. Scale and local
    /// position are reset after parenting so the popup sits centred at its prefab size.
    /// </summary>
    public void OnTestPurchase()
    {

        GameObject popUp = Instantiate(iapPrefab);
        popUp.transform.SetParent(GameObject.FindGameObjectWithTag("MainCanvas").transform);
        popUp.transform.localScale = new Vector3(1, 1, 1);
        popUp.transform.localPosition = new Vector3(0, 0, 0);
    }


    #endregion



    #region server_handler
    /// <summary>
    /// Handles AddCoinOK. The reply's "coin" field, read as an int, is added to the wallet and then
    /// saved with SetData. A missing field reads as 0 through SimpleJSON's AsInt.
    /// </summary>
    void OnAddCoin(object sender, EventArgs e)
    {
        JsonEventArg eventArg = (JsonEventArg)e;

        Debug.Log(eventArg.json);
        GameManager.Instance.playerData.WalletAmount += eventArg.json["coin"].AsInt;
        print("wallet: " + GameManager.Instance.playerData.WalletAmount);
        GameManager.Instance.server.SetData();
    }
    #endregion

    #region Main_Update



    // Update is called once per frame
    void Update()
    {
        // Redrawn every frame so the countdown text ticks and an expired window closes the market,
        // resets the trust meter and saves it, all without user input.
        TrustMeterIndicator();

        // Only one of the two bribe bottom panels is active at a time, chosen by whether any hot
        // cash is held.
        if (GameManager.Instance.playerData.HotCash > 0)
        {
            hotCashBribeBottomPanel.SetActive(true);
            noHotCashBribeBottomPanel.SetActive(false);
        }
        else
        {
            hotCashBribeBottomPanel.SetActive(false);
            noHotCashBribeBottomPanel.SetActive(true);
        }


        // Relabels the outstanding-loan carousel from the loan on the current page while the
        // interest-due or payoff view is shown.
        if ((scrollSnapLoansPay != null) && (scrollSnapLoansPay.isActiveAndEnabled))
        {
            if (loanPaymentDue.activeSelf)
            {
                // The card's GameObject name is its loanID, set by InstantiateInterests and
                // InstantiatePayOffs. First() throws if playerData.Loans no longer holds that ID.
                loanDueId = int.Parse(contentOutstandingLoans.transform.GetChild(scrollSnapLoansPay._currentPage).name);
                Loan loan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();
                // The interest due is loanAmount * interestRate / 100. For example, 5000 at rate 1
                // gives 50.
                GameObject.Find("ButtonPaymentDueText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(loan.loanAmount * loan.interestRate / 100);
                TimeSpan timePassed = DateTime.UtcNow - loan.loanTime;
                // Each loan has a 24 hour window from its loanTime. For example, a loan taken 20h
                // 30m ago shows "3h 29m 59s" to "3h 30m 0s" depending on the current second.
                TimeSpan timeLeft = new TimeSpan(24, 0, 0) - timePassed;
                GameObject.Find("PaymentDueTimeText").GetComponent<Text>().text = timeLeft.Hours + "h "
                                         + timeLeft.Minutes + "m "
                                         + timeLeft.Seconds + "s";
                // TimeSpan components share the sign of the whole span, so this is true at exactly
                // zero and for every overdue span. It then fires again on every frame while the
                // panel stays visible.
                if (timeLeft.Seconds <= 0 && timeLeft.Minutes <= 0 && timeLeft.Hours <= 0)
                {
                    timeOver = true;
                    print("time over call get inventory ");
                    GameObject.Find("PaymentDueTimeText").GetComponent<Text>().text = "0h 0m 0s";
                    // Asks for fresh loans, switches the view through OnBtnCarsClick (which
                    // toggles the car scroll), and hides the Loans button's counter child.
                    GameManager.Instance.server.GetLoans();
                    OnBtnCarsClick();
                    GameObject.Find("ButtonLoans").transform.GetChild(0).gameObject.SetActive(false);
                }
            }

            // The payoff button shows the principal, loan.loanAmount, with no interest added.
            if (loanPayOff.activeSelf)
            {
                loanDueId = int.Parse(contentOutstandingLoans.transform.GetChild(scrollSnapLoansPay._currentPage).name);
                Loan loan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();
                GameObject.Find("ButtonPayOffText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(loan.loanAmount);
            }
        }

        

        // For the collateral item on screen, counts how many of that subtype are pawned and how
        // many are free. Free means not pawned and not financed, so financed items appear in
        // neither label.
        if ((scrollSnap != null) && (scrollSnap.isActiveAndEnabled) && !stop && contentLoanItems.transform.childCount > 0)
        {
            int selectedItemType = int.Parse(contentLoanItems.transform.GetChild(scrollSnap._currentPage).name);
            int pawned = GameManager.Instance.playerData.Inventory.Where(i => (int)i.subType == selectedItemType && i.pawned == true).Count();
            int ownedBought = GameManager.Instance.playerData.Inventory.Where(i => (int)i.subType == selectedItemType && i.pawned == false && i.isFinanced == false).Count();
            loansOwnedText.text = ownedBought + " Owned";
            loansPawnedText.text = pawned + " Pawned";
        }
        if (scrollSnap._lerp)
        {
            stop = false;
        }

        // The flag is set in the burn-time handler, but the coroutines are stopped here on the
        // next frame's Update.
        if (stopRoutines)
        {
            stopRoutines = false;
            StopAllCoroutines();
        }
    }



    #endregion

    /// <summary>
    /// Draws the trust meter and open/closed state for the current LocationID. The meter maxima are
    /// 5, 10, 20, 40 and 50 and the open windows come from pawnShop1OpenTime..pawnShop5OpenTime.
    /// While open it shows a minutes-and-seconds countdown; once the window has passed it closes
    /// the market, zeroes that shop's meter and saves. An ID outside 1 to 5 changes nothing.
    /// </summary>
    private void TrustMeterIndicator()
    {
        TimeSpan timeLeft;
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            // The remaining time is (open time + window) − now. Passing the sum through ToString
            // and DateTime.Parse drops the fractions of a second before subtracting.
            timeLeft = DateTime.Parse((GameManager.Instance.playerData.Pawn1OpenTime + pawnShop1OpenTime).ToString()).Subtract(DateTime.UtcNow);
            print("Pawn1Status " + GameManager.Instance.playerData.Pawn1IsOpen);
            if (GameManager.Instance.playerData.Pawn1IsOpen)
            {
                closedDisplay.SetActive(false);
                openDisplay.SetActive(true);
                
                // Compare returns at most 0 when the window's end is at or before now, which is
                // when the market has expired.
                if (DateTime.Compare(GameManager.Instance.playerData.Pawn1OpenTime + pawnShop1OpenTime,DateTime.UtcNow) <= 0)
                {
                    print("pawn1isopen  display ON");
                    closedDisplay.SetActive(true);
                    openDisplay.SetActive(false);
                    GameManager.Instance.playerData.Pawn1IsOpen = false;
                    GameManager.Instance.playerData.Pawn1TrustMeter = 0;
                    GameManager.Instance.server.SetData();
                    trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn1TrustMeter + "<color=#E4E401FF>/5</color>";
                    
                }
                else
                {
                    // Only Minutes and Seconds are printed, so an hour or more of remaining time
                    // shows just its minute and second parts. For example, exactly 1h 0m 0s left
                    // reads "0m 0s".
                    string timeString = timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
                    trustMeterText.text = timeString;
                    closingTimeText.text = timeString;
                }
                // The bar fills in proportion to the meter. For example, a meter of 3 out of 5
                // gives an X scale of 0.6.
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn1TrustMeter / 5.0f, 1, 1);
            }
            else
            {
                print("pawn1closed  display ON");
                closedDisplay.SetActive(true);
                openDisplay.SetActive(false);
                trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn1TrustMeter + "<color=#E4E401FF>/5</color>";
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn1TrustMeter / 5.0f, 1, 1);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            // Location 2 follows the same steps as location 1, with a 45 minute window and a meter
            // out of 10.
            timeLeft = DateTime.Parse((GameManager.Instance.playerData.Pawn2OpenTime + pawnShop2OpenTime).ToString()).Subtract(DateTime.UtcNow);

            print("Pawn2Status " + GameManager.Instance.playerData.Pawn2IsOpen);
            if (GameManager.Instance.playerData.Pawn2IsOpen)
            {
                closedDisplay.SetActive(false);
                openDisplay.SetActive(true);
                if (DateTime.Compare(GameManager.Instance.playerData.Pawn2OpenTime + pawnShop2OpenTime, DateTime.UtcNow) <= 0)
                {
                    closedDisplay.SetActive(true);
                    openDisplay.SetActive(false);
                    GameManager.Instance.playerData.Pawn2IsOpen = false;
                    GameManager.Instance.playerData.Pawn2TrustMeter = 0;
                    GameManager.Instance.server.SetData();
                    trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn2TrustMeter + "<color=#E4E401FF>/10</color>";                    
                }
                else
                {
                    string timeString = timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
                    trustMeterText.text = timeString;
                    closingTimeText.text = timeString;
                }
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn2TrustMeter / 10.0f, 1, 1);
            }
            else
            {
                print("pawn2closed  display ON");
                closedDisplay.SetActive(true);
                openDisplay.SetActive(false);
                trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn2TrustMeter + "<color=#E4E401FF>/10</color>";
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn2TrustMeter / 10.0f, 1, 1);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            // Location 3 uses a 30 minute window and a meter out of 20.
            timeLeft = DateTime.Parse((GameManager.Instance.playerData.Pawn3OpenTime + pawnShop3OpenTime).ToString()).Subtract(DateTime.UtcNow);
            print("Pawn3Status " + GameManager.Instance.playerData.Pawn3IsOpen);
            if (GameManager.Instance.playerData.Pawn3IsOpen)
            {
                closedDisplay.SetActive(false);
                openDisplay.SetActive(true);
                if (DateTime.Compare(GameManager.Instance.playerData.Pawn3OpenTime + pawnShop3OpenTime, DateTime.UtcNow) <= 0)
                {
                    print("paw3isOpen  display ON");
                    closedDisplay.SetActive(true);
                    openDisplay.SetActive(false);
                    GameManager.Instance.playerData.Pawn3IsOpen = false;
                    GameManager.Instance.playerData.Pawn3TrustMeter = 0;
                    GameManager.Instance.server.SetData();
                    trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn3TrustMeter + "<color=#E4E401FF>/20</color>";                
                }
                else
                {
                    string timeString = timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
                    trustMeterText.text = timeString;
                    closingTimeText.text = timeString;
                }
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn3TrustMeter / 20.0f, 1, 1);
            }
            else
            {
                print("paw3is closed display ON");
                closedDisplay.SetActive(true);
                openDisplay.SetActive(false);
                trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn3TrustMeter + "<color=#E4E401FF>/20</color>";
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn3TrustMeter / 20.0f, 1, 1);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 4)
        {
            // Location 4 uses a 15 minute window and a meter out of 40.
            timeLeft = DateTime.Parse((GameManager.Instance.playerData.Pawn4OpenTime + pawnShop4OpenTime).ToString()).Subtract(DateTime.UtcNow);
            print("Pawn4Status " + GameManager.Instance.playerData.Pawn4IsOpen);
            if (GameManager.Instance.playerData.Pawn4IsOpen)
            {
                closedDisplay.SetActive(false);
                openDisplay.SetActive(true);
                if (DateTime.Compare(GameManager.Instance.playerData.Pawn4OpenTime + pawnShop4OpenTime, DateTime.UtcNow) <= 0)
                {
                    closedDisplay.SetActive(true);
                    openDisplay.SetActive(false);
                    GameManager.Instance.playerData.Pawn4IsOpen = false;
                    GameManager.Instance.playerData.Pawn4TrustMeter = 0;
                    GameManager.Instance.server.SetData();
                    trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn4TrustMeter + "<color=#E4E401FF>/40</color>";                 
                }
                else
                {
                    string timeString = timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
                    trustMeterText.text = timeString;
                    closingTimeText.text = timeString;
                }
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn4TrustMeter / 40.0f, 1, 1);
            }
            else
            {
                print("pawn4is closed display off");
                closedDisplay.SetActive(true);
                openDisplay.SetActive(false);
                trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn4TrustMeter + "<color=#E4E401FF>/40</color>";
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn4TrustMeter / 40.0f, 1, 1);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            // Location 5 uses a 5 minute window and a meter out of 50.
            timeLeft = DateTime.Parse((GameManager.Instance.playerData.Pawn5OpenTime + pawnShop5OpenTime).ToString()).Subtract(DateTime.UtcNow);
            print("Pawn5Status " + GameManager.Instance.playerData.Pawn5IsOpen);
            if (GameManager.Instance.playerData.Pawn5IsOpen)
            {
                closedDisplay.SetActive(false);
                openDisplay.SetActive(true);
                if (DateTime.Compare(GameManager.Instance.playerData.Pawn5OpenTime + pawnShop5OpenTime, DateTime.UtcNow) <= 0)
                {
                    closedDisplay.SetActive(true);
                    openDisplay.SetActive(false);
                    GameManager.Instance.playerData.Pawn5IsOpen = false;
                    GameManager.Instance.playerData.Pawn5TrustMeter = 0;
                    GameManager.Instance.server.SetData();
                    trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn5TrustMeter + "<color=#E4E401FF>/50</color>";
                  
                }
                else
                {
                    string timeString = timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
                    trustMeterText.text = timeString;
                    closingTimeText.text = timeString;
                }
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn5TrustMeter / 50.0f, 1, 1);
            }
            else
            {
                closedDisplay.SetActive(true);
                openDisplay.SetActive(false);
                trustMeterText.text = string.Empty + GameManager.Instance.playerData.Pawn5TrustMeter + "<color=#E4E401FF>/50</color>";
                trustMeter.localScale = new Vector3(GameManager.Instance.playerData.Pawn5TrustMeter / 50.0f, 1, 1);
            }
        }
    }

    
   
   
    #region LoanFlow
    public void OnDeleteLoanError(object sender, EventArgs e)
    {
        Debug.Log("DELETE LOAN ERROR");
    }

    /// <summary>
    /// Copies the hood lock state from the CheckLocker reply into GameManager: the locked and
    /// unlocked flags plus the current and previous level numbers.
    /// </summary>
    void OnCheckLocker(object sender, EventArgs e)
    {
        JsonEventArg eventArg = (JsonEventArg)e;
        GameManager.Instance.hoodLocked = eventArg.json["locked"].AsBool;
        GameManager.Instance.hoodUnlocked = eventArg.json["unlocked"].AsBool;
        GameManager.Instance.hoodLevelNew = eventArg.json["currentLevel"].AsInt;
        GameManager.Instance.hoodLevelOld = eventArg.json["previousLevel"].AsInt;

        Debug.Log("Hood lock status OnCheckLocker:  " + eventArg.json.ToString());
        Debug.Log("locked:  " + GameManager.Instance.hoodLocked + " unlocked: " + GameManager.Instance.hoodUnlocked);
        
    }

    /// <summary>
    /// Runs after each inventory reply, including those requested after a loan, a payoff or a
    /// finance action. It re-points the cached lists at playerData, applies any pending finance
    /// flag to the bubble and finance buttons, recounts loans at this shop that are due for the
    /// Loans button counter, and recounts financed items due within 24 hours for the four category
    /// button counters.
    /// </summary>
    public void OnGetInventoryOk(object sender, EventArgs e)
    {
        print("Inside OnGetInventoryOk pawnshop");
        cars = GameManager.Instance.playerData.Cars;
        houses = GameManager.Instance.playerData.Houses;
        print("Count of cars from inventory: " + cars.Count);
        print("Count of houses from inventory: " + houses.Count);
        masks = GameManager.Instance.playerData.Masks;
        guns = GameManager.Instance.playerData.Guns;

        items = GameManager.Instance.playerData.Inventory;

        // Called before the counters below, so the financed-item scan sees whatever state
        // CheckFinanceExpired leaves.
        GameManager.Instance.CheckFinanceExpired();


        if (financeOk)
        {
            bubbleTommyText.text = "Pleasure doing business \n with you.";
            bubbleTommy.SetActive(true);
            terminateFinanceButton.SetActive(true);
            financedText.SetActive(true);
            financeOk = false;
        }
        if (financeTerminateOk)
        {
            bubbleTommyText.text = "Pleasure doing business \n with you.";
            bubbleTommy.SetActive(true);
            terminateFinanceButton.SetActive(false);
            financedText.SetActive(false);
            financeTerminateOk = false;
        }
        if (financePaymentOk)
        {
            bubbleTommyText.text = "Payment received.";
            bubbleTommy.SetActive(true);
            terminateFinanceButton.SetActive(true);
            terminateFinanceButtonGray.SetActive(false);
            payFinanceButton.SetActive(false);
            financedText.SetActive(true);
            financePaymentOk = false;
        }

        loanInterestDueCounter = 0;
        int playerLocation = GameManager.Instance.playerData.LocationID;
        List<Loan> loans = GameManager.Instance.playerData.Loans;
        // Each loan at this shop with a past loanTime adds one, and each with a future loanTime
        // takes one away but never below 0. For example, past, past, future gives 1, 2, 1, and the
        // counter shows 1.
        foreach (Loan loan in loans.Where(i => i.pawnShopId == playerLocation))
        {
            TimeSpan timePassed = DateTime.UtcNow - loan.loanTime;
            print("time passed: " + timePassed);
            print("datetime utcnow: " + DateTime.UtcNow);
            print("loantime  " + loan.loanTime);
            if (loan.loanTime < DateTime.UtcNow)
            {
                loanInterestDueCounter++;
                print("inside if (loan.loanTime < DateTime.UtcNow) loaninterestduecounter: " + loanInterestDueCounter);
            }
            else
            {
                print("inside ELSE of (loan.loanTime < DateTime.UtcNow)");
                if (loanInterestDueCounter > 0)
                    loanInterestDueCounter--;
            }
        }
        if (loanInterestDueCounter > 0)
        {
            LoanButton.transform.GetChild(0).gameObject.SetActive(true);
            LoanButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = loanInterestDueCounter.ToString();
            print("notification counter > 0 text: " + loanInterestDueCounter.ToString());
        }
        else
        {
            print("Notification counter 0  text: " + loanInterestDueCounter.ToString());
            LoanButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = loanInterestDueCounter.ToString();
            LoanButton.transform.GetChild(0).gameObject.SetActive(false);
        }


        List<InventoryItem> invItems = GameManager.Instance.playerData.Inventory;

        int houseCount = 0, carCount = 0, maskCount = 0, gunCount = 0;
        foreach (InventoryItem item in invItems.Where(x => x.isFinanced == true))
        {
            // Whole hours until the finance payment: Hours plus Days × 24. For example, 1 day 5
            // hours gives 29 and is not counted. An overdue span has negative components and
            // counts as due.
            TimeSpan hourLeft = item.financeDueTime - DateTime.UtcNow;

            int hour = hourLeft.Hours;

            if (hourLeft.Days > 0)
            {
                hour += (hourLeft.Days * 24);
            }

            print("//// Zaltadex hours left for interest: type " + item.type + "  time: " + hour);

            // Counts are kept per category and only for items financed at the current shop. The
            // button's counter child is switched on and its text set to the running count.
            if (hour < 24)
            {


                switch (item.type)
                {
                    case ItemType.House:
                        if (item.finance_pawnshopid == GameManager.Instance.playerData.LocationID)
                        {
                            houseCount++;
                            HouseBtn.transform.GetChild(0).gameObject.SetActive(true);
                            HouseBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = houseCount.ToString();
                        }
                        print("house financed count:  " + houseCount.ToString());
                        break;
                    case ItemType.Car:
                        if (item.finance_pawnshopid == GameManager.Instance.playerData.LocationID)
                        {
                            carCount++;
                            CarBtn.transform.GetChild(0).gameObject.SetActive(true);
                            CarBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = carCount.ToString();
                        }
                        break;
                    case ItemType.Mask:
                        if (item.finance_pawnshopid == GameManager.Instance.playerData.LocationID)
                        {
                            maskCount++;
                            MasksBtn.transform.GetChild(0).gameObject.SetActive(true);
                            MasksBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = maskCount.ToString();
                        }
                        break;
                    case ItemType.Gun:
                        if (item.finance_pawnshopid == GameManager.Instance.playerData.LocationID)
                        {
                            gunCount++;
                            GunsBtn.transform.GetChild(0).gameObject.SetActive(true);
                            GunsBtn.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = gunCount.ToString();
                        }
                        break;
                }

            }
            else {
                print("else of if (hour < 24) { ");
            }
        }


        print("/////Count of financed items:  car " + carCount + "  house: " + houseCount + "mask: " + maskCount + "gun " + gunCount);

        // Counters that stayed at 0 have their child hidden, since the loop above only ever turns
        // them on.
        if (carCount <= 0)
            CarBtn.transform.GetChild(0).gameObject.SetActive(false);
        if (houseCount <= 0)
            HouseBtn.transform.GetChild(0).gameObject.SetActive(false);
        if (gunCount <= 0)
            GunsBtn.transform.GetChild(0).gameObject.SetActive(false);
        if (maskCount <= 0)
            MasksBtn.transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// The local variables declared here shadow the itemNPawnedCount fields of the same names, so
    /// those fields are left untouched. Subtypes with any pawned house or car are appended to
    /// PawnedHouses or PawnedCars, in the order the checks are written.
    /// </summary>
    private void GetPawnedItems()
    {
        int item1PawnedCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.CrackHouse && i.pawned == true).Count();
        int item2PawnedCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.RegularHouse && i.pawned == true).Count();
        int item3PawnedCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.LargeHouse && i.pawned == true).Count();
        int item4PawnedCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Mansion && i.pawned == true).Count();
        int item5PawnedCount = GameManager.Instance.playerData.Houses.Where(i => i.subType == ItemSubType.Estate && i.pawned == true).Count();

        int item6PawnedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.Hoopty && i.pawned == true).Count();
        int item7PawnedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RegularSedan && i.pawned == true).Count();
        int item8PawnedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.RedFerrari && i.pawned == true).Count();
        int item9PawnedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.HyperCar && i.pawned == true).Count();
        int item10PawnedCount = GameManager.Instance.playerData.Cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.pawned == true).Count();


        if (item1PawnedCount > 0)
        {
            PawnedHouses.Add(ItemSubType.CrackHouse);
        }
        if (item2PawnedCount > 0)
        {
            PawnedHouses.Add(ItemSubType.RegularHouse);
        }
        if (item3PawnedCount > 0)
        {
            PawnedHouses.Add(ItemSubType.LargeHouse);
        }
        if (item4PawnedCount > 0)
        {
            PawnedHouses.Add(ItemSubType.Mansion);
        }
        if (item5PawnedCount > 0)
        {
            PawnedHouses.Add(ItemSubType.Estate);
        }

        for (int i = 0; i < PawnedHouses.Count; i++)
        {
            print("-- yo yo printing all pawnd houses " + PawnedHouses[i].ToString());
        }

        if (item6PawnedCount > 0)
        {
            PawnedCars.Add(ItemSubType.Hoopty);
        }
        if (item7PawnedCount > 0)
        {
            PawnedCars.Add(ItemSubType.RegularSedan);
        }
        if (item8PawnedCount > 0)
        {
            PawnedCars.Add(ItemSubType.RedFerrari);
        }
        if (item9PawnedCount > 0)
        {
            PawnedCars.Add(ItemSubType.HyperCar);
        }
        if (item10PawnedCount > 0)
        {
            PawnedCars.Add(ItemSubType.LuxurySedan);
        }

        for (int i = 0; i < PawnedCars.Count; i++)
        {
            print("-- yo yo printing all pawnd cars " + PawnedCars[i].ToString());
        }
    }

    public void OnGetInventoryError(object sender, EventArgs e)
    {
        Debug.Log("ERROR!!! GET INVENTORY");
    }

    /// <summary>
    /// Maps the launder count 0 to 3 to a fee fraction of 0.15, 0.25, 0.50 or 0.65. Any other value
    /// returns 0. For example, count 2 keeps half of the laundered amount as the fee.
    /// </summary>
    private float CalculateLaunderFee(int launderLevel)
    {
        float launderFee = 0.0f;
        switch (launderLevel)
        {
            case 0:
                launderFee = .15f;
                break;
            case 1:
                launderFee = .25f;
                break;
            case 2:
                launderFee = .50f;
                break;
            case 3:
                launderFee = .65f;
                break;
        }
        return launderFee;
    }

    /// <summary>
    /// Reduces the current shop's launder count based on time since its last launder, and only when
    /// that count is above 0. Two or more minutes remove 1. Four or more remove 2 more, floored at
    /// 0. Six or more zero it. For example, count 3 after 5 minutes becomes 2 and then max(0, 0) =
    /// 0, and after 3 minutes becomes 2.
    /// </summary>
    private void CalculateLaunderLevel()
    {
        

        if (GameManager.Instance.playerData.Pawn1LaunderCount > 0 && GameManager.Instance.playerData.LocationID == 1)
        {
            TimeSpan launderTime = DateTime.UtcNow - GameManager.Instance.playerData.Pawn1LaunderTime;
            if (launderTime.TotalMinutes / 2 >= 1)
            {
                GameManager.Instance.playerData.Pawn1LaunderCount--;
            }
            if (launderTime.TotalMinutes / 2 >= 2)
            {
                GameManager.Instance.playerData.Pawn1LaunderCount = Math.Max(0, GameManager.Instance.playerData.Pawn1LaunderCount - 2);
            }
            if (launderTime.TotalMinutes / 2 >= 3)
            {
                GameManager.Instance.playerData.Pawn1LaunderCount = 0;
            }
        }
        else if (GameManager.Instance.playerData.Pawn2LaunderCount > 0 && GameManager.Instance.playerData.LocationID == 2)
        {
            TimeSpan launderTime = DateTime.UtcNow - GameManager.Instance.playerData.Pawn2LaunderTime;
            if (launderTime.TotalMinutes / 2 >= 1)
            {
                GameManager.Instance.playerData.Pawn2LaunderCount--;
            }
            if (launderTime.TotalMinutes / 2 >= 2)
            {
                GameManager.Instance.playerData.Pawn2LaunderCount = Math.Max(0, GameManager.Instance.playerData.Pawn2LaunderCount - 2);
            }
            if (launderTime.TotalMinutes / 2 >= 3)
            {
                GameManager.Instance.playerData.Pawn2LaunderCount = 0;
            }
        }
        else if (GameManager.Instance.playerData.Pawn3LaunderCount > 0 && GameManager.Instance.playerData.LocationID == 3)
        {
            TimeSpan launderTime = DateTime.UtcNow - GameManager.Instance.playerData.Pawn3LaunderTime;
            if (launderTime.TotalMinutes / 2 >= 1)
            {
                GameManager.Instance.playerData.Pawn3LaunderCount--;
            }
            if (launderTime.TotalMinutes / 2 >= 2)
            {
                GameManager.Instance.playerData.Pawn3LaunderCount = Math.Max(0, GameManager.Instance.playerData.Pawn3LaunderCount - 2);
            }
            if (launderTime.TotalMinutes / 2 >= 3)
            {
                GameManager.Instance.playerData.Pawn3LaunderCount = 0;
            }
        }
        else if (GameManager.Instance.playerData.Pawn4LaunderCount > 0 && GameManager.Instance.playerData.LocationID == 4)
        {
            TimeSpan launderTime = DateTime.UtcNow - GameManager.Instance.playerData.Pawn4LaunderTime;
            if (launderTime.TotalMinutes / 2 >= 1)
            {
                GameManager.Instance.playerData.Pawn4LaunderCount--;
            }
            if (launderTime.TotalMinutes / 2 >= 2)
            {
                GameManager.Instance.playerData.Pawn4LaunderCount = Math.Max(0, GameManager.Instance.playerData.Pawn4LaunderCount - 2);
            }
            if (launderTime.TotalMinutes / 2 >= 3)
            {
                GameManager.Instance.playerData.Pawn4LaunderCount = 0;
            }
        }
        else if (GameManager.Instance.playerData.Pawn5LaunderCount > 0 && GameManager.Instance.playerData.LocationID == 5)
        {
            TimeSpan launderTime = DateTime.UtcNow - GameManager.Instance.playerData.Pawn5LaunderTime;
            if (launderTime.TotalMinutes / 2 >= 1)
            {
                GameManager.Instance.playerData.Pawn5LaunderCount--;
            }
            if (launderTime.TotalMinutes / 2 >= 2)
            {
                GameManager.Instance.playerData.Pawn5LaunderCount = Math.Max(0, GameManager.Instance.playerData.Pawn5LaunderCount - 2);
            }
            if (launderTime.TotalMinutes / 2 >= 3)
            {
                GameManager.Instance.playerData.Pawn5LaunderCount = 0;
            }
        }
    }

    /// <summary>
    /// Hides every bottom display and finance button, resets the six category buttons to their
    /// unpressed sprites and closes both launder panels. It also empties loanItemList, which only
    /// forgets the rows; the row objects stay in the hierarchy.
    /// </summary>
    public void ClearBottomPanel()
    {
        loansDisplay.SetActive(false);
        loanPayOffDispaly.SetActive(false);
        loanPayOff.SetActive(false);
        loanPaymentDue.SetActive(false);
        houseScroll.SetActive(false);
        carScroll.SetActive(false);
        maskDisplay.SetActive(false);
        gunsDisplay.SetActive(false);
        terminateFinanceButton.SetActive(false);
        terminateFinanceButtonGray.SetActive(false);
        financedText.SetActive(false);
        payFinanceButton.SetActive(false);
        bribeBottomPanel.SetActive(false);
        
        HouseBtn.image.sprite = HouseBtnImg;
        CarBtn.image.sprite = CarBtnImg;
        LoanBtn.image.sprite = LoanBtnImg;
        LaunderBtn.image.sprite = LaunderBtnImg;
        MasksBtn.image.sprite = MasksBtnImg;
        GunsBtn.image.sprite = GunsBtnImg;
        AdjustLaunderPanel.SetActive(false);
        NewLaunderPanel.SetActive(false);

        loanItemList.Clear();
        NextPaymentDueText.SetActive(false);
    }

    /// <summary>
    /// Zeroes all four pending purchase levels so that OnAddInventoryItemOk deducts nothing for a
    /// category that is not being bought.
    /// </summary>
    public void ClearBuying()
    {
        buyHouseLevel = 0;
        buyCarLevel = 0;
        buyMaskLevel = 0;
        buyGunLevel = 0;
    }

    /// <summary>
    /// Zeroes the 16 per-subtype selection counters. This has to run whenever the collateral rows
    /// and pawnedItems are cleared, because the counters are indexes into the unpawned-item lists.
    /// </summary>
    private void ClearLoanVariables()
    {
        item1PawnedCount = 0;
        item2PawnedCount = 0;
        item3PawnedCount = 0;
        item4PawnedCount = 0;
        item5PawnedCount = 0;
        item6PawnedCount = 0;
        item7PawnedCount = 0;
        item8PawnedCount = 0;
        item9PawnedCount = 0;
        item10PawnedCount = 0;
        item11PawnedCount = 0;
        item12PawnedCount = 0;
        item13PawnedCount = 0;
        item14PawnedCount = 0;
        item15PawnedCount = 0;
        item16PawnedCount = 0;
    }

    /// <summary>
    /// Hides all centre confirmation panels and the loan-related Tommy bubbles.
    /// </summary>
    public void ClearMidPannel()
    {
        buyCarPanel.SetActive(false);
        buyHousePanel.SetActive(false);
        buyMaskPanel.SetActive(false);
        buyGunPanel.SetActive(false);
        loanPanel.SetActive(false);
        myLoansPanel.SetActive(false);
        launderPanel.SetActive(false);
        financePanel.SetActive(false);
        terminateFinancePanel.SetActive(false);
        payFinancePanel.SetActive(false);

        bubbleTommyTakeLoan.SetActive(false);
        BubbleTakeLoan.SetActive(false);
        bubbleTommyDuePaymentLoan.SetActive(false);
        bubbleTommyPayOffLoan.SetActive(false);
    }

    /// <summary>
    /// Hides the greeting and general bubbles, including the take-loan confirmation popup.
    /// </summary>
    public void ClearBubbles()
    {
        bubbleTommy.SetActive(false);
        BubbleTakeLoan.SetActive(false);
        bubbleNephew.SetActive(false);
        bubbleSonPopup.SetActive(false);
        
    }


    /// <summary>
    /// Runs after the server confirms an added inventory item. For each nonzero buy level it
    /// updates the bubble and owned-count label where present, subtracts the matching price from
    /// the wallet and redraws it. More than one block runs if more than one level is nonzero.
    /// </summary>
    public void OnAddInventoryItemOk(object sender, EventArgs e)
    {


        if (buyHouseLevel != 0)
        {
            bubbleTommyText.text = "Congratulations you bought a level " + buyHouseLevel + " house!";
            List<InventoryItem> houses = GameManager.Instance.playerData.Houses;
            // Items are matched by casting subType to int and comparing it with the level. Pawned
            // and financed items are left out of the owned count.
            int itemCount = houses.Where(i => (int)i.subType == buyHouseLevel && i.pawned == false && i.isFinanced == false).Count();
            // GameObject.Find is called twice. The first call only checks that the label exists in
            // the active scene before it is written.
            if (GameObject.Find("House" + buyHouseLevel + "QTY"))
                GameObject.Find("House" + buyHouseLevel + "QTY").GetComponent<Text>().text = itemCount + " Owned";

            switch (buyHouseLevel)
            {
                case 1:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.House1Price;
                    break;
                case 2:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.House2Price;
                    break;
                case 3:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.House3Price;
                    break;
                case 4:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.House4Price;
                    break;
                case 5:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.House5Price;
                    break;
            }
            GameManager.Instance.UpdateWalletDisplay();
        }
        if (buyCarLevel != 0)
        {
            bubbleTommyText.text = "Congratulations you bought a level " + buyCarLevel + " car!";
            List<InventoryItem> cars = GameManager.Instance.playerData.Cars;
            int itemCount = cars.Where(i => (int)i.subType == buyCarLevel && i.pawned == false && i.isFinanced == false).Count();
            print("finding game object : " + "Car" + buyCarLevel + "QTY");
            if (GameObject.Find("Car" + buyCarLevel + "QTY"))
                GameObject.Find("Car" + buyCarLevel + "QTY").GetComponent<Text>().text = itemCount + " Owned";

            // Only car levels 2 to 5 have a price case; any other level skips the deduction but
            // still redraws the wallet.
            switch (buyCarLevel)
            {
                case 2:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Car2Price;
                    break;
                case 3:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Car3Price;
                    break;
                case 4:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Car4Price;
                    break;
                case 5:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Car5Price;
                    break;
            }
            GameManager.Instance.UpdateWalletDisplay();
        }
        if (buyMaskLevel != 0)
        {
            switch (buyMaskLevel)
            {
                case 1:
                    bubbleTommyText.text = "Congratulations you bought a Jason mask!";
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Mask1Price;
                    break;
                case 2:
                    bubbleTommyText.text = "Congratulations you bought a Batman mask!";
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Mask2Price;
                    break;
                case 3:
                    bubbleTommyText.text = "Congratulations you bought a Minecraft mask!";
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Mask3Price;
                    break;
            }
            GameManager.Instance.UpdateWalletDisplay();
        }
        if (buyGunLevel != 0)
        {
            // Gun levels are offset by one against the price names: level 1 is charged Gun2Price
            // and level 3 is charged Gun4Price.
            switch (buyGunLevel)
            {
                case 1:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Gun2Price;
                    break;
                case 2:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Gun3Price;
                    break;
                case 3:
                    GameManager.Instance.playerData.WalletAmount -= GameManager.Instance.gameData.Gun4Price;
                    break;
            }
            GameManager.Instance.UpdateWalletDisplay();
        }

    }

    public void OnAddInventoryItemError(object sender, EventArgs e)
    {
        Debug.Log("ADD ERROR");
    }


    /// <summary>
    /// Refreshes every free-count field (not pawned and not financed) for houses 1 to 5, cars 2 to
    /// 5, guns 1 to 3 and masks 1 to 3. These counts decide which collateral cards exist and how
    /// many of each can be selected.
    /// </summary>
    public void CountItems()
    {
        List<InventoryItem> houses = GameManager.Instance.playerData.Houses;
        house1CounterLoans = houses.Where(i => i.subType == ItemSubType.CrackHouse && i.pawned == false && i.isFinanced == false).Count();
        house2CounterLoans = houses.Where(i => i.subType == ItemSubType.RegularHouse && i.pawned == false && i.isFinanced == false).Count();
        house3CounterLoans = houses.Where(i => i.subType == ItemSubType.LargeHouse && i.pawned == false && i.isFinanced == false).Count();
        house4CounterLoans = houses.Where(i => i.subType == ItemSubType.Mansion && i.pawned == false && i.isFinanced == false).Count();
        house5CounterLoans = houses.Where(i => i.subType == ItemSubType.Estate && i.pawned == false && i.isFinanced == false).Count();
        print("hous1: " + house1CounterLoans + " house2 " + house2CounterLoans + "house3: " + house3CounterLoans + " hous4 " + house4CounterLoans + " house5: " + house5CounterLoans);

        List<InventoryItem> cars = GameManager.Instance.playerData.Cars;
        car2CounterLoans = cars.Where(i => i.subType == ItemSubType.RegularSedan && i.pawned == false && i.isFinanced == false).Count();
        car3CounterLoans = cars.Where(i => i.subType == ItemSubType.RedFerrari && i.pawned == false && i.isFinanced == false).Count();
        car4CounterLoans = cars.Where(i => i.subType == ItemSubType.HyperCar && i.pawned == false && i.isFinanced == false).Count();
        car5CounterLoans = cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.pawned == false && i.isFinanced == false).Count();

        List<InventoryItem> guns = GameManager.Instance.playerData.Guns;
        gun1CounterLoans = guns.Where(i => i.subType == ItemSubType.NineMM && i.pawned == false && i.isFinanced == false).Count();
        gun2CounterLoans = guns.Where(i => i.subType == ItemSubType.SawedOff && i.pawned == false && i.isFinanced == false).Count();
        gun3CounterLoans = guns.Where(i => i.subType == ItemSubType.Tech9 && i.pawned == false && i.isFinanced == false).Count();

        List<InventoryItem> masks = GameManager.Instance.playerData.Masks;
        mask1CounterLoans = masks.Where(i => i.subType == ItemSubType.Jason && i.pawned == false && i.isFinanced == false).Count();
        mask2CounterLoans = masks.Where(i => i.subType == ItemSubType.Batman && i.pawned == false && i.isFinanced == false).Count();
        mask3CounterLoans = masks.Where(i => i.subType == ItemSubType.Minecraft && i.pawned == false && i.isFinanced == false).Count();
    }

    /// <summary>
    /// Recounts free cars of subtypes 2 to 5 into the car fields and returns true if any exist.
    /// Subtype 1, Hoopty, is not checked.
    /// </summary>
    public bool IsCarOwned()
    {
        List<InventoryItem> cars = GameManager.Instance.playerData.Cars;
        car2CounterLoans = cars.Where(i => i.subType == ItemSubType.RegularSedan && i.pawned == false && i.isFinanced == false).Count();
        car3CounterLoans = cars.Where(i => i.subType == ItemSubType.RedFerrari && i.pawned == false && i.isFinanced == false).Count();
        car4CounterLoans = cars.Where(i => i.subType == ItemSubType.HyperCar && i.pawned == false && i.isFinanced == false).Count();
        car5CounterLoans = cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.pawned == false && i.isFinanced == false).Count();
        if (car2CounterLoans > 0 || car3CounterLoans > 0 || car4CounterLoans > 0 || car5CounterLoans > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Recounts free houses of all five subtypes into the house fields and returns true if any
    /// exist.
    /// </summary>
    public bool IsHouseOwned()
    {
        List<InventoryItem> houses = GameManager.Instance.playerData.Houses;
        house1CounterLoans = houses.Where(i => i.subType == ItemSubType.CrackHouse && i.pawned == false && i.isFinanced == false).Count();
        house2CounterLoans = houses.Where(i => i.subType == ItemSubType.RegularHouse && i.pawned == false && i.isFinanced == false).Count();
        house3CounterLoans = houses.Where(i => i.subType == ItemSubType.LargeHouse && i.pawned == false && i.isFinanced == false).Count();
        house4CounterLoans = houses.Where(i => i.subType == ItemSubType.Mansion && i.pawned == false && i.isFinanced == false).Count();
        house5CounterLoans = houses.Where(i => i.subType == ItemSubType.Estate && i.pawned == false && i.isFinanced == false).Count();
        if (house1CounterLoans > 0 || house2CounterLoans > 0 || house3CounterLoans > 0 || house4CounterLoans > 0 || house5CounterLoans > 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Waits for the end of the frame, the same point the card-building coroutines wait for, then
    /// re-initialises the loan snap scroller and shows both the payoff display and the payment-due
    /// view.
    /// </summary>
    IEnumerator ResetInterests()
    {
        yield return new WaitForEndOfFrame();
        contentOutstandingLoans.transform.parent.GetComponent<ScrollSnapRect>().Init();
        loanPayOffDispaly.SetActive(true);
        loanPaymentDue.SetActive(true);
    }

    /// <summary>
    /// Same end-of-frame wait, then re-initialises the loan snap scroller and shows the payoff
    /// display with its second child switched on.
    /// </summary>
    IEnumerator ResetPayOffs()
    {
        yield return new WaitForEndOfFrame();
        contentOutstandingLoans.transform.parent.GetComponent<ScrollSnapRect>().Init();
        loanPayOffDispaly.SetActive(true);
        loanPayOffDispaly.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds one green loan card named with the loanID and tagged loanContainer, then adds one row
    /// per inventory item pledged to that loan. Each row's price is floor(item price × shop
    /// percentage). For example, 10000 at 0.3 gives 3000. A loan with no matching items gets an
    /// empty card and the payoff panels are not switched on.
    /// </summary>
    IEnumerator InstantiatePayOffs(Loan loan)
    {
        print("instantiate payoffss");
        yield return new WaitForEndOfFrame();
        
        GameObject clone = Instantiate(loansContainerPrefab);
        clone.transform.SetParent(contentOutstandingLoans.transform);
        clone.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        clone.transform.localPosition = new Vector3(0, 0, 0);
        clone.transform.name = loan.loanID.ToString();
        clone.transform.tag = "loanContainer";
        clone.transform.GetChild(0).GetComponent<Image>().color = Color.green;

        // items here is the cached inventory list set by OnGetInventoryOk, so rows reflect the
        // last inventory reply.
        clone.transform.Find("LoanAmount").Find("LoanAmountText").GetComponent<Text>().text = loan.loanAmount.ToString();

        foreach (InventoryItem item in items.Where(i => i.loanID == loan.loanID))
        {
            print("ItemSubtype:" + item.subType);
            LoansPayOff.SetActive(true);
            loanPayOffDispaly.SetActive(true);
            loanPaymentDue.SetActive(false);


            Transform content = clone.transform.GetChild(4).GetChild(0).GetChild(0);
            // Each row raises the scroll content's top edge by 88 units so the content stays tall
            // enough to hold every row.
            content.GetComponent<RectTransform>().offsetMax += new Vector2(0, 88);

            print("Instantiate itemToPawnPrefab inside loanContainer");

                GameObject childClone = Instantiate(itemToPawnPrefab);
                childClone.transform.SetParent(content);
                childClone.transform.localScale = new Vector3(1, 1, 1);
                childClone.transform.name = itemNumber.ToString();
                print("cloan item to pawn name : " + childClone.transform.name + " in parent:  " + childClone.transform.parent.name);
                
                childClone.transform.localPosition = new Vector3(0, 0, 0);
                // Child 4 of the row prefab is the remove button used during collateral selection.
                // It is hidden because pledged items cannot be removed from an existing loan.
                childClone.transform.GetChild(4).gameObject.SetActive(false);

                // The row first receives the loan total. This is replaced a few lines below by the
                // item's own lending value.
                childClone.transform.GetChild(3).GetComponent<Text>().text = loan.loanAmount.ToString(); 


                // The banner sprite comes from the level number returned by GetBannerFromSubtype.
                // Values 2 to 5 use the level banners and 6 uses levlXBanner; any other value
                // keeps the prefab's sprite.
                int bannerItem = GameManager.Instance.playerData.GetBannerFromSubtype((int)item.subType);
                print(" ˆˆ^ bannerItem number to assign level  " + bannerItem);
                switch (bannerItem)
                {
                    case 2:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl2Banner;
                        print("Inside 2");
                        break;
                    case 3:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl3Banner;
                        print("inside 3");
                        break;
                    case 4:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl4Banner;
                        print("inside 4");
                        break;
                    case 5:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl5Banner;
                        print("inside 5");
                        break;
                    case 6:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levlXBanner;
                        print("inside 6");
                        break;
                }

                int itemFrom = GameManager.Instance.playerData.GetItemFromSubtype((int)item.subType);

                float precentage = 0;
                if (GameManager.Instance.playerData.LocationID == 1)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage1;
                }
                else if (GameManager.Instance.playerData.LocationID == 2)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage2;
                }
                else if (GameManager.Instance.playerData.LocationID == 3)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage3;
                }
                else if (GameManager.Instance.playerData.LocationID == 4)
                {


                    precentage = GameManager.Instance.gameData.LoanPrecentage4;
                }
                else if (GameManager.Instance.playerData.LocationID == 5)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage5;
                }
                int loanAmount = Mathf.FloorToInt(GameManager.Instance.gameData.GetItemPrice((int)item.subType) * precentage);
                childClone.transform.GetChild(3).GetComponent<Text>().text = loanAmount.ToString();
                // GetItemFromSubtype returns an ItemType index, which is converted to the enum
                // only to print its name on the row.
                ItemType itemType = (ItemType)System.Enum.ToObject(typeof(ItemType), itemFrom);
                Debug.Log("Type item: " + itemType.ToString());
                childClone.transform.GetChild(2).GetComponent<Text>().text = itemType.ToString();

                // Scrolls the card's item list back to the top after each row is added.
                clone.transform.GetChild(4).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

            

        }
    }

    /// <summary>
    /// Builds one red card for a loan whose payment is due. The Where filter tests the loan, not
    /// the item, for shop and past loanTime, so either every item of the loan gets a row or none
    /// does. Rows show the type name by subtype number (2–5 CAR, 6–10 HOUSE, 12–14 GUN, 15–17 MASK)
    /// and floor(price × shop percentage) as their value.
    /// </summary>
    IEnumerator InstantiateInterests(Loan loan)
    {
        yield return new WaitForEndOfFrame();


        GameObject clone = Instantiate(loansContainerPrefab);
        clone.transform.SetParent(contentOutstandingLoans.transform);
        clone.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        clone.transform.localPosition = new Vector3(0, 0, 0);
        clone.transform.name = loan.loanID.ToString();
        clone.transform.tag = "loanContainer";
        clone.transform.GetChild(0).GetComponent<Image>().color = Color.red;

        clone.transform.Find("LoanAmount").Find("LoanAmountText").GetComponent<Text>().text = loan.loanAmount.ToString();

        foreach (InventoryItem item in items.Where(i => i.loanID == loan.loanID && loan.pawnShopId == GameManager.Instance.playerData.LocationID
            && loan.loanTime < DateTime.UtcNow))
        {
            print("yo yo count" + item.subType);

                LoansPayOff.SetActive(true);

                

                GameObject[] loanCloneParent = GameObject.FindGameObjectsWithTag("loanContainer");

                Transform content = clone.transform.GetChild(4).GetChild(0).GetChild(0);
                content.GetComponent<RectTransform>().offsetMax += new Vector2(0, 88);

                print("Instantiate itemToPawnPrefab inside loanContainer");

                GameObject childClone = Instantiate(itemToPawnPrefab);
                childClone.transform.SetParent(content);
                childClone.transform.localScale = new Vector3(1, 1, 1);
                childClone.transform.name = itemNumber.ToString();
                print("cloan item to pawn name : " + childClone.transform.name );
                print("cloan item parent name: " + childClone.transform.parent.name);
                childClone.transform.localPosition = new Vector3(0, 0, 0);
                childClone.transform.GetChild(4).gameObject.SetActive(false);

                print("subtype:  " + (int)item.subType);

                switch ((int)item.subType)
                {
                    case 2:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                        break;
                    case 3:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                        break;
                    case 4:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                        break;
                    case 5:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                        break;
                    case 6:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                        break;
                    case 7:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                        break;
                    case 8:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                        break;
                    case 9:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                        break;
                    case 10:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                        break;
                    case 12:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                        break;
                    case 13:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                        break;
                    case 14:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                        break;
                    case 15:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                        break;
                    case 16:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                        break;
                    case 17:
                        childClone.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                        break;

                }
                print("//// get price for this item:  " + (int)item.subType);
                float precentage = 0;
                if (GameManager.Instance.playerData.LocationID == 1)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage1;
                }
                else if (GameManager.Instance.playerData.LocationID == 2)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage2;
                }
                else if (GameManager.Instance.playerData.LocationID == 3)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage3;
                }
                else if (GameManager.Instance.playerData.LocationID == 4)
                {


                    precentage = GameManager.Instance.gameData.LoanPrecentage4;
                }
                else if (GameManager.Instance.playerData.LocationID == 5)
                {
                    precentage = GameManager.Instance.gameData.LoanPrecentage5;
                }
                // Same lending value as the payoff rows. For example, a price of 6000 at 0.5 shows
                // 3000.
                int itemAmount = Mathf.FloorToInt(GameManager.Instance.gameData.GetItemPrice((int)item.subType) * precentage);
                childClone.transform.GetChild(3).GetComponent<Text>().text = itemAmount.ToString();



                int bannerItem = GameManager.Instance.playerData.GetBannerFromSubtype((int)item.subType);
                print(" ˆˆ^ bannerItem number to assign level  " + bannerItem);
                switch (bannerItem)
                {
                    case 2:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl2Banner;
                        print("Inside 2");
                        break;
                    case 3:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl3Banner;
                        print("inside 3");
                        break;
                    case 4:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl4Banner;
                        print("inside 4");
                        break;
                    case 5:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl5Banner;
                        print("inside 5");
                        break;
                    case 6:
                        childClone.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levlXBanner;
                        print("inside 6");
                        break;
                }

                // Resets the scroll of the first object found with the loanContainer tag, which is
                // not necessarily the card built in this call.
                GameObject.FindGameObjectWithTag("loanContainer").transform.GetChild(4).GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

            }
        

    }


    #endregion


    #region Loans

    /// <summary>
    /// Entry point of the Loans tab. If the player has loans or anything that could be pawned, it
    /// shows either this shop's outstanding loans (red interest cards when any are past loanTime,
    /// otherwise green payoff cards for loans with a future loanTime) or, with no loans here, the
    /// carousel of items that can be pawned. With nothing at all, Tommy asks the player to come
    /// back later.
    /// </summary>
    public void OnBtnLoansClick()
    { 

        ClearBottomPanel();
        ClearMidPannel();
        ClearBubbles();

        LoanBtn.image.sprite = LoanBtn.spriteState.pressedSprite;

        bool carOwned = IsCarOwned();
        bool houseOwned = IsHouseOwned();
        // The extra Where checks widen the test beyond free cars and houses: any car that is not
        // financed, even a pawned one, or any free gun or mask also opens the tab.
        if (carOwned || houseOwned || GameManager.Instance.playerData.Loans.Count > 0 || GameManager.Instance.playerData.Cars.Where(i => i.isFinanced == false).Count() > 0 ||
            GameManager.Instance.playerData.Houses.Where(i => i.pawned == false && i.isFinanced == false).Count() > 0 || GameManager.Instance.playerData.Guns.Where(i => i.pawned == false && i.isFinanced == false).Count() > 0
            || GameManager.Instance.playerData.Masks.Where(i => i.pawned == false && i.isFinanced == false).Count() > 0)
        {
            int playerLocation = GameManager.Instance.playerData.LocationID;
            if (GameManager.Instance.playerData.Loans.Where(i => i.pawnShopId == playerLocation).Count() > 0)
            {
                Debug.Log("Calling animation of arrow btn");
                // Turns on and plays the arrow animation on both carousel buttons when there are
                // loans to page through.
                ButtonNext.GetComponent<Animator>().enabled = true;
                ButtonNext.GetComponent<Animator>().Play("ButtonNextAnim");
                ButtonPrev.GetComponent<Animator>().enabled = true;
                ButtonPrev.GetComponent<Animator>().Play("ButtonNextAnim");
                paymentDueCounter = 0;
                List<Loan> loans = GameManager.Instance.playerData.Loans;

                List<InventoryItem> items = GameManager.Instance.playerData.Inventory;


                // Counts loans at this shop with a loanTime already in the past. One such loan is
                // enough to switch to the interest-due view.
                foreach (Loan loan in loans.Where(i => i.pawnShopId == playerLocation))
                {
                    print("inside foreach of loan in loans pawnshop id = playerlocation");
                    TimeSpan timePassed = DateTime.UtcNow - loan.loanTime;
                    if (loan.loanTime < DateTime.UtcNow)
                    {
                        print("inside if (loan.loanTime < DateTime.UtcNow) { ");
                        paymentDueCounter++;
                    }
                }

                if (paymentDueCounter > 0)
                {
                    print("Inside if (paymentDueCounter > 0) ..");
                    bubbleTommyText.text = "You owe me an interest payment.\nSELECT A LOAN TO MAKE PAYMENT";
                    bubbleTommy.SetActive(true);
                    tommyAnimator.SetTrigger("trig_raiseOneBrow");


                    // Destroy only takes effect at the end of the frame. DetachChildren removes
                    // the old cards from the content at once, so the new cards and the snap
                    // scroller's Init never see them.
                    Component[] objects = contentOutstandingLoans.GetComponentsInChildren<Transform>(true);
                    foreach (Transform child in objects)
                    {
                        if (child.tag == "loanContainer")
                        {
                            Destroy(child.gameObject);
                        }
                    }

                    contentOutstandingLoans.transform.DetachChildren();

                    foreach (Loan loan in loans.Where(i => i.pawnShopId == playerLocation && i.loanTime < DateTime.UtcNow))
                    {
                        print("inside foreach , instantiating loan collateral prefab (loanContainer)");
                        // Each card is built by its own coroutine one frame end later, and
                        // ResetInterests re-initialises the scroller after them.
                        StartCoroutine(InstantiateInterests(loan));
                    }
                    StartCoroutine(ResetInterests());


                    // The new cards do not exist yet at this point, because their coroutines are
                    // still waiting. This loop therefore only recolours containers already present
                    // in the scene.
                    GameObject[] loanCloneParent = GameObject.FindGameObjectsWithTag("loanContainer");

                    for (int i = 0; i < loanCloneParent.Length; i++)
                    {
                        loanCloneParent[i].transform.GetChild(0).GetComponent<Image>().color = Color.red;
                    }

                }
                else
                {
                    print("else payment counter is not greter than 0");
                    Component[] objects = contentOutstandingLoans.GetComponentsInChildren<Transform>(true);
                    foreach (Transform child in objects)
                    {
                        if (child.tag == "loanContainer")
                        {
                            Destroy(child.gameObject);
                        }
                    }

                    contentOutstandingLoans.transform.DetachChildren();

                    // display loan info if there is no passed due date
                    foreach (Loan loan in loans.Where(i => i.pawnShopId == playerLocation && i.loanTime > DateTime.UtcNow))
                    {
                        print("Calling Instantiate Payoffs !!");

                        StartCoroutine(InstantiatePayOffs(loan));
                    }
                    StartCoroutine(ResetPayOffs());
                    GameObject[] loanCloneParent = GameObject.FindGameObjectsWithTag("loanContainer");

                    for (int i = 0; i < loanCloneParent.Length; i++)
                    {
                        loanCloneParent[i].transform.GetChild(0).GetComponent<Image>().color = Color.green;
                    }

                }

            }
            else
            {
                print("There are no outstanding loans.");

                bubbleTommy.SetActive(false);
                BubbleTakeLoan.transform.GetChild(0).GetComponent<Text>().text = "In a jam huh? I'll loan you some cash... But only cuz I like you";
                BubbleTakeLoan.SetActive(true);
                tommyAnimator.SetTrigger("trig_raiseOneBrow");

                // Destroys the previous carousel items and detaches them so the counts and Init
                // below only see the new ones.
                for (int i = 0; i < contentLoanItems.transform.childCount; i++)
                {
                    Destroy(contentLoanItems.transform.GetChild(i).gameObject);
                }
                contentLoanItems.transform.DetachChildren();
                CountItems();

                print("Instantiatinf loan prefbs on loan tn cick");

                // Cards are added by tier, in the order car, house, gun, mask at each tier. Each
                // card's name is its subtype number as text, which OnBtnSelectItemClick and Update
                // parse back.
                if (car2CounterLoans > 0)
                {
                    InstantiateItems(clone, car2Prefab, "2");
                }

                if (house1CounterLoans > 0)
                {
                    InstantiateItems(clone, house1Prefab, "6");
                }

                if (gun1CounterLoans > 0)
                {
                    InstantiateItems(clone, gun2Prefab, "12");
                }

                if (mask1CounterLoans > 0)
                {
                    InstantiateItems(clone, mask1Prefab, "15");
                }

                if (car3CounterLoans > 0)
                {
                    InstantiateItems(clone, car3Prefab, "3");
                }

                if (house2CounterLoans > 0)
                {
                    InstantiateItems(clone, house2Prefab, "7");
                }

                if (gun2CounterLoans > 0)
                {
                    InstantiateItems(clone, gun3Prefab, "13");
                }

                if (mask2CounterLoans > 0)
                {
                    InstantiateItems(clone, mask2Prefab, "16");
                }

                if (car4CounterLoans > 0)
                {
                    InstantiateItems(clone, car4Prefab, "4");
                }

                if (house3CounterLoans > 0)
                {
                    InstantiateItems(clone, house3Prefab, "8");
                }

                if (gun3CounterLoans > 0)
                {
                    InstantiateItems(clone, gun4Prefab, "14");
                }

                if (mask3CounterLoans > 0)
                {
                    InstantiateItems(clone, mask3Prefab, "17");
                }

                if (car5CounterLoans > 0)
                {
                    InstantiateItems(clone, car5Prefab, "5");
                }

                if (house4CounterLoans > 0)
                {
                    print("house4counter loans > 0");
                    InstantiateItems(clone, house4Prefab, "9");
                }

                if (house5CounterLoans > 0)
                {
                    print("house5CounterLoans > 0");
                    InstantiateItems(clone, house5Prefab, "10");
                }
            }
            for (int i = 0; i < PawnedCars.Count; i++)
            {
                print("-- yo yo printing all pawnd cars " + PawnedCars[i].ToString());
            }

            for (int i = 0; i < PawnedHouses.Count; i++)
            {
                print("-- yo yo printing all pawnd cars " + PawnedHouses[i].ToString());
            }
        }
        else
        {
            // No loans and nothing that can be pawned.
            bubbleTommy.SetActive(true);
            bubbleTommyText.text = "Come see me when \n you have something to pawn.";
        }


    }
    /// <summary>
    /// Adds one collateral card to the carousel and then resets the whole selection: it
    /// re-initialises the snap scroller, destroys every itemToPawn row, zeroes the loan total and
    /// its label, clears pawnedItems and the selection counters. OnBtnLoansClick calls it once per
    /// card, so the reset runs again each time. Assigning clone only changes the parameter, not the
    /// field passed in.
    /// </summary>
    void InstantiateItems(GameObject clone, GameObject prefab, string name)
    {
        clone = Instantiate(prefab);
        clone.transform.SetParent(contentLoanItems.transform);
        clone.transform.localScale = new Vector3(1, 1, 1);
        clone.transform.localPosition = new Vector3(0, 0, 0);
        clone.transform.name = name;
        loansDisplay.SetActive(true);


        contentLoanItems.transform.parent.GetComponent<ScrollSnapRect>().Init();

        toPawnItemCount = 0;
        loanAmount = 0;
        Transform content = GameObject.Find("ContentCollateral").transform;

        GameObject[] itemsToPawn = GameObject.FindGameObjectsWithTag("itemToPawn");

        GameObject.Find("LoanAmountText").GetComponent<Text>().text = "0";

        foreach (GameObject item in itemsToPawn)
        {
            Destroy(item);
        }

        // Setting sizeDelta to zero shrinks the collateral content back to empty after the rows
        // are gone.
        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
        pawnedItems.Clear();

        ClearLoanVariables();
    }


    /// <summary>
    /// Called by a row's remove button, which ItemSelectSetup wires to this method with the row and
    /// its name (its subtype). The counter is decremented first and then used as the index. This
    /// removes the same itemID that was added when that counter had the same value, so the most
    /// recently added item of the subtype is returned. For example, with two sedans selected
    /// (counter 2), removing one drops the itemID at index 1.
    /// </summary>
    public void RemoveFromContentCollateral(GameObject obj, string number)
    {

        Debug.Log("Deleting gameobject");
        loanItemList.Remove(obj);
        itemNumber = int.Parse(number);

        Debug.Log("Number to remove in switchcase: " + int.Parse(number));
        // The cases mirror OnBtnSelectItemClick: the same price field, the same shop percentage
        // and the same counter for each subtype. Any change to one switch must be made in the
        // other.
        switch (int.Parse(number))
        {
            case 2:

                Debug.Log("Loan amount before reduction  " + loanAmount);
                // Subtracts exactly what was added when the row was created. This only holds if
                // pawnShopPrecentage has not changed since, which it does not within one shop.
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Car2Price * pawnShopPrecentage);
                Debug.Log("Loan amount after reduction  " + loanAmount);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item2PawnedCount--;
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item2PawnedCount).itemID);

                break;
            case 3:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Car3Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item3PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item3PawnedCount).itemID);

                break;
            case 4:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Car4Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item4PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item4PawnedCount).itemID);

                break;
            case 5:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Car5Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item5PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item5PawnedCount).itemID);

                break;
            case 6:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.House1Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item6PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item6PawnedCount).itemID);

                break;
            case 7:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.House2Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item7PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item7PawnedCount).itemID);

                break;
            case 8:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.House3Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item8PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item8PawnedCount).itemID);

                break;
            case 9:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.House4Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item9PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item9PawnedCount).itemID);

                break;
            case 10:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.House5Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item10PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item10PawnedCount).itemID);

                break;
            case 12:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Gun2Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item11PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item11PawnedCount).itemID);

                break;
            case 13:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Gun3Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item12PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item12PawnedCount).itemID);

                break;
            case 14:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Gun4Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item13PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item13PawnedCount).itemID);

                break;
            case 15:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Mask1Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item14PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item14PawnedCount).itemID);

                break;
            case 16:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Mask2Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item15PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item15PawnedCount).itemID);

                break;
            case 17:
                loanAmount -= Mathf.FloorToInt(GameManager.Instance.gameData.Mask3Price * pawnShopPrecentage);
                loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount); item16PawnedCount--;
                Debug.Log("Loan amount after reduction  " + loanAmount);
                pawnedItems.Remove( items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item16PawnedCount).itemID);

                break;



        }
        // Destroy is deferred to the end of the frame, so the childCount check below still counts
        // the row being removed.
        Destroy(obj);
        print("contentCollateral child count:" + contentCollateral.transform.childCount);

        // A count of 1 means the row being destroyed was the last one, so the take-loan bubbles
        // are hidden.
        if (contentCollateral.transform.childCount == 1)
        {
            bubbleTommyTakeLoan.SetActive(false);
            BubbleTakeLoan.SetActive(false);
        }
        toPawnItemCount--;
        print("on remove toPawnItemCount: " + toPawnItemCount);
        Debug.Log("LOAN AMOUNT AFTER REMOAL   " + loanAmount);
    }

    /// <summary>
    /// Shows the interest-payment bubble for the loan on the current carousel page (loanDueId). Its
    /// amount is loanAmount × interestRate / 100, the same figure Update shows on the button.
    /// </summary>
    public void OnBtnLoanDuePayementClick()
    {
        print("on btn loan due payment click");
        ClearBubbles();
        ClearMidPannel();
        bubbleTommyDuePaymentLoan.transform.Find("Text").GetComponent<Text>().text = "I'm sure you'll \n WIN IT BIG soon.";
        bubbleTommyDuePaymentLoan.SetActive(true);

        Loan loan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();
        bubbleTommyDuePaymentLoan.transform.Find("DuePaymentLoanButton").Find("MoneyAmount").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(loan.loanAmount * loan.interestRate / 100);
    }

    /// <summary>
    /// The wallet check uses the interest figure. The server call only requests the payment; the
    /// wallet is charged in OnLoanPayment when the server confirms.
    /// </summary>
    public void OnBtnLoanDuePayementConfirmClick()
    {
        Loan loan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();

        
        
        if (GameManager.Instance.playerData.WalletAmount >= (loan.loanAmount * loan.interestRate / 100))
        {
            ClearBottomPanel();
            ClearMidPannel();
            ClearBubbles();
            GameManager.Instance.server.LoanPayment(loanDueId);
        }
        else
        {
            ClearBottomPanel();
            ClearMidPannel();
            ClearBubbles();
            bubbleTommyText.text = "Not enough money to pay off loan!";
            bubbleTommy.SetActive(true);
        }
    }

    /// <summary>
    /// Server confirmed the interest payment. The same interest is subtracted from the wallet, the
    /// data is saved and loans are requested again. The counter text is set before the decrement,
    /// so with 2 due it shows "2" and the field becomes 1; it is hidden once the field is 0 or
    /// less.
    /// </summary>
    public void OnLoanPayment(object sender, EventArgs e)
    {
        Loan loan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();
        GameManager.Instance.playerData.WalletAmount -= (loan.loanAmount * loan.interestRate / 100);
        GameManager.Instance.UpdateWalletDisplay();
        GameManager.Instance.server.SetData();
        GameManager.Instance.server.GetLoans();
        bubbleTommyText.text = "Loan payment approved!";
        bubbleTommy.SetActive(true);

        Debug.Log("LOAN PAYMENT OK");
        GameManager.Instance.playerData.DebugPrintLoans();

        LoanButton.transform.GetChild(0).gameObject.SetActive(true);
        LoanButton.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = loanInterestDueCounter.ToString();
        LoansPayOff.SetActive(false);
        loanInterestDueCounter--;
        if (loanInterestDueCounter <= 0)
        {
            LoanButton.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void OnLoanPaymentError(object sender, EventArgs e)
    {
        Debug.Log("LOAN PAYMNET ERROR");
    }


    /// <summary>
    /// Starts a fresh loan. An item counts as pawnable here if it is not pawned, is not a Hoopty or
    /// Revolver38, and has a subtype below 18. With none, Tommy says so. Otherwise the collateral
    /// carousel is rebuilt inline, the same way InstantiateItems does it, but the scroller is
    /// initialised and the selection reset only once at the end.
    /// </summary>
    public void OnBtnTakeNewLoanClick()
    {
        Debug.Log("item count in taken new loan " + GameManager.Instance.playerData.Inventory.Where(i => i.pawned == false && i.subType != ItemSubType.Hoopty && i.subType != ItemSubType.Revolver38 && (int)i.subType < 18).Count());
        if (GameManager.Instance.playerData.Inventory.Where(i => i.pawned == false && i.subType != ItemSubType.Hoopty && i.subType != ItemSubType.Revolver38 && (int)i.subType < 18).Count() == 0)
        {
            print("if part in take new loan");
            ClearBubbles();
            bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "You have no items to pawn!";
            bubbleTommy.SetActive(true);
        }
        else
        {
            print("else part in take new loan");
            loanPayOffDispaly.SetActive(false);
            loanPayOff.SetActive(true);

            bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "Sure I can Give you a loan.\nLowest rates in the city!\nGURANTEED!\nSo, how much do you need?";
            bubbleTommy.SetActive(true);
            tommyAnimator.SetTrigger("trig_raiseOneBrow");

            //Display Loan collateral GUI

            for (int i = 0; i < contentLoanItems.transform.childCount; i++)
            {
                Destroy(contentLoanItems.transform.GetChild(i).gameObject);
            }

            contentLoanItems.transform.DetachChildren();
            // Recomputes the free counts used both to decide which cards to create and to cap how
            // many of each can be selected.
            CountItems();

            GameObject clone;


            if (car2CounterLoans > 0)
            {
                clone = Instantiate(car2Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "2";
            }

            if (house1CounterLoans > 0)
            {
                clone = Instantiate(house1Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "6";
            }

            if (gun1CounterLoans > 0)
            {
                clone = Instantiate(gun2Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "12";
            }

            if (mask1CounterLoans > 0)
            {
                clone = Instantiate(mask1Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "15";
            }

            if (car3CounterLoans > 0)
            {
                clone = Instantiate(car3Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "3";
            }

            if (house2CounterLoans > 0)
            {
                clone = Instantiate(house2Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "7";
            }

            if (gun2CounterLoans > 0)
            {
                clone = Instantiate(gun3Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "13";
            }

            if (mask2CounterLoans > 0)
            {
                clone = Instantiate(mask2Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "16";
            }

            if (car4CounterLoans > 0)
            {
                clone = Instantiate(car4Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "4";
            }

            if (house3CounterLoans > 0)
            {
                clone = Instantiate(house3Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "8";
            }

            if (gun3CounterLoans > 0)
            {
                clone = Instantiate(gun4Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "14";
            }

            if (mask3CounterLoans > 0)
            {
                clone = Instantiate(mask3Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "17";
            }

            if (car5CounterLoans > 0)
            {
                clone = Instantiate(car5Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "5";
            }

            if (house4CounterLoans > 0)
            {
                clone = Instantiate(house4Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "9";
            }

            if (house5CounterLoans > 0)
            {
                print(" UUUUUUU  instantiate house5prefab");
                clone = Instantiate(house5Prefab);
                clone.transform.SetParent(contentLoanItems.transform);
                clone.transform.localScale = new Vector3(1, 1, 1);
                clone.transform.localPosition = new Vector3(0, 0, 0);
                clone.transform.name = "10";
            }

            loansDisplay.SetActive(true);


            contentLoanItems.transform.parent.GetComponent<ScrollSnapRect>().Init();

            toPawnItemCount = 0;
            loanAmount = 0;
            Transform content = GameObject.Find("ContentCollateral").transform;

            GameObject[] itemsToPawn = GameObject.FindGameObjectsWithTag("itemToPawn");

            foreach (GameObject item in itemsToPawn)
            {
                Destroy(item);
            }

            content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            // The selection state must start empty, because OnBtnSelectItemClick reads from items
            // by the per-subtype counters that ClearLoanVariables zeroes next.
            pawnedItems.Clear();

            ClearLoanVariables();
        }
    }




    /// <summary>
    /// Creates one collateral row in ContentCollateral and wires its remove button. It then
    /// re-parents all rows from newest to oldest so the new row is at the top, and picks the
    /// current shop's lending percentage. The caller fills the row's banner, type and price right
    /// after this returns.
    /// </summary>
    void ItemSelectSetup()
    {
        Transform content = GameObject.Find("ContentCollateral").transform;
        // Each row raises the content's top edge by 88 units so the scroll area grows with the
        // list.
        content.GetComponent<RectTransform>().offsetMax += new Vector2(0, 88);

        GameObject clone = Instantiate(itemToPawnPrefab);
        clone.transform.SetParent(content);
        clone.transform.localScale = new Vector3(1, 1, 1);
        clone.tag = "itemToPawn";
        clone.transform.name = itemNumber.ToString();
        loanItemList.Add(clone);

        content.DetachChildren();

        // Re-parents from the end of the list backwards. For example, rows [A, B, C] are attached
        // C, B, A, so C, the newest, becomes the first child.
        for (int i = loanItemList.Count; i > 0; i--)
        {
            loanItemList[i - 1].transform.SetParent(content);
        }

        content.parent.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;


        

        Debug.Log("Assigning onclick the parent... ");
        // The lambda captures this row and its name, which is the subtype number, so removal
        // undoes the matching subtype's selection.
        clone.transform.GetChild(4).GetComponent<Button>().onClick.AddListener(() => RemoveFromContentCollateral(clone, clone.transform.name));
        toPawnItemCount++;

        cloneImageBanner = clone.transform.Find("ImageLevelBanner").GetComponent<Image>();
        cloneBannerText = clone.transform.Find("ItemTypeText").GetComponent<Text>();
        clonePriceText = clone.transform.Find("PriceText").GetComponent<Text>();
        loanAmountDisplayText = GameObject.Find("LoanAmountText").GetComponent<Text>();

       
        // Reset to 0 first, so a LocationID outside 1 to 5 lends nothing.
        pawnShopPrecentage = 0;
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage1;
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage2;
        }
        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage3;
        }
        else if (GameManager.Instance.playerData.LocationID == 4)
        {


            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage4;
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage5;
        }
    }
    /// <summary>
    /// Adds one item of the subtype on the current carousel page to the collateral. The first pick,
    /// when no rows exist yet, opens the take-loan bubble. Each case only adds while its counter is
    /// below the free count. For example, with two free sedans the third tap does nothing. It adds
    /// floor(price × percentage) to the loan total and records the next unpawned itemID.
    /// </summary>
    public void OnBtnSelectItemClick()
    {
        itemNumber = int.Parse(contentLoanItems.transform.GetChild(scrollSnap._currentPage).name);
        Debug.Log("Item number on selection: " + itemNumber);
        if (toPawnItemCount == 0)
        {
            ClearBubbles();
            ClearMidPannel();
            BubbleTakeLoan.SetActive(true);
            BubbleTakeLoan.transform.FindChild("TakeLoanBtn").GetComponent<Button>().interactable = true;
            tommyAnimator.SetTrigger("trig_raiseBrows");

        }

        switch (itemNumber)
        {


            case 2:

                if (item2PawnedCount < car2CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl2Banner ;
                    cloneBannerText.text = "CAR";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Car2Price * pawnShopPrecentage));

                    Debug.Log("Loan amount before addition  " + loanAmount);
                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Car2Price * pawnShopPrecentage);
                    Debug.Log("Loan amount after addition  " + loanAmount);

                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);

                    // The counter is the index into this subtype's unpawned items, so successive
                    // picks take different items. For example, the first pick takes index 0 and
                    // the second takes index 1.
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item2PawnedCount).itemID);
                    item2PawnedCount++;
                }
                break;
            case 3:
                if (item3PawnedCount < car3CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl3Banner ;
                    cloneBannerText.text = "CAR";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Car3Price * pawnShopPrecentage));


                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Car3Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item3PawnedCount).itemID);
                    item3PawnedCount++;
                }
                break;
            case 4:
                if (item4PawnedCount < car4CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl4Banner ;
                    cloneBannerText.text = "CAR";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Car4Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Car4Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item4PawnedCount).itemID);
                    item4PawnedCount++;
                }
                break;
            case 5:
                if (item5PawnedCount < car5CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl5Banner ;
                    cloneBannerText.text = "CAR";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Car5Price * pawnShopPrecentage));


                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Car5Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item5PawnedCount).itemID);
                    item5PawnedCount++;
                }
                break;
            case 6:
                // House subtypes 6 to 10 take their prices from House1Price..House5Price. Banners
                // run from level 2 up to the X banner for the fifth house.
                if (item6PawnedCount < house1CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl2Banner ;
                    cloneBannerText.text = "HOUSE";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.House1Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.House1Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item6PawnedCount).itemID);
                    item6PawnedCount++;
                }
                break;
            case 7:
                if (item7PawnedCount < house2CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl3Banner ;
                    cloneBannerText.text = "HOUSE";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.House2Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.House2Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item7PawnedCount).itemID);
                    item7PawnedCount++;

                }
                break;
            case 8:
                if (item8PawnedCount < house3CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl4Banner ;
                    cloneBannerText.text = "HOUSE";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.House3Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.House3Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item8PawnedCount).itemID);
                    item8PawnedCount++;
                }
                break;
            case 9:
                if (item9PawnedCount < house4CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl5Banner ;
                    cloneBannerText.text = "HOUSE";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.House4Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.House4Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item9PawnedCount).itemID);
                    item9PawnedCount++;
                }
                break;
            case 10:
                if (item10PawnedCount < house5CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levlXBanner ;
                    cloneBannerText.text = "HOUSE";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.House5Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.House5Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item10PawnedCount).itemID);
                    item10PawnedCount++;
                }

                break;
            case 12:
                // Gun subtypes 12 to 14 use item11..item13 as counters and gun1..gun3 free counts
                // as limits, priced from Gun2Price..Gun4Price.
                if (item11PawnedCount < gun1CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl2Banner ;
                    cloneBannerText.text = "GUN";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Gun2Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Gun2Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item11PawnedCount).itemID);
                    item11PawnedCount++;
                }

                break;
            case 13:
                if (item12PawnedCount < gun2CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl3Banner ;
                    cloneBannerText.text = "GUN";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Gun3Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Gun3Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item12PawnedCount).itemID);
                    item12PawnedCount++;
                }

                break;
            case 14:
                if (item13PawnedCount < gun3CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levlXBanner ;
                    cloneBannerText.text = "GUN";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Gun4Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Gun4Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item13PawnedCount).itemID);
                    item13PawnedCount++;
                }

                break;
            case 15:
                // Mask subtypes 15 to 17 use item14..item16 as counters and mask1..mask3 free
                // counts as limits.
                if (item14PawnedCount < mask1CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl2Banner ;
                    cloneBannerText.text = "MASK";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Mask1Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Mask1Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item14PawnedCount).itemID);
                    item14PawnedCount++;
                }

                break;
            case 16:
                if (item15PawnedCount < mask2CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl3Banner ;
                    cloneBannerText.text = "MASK";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Mask2Price * pawnShopPrecentage));

                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Mask2Price * pawnShopPrecentage);
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item15PawnedCount).itemID);
                    item15PawnedCount++;
                }

                break;
            case 17:
                if (item16PawnedCount < mask3CounterLoans)
                {
                    ItemSelectSetup();

                    cloneImageBanner.sprite = levl4Banner ;
                    cloneBannerText.text = "MASK";
                    clonePriceText.text = GameManager.Instance.FormatKNumber(Mathf.FloorToInt(GameManager.Instance.gameData.Mask3Price * pawnShopPrecentage));
                    loanAmount += Mathf.FloorToInt(GameManager.Instance.gameData.Mask3Price * pawnShopPrecentage );
                    loanAmountDisplayText.text = GameManager.Instance.FormatKNumber(loanAmount);
                    pawnedItems.Add(items.Where(i => (int)i.subType == itemNumber && !i.pawned).ElementAt(item16PawnedCount).itemID);
                    item16PawnedCount++;
                }
                break;
        }
        print("toPawnItemCount  " + toPawnItemCount);
    }

    public void OnBtnPawnItemXClick()
    {



    }

    /// <summary>
    /// First step of taking the loan: it swaps the take-loan bubbles for the confirmation popup.
    /// ConfirmTakeLoan sends the request.
    /// </summary>
    public void OnBtnTakeLoanYesClick()
    {

        bubbleTommyTakeLoan.SetActive(false);
        BubbleTakeLoan.SetActive(false);
        bubbleSonPopup.SetActive(true);

        
    }

    /// <summary>
    /// Builds the loan from the current selection: loanTime is now (UTC), the amount is the running
    /// loanAmount, interestRate is 1, and the shop is the current location. It sends the loan with
    /// pawnedItems. The wallet is credited later, in OnAddLoanOk, from takenLoanAmount.
    /// </summary>
    public void ConfirmTakeLoan()
    {
        SoundManager.instance.RandomizeSfx(SoundManager.instance.bigPurchasse, SoundManager.instance.smallPurchasse);
        bubbleSonPopup.SetActive(false);
        ClearBottomPanel();
        Loan loan = new Loan();
        loan.loanTime = DateTime.UtcNow;
        print("Loan time on takeLoan : " + loan.loanTime);
        print("Loan Amount to be taken :  " + loanAmount);
        loan.loanAmount = loanAmount;
        loan.interestRate = 1;
        loan.pawnShopId = GameManager.Instance.playerData.LocationID;
        GameManager.Instance.server.AddLoan(loan, pawnedItems);
        takenLoanAmount = loanAmount;
    }


    /// <summary>
    /// Server accepted the loan. The wallet is credited with the amount captured at confirmation
    /// and saved. Inventory is requested again so pawned flags and the Loans button counter refresh
    /// through OnGetInventoryOk.
    /// </summary>
    public void OnAddLoanOk(object sender, EventArgs e)
    {
        Debug.Log("ADD LOAN OK");
        GameManager.Instance.playerData.DebugPrintLoans();
        GameManager.Instance.playerData.WalletAmount += takenLoanAmount;
        GameManager.Instance.UpdateWalletDisplay();
        GameManager.Instance.server.SetData();
        GameManager.Instance.server.GetInventory();
        bubbleTommyText.text = "Loan approved!";
        bubbleTommy.SetActive(true);
    }


    public void OnBtnClosedSign()
    {
        bubbleTommyText.text = "What black market?  \n I have no idea what \n you're talking about...";
        bubbleTommy.SetActive(true);
    }

    /// <summary>
    /// Shows the payoff bubble for the loan on the current carousel page. The displayed amount is
    /// the principal only, and loanToRepay records which loan the confirm button acts on.
    /// </summary>
    public void OnBtnPayOffLoanClick()
    {
        ClearBottomPanel();
        ClearMidPannel();
        ClearBubbles();
        List<Loan> loans = GameManager.Instance.playerData.Loans;
        Loan loanDue = loans.Where(i => i.loanID == loanDueId).First();

        TimeSpan timePassed = DateTime.UtcNow - loanDue.loanTime;
        int amount = (int)(loanDue.loanAmount * ((timePassed.TotalHours + 1) * (loanDue.interestRate * .01 / 24)));
        bubbleTommyPayOffLoan.transform.Find("Text").GetComponent<Text>().text = "Wow, looks like things are finally starting to turn around for you! Good for you... NOW FUKKIN PAY ME.";
        bubbleTommyPayOffLoan.SetActive(true);
        bubbleTommyPayOffLoan.transform.Find("DuePaymentLoanButton").Find("MoneyAmount").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(loanDue.loanAmount);
        loanToRepay = loanDueId;
    }

    /// <summary>
    /// If the wallet covers the principal, the amount is recorded and the server is asked to delete
    /// the loan. The charge is applied in OnDeleteLoanOk. loanRepay is set to true in both
    /// branches.
    /// </summary>
    public void OnBtnPayOffLoanConfirmClick()
    {
        ClearBottomPanel();
        List<Loan> loans = GameManager.Instance.playerData.Loans;
        Loan loanDue = loans.Where(i => i.loanID == loanToRepay).First();
        if (GameManager.Instance.playerData.WalletAmount >= loanDue.loanAmount)
        {
            loanAmountToRepay = loanDue.loanAmount;
            GameManager.Instance.server.DeleteLoan(loanToRepay);
        }
        else
        {
            bubbleTommyText.text = "Not enough money to repay loan!";
            bubbleTommy.SetActive(true);
        }
        bubbleTommyPayOffLoan.SetActive(false);

        loanRepay = true;
    }

    /// <summary>
    /// DeleteLoanOk is only acted on while loanRepay is true. It then subtracts the recorded
    /// principal, saves, requests the inventory again so the freed items are unpawned, and hides
    /// the Loans button counter.
    /// </summary>
    public void OnDeleteLoanOk(object sender, EventArgs e)
    {
        if (loanRepay)
        {
            Debug.Log("DELETE LOAN OK");
            GameManager.Instance.playerData.DebugPrintLoans();
            GameManager.Instance.playerData.WalletAmount -= loanAmountToRepay;
            GameManager.Instance.UpdateWalletDisplay();
            GameManager.Instance.server.SetData();
            GameManager.Instance.server.GetInventory();
            bubbleTommyText.text = "Loan repayed!";
            bubbleTommy.SetActive(true);
            loanRepay = false;
            LoanButton.transform.GetChild(0).gameObject.SetActive(false); 
        }
    }
    #endregion

    #region Buy_Click

    /// <summary>
    /// Toggles the car shop. Opening resets every panel and pending purchase and marks the Cars
    /// button pressed. Closing hides the scroll and clears the same state.
    /// </summary>
    public void OnBtnCarsClick()
    {
        if (!carScroll.activeSelf)
        {
            ClearBuying();
            ClearBottomPanel();
            ClearMidPannel();
            ClearBubbles();
            bubbleNephew.SetActive(false);
            bubbleTommyText.text = "So you want a car?";
            bubbleTommy.SetActive(true);
            tommyAnimator.SetTrigger("trig_raiseOneBrow");
            carScroll.SetActive(true);
            CarBtn.image.sprite = CarBtn.spriteState.pressedSprite;
        }
        else
        {
            carScroll.SetActive(false);
            ClearBuying();
            ClearBottomPanel();
            ClearBubbles();
            ClearMidPannel();
        }
    }

    /// <summary>
    /// Same toggle for houses. The button is passed in so its sprite can be set to pressed when
    /// opening and back to HouseBtnImg when closing.
    /// </summary>
    public void OnBtnHousesClick(Button btn)
    {
        if (!houseScroll.activeSelf)
        {
            ClearBuying();
            ClearBottomPanel();
            ClearMidPannel();
            ClearBubbles();
            bubbleNephew.SetActive(false);
            bubbleTommyText.text = "So you want to buy a house?";
            bubbleTommy.SetActive(true);
            tommyAnimator.SetTrigger("trig_raiseOneBrow");
            houseScroll.SetActive(true);
            btn.image.sprite = btn.spriteState.pressedSprite;
        }
        else
        {
            houseScroll.SetActive(false);
            ClearBuying();
            ClearBottomPanel();
            ClearBubbles();
            ClearMidPannel();
            btn.image.sprite = HouseBtnImg;
        }

    }
    #endregion

    #region Trust_Meter_And_LaunderClick
    /// <summary>
    /// Without hot cash, Tommy denies any black market. OnBtnBribeFinalClick still runs afterwards,
    /// so the bribe panel opens while the shop is closed.
    /// </summary>
    public void OnBtnTrustClick()
    {
        print("On btn trust click");
        tommyAnimator.SetTrigger("trig_raiseOneBrow");
        ClearMidPannel();
        ClearBottomPanel();
        ClearBubbles();
        if (GameManager.Instance.playerData.HotCash <= 0)
        {
            bubbleTommy.SetActive(false);
            bubbleTommyText.text = "What black market? No idea what you’re talking about...";
            bubbleTommy.SetActive(true);
        }

        OnBtnBribeFinalClick();


    }

    /// <summary>
    /// While the current shop's market is closed, shows the bribe panel with the video count and
    /// spends hot cash equal to the LocationID for the same number of trust points. Bribes are
    /// refused once the meter is at its maximum (5, 10, 20, 40 or 50). Reaching the maximum stamps
    /// the open time, opens the market and hides the panel. For example, at location 3 the meter
    /// goes 3, 6, …, 21, so the 7th bribe opens it and costs 21 hot cash in total.
    /// </summary>
    public void OnBtnBribeFinalClick()
    {
        print("inside \tpublic void OnBtnBribeFinalClick ()\n");
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            if (!GameManager.Instance.playerData.Pawn1IsOpen)
            {
                print("if part of bribe btn....");
                bribeBottomPanel.SetActive(true);
                videoNumberText.text = GameManager.Instance.playerData.Pawn1BribeVideo + "/<color=#34FD03FF>3</color> watched";
                if (GameManager.Instance.playerData.HotCash >= 1 && GameManager.Instance.playerData.Pawn1TrustMeter < 5)
                {
                    print("if (GameManager.Instance.playerData.HotCash > 0 && GameManager.Instance.playerData.Pawn1TrustMeter < 5)");
                    // Picks one of the three meter sounds at random for each successful bribe.
                    SoundManager.instance.RandomizeSfx(bribeMeter1, bribeMeter2, bribeMeter3);
                    GameManager.Instance.playerData.HotCash--;
                    GameManager.Instance.playerData.Pawn1TrustMeter++;
                    if (GameManager.Instance.playerData.Pawn1TrustMeter >= 5)
                    {
                        GameManager.Instance.playerData.Pawn1OpenTime = DateTime.UtcNow;
                        GameManager.Instance.playerData.Pawn1IsOpen = true;
                        bribeBottomPanel.SetActive(false);
                        print("if pawnmeter == 5");
                    }
                    print("set data in next line");
                    // Saved after every bribe, not only when the market opens, so partial progress
                    // persists.
                    GameManager.Instance.server.SetData();
                    GameManager.Instance.UpdateWalletDisplay();

                }
            }
            
                
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            if (!GameManager.Instance.playerData.Pawn2IsOpen)
            {
                print("if part of bribe btn loc 2");
                bribeBottomPanel.SetActive(true);
                videoNumberText.text = GameManager.Instance.playerData.Pawn2BribeVideo + "/<color=#34FD03FF>3</color> watched";
                if (GameManager.Instance.playerData.HotCash >= 2 && GameManager.Instance.playerData.Pawn2TrustMeter < 10)
                {
                    print("if (GameManager.Instance.playerData.HotCash > 0 && GameManager.Instance.playerData.Pawn2TrustMeter < 10)");
                    SoundManager.instance.RandomizeSfx(bribeMeter1, bribeMeter2, bribeMeter3);
                    GameManager.Instance.playerData.HotCash -= 2;
                    GameManager.Instance.playerData.Pawn2TrustMeter += 2;
                    if (GameManager.Instance.playerData.Pawn2TrustMeter >= 10)
                    {
                        print("if (GameManager.Instance.playerData.Pawn2TrustMeter == 10)");
                        GameManager.Instance.playerData.Pawn2OpenTime = DateTime.UtcNow;
                        GameManager.Instance.playerData.Pawn2IsOpen = true;
                        bribeBottomPanel.SetActive(false);
                    }
                    GameManager.Instance.server.SetData();
                    GameManager.Instance.UpdateWalletDisplay();

                }
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            if (!GameManager.Instance.playerData.Pawn3IsOpen)
            {
                bribeBottomPanel.SetActive(true);
                videoNumberText.text = GameManager.Instance.playerData.Pawn3BribeVideo + "/<color=#34FD03FF>3</color> watched";
                if (GameManager.Instance.playerData.HotCash >= 3 && GameManager.Instance.playerData.Pawn3TrustMeter < 20)
                {
                    SoundManager.instance.RandomizeSfx(bribeMeter1, bribeMeter2, bribeMeter3);
                    GameManager.Instance.playerData.HotCash -= 3;
                    GameManager.Instance.playerData.Pawn3TrustMeter += 3;
                    if (GameManager.Instance.playerData.Pawn3TrustMeter >= 20)
                    {
                        GameManager.Instance.playerData.Pawn3OpenTime = DateTime.UtcNow;
                        GameManager.Instance.playerData.Pawn3IsOpen = true;
                        bribeBottomPanel.SetActive(false);
                    }
                    GameManager.Instance.server.SetData();
                    GameManager.Instance.UpdateWalletDisplay();

                }
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 4)
        {
            if (!GameManager.Instance.playerData.Pawn4IsOpen)
            {
                bribeBottomPanel.SetActive(true);
                videoNumberText.text = GameManager.Instance.playerData.Pawn4BribeVideo + "/<color=#34FD03FF>3</color> watched";
                if (GameManager.Instance.playerData.HotCash >= 4 && GameManager.Instance.playerData.Pawn4TrustMeter < 40)
                {

                    SoundManager.instance.RandomizeSfx(bribeMeter1, bribeMeter2, bribeMeter3);
                    GameManager.Instance.playerData.HotCash -= 4;
                    GameManager.Instance.playerData.Pawn4TrustMeter += 4;
                    if (GameManager.Instance.playerData.Pawn4TrustMeter >= 40)
                    {

                        GameManager.Instance.playerData.Pawn4OpenTime = DateTime.UtcNow;
                        GameManager.Instance.playerData.Pawn4IsOpen = true;
                        bribeBottomPanel.SetActive(false);
                    }
                    GameManager.Instance.server.SetData();
                    GameManager.Instance.UpdateWalletDisplay();

                }
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            if (!GameManager.Instance.playerData.Pawn5IsOpen)
            {
                bribeBottomPanel.SetActive(true);
                videoNumberText.text = GameManager.Instance.playerData.Pawn5BribeVideo + "/<color=#34FD03FF>3</color> watched";
                if (GameManager.Instance.playerData.HotCash >= 5 && GameManager.Instance.playerData.Pawn5TrustMeter < 50)
                {
                    SoundManager.instance.RandomizeSfx(bribeMeter1, bribeMeter2, bribeMeter3);
                    GameManager.Instance.playerData.HotCash -= 5;
                    GameManager.Instance.playerData.Pawn5TrustMeter += 5;
                    // Location 5 redraws the wallet display both before and after the opening
                    // check.
                    GameManager.Instance.UpdateWalletDisplay();
                    if (GameManager.Instance.playerData.Pawn5TrustMeter >= 50)
                    {
                        GameManager.Instance.playerData.Pawn5OpenTime = DateTime.UtcNow;
                        GameManager.Instance.playerData.Pawn5IsOpen = true;
                        bribeBottomPanel.SetActive(false);
                    }
                    GameManager.Instance.server.SetData();
                    GameManager.Instance.UpdateWalletDisplay();

                }
            }
        }
    }

    /// <summary>
    /// Opens the launder start panel only when hot cash is held and the current shop's market is
    /// open. Otherwise Tommy explains what is missing: a bribe, or hot cash.
    /// </summary>
    public void OnBtnLaunderClick()
    {
        ClearBubbles();
        ClearBuying();
        ClearBottomPanel();
        ClearMidPannel();

        if (GameManager.Instance.playerData.HotCash > 0)
        {
            LaunderBtn.image.sprite = LaunderBtn.spriteState.pressedSprite; 
             launderAmountSlider.maxValue = 0;
            int playerLocationID = GameManager.Instance.playerData.LocationID;
            if ((GameManager.Instance.playerData.Pawn1IsOpen && playerLocationID == 1) ||
            (GameManager.Instance.playerData.Pawn2IsOpen && playerLocationID == 2) ||
            (GameManager.Instance.playerData.Pawn3IsOpen && playerLocationID == 3) ||
            (GameManager.Instance.playerData.Pawn4IsOpen && playerLocationID == 4) ||
            (GameManager.Instance.playerData.Pawn5IsOpen && playerLocationID == 5))
            {
                ClearMidPannel();
                ClearBottomPanel();
                ClearBubbles();

                NewLaunderPanel.SetActive(true);


            }
            else
            {
                ClearMidPannel();
                ClearBottomPanel();
                ClearBubbles();
                bubbleTommyText.text = "You have to bribe me first to open the black market!";
                bubbleTommy.SetActive(true);
                tommyAnimator.SetTrigger("trig_raiseOneBrow");
            }
        }
        else
        {
            bubbleTommyText.text = "After you rob players, \n bring the Hot Cash to me \n and I’ll clean it for you!";
            bubbleTommy.SetActive(true);
        }
    }

    

    /// <summary>
    /// The adjustable amount starts at 0 and is capped at the HotCash held at this moment.
    /// </summary>
    public void OnClickLaunder()
    {
        NewLaunderPanel.SetActive(false);
        AdjustLaunderPanel.SetActive(true);
        MaxLaunderValue = GameManager.Instance.playerData.HotCash;
        launderValueText.text = "0";
    }

    /// <summary>
    /// Increments the amount in launderValueText by one, up to the current HotCash. The amount is
    /// kept only as that text and is parsed back on each press.
    /// </summary>
    public void OnLaunderValueChange()
    {
        int currentVal = int.Parse(launderValueText.text);
        print("OnLaunderValueChange  hot cash : " + GameManager.Instance.playerData.HotCash);
        if (currentVal < GameManager.Instance.playerData.HotCash)
        currentVal++;
        launderValueText.text = currentVal.ToString();
    }

    /// <summary>
    /// Decrements the amount by one, stopping at 0.
    /// </summary>
    public void OnLaunderValueMinus()
    {
        int currentVal = int.Parse(launderValueText.text);
        if (currentVal > 0)
            currentVal--;
        launderValueText.text = currentVal.ToString();
    }

    public void OnLaunderMaxVal()
    {
        launderValueText.text = MaxLaunderValue.ToString();
    }

    public void OnLaunderMinValue()
    {
        launderValueText.text = "0";
    }

    /// <summary>
    /// Shows the fee confirmation only if HotCashManager has more than 2 units of burn time left,
    /// and hides it otherwise. The percentage in the text is 10 × LocationID. The fraction actually
    /// charged comes from CalculateLaunderFee in OnBtnLaunderYesClick.
    /// </summary>
    public void OnDoneBtnClick()
    {
        if (HotCashManager._instance.burnTime > 2)
        {
            SonLaunderNowPanel.SetActive(true);

            int launderFee = 0;
            switch (GameManager.Instance.playerData.LocationID)
            {
                case 1:
                    launderFee = 10;
                    break;
                case 2:
                    launderFee = 20;
                    break;
                case 3:
                    launderFee = 30;
                    break;
                case 4:
                    launderFee = 40;
                    break;
                case 5:
                    launderFee = 50;
                    break;
            }
            SonLaunderNowPanel.transform.GetChild(0).GetComponent<Text>().text = "We're taking a " + launderFee + "% \n'cleaning fee' for our services.";
        }
        else
        {
            SonLaunderNowPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Performs the launder while burn time remains above 2. It first decays the shop's launder
    /// count, reads the fee for that count, stamps the launder time and raises the count, capped at
    /// 3. The net amount is amount − floor(amount × fee). For example, 200 hot cash at count 1
    /// gives a fee of 0.25, so 200 − 50 = 150 is sent to the server and credited.
    /// </summary>
    public void OnBtnLaunderYesClick()
    {
        if (HotCashManager._instance.burnTime > 2)
        {
            SoundManager.instance.PlaySingle(SoundManager.instance.smallPurchasse);
            // Decay must run before the fee is read, so time since the last launder lowers the fee
            // for this launder.
            CalculateLaunderLevel();
            float launderFee = 0f;
            switch (GameManager.Instance.playerData.LocationID)
            {
                case 1:
                    launderFee = CalculateLaunderFee(GameManager.Instance.playerData.Pawn1LaunderCount);
                    GameManager.Instance.playerData.Pawn1LaunderTime = DateTime.UtcNow;
                    // The count stops at 3, the highest level CalculateLaunderFee prices.
                    if (GameManager.Instance.playerData.Pawn1LaunderCount != 3)
                    {
                        GameManager.Instance.playerData.Pawn1LaunderCount++;
                    }
                    break;
                case 2:
                    launderFee = CalculateLaunderFee(GameManager.Instance.playerData.Pawn2LaunderCount);
                    GameManager.Instance.playerData.Pawn2LaunderTime = DateTime.UtcNow;
                    if (GameManager.Instance.playerData.Pawn2LaunderCount != 3)
                    {
                        GameManager.Instance.playerData.Pawn2LaunderCount++;
                    }
                    break;
                case 3:
                    launderFee = CalculateLaunderFee(GameManager.Instance.playerData.Pawn3LaunderCount);
                    GameManager.Instance.playerData.Pawn3LaunderTime = DateTime.UtcNow;
                    if (GameManager.Instance.playerData.Pawn3LaunderCount != 3)
                    {
                        GameManager.Instance.playerData.Pawn3LaunderCount++;
                    }
                    break;
                case 4:
                    launderFee = CalculateLaunderFee(GameManager.Instance.playerData.Pawn4LaunderCount);
                    GameManager.Instance.playerData.Pawn4LaunderTime = DateTime.UtcNow;
                    if (GameManager.Instance.playerData.Pawn4LaunderCount != 3)
                    {
                        GameManager.Instance.playerData.Pawn4LaunderCount++;
                    }
                    break;
                case 5:
                    launderFee = CalculateLaunderFee(GameManager.Instance.playerData.Pawn5LaunderCount);
                    GameManager.Instance.playerData.Pawn5LaunderTime = DateTime.UtcNow;
                    if (GameManager.Instance.playerData.Pawn5LaunderCount != 3)
                    {
                        GameManager.Instance.playerData.Pawn5LaunderCount++;
                    }
                    break;
            }

            SonLaunderNowPanel.SetActive(false);

            StartCoroutine(CashAnimation(launderFee));

            GameManager.Instance.server.LaunderCash(Mathf.RoundToInt(int.Parse(launderValueText.text)) - Mathf.FloorToInt(int.Parse(launderValueText.text) * launderFee));
        }
    }

    /// <summary>
    /// After one frame, credits the wallet with the same net amount sent to the server, removes the
    /// full amount from HotCash, saves and closes the launder panels. It re-reads launderValueText,
    /// so the text must not change before it runs. Setting stopRoutines cancels it.
    /// </summary>
    IEnumerator CashAnimation(float launderFee)
    {
        yield return null;
        GameManager.Instance.playerData.WalletAmount += Mathf.RoundToInt(int.Parse(launderValueText.text)) - Mathf.FloorToInt(int.Parse(launderValueText.text) * launderFee);
        GameManager.Instance.playerData.HotCash -= Mathf.RoundToInt(int.Parse(launderValueText.text));
        GameManager.Instance.server.SetData();
        launderPanel.SetActive(false);
        GameManager.Instance.UpdateWalletDisplay();
        NewLaunderPanel.SetActive(false);
        AdjustLaunderPanel.SetActive(false);
        bubbleTommy.SetActive(true);
        bubbleTommy.transform.GetChild(0).GetComponent<Text>().text = "Money Laundered";
        bubbleTommyText.text = "Pleasure doing business with you.";
    }

    public void OnBtnLaunderNoClick()
    {
        launderPanel.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Plays the button sound, shows the first child of the Loader2 object and loads the map scene
    /// asynchronously. OnDestroy then unsubscribes this scene's handlers.
    /// </summary>
    public void OnBtnExitClick()
    {
        SoundManager.instance.PlaySingle(SoundManager.instance.buttonPress3);
        GameObject.FindGameObjectWithTag("Loader2").transform.GetChild(0).gameObject.SetActive(true);
        Application.LoadLevelAsync("scn_map");
    }

    public void OnBtnCloseClick(GameObject parent)
    {
        parent.SetActive(false);
    }

    #region BlinkRandomTimer

    /// <summary>
    /// Fired once, 2 to 7 seconds after Start, through Invoke.
    /// </summary>
    void NephewBlink()
    {
        nephewAnimator.SetTrigger("trig_blink");
        print("NEPHEW BLINKED");
    }
    void TommyBlink()
    {
        tommyAnimator.SetTrigger("trig_blink");
    }

    /// <summary>
    /// The int overload of Random.Range(1, 4) returns 1, 2 or 3, so exactly one of the three nephew
    /// lines shows. Tommy's greeting follows 2 seconds later.
    /// </summary>
    void StartingBubbles()
    {
        print("INSIDE STARTING nephew BUBBLES beginning");
        int randomStartBubble = Random.Range(1, 4);
        if (randomStartBubble == 1)
        {
            bubbleNephew.SetActive(true);
            bubbleNephew.transform.Find("Text").GetComponent<Text>().text = "WHAT THE FUCK DO YOU WANT BRO?";
        }
       else if (randomStartBubble == 2)
        {
            bubbleNephew.SetActive(true);
            bubbleNephew.transform.Find("Text").GetComponent<Text>().text = "YOU GOT A PROBLEM BRO?.. YOU PIECE-A-SHIT!";
        }
        else if (randomStartBubble == 3)
        {
            bubbleNephew.SetActive(true);
            bubbleNephew.transform.Find("Text").GetComponent<Text>().text = "Well look who came crawling back… STOP LOOKING AT ME BRO!";
        }
        Invoke("StartTommyBubbles", 2.0f);

    }

    /// <summary>
    /// Hides the nephew and shows one of three Tommy greetings, chosen the same way.
    /// </summary>
    void StartTommyBubbles()
    {
        print("starting tommy bubbles");
        bubbleNephew.SetActive(false);
        int randomStartBubble = Random.Range(1, 4);
        if (randomStartBubble == 1)
        {
            bubbleTommyText.text = "Please excuse my son, he’s just shy… So how can I help you?";
        }
        else if (randomStartBubble == 2)
        {
            bubbleTommyText.text = "Don't mind my son, he gets excited… what can I do for you?";
        }
        else if (randomStartBubble == 3)
        {
            bubbleTommyText.text = "My son is quite the people person,… So what bring you in today?";
        }
        bubbleTommy.SetActive(true);
    }
    #endregion


    #region Finance
    /// <summary>
    /// Records the item type in the static Finance.itemType and shows the finance terms panel.
    /// </summary>
    public void OnBtnFinanceClick(int itemType)
    {
        ClearMidPannel();
        ClearBubbles();
        Finance.itemType = itemType;
        financePanel.transform.Find("Text").GetComponent<Text>().text = "Listen DIPSHIT, you're gonna owe us \n finance payments every 24 hours.";
        financePanel.SetActive(true);
    }

    /// <summary>
    /// Records the item type, shows the termination panel and requests the inventory again. The
    /// reply's OnGetInventoryOk consumes financeTerminateOk if it has been set.
    /// </summary>
    public void OnBtnTerminateFinanceClick(int itemType)
    {
        ClearMidPannel();
        ClearBubbles();
        Finance.itemType = itemType;
        terminateFinancePanel.transform.Find("Text").GetComponent<Text>().text = "Give it back. GIVE IT BACK NOW!\nFUUUUUUUUUCCKKKK!!!!";
        terminateFinancePanel.SetActive(true);
        GameManager.Instance.server.GetInventory();
    }

    /// <summary>
    /// Shows the payment panel for the first financed item whose subtype number equals itemType.
    /// Its hourly rate appears on the Yes button.
    /// </summary>
    public void OnBtnPayFinanceClick(int itemType)
    {
        ClearMidPannel();
        ClearBubbles();
        Finance.itemType = itemType;
        InventoryItem item = items.Where(i => (int)i.subType == itemType && i.isFinanced == true)
            .FirstOrDefault();
        TimeSpan timeFinanced = DateTime.UtcNow - item.financeTime;
        payFinancePanel.transform.Find("Yes").transform.Find("Text").GetComponent<Text>().text = "" + GameManager.Instance.FormatKNumber(item.financeHourlyRate);
        payFinancePanel.transform.Find("Text").GetComponent<Text>().text = "That's right bitch!\nPay us our money NOW!!!";
        payFinancePanel.SetActive(true);
    }

    #endregion


    #region Ad
    /// <summary>
    /// Plays the rewarded video if the advertisement API reports it is ready. Otherwise the video
    /// is credited at once through BribeVidResult.
    /// </summary>
    public void OnBtnVideoBribeClick()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = OnBribeAd };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            BribeVidResult();
        }
    }

    /// <summary>
    /// Finished and Failed both count as a watched video. Only a skipped ad gives no credit.
    /// </summary>
    void OnBribeAd(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                BribeVidResult();
                break;
            case ShowResult.Skipped:

                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                BribeVidResult();
                break;
        }
    }

    /// <summary>
    /// Adds one watched video to the current shop's count and shows it. The third video opens the
    /// market, starts its timed window, resets the count to 0 and saves. Counts below 3 are not
    /// saved here.
    /// </summary>
    void BribeVidResult()
    {
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            GameManager.Instance.playerData.Pawn1BribeVideo++;
            VideoWatchedCountText.text = (GameManager.Instance.playerData.Pawn1BribeVideo) + "/<color=#34FD03FF>3</color> watched";
            if (GameManager.Instance.playerData.Pawn1BribeVideo == 3)
            {
                GameManager.Instance.playerData.Pawn1OpenTime = DateTime.UtcNow;
                GameManager.Instance.playerData.Pawn1IsOpen = true;
                GameManager.Instance.playerData.Pawn1BribeVideo = 0;
                bribeBottomPanel.SetActive(false);
                GameManager.Instance.server.SetData();
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            GameManager.Instance.playerData.Pawn2BribeVideo++;
            VideoWatchedCountText.text = (GameManager.Instance.playerData.Pawn2BribeVideo) + "/<color=#34FD03FF>3</color> watched";
            if (GameManager.Instance.playerData.Pawn2BribeVideo == 3)
            {
                GameManager.Instance.playerData.Pawn2OpenTime = DateTime.UtcNow;
                GameManager.Instance.playerData.Pawn2IsOpen = true;
                GameManager.Instance.playerData.Pawn2BribeVideo = 0;
                bribeBottomPanel.SetActive(false);
                GameManager.Instance.server.SetData();
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            GameManager.Instance.playerData.Pawn3BribeVideo++;
            VideoWatchedCountText.text = (GameManager.Instance.playerData.Pawn3BribeVideo) + "/<color=#34FD03FF>3</color> watched";
            if (GameManager.Instance.playerData.Pawn3BribeVideo == 3)
            {
                GameManager.Instance.playerData.Pawn3OpenTime = DateTime.UtcNow;
                GameManager.Instance.playerData.Pawn3IsOpen = true;
                GameManager.Instance.playerData.Pawn3BribeVideo = 0;
                bribeBottomPanel.SetActive(false);
                GameManager.Instance.server.SetData();
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 4)
        {
            GameManager.Instance.playerData.Pawn4BribeVideo++;
            VideoWatchedCountText.text = (GameManager.Instance.playerData.Pawn4BribeVideo) + "/<color=#34FD03FF>3</color> watched";
            if (GameManager.Instance.playerData.Pawn4BribeVideo == 3)
            {
                GameManager.Instance.playerData.Pawn4OpenTime = DateTime.UtcNow;
                GameManager.Instance.playerData.Pawn4IsOpen = true;
                GameManager.Instance.playerData.Pawn4BribeVideo = 0;
                bribeBottomPanel.SetActive(false);
                GameManager.Instance.server.SetData();
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            GameManager.Instance.playerData.Pawn5BribeVideo++;
            VideoWatchedCountText.text = (GameManager.Instance.playerData.Pawn5BribeVideo) + "/<color=#34FD03FF>3</color> watched";
            if (GameManager.Instance.playerData.Pawn5BribeVideo == 3)
            {
                GameManager.Instance.playerData.Pawn5OpenTime = DateTime.UtcNow;
                GameManager.Instance.playerData.Pawn5IsOpen = true;
                GameManager.Instance.playerData.Pawn5BribeVideo = 0;
                bribeBottomPanel.SetActive(false);
                GameManager.Instance.server.SetData();
            }
        }
    }
    #endregion


    /// <summary>
    /// Exposes the "next payment due" display object to callers outside this component.
    /// </summary>
    public GameObject GetPaymentDueText()
    {
        return NextPaymentDueText;
    }

    /// <summary>
    /// Handles BurnTimeOk only while the pawn shop scene is loaded. It stores the reply's "time". A
    /// time of 0 stops this component's coroutines on the next Update and destroys the hot-cash
    /// object. With hot cash held, a positive time sets burnTimer.
    /// </summary>
    private void OnGetBurnTime(object sender, EventArgs e)
    {
        if (Application.loadedLevelName == "scn_pawn_shop")
        { 


            JsonEventArg eventArg = (JsonEventArg)e;
            Debug.Log("Inside OnGetBurnTime Pawnshop: " + eventArg.json.ToString());
            burnTime = 0;



            burnTime = eventArg.json["time"].AsInt;

            if (burnTime == 0)
            {
                stopRoutines = true;
                Destroy(GameObject.FindGameObjectWithTag("HotCash"));
            }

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
    /// The server confirmed the launder. The wallet change was already applied locally by
    /// CashAnimation. The bubble is hidden and shown again so it reappears with the thank-you text.
    /// </summary>
    private void OnCashLaundered(object sender, EventArgs e)
    {
        JsonEventArg eventArg = (JsonEventArg)e;
        Debug.Log(eventArg.json.ToString());


        Debug.Log("calling get burn time");
        bubbleTommy.SetActive(false);
        bubbleTommyText.text = "Pleasure doing business with you.";
        bubbleTommy.SetActive(true);
    }
}
