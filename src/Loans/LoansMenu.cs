/*
 * Runs the loans screen. It shows the player's loans as cards in a scroll-snap panel, lists each
 * loan's collateral items with their pawn prices, and counts down the 24-hour window of the card
 * currently on screen. Awake subscribes to the inventory and add-loan events and then asks the
 * server for inventory and loans. When the inventory reply arrives, OnGetInventoryOk caches the
 * item lists and calls OnBtnLoansClick, which clears the old cards and rebuilds them in coroutines
 * that wait for end of frame, then re-initialises the scroll snap. Update reads the shown card's
 * name as a loan ID to drive the timer and hood image, and GoPayNowBtn uses the shop it found to
 * pick the map's auto-drive target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps its UI state in fields shared by the event handlers, coroutines and Update, so the order
/// in which inventory arrives, cards are built and the scroll snap is initialised matters.
/// </summary>
public class LoansMenu : MonoBehaviour
{


    /// <summary>
    /// OnGetInventoryOk points these at the player data lists. The card coroutines filter items by
    /// loan ID, so items must be assigned before they run.
    /// </summary>
    public List<InventoryItem> cars;
    public List<InventoryItem> houses;
    public List<InventoryItem> guns;
    public List<InventoryItem> masks;
    public List<InventoryItem> items;


    /// <summary>
    /// Set by field initialisers when the component instance is created. OnBtnLoansClick reads the
    /// lists again into locals of the same name rather than using these.
    /// </summary>
    List<Loan> loans = GameManager.Instance.playerData.Loans;
    List<InventoryItem> allitems = GameManager.Instance.playerData.Inventory;

    /// <summary>
    /// Cleared together with the pawn counters whenever InstantiateItems resets the collateral
    /// selection.
    /// </summary>
    List<int> pawnedItems = new List<int>();
    List<GameObject> loanItemList = new List<GameObject>();

    

    [Header("Loans")]
    private int totalMCV = 0;
    private int loanAmount1;
    private int loanAmount2;
    private int loanAmount3;
    private int collateral1;
    private int collateral2;
    private int collateral3;
    private int paidCollateral;
    private int selectedLoan;
    /// <summary>
    /// Amount added to the wallet when the server confirms a new loan in OnAddLoanOk.
    /// </summary>
    private int takenLoanAmount;
    private int loanToRepay;
    private int loanAmountToRepay;
    private bool loanRepay;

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
    /// <summary>
    /// Taken from scrollSnapObject in Start. Update does its loan work only once this is set.
    /// </summary>
    private ScrollSnapRect scrollSnap;
    /// <summary>
    /// Freezes the countdown in Update. It is set when the shown loan's time runs out or Go Pay is
    /// pressed, and cleared while the scroll snap is lerping between pages.
    /// </summary>
    private bool stop = false;


    /// <summary>
    /// Its current page index selects which child of contentOutstandingLoans Update treats as the
    /// shown loan.
    /// </summary>
    public ScrollSnapRect scrollSnapLoansPay;


    [Header("LoansNEW")]
    public Sprite levl2Banner;
    public Sprite levl3Banner;
    public Sprite levl4Banner;
    public Sprite levl5Banner;
    public Sprite levlXBanner;
    [Header("HoodInage")]
    public Sprite[] hoodDisplaySprites;
    public Image hoodDisplay;


    private int toPawnItemCount;
    private int loanAmount;
    private int itemNumber;
    private Image cloneImageBanner;
    private Text cloneBannerText;
    private Text clonePriceText;
    private Text loanAmountDisplayText;
    private float pawnShopPrecentage;
    /// <summary>
    /// Loan ID parsed from the name of the card on the current page.
    /// </summary>
    private int loanDueId;


    /// <summary>
    /// Per-item pawn counters; ClearLoanVariables sets all sixteen back to zero.
    /// </summary>
    private int item1PawnedCount;
    private int item2PawnedCount;
    private int item3PawnedCount;
    private int item4PawnedCount;
    private int item5PawnedCount;
    private int item6PawnedCount;
    private int item7PawnedCount;
    private int item8PawnedCount;
    private int item9PawnedCount;
    private int item10PawnedCount;
    private int item11PawnedCount;
    private int item12PawnedCount;
    private int item13PawnedCount;
    private int item14PawnedCount;
    private int item15PawnedCount;
    private int item16PawnedCount;



    /// <summary>
    /// Counts of houses per subtype that are neither pawned nor financed, refreshed by IsHouseOwned
    /// and CountItems.
    /// </summary>
    private int house1CounterLoans;
    private int house2CounterLoans;
    private int house3CounterLoans;
    private int house4CounterLoans;
    private int house5CounterLoans;

    /// <summary>
    /// In IsCarOwned and CountItems, car2 to car5 count RegularSedan, RedFerrari, HyperCar and
    /// LuxurySedan, again only those neither pawned nor financed.
    /// </summary>
    private int car1CounterLoans;
    private int car2CounterLoans;
    private int car3CounterLoans;
    private int car4CounterLoans;
    private int car5CounterLoans;

    /// <summary>
    /// Gun and mask counters are refreshed only by CountItems.
    /// </summary>
    private int gun1CounterLoans;
    private int gun2CounterLoans;
    private int gun3CounterLoans;

    private int mask1CounterLoans;
    private int mask2CounterLoans;
    private int mask3CounterLoans;

    private bool timeOver;

    private int loanInterestDueCounter;
    private int playerLocation;


    private int financedHouseCount;
    private int financedCarCount;
    private int financedMaskCount;
    private int financedGunCount;



    /// <summary>
    /// InstantiateItems declares a parameter with this name, which hides this field inside that
    /// method.
    /// </summary>
    private GameObject clone;
    public GameObject contentLoanItems;
    public GameObject ButtonNext;
    public GameObject ButtonPrev;
    public GameObject LoansPayOff;

    public GameObject contentCollateral;
    public GameObject contentOutstandingLoans;
    public GameObject itemToPawnPrefab;
    public GameObject loansContainerPrefab;
    [Header("Other")]
    public GameObject loansDisplay;
    public GameObject loanPayOffDispaly;
    public GameObject loanPayOff;
    public GameObject scrollSnapObject;
    private int shopId;
    public GameObject PaymentDue;

    public GameObject LoanButton;


    private float lastPosition = 88f;
    public Color32 fontColorGreen = new Color32(36, 58, 36, 255);


    private int TestLocationId = 1;



    /// <summary>
    /// GetPawnedItems appends one entry per subtype that has a pawned item. OnBtnLoansClick only
    /// prints them.
    /// </summary>
    private List<ItemSubType> PawnedHouses = new List<ItemSubType>();
    private List<ItemSubType> PawnedCars = new List<ItemSubType>();




    /// <summary>
    /// Handlers are attached before the server requests go out, so the replies find them
    /// subscribed.
    /// </summary>
    private void Awake()
    {
        GameManager.Instance.mainEventManager.GetInventoryOk += OnGetInventoryOk;
        GameManager.Instance.mainEventManager.AddLoanOk += OnAddLoanOk;

        List<InventoryItem> masks = GameManager.Instance.playerData.Masks;

        // The inventory reply leads to OnGetInventoryOk, which builds the loan cards.
        GameManager.Instance.server.GetInventory();
        GameManager.Instance.server.GetLoans();
    }

    /// <summary>
    /// Detaching here keeps the long-lived event manager from holding delegates into this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        GameManager.Instance.mainEventManager.GetInventoryOk -= OnGetInventoryOk;
        GameManager.Instance.mainEventManager.AddLoanOk -= OnAddLoanOk;
    }

    void Start()
    {
       // Until this runs, Update skips the countdown.
       scrollSnap = scrollSnapObject.GetComponent<ScrollSnapRect>();  

    }

    /// <summary>
    /// Credits the confirmed loan to the wallet, refreshes the display and pushes the data to the
    /// server. It then requests the inventory again; that reply reaches OnGetInventoryOk and
    /// rebuilds the cards through OnBtnLoansClick.
    /// </summary>
    public void OnAddLoanOk(object sender, EventArgs e)
    {
        Debug.Log("ADD LOAN OK");
        GameManager.Instance.playerData.DebugPrintLoans();
        GameManager.Instance.playerData.WalletAmount += takenLoanAmount;

        GameManager.Instance.UpdateWalletDisplay();
        GameManager.Instance.server.SetData();
        GameManager.Instance.server.GetInventory();

    }


    /// <summary>
    /// Each frame, while not stopped and at least one card exists, it takes the current page of
    /// scrollSnapLoansPay and reads that card's name as a loan ID. It finds the loan with that ID
    /// and shows how much of the 24 hours since loanTime is left. For example, a loan taken 20h 30m
    /// ago gives a remaining span of 3h 30m 0s, shown as "3h 30m 0s".
    /// </summary>
    void Update()
    {
        if (scrollSnap != null)
        {
            if (!stop)
            {
                if (contentOutstandingLoans.transform.childCount > 0)
                {

                    // Cards are named by loan ID in the two card coroutines. A non-numeric name
                    // makes Int32.Parse throw, and First throws if no loan has that ID.
                    loanDueId = Int32.Parse(contentOutstandingLoans.transform.GetChild(scrollSnapLoansPay._currentPage).name);
                    var toLoan = GameManager.Instance.playerData.Loans.Where(i => i.loanID == loanDueId).First();
                    var timePassed = DateTime.UtcNow - toLoan.loanTime;
                    var dueTime = new TimeSpan(24, 0, 0) - timePassed;

                   
                    //Activate To go pay loan time is up
                    if (dueTime.Seconds <= 0 && dueTime.Minutes <= 0 && dueTime.Hours <= 0)
                    {
                        // Once the remaining time is zero or negative, the countdown freezes and
                        // the method returns early. It resumes only after the scroll snap lerps to
                        // another page.
                        stop = true;
                        return;
                    }

                        // Only loans whose start time is already in the past get a countdown.
                        if (toLoan.loanTime < DateTime.UtcNow)
                        {
                            {

                                // Hours here is the hour component of the span, not the total
                                // hours.
                                if (dueTime.Hours < 24)
                                {
                                    // Looked up by name every frame. GameObject.Find returns only
                                    // active objects, so the text object must be active.
                                    GameObject.Find("LoseItemTimeText").GetComponent<Text>().text = dueTime.Hours + "h " + dueTime.Minutes + "m " + dueTime.Seconds + "s";
                                    // Remembered so GoPayNowBtn can send the player to this loan's
                                    // shop.
                                    shopId = toLoan.pawnShopId;
                                    print("Show pawnshops pic here XXXXXXX for pawnshop in update :" + shopId);
                                    hoodDisplay.sprite = hoodDisplaySprites[shopId-1];
                                }
                            }
                        }
                   
                }

            }
        }

        // A lerp means the user is changing page, so the countdown is re-enabled for the newly
        // shown card.
        if (scrollSnap._lerp)
        {
            stop = false;
        }

    }

    /// <summary>
    /// Stops the countdown and loads the map scene. For shop IDs 1 to 5 it first sets goPay and
    /// uses the ID as AutoDriveLocation; for example, a shown loan from shop 3 gives location 3.
    /// Any other shopId loads the map without changing either value.
    /// </summary>
    public void GoPayNowBtn()
    {
        stop = true;

        print("pawnshop id: " + shopId);

        if (shopId == 1)
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 1;
        }
        else if (shopId == 2)
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 2;
        }
        else if (shopId == 3)
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 3;
        }
        else if (shopId == 4)
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 4;
        }
        else if (shopId == 5)
        {
            GameManager.Instance.goPay = true;
            GameManager.Instance.AutoDriveLocation = 5;
        }

        Application.LoadLevelAsync("scn_map");
    }



    /// <summary>
    /// Does nothing unless the player has a loan, or an item of a counted kind that can still be
    /// pawned, or any unfinanced car. Otherwise it clears the cards and rebuilds them. If any loan
    /// started in the past, only those loans get red interest cards; otherwise every loan gets a
    /// green payoff card.
    /// </summary>
    public void OnBtnLoansClick()
    {
        // Called for their side effect of refreshing the house and car counters. The condition
        // below calls them again.
        IsCarOwned();
        IsHouseOwned();

        if (IsCarOwned() || IsHouseOwned()
         || GameManager.Instance.playerData.Loans.Count > 0 || GameManager.Instance.playerData.Cars.Where(i => !i.isFinanced).Count() > 0
         || GameManager.Instance.playerData.Houses.Where(i => !i.pawned && !i.isFinanced).Count() > 0
         || GameManager.Instance.playerData.Guns.Where(i => !i.pawned && !i.isFinanced).Count() > 0
         || GameManager.Instance.playerData.Masks.Where(i => !i.pawned && !i.isFinanced).Count() > 0)
        { int paymentDueCounter = 0;

            // Reads the current lists, which may have been replaced since the fields were
            // initialised.
            List<Loan> loans = GameManager.Instance.playerData.Loans;
            List<InventoryItem> allitems = GameManager.Instance.playerData.Inventory;


            //Iterate loans
            foreach (Loan loan in loans)
            {
                print("inside foreach of loan in loans pawnshop id = playerlocation");

                var timePassed = DateTime.UtcNow - loan.loanTime;

                // Counts loans whose start time is before now. For example, with three loans of
                // which one starts in the future, the counter is 2 and the red branch shows those
                // two.
                if (loan.loanTime < DateTime.UtcNow)
                {
                    print("inside if (loan.loanTime < DateTime.UtcNow) { ");
                    paymentDueCounter++;

                }
            }

            if (paymentDueCounter > 0 )
            {
                print("Inside if (paymentDueCounter > 0) ..");

                //clearing the scroll snap after press
                foreach (Transform child in contentOutstandingLoans.GetComponentsInChildren<Transform>(true))
                {
                    // GetComponentsInChildren with true also returns inactive children and the
                    // content object itself. Only objects tagged as loan cards are destroyed.
                    if (child.tag == "loanContainer")
                    {
                        Destroy(child.gameObject);
                    }
                }
                // Destroy takes effect at end of frame. Detaching at once keeps the old cards out
                // of childCount and out of the page indices that Update and the scroll snap read.
                contentOutstandingLoans.transform.DetachChildren();
 
                // Selects the same loans that were counted above. Each card is built in a
                // coroutine that resumes at end of frame.
                foreach (Loan loan in from i in loans where i.loanTime < DateTime.UtcNow select i)
                {
                    print("inside foreach , instantiating loan collateral prefab (loanContainer)");
                    StartCoroutine(InstantiateInterests(loan, loan.pawnShopId));
                }
                // Started after the card coroutines; it waits for the same end-of-frame point and
                // then re-initialises the scroll snap over the new cards.
                StartCoroutine(ResetInterests());

                //make background red for collateral loanContainer
                GameObject[] loanContainers = GameObject.FindGameObjectsWithTag("loanContainer");
                // Runs before the card coroutines resume, so the new cards are not in the scene
                // yet; each coroutine sets its own card's colour.
                for (int i = 0; i < loanContainers.Length; ++i)
                {
                    loanContainers[i].transform.GetChild(0).GetComponent<Image>().color = Color.red;
                }
            }
            else
            {
                // No loan has started in the past, so every loan is shown as a green payoff card.
                print("else payment counter is not greter than 0");

                //clear loan items 
                foreach (Transform child in contentOutstandingLoans.GetComponentsInChildren<Transform>(true))
                {
                    if (child.tag == "loanContainer")
                    {
                        Destroy(child.gameObject);
                    }
                }

                contentOutstandingLoans.transform.DetachChildren();

                //instantiate loan items displayure 
                foreach (Loan loan in loans)
                {
                    print("Calling Instantiate Payoffs !!");

                    StartCoroutine(InstantiatePayOffs(loan, loan.pawnShopId));
                }
                // Re-initialises the scroll snap at end of frame, after the payoff cards exist.
                StartCoroutine(ResetPayOffs());

                //make background green for collateral loanContainer
                GameObject[] loanContainers = GameObject.FindGameObjectsWithTag("loanContainer");
                for (int i = 0; i < loanContainers.Length; ++i)
                {
                    loanContainers[i].transform.GetChild(0).GetComponent<Image>().color = Color.green;
                }

            }


            // These lists are filled only by GetPawnedItems, so they stay empty unless it has run.
            for (int i = 0; i < PawnedCars.Count; i++)
            {
                print("-- yo yo printing all pawnd cars " + PawnedCars[i].ToString());
            }

            for (int i = 0; i < PawnedHouses.Count; i++)
            {
                print("-- yo yo printing all pawnd cars " + PawnedHouses[i].ToString());
            }
        }

    }


    /// <summary>
    /// Counts cars of four subtypes that are neither pawned nor financed, and stores the counts in
    /// the counter fields. It returns true if any count is above zero. Hoopty is not among the
    /// counted subtypes, so a player whose only free car is a Hoopty gets false.
    /// </summary>
    public bool IsCarOwned()
    {

        List<InventoryItem> cars = GameManager.Instance.playerData.Cars;

        car2CounterLoans = cars.Where(i => ((i.subType == ItemSubType.RegularSedan) && !i.pawned && !i.isFinanced)).Count();
        car3CounterLoans = cars.Where(i => ((i.subType == ItemSubType.RedFerrari) && !i.pawned && !i.isFinanced)).Count();
        car4CounterLoans = cars.Where(i => ((i.subType == ItemSubType.HyperCar) && !i.pawned && !i.isFinanced)).Count();
        car5CounterLoans = cars.Where(i => ((i.subType == ItemSubType.LuxurySedan) && !i.pawned && !i.isFinanced)).Count();

        if (car2CounterLoans > 0 || car3CounterLoans > 0 || car4CounterLoans > 0 || car5CounterLoans > 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Works the same way for the five house subtypes: a single free Mansion makes it return true.
    /// </summary>
    public bool IsHouseOwned()
    {

        List<InventoryItem> houses = GameManager.Instance.playerData.Houses;

        house1CounterLoans = houses.Where(i => ((i.subType == ItemSubType.CrackHouse) && !i.pawned && !i.isFinanced)).Count();
        house2CounterLoans = houses.Where(i => ((i.subType == ItemSubType.RegularHouse) && !i.pawned && !i.isFinanced)).Count();
        house3CounterLoans = houses.Where(i => ((i.subType == ItemSubType.LargeHouse) && !i.pawned && !i.isFinanced)).Count();
        house4CounterLoans = houses.Where(i => ((i.subType == ItemSubType.Mansion) && !i.pawned && !i.isFinanced)).Count();
        house5CounterLoans = houses.Where(i => ((i.subType == ItemSubType.Estate) && !i.pawned && !i.isFinanced)).Count();

        if (house1CounterLoans > 0 || house2CounterLoans > 0 || house3CounterLoans > 0 || house4CounterLoans > 0 || house5CounterLoans > 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Refreshes every per-subtype counter for houses, cars, guns and masks, counting only items
    /// that are neither pawned nor financed, and logs the house counts.
    /// </summary>
    public void CountItems()
    {
        //-------HOUSES--------//

        List<InventoryItem> houses = GameManager.Instance.playerData.Houses;

        house1CounterLoans = houses.Where(i => ((i.subType == ItemSubType.CrackHouse) && !i.pawned && !i.isFinanced)).Count();
        house2CounterLoans = houses.Where(i => ((i.subType == ItemSubType.RegularHouse) && !i.pawned && !i.isFinanced)).Count();
        house3CounterLoans = houses.Where(i => ((i.subType == ItemSubType.LargeHouse) && !i.pawned && !i.isFinanced)).Count();
        house4CounterLoans = houses.Where(i => ((i.subType == ItemSubType.Mansion) && !i.pawned && !i.isFinanced)).Count();
        house5CounterLoans = houses.Where(i => ((i.subType == ItemSubType.Estate) && !i.pawned && !i.isFinanced)).Count();

        print("hous1: " + house1CounterLoans + " house2 " + house2CounterLoans +
            "house3: " + house3CounterLoans + " hous4 " + house4CounterLoans + " house5: " + house5CounterLoans);

        //-------CARS--------// 

        List<InventoryItem> cars = GameManager.Instance.playerData.Cars;

        car2CounterLoans = cars.Where(i => ((i.subType == ItemSubType.RegularSedan) && !i.pawned && !i.isFinanced)).Count();
        car3CounterLoans = cars.Where(i => ((i.subType == ItemSubType.RedFerrari) && !i.pawned && !i.isFinanced)).Count();
        car4CounterLoans = cars.Where(i => ((i.subType == ItemSubType.HyperCar) && !i.pawned && !i.isFinanced)).Count();
        car5CounterLoans = cars.Where(i => ((i.subType == ItemSubType.LuxurySedan) && !i.pawned && !i.isFinanced)).Count();

        //-------GUNS-------//

        List<InventoryItem> guns = GameManager.Instance.playerData.Guns;

        gun1CounterLoans = guns.Where(i => ((i.subType == ItemSubType.NineMM) && !i.pawned && !i.isFinanced)).Count();
        gun2CounterLoans = guns.Where(i => ((i.subType == ItemSubType.SawedOff) && !i.pawned && !i.isFinanced)).Count();
        gun3CounterLoans = guns.Where(i => ((i.subType == ItemSubType.Tech9) && !i.pawned && !i.isFinanced)).Count();

        //-------MASKS-------//

        List<InventoryItem> masks = GameManager.Instance.playerData.Masks;

        mask1CounterLoans = masks.Where(i => ((i.subType == ItemSubType.Jason) && !i.pawned && !i.isFinanced)).Count();
        mask2CounterLoans = masks.Where(i => ((i.subType == ItemSubType.Batman) && !i.pawned && !i.isFinanced)).Count();
        mask3CounterLoans = masks.Where(i => ((i.subType == ItemSubType.Minecraft) && !i.pawned && !i.isFinanced)).Count();



    }

    /// <summary>
    /// Spawns prefab under contentLoanItems with the given name, shows the loans display and
    /// re-initialises its scroll snap. It then resets the collateral selection: the loan total and
    /// its text go to zero, every itemToPawn object is destroyed, the collateral content is
    /// collapsed, and pawnedItems and the pawn counters are cleared. The clone argument is replaced
    /// by the new instance at once, and the assignment does not reach the caller's variable.
    /// </summary>
    void InstantiateItems(GameObject clone, GameObject prefab, string name)
    {
        clone = Instantiate(prefab);
        // SetParent keeps the world position by default, so scale and local position are reset
        // right after.
        clone.transform.SetParent(contentLoanItems.transform);

        clone.transform.localScale = new Vector3(1f, 1f, 1f);

        clone.transform.localPosition = new Vector3(0f, 0f, 0f);

        clone.name = name;

        loansDisplay.SetActive(true);

        //always  reset scroll snap to most recen instantiate number
        contentLoanItems.transform.parent.GetComponent<ScrollSnapRect>().Init();

        toPawnItemCount = 0;
        loanAmount = 0;

        // A local that hides the contentCollateral field, found by object name in the scene.
        Transform contentCollateral = GameObject.Find("ContentCollateral").transform;
        // FindGameObjectsWithTag returns only active objects, so inactive collateral rows stay.
        GameObject[] itemsToDestroy = GameObject.FindGameObjectsWithTag("itemToPawn");
        GameObject.Find("LoanAmountText").GetComponent<Text>().text = "0";

        foreach (GameObject itemToDestroy in itemsToDestroy)
        {
            Destroy(itemToDestroy);
        }

        // Zero size, so the next collateral rows start from an empty content area.
        contentCollateral.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 0f);
        pawnedItems.Clear();
        ClearLoanVariables();
    }

    /// <summary>
    /// Used when the collateral selection restarts, so counts from an earlier selection do not
    /// carry over.
    /// </summary>
    private void ClearLoanVariables()
    {
        item1PawnedCount=0;
        item2PawnedCount=0;
        item3PawnedCount=0;
        item4PawnedCount=0;
        item5PawnedCount=0;
        item6PawnedCount=0;
        item7PawnedCount=0;
        item8PawnedCount=0;
        item9PawnedCount=0;
        item10PawnedCount=0;
        item11PawnedCount=0;
        item12PawnedCount=0;
        item13PawnedCount=0;
        item14PawnedCount=0;
        item15PawnedCount=0;
        item16PawnedCount=0;
}

    /// <summary>
    /// Builds one red card for a loan that has started: it is named by the loan ID, tagged
    /// loanContainer and shows the loan amount. It adds a row for each inventory item bound to the
    /// loan, with its type, pawn price and level banner. Afterwards it fills the PaymentDue panel
    /// with the time left and enables Go Pay only if the player's level reaches the pawn shop ID.
    /// </summary>
    IEnumerator InstantiateInterests(Loan loan, int pawnshopId)
    {

        //This takes loan sub type from loan PAWN and instantiates it in clone wait end of frame temp solution

        yield return new WaitForEndOfFrame();

        GameObject clone = Instantiate(loansContainerPrefab);
        clone.transform.SetParent(contentOutstandingLoans.transform);

        clone.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        clone.transform.localPosition = new Vector3(0f, 0f, 0f);

        // The name is the loan ID that Update parses and that the row lookup below searches for.
        clone.transform.name = loan.loanID.ToString();
        clone.transform.tag = "loanContainer";
        clone.transform.GetChild(0).GetComponent<Image>().color = Color.red;

        clone.transform.Find("LoanAmount").Find("LoanAmountText").GetComponent<Text>().text = loan.loanAmount.ToString();

        var timePassed = DateTime.UtcNow - loan.loanTime;

        // Items are matched to the loan through their loanID. If items has not been assigned, this
        // throws.
        foreach (InventoryItem item in items.Where(i => i.loanID == loan.loanID))
        {
            print("yo yo count" + item.subType);

            LoansPayOff.SetActive(true);

            GameObject[] clones = GameObject.FindGameObjectsWithTag("loanContainer");


            // Found by name among active objects, which relies on no other active object carrying
            // this loan ID as its name. Child 4 is the object whose ScrollRect is reset at the end
            // of the loop.
            Transform itemPlacement = GameObject.Find(item.loanID.ToString()).transform.GetChild(4).GetChild(0).GetChild(0);
            // Each item raises the content's top edge by 88 units, so three items add 264 and the
            // rows fit inside the scroll area.
            itemPlacement.GetComponent<RectTransform>().offsetMax += new Vector2(0, 88);
            print("Instantiate itemToPawnPrefab inside loanContainer");
            GameObject clone2 = Instantiate(itemToPawnPrefab);
            clone2.transform.SetParent(itemPlacement);
            clone2.transform.localScale = new Vector3(1f, 1f, 1f);
            clone2.name = itemNumber.ToString();
            print("cloan item to pawn name : " + clone2.name);
            print("cloan item parent name: " + clone2.transform.parent.name);

            clone2.transform.localPosition = new Vector3(0f, 0f, 0f);

            // Child 4 of each row is hidden on collateral rows.
            clone2.transform.GetChild(4).gameObject.SetActive(false);

            print("subtype:  " + (int)item.subType);
            // Subtype numbers 2–5 give CAR, 6–10 HOUSE, 12–14 GUN and 15–17 MASK. Any other value
            // leaves the prefab's text.
            switch ((int)item.subType)
            {
                case 2:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                    break;
                case 3:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                    break;
                case 4:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                    break;
                case 5:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "CAR";
                    break;
                case 6:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                    break;
                case 7:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                    break;
                case 8:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                    break;
                case 9:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                    break;
                case 10:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "HOUSE";
                    break;
                case 12:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                    break;
                case 13:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                    break;
                case 14:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "GUN";
                    break;
                case 15:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                    break;
                case 16:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                    break;
                case 17:
                    clone2.transform.FindChild("ItemTypeText").GetComponent<Text>().text = "MASK";
                    break;
            }

            //get pawnshop precentage based on pawnshop id and precentage       

            print("//// get price for this item:  " + (int)item.subType);


            // Starts from shop 1's percentage, so a pawn shop ID outside 1–5 prices items as shop
            // 1 does.
            float pawnShopPrecentage = 0;
            pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage1;

            if (pawnshopId == 1)
            {
                pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage1;
            }
            else if (pawnshopId == 2)
            {
                pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage2;
            }
            else if (pawnshopId == 3)
            {
                pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage3;
            }
            else if (pawnshopId == 4)
            {
                pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage4;
            }
            else if (pawnshopId == 5)
            {
                pawnShopPrecentage = GameManager.Instance.gameData.LoanPrecentage5;
            }

            // Item price times shop percentage, rounded down. For example, a price of 1500 at 0.25
            // gives 375.
            var pawnPrice = Mathf.FloorToInt(GameManager.Instance.gameData.GetItemPrice((int)item.subType) * pawnShopPrecentage);

            // Child 3 of the row holds the price text.
            clone2.transform.GetChild(3).GetComponent<Text>().text = pawnPrice.ToString();

            //Banner level
            int subtype = (int)item.subType;
            // Banner numbers 2 to 5 select the matching level banner and 6 selects the X banner.
            // Any other number keeps the prefab's sprite.
            int bannerItemNumberSubtype = GameManager.Instance.playerData.GetBannerFromSubtype(subtype);
            print(" ˆˆ^ bannerItem number to assign level  " + bannerItemNumberSubtype);
            switch (bannerItemNumberSubtype)
            {
                case 2:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl2Banner;
                    print("Inside 2");
                    break;
                case 3:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl3Banner;
                    print("inside 3");
                    break;
                case 4:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl4Banner;
                    print("inside 4");
                    break;
                case 5:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl5Banner;
                    print("inside 5");
                    break;
                case 6:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levlXBanner;
                    print("inside 6");
                    break;
            }

            //always  reset scroll snap to most recen instantiate number
            clone.transform.GetChild(4).
                                GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }




        //Write loan payment due based on sooner debt for ! action window screen start
        var timeLeft = new TimeSpan(24, 0, 0) - timePassed;
        // timePassed was taken before the item loop. Every started loan's coroutine writes to the
        // same PaymentDue panel, so the last one to run decides what it shows.
        if (timePassed.Hours < 24)
        {
            PaymentDue.SetActive(true);
            PaymentDue.transform.Find("LoseItemTimeText").GetComponent<Text>().text = timeLeft.Hours + "h " + timeLeft.Minutes + "min " + timeLeft.Seconds + "s";
            // For example, a level 3 player with a loan from shop 4 sees the lock text instead of
            // Go Pay.
            if(GameManager.Instance.playerData.Level >= pawnshopId)
            {
                PaymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(true);
                PaymentDue.transform.FindChild("LockText").gameObject.SetActive(false);
            }
            else
            {
                PaymentDue.transform.FindChild("GoPayButton").gameObject.SetActive(false);
                PaymentDue.transform.FindChild("LockText").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Builds one green payoff card for a loan, named by loan ID and tagged like the interest
    /// cards, with one row per item bound to the loan. Unlike InstantiateInterests, it reaches the
    /// row content through its own card rather than a name search. It also fills the item type name
    /// and shows loanPayOffDispaly, and it leaves PaymentDue alone.
    /// </summary>
    IEnumerator InstantiatePayOffs(Loan loan, int pawnshopId)
    {
        print("instantiate payoffss");
        //This takes loan sub type from loan PAWN and instantiates it in clone wait end of frame temp solution

        yield return new WaitForEndOfFrame();

        GameObject clone = Instantiate(loansContainerPrefab);
        clone.transform.SetParent(contentOutstandingLoans.transform);

        clone.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        clone.transform.localPosition = new Vector3(0f, 0f, 0f);

        clone.transform.name = loan.loanID.ToString();
        clone.transform.tag = "loanContainer";
        clone.transform.GetChild(0).GetComponent<Image>().color = Color.green;

        clone.transform.Find("LoanAmount").Find("LoanAmountText").GetComponent<Text>().text = loan.loanAmount.ToString();



        foreach (InventoryItem item in items.Where(i => i.loanID == loan.loanID)) // linq to get all items conneted to the loan id
        {
            print("ItemSubtype:" + item.subType);

            LoansPayOff.SetActive(true);
            loanPayOffDispaly.SetActive(true);

            // Child 4 of the card holds the ScrollRect; its first grandchild receives the rows.
            // Each row adds 88 units of height.
            Transform itemPlacement = clone.transform.GetChild(4).GetChild(0).GetChild(0);
            itemPlacement.GetComponent<RectTransform>().offsetMax += new Vector2(0, 88);
            print("Instantiate itemToPawnPrefab inside loanContainer");
            GameObject clone2 = Instantiate(itemToPawnPrefab);
            clone2.transform.SetParent(itemPlacement);
            clone2.transform.localScale = new Vector3(1f, 1f, 1f);
            clone2.name = itemNumber.ToString();
            print("cloan item to pawn name : " + clone2.name + " in parent:  " + clone2.transform.parent.name);

            clone2.transform.localPosition = new Vector3(0f, 0f, 0f);

            clone2.transform.GetChild(4).gameObject.SetActive(false);

            //Loan Amounnt item fill
            clone2.transform.GetChild(3).GetComponent<Text>().text = loan.loanAmount.ToString();


            //Item Level banner
            int subtype = (int)item.subType;
            int bannerItemNumberSubtype = GameManager.Instance.playerData.GetBannerFromSubtype(subtype);
            print(" ˆˆ^ bannerItem number to assign level  " + bannerItemNumberSubtype);
            switch (bannerItemNumberSubtype)
            {
                case 2:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl2Banner;
                    print("Inside 2");
                    break;
                case 3:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl3Banner;
                    print("inside 3");
                    break;
                case 4:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl4Banner;
                    print("inside 4");
                    break;
                case 5:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levl5Banner;
                    print("inside 5");
                    break;
                case 6:
                    clone2.transform.FindChild("ImageLevelBanner").GetComponent<Image>().sprite = levlXBanner;
                    print("inside 6");
                    break;
            }

            //get Item type name based on GameDataClass enum
            int itemNumberSubtype = (int)item.subType;
            // This number is converted to ItemType below and its name is written into child 2 of
            // the row.
            int itemTypeNumber = GameManager.Instance.playerData.GetItemFromSubtype(itemNumberSubtype);

            //Item price fill

            float pawnshopPrecent = 0;
            // There is no default here, so a shop ID outside 1–5 leaves the percentage at 0 and
            // the price shows 0.
            if (pawnshopId == 1)
            {
                pawnshopPrecent = GameManager.Instance.gameData.LoanPrecentage1;
            }
            else if (pawnshopId == 2)
            {
                pawnshopPrecent = GameManager.Instance.gameData.LoanPrecentage2;

            }
            else if (pawnshopId == 3)
            {
                pawnshopPrecent = GameManager.Instance.gameData.LoanPrecentage3;
            }
            else if (pawnshopId == 4)
            {
                pawnshopPrecent = GameManager.Instance.gameData.LoanPrecentage4;
            }
            else if (pawnshopId == 5)
            {
                pawnshopPrecent = GameManager.Instance.gameData.LoanPrecentage5;
            }


            // Rounded down after multiplying. For example, a price of 2000 at 0.5 shows 1000.
            var finalPawnPrice = Mathf.FloorToInt(GameManager.Instance.gameData.GetItemPrice((int)item.subType) * pawnshopPrecent);

            clone2.transform.GetChild(3).GetComponent<Text>().text = finalPawnPrice.ToString();

            //Item Name 
            ItemType itemType = (ItemType)Enum.ToObject(typeof(ItemType), itemTypeNumber);
            Debug.Log("Type item: " + itemType);
            clone2.transform.GetChild(2).GetComponent<Text>().text = itemType.ToString();


            //always  reset scroll snap to most recen instantiate number
            clone.transform.GetChild(4).
                      GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
        }

    }


    /// <summary>
    /// Counts pawned houses and cars per subtype, whatever their financed state, and adds a subtype
    /// to PawnedHouses or PawnedCars when its count is above zero. Unlike IsCarOwned, this includes
    /// Hoopty. The lists are appended to, not replaced, on each call.
    /// </summary>
    void GetPawnedItems()
    {
        //if house is pawned add to list pawnedItems

        int pawnedHouse1 = GameManager.Instance.playerData.Houses.Where(i => (i.subType == ItemSubType.CrackHouse && i.pawned == true)).Count();
        int pawnedHouse2 = GameManager.Instance.playerData.Houses.Where(i => (i.subType == ItemSubType.RegularHouse && i.pawned == true)).Count();
        int pawnedHouse3 = GameManager.Instance.playerData.Houses.Where(i => (i.subType == ItemSubType.LargeHouse && i.pawned == true)).Count();
        int pawnedHouse4 = GameManager.Instance.playerData.Houses.Where(i => (i.subType == ItemSubType.Mansion && i.pawned == true)).Count();
        int pawnedHouse5 = GameManager.Instance.playerData.Houses.Where(i => (i.subType == ItemSubType.Estate && i.pawned == true)).Count();

        int pawnedCar1 = GameManager.Instance.playerData.Cars.Where(i => (i.subType == ItemSubType.Hoopty && i.pawned == true)).Count();

        int pawnedCar2 = GameManager.Instance.playerData.Cars.Where(i => (i.subType == ItemSubType.RegularSedan && i.pawned == true)).Count();
        int pawnedCar3 = GameManager.Instance.playerData.Cars.Where(i => (i.subType == ItemSubType.RedFerrari && i.pawned == true)).Count();
        int pawnedCar4 = GameManager.Instance.playerData.Cars.Where(i => (i.subType == ItemSubType.HyperCar && i.pawned == true)).Count();
        int pawnedCar5 = GameManager.Instance.playerData.Cars.Where(i => (i.subType == ItemSubType.LuxurySedan && i.pawned == true)).Count();


        if (pawnedHouse1 > 0)
        {
            PawnedHouses.Add(ItemSubType.CrackHouse);
        }
        if (pawnedHouse2 > 0)
        {
            PawnedHouses.Add(ItemSubType.RegularHouse);
        }
        if (pawnedHouse3 > 0)
        {
            PawnedHouses.Add(ItemSubType.LargeHouse);
        }
        if (pawnedHouse4 > 0)
        {
            PawnedHouses.Add(ItemSubType.Mansion);
        }
        if (pawnedHouse5 > 0)
        {
            PawnedHouses.Add(ItemSubType.Estate);
        }

        for (int i = 0; i < PawnedHouses.Count; i++)
        {
            print("-- yo yo printing all pawnd houses " + PawnedHouses[i].ToString());
        }


        if (pawnedCar1 > 0)
        {
            PawnedCars.Add(ItemSubType.Hoopty);
        }
        if (pawnedCar2 > 0)
        {
            PawnedCars.Add(ItemSubType.RegularSedan);
        }
        if (pawnedCar3 > 0)
        {
            PawnedCars.Add(ItemSubType.RedFerrari);
        }
        if (pawnedCar4 > 0)
        {
            PawnedCars.Add(ItemSubType.HyperCar);
        }
        if (pawnedCar5 > 0)
        {
            PawnedCars.Add(ItemSubType.LuxurySedan);
        }

        for (int i = 0; i < PawnedCars.Count; i++)
        {
            print("-- yo yo printing all pawnd cars " + PawnedCars[i].ToString());
        }


    }


    /// <summary>
    /// Waits until the payoff cards started in the same frame exist, then re-initialises the
    /// parent's scroll snap so its pages match the new children, and shows the display.
    /// </summary>
    private IEnumerator ResetPayOffs()
    {
        yield return new WaitForEndOfFrame();
        contentOutstandingLoans.transform.parent.GetComponent<ScrollSnapRect>().Init();
        loanPayOffDispaly.SetActive(true);

    }

    /// <summary>
    /// Same end-of-frame re-initialisation, used after the red interest cards are started.
    /// </summary>
    private IEnumerator ResetInterests()
    {
        yield return new WaitForEndOfFrame();
        contentOutstandingLoans.transform.parent.GetComponent<ScrollSnapRect>().Init();
        loanPayOffDispaly.SetActive(true);

    }



    /// <summary>
    /// Fires after Awake's request and again after each confirmed loan. The fields share the player
    /// data lists rather than holding copies, and the rebuild needs items assigned first.
    /// </summary>
    public void OnGetInventoryOk(object sender, System.EventArgs e)
    {
        print("Inside OnGetInventoryOk LoansMenu");

        cars = GameManager.Instance.playerData.Cars;
        houses = GameManager.Instance.playerData.Houses;
        print("Count of cars from inventory: " + cars.Count);

        print("Count of houses from inventory: " + houses.Count);
        masks = GameManager.Instance.playerData.Masks;
        guns = GameManager.Instance.playerData.Guns;

        items = GameManager.Instance.playerData.Inventory;

        // Rebuilds the loan cards from the inventory that has just arrived.
        OnBtnLoansClick();
    }

}
