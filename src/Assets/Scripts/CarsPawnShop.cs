/*
 * Drives the car section of the pawn shop for the player's current location. When it is enabled,
 * it refreshes the inventory and shows the car display for location IDs 1 to 4, with owned counts
 * and a financed marker; at location 5 Tommy says no car is for sale. Each location maps to one
 * car level: 1 to level 2 (RegularSedan), 2 to 3 (RedFerrari), 3 to 4 (HyperCar) and 4 to 5
 * (LuxurySedan). Button callbacks then move the player from choosing the car to buying or
 * financing it. The chosen level is stored on the shared PawnShop, and the confirm step reads it
 * from there. When a financed car exists, FinancedSetup wires the pay and terminate buttons and
 * starts the countdowns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CarsPawnShop : MonoBehaviour
{
    #region VARIABLES
    /// <summary>
    /// Shared scene controller that owns the speech bubbles, finance buttons and buyCarLevel. Awake
    /// overwrites any value set in the Inspector.
    /// </summary>
    public PawnShop pawnShop; //GLOBAL

    //CARS
    [Header ("Cars")]
    public GameObject carDisplayHood1;
    /// <summary>
    /// One display root per location ID: hood1 for location 1 up to hood4 for location 4. Each
    /// holds a "SelectPanel" and a "BuyFinancePanel" child, and the code swaps between the two.
    /// </summary>
    public GameObject carDisplayHood2;
    public GameObject carDisplayHood3;
    public GameObject carDisplayHood4;
    public GameObject carDisplayHood5;
    /// <summary>
    /// Confirmation panel opened by OnBtnCarBuyClick when the wallet covers the price.
    /// OnBtnCarYesClick closes it.
    /// </summary>
    public GameObject buyCarPanel;

    /// <summary>
    /// Shows the formatted price on buyCarPanel. For level 1 it shows a fixed message instead.
    /// </summary>
    public Text buyCarText;

    //DEFINITIONS
    List<InventoryItem> cars;
    /// <summary>
    /// Label fetched from PawnShop in FinancedSetup. CountDownText uses its first child as the
    /// ticking timer, so FinancedSetup must assign it before that coroutine starts.
    /// </summary>
    GameObject NextDueText;
    #endregion

    private void Awake()
    {
        // Looks up the object by its scene name, so the scene needs an object named "SceneManager"
        // with a PawnShop component. Otherwise every later pawnShop access fails.
        pawnShop = GameObject.Find("SceneManager").GetComponent<PawnShop>();
    }
    private void OnEnable()
    {
        // Asks the server to refresh the inventory before the player's car list is read on the
        // next line.
        GameManager.Instance.server.GetInventory();
        cars = GameManager.Instance.playerData.Cars;

        // Counts only cars that are not financed, so the "Owned" labels leave financed cars out.
        // For example, two RegularSedans with one financed shows "1 Owned".
        int QtyHoopties = cars.Where(i => i.subType == ItemSubType.Hoopty && !i.isFinanced).Count();
        int QtyRegSedan = cars.Where(i => i.subType == ItemSubType.RegularSedan && !i.isFinanced).Count();
        int QtyRedFerrari = cars.Where(i => i.subType == ItemSubType.RedFerrari && !i.isFinanced).Count();
        int QtyHyperCars = cars.Where(i => i.subType == ItemSubType.HyperCar && !i.isFinanced).Count();
        int QtyLuxurySedans = cars.Where(i => i.subType == ItemSubType.LuxurySedan && !i.isFinanced).Count();


        // Starts hidden every time the panel opens. Only FinancedSetup, reached through
        // EnableFinanceButtonPanel, shows it again.
        pawnShop.terminateFinanceButton.SetActive(false);
        // Only the branch matching the current location runs. Any ID other than 1 to 5 activates
        // no display, though EnableFinanceButtonPanel is still called.
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            carDisplayHood1.SetActive(true);
            carDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(true);
            carDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            // The financed marker reflects only the car type sold at this location, not financed
            // cars of other types.
            if (cars.Where(i => i.subType == ItemSubType.RegularSedan && i.isFinanced == true).Count() > 0)
            {
                pawnShop.financedText.SetActive(true);
            }
            else
            {
                pawnShop.financedText.SetActive(false);
            }
            if(QtyRegSedan > 0)
            {
                // Quantity labels are found by name across the whole scene each time. The label's
                // parent holds the background Image, which is toggled together with the text so an
                // empty badge is never left showing.
                GameObject.Find("Car2QTY").GetComponent<Text>().enabled = true;
                GameObject.Find("Car2QTY").transform.parent.GetComponent<Image>().enabled = true;
                GameObject.Find("Car2QTY").GetComponent<Text>().text = QtyRegSedan + " Owned";
            }
            else
            {
                GameObject.Find("Car2QTY").GetComponent<Text>().enabled = false;
                GameObject.Find("Car2QTY").transform.parent.GetComponent<Image>().enabled = false;
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            carDisplayHood2.SetActive(true);
            carDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(true);
            carDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            if (cars.Where(i => i.subType == ItemSubType.RedFerrari && i.isFinanced == true).Count() > 0)
            {
                pawnShop.financedText.SetActive(true);
            }
            else
            {
                pawnShop.financedText.SetActive(false);
            }
            if (QtyRedFerrari > 0)
            {
                GameObject.Find("Car3QTY").GetComponent<Text>().enabled = true;
                GameObject.Find("Car3QTY").transform.parent.GetComponent<Image>().enabled = true;
                GameObject.Find("Car3QTY").GetComponent<Text>().text = QtyRedFerrari + " Owned";
            }
            else
            {
                GameObject.Find("Car3QTY").GetComponent<Text>().enabled = false;
                GameObject.Find("Car3QTY").transform.parent.GetComponent<Image>().enabled = false;

            }
        }
        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            carDisplayHood3.SetActive(true);
            carDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(true);
            carDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            if (cars.Where(i => i.subType == ItemSubType.HyperCar && i.isFinanced == true).Count() > 0)
            {
                pawnShop.financedText.SetActive(true);
            }
            else
            {
                pawnShop.financedText.SetActive(false);
            }
            if (QtyHyperCars > 0)
            {
                GameObject.Find("Car4QTY").GetComponent<Text>().enabled = true;
                GameObject.Find("Car4QTY").transform.parent.GetComponent<Image>().enabled = true;
                GameObject.Find("Car4QTY").GetComponent<Text>().text = QtyHyperCars + " Owned";
            }
            else
            {
                GameObject.Find("Car4QTY").GetComponent<Text>().enabled = false;
                GameObject.Find("Car4QTY").transform.parent.GetComponent<Image>().enabled = false;

            }
        }
        else if (GameManager.Instance.playerData.LocationID == 4)
        {
            carDisplayHood4.SetActive(true);
            carDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(true);
            carDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            if (cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.isFinanced == true).Count() > 0)
            {
                pawnShop.financedText.SetActive(true);
            }
            else
            {
                pawnShop.financedText.SetActive(false);
            }
            if (QtyLuxurySedans > 0)
            {
                GameObject.Find("Car5QTY").GetComponent<Text>().enabled = true;
                GameObject.Find("Car5QTY").transform.parent.GetComponent<Image>().enabled = true;
                GameObject.Find("Car5QTY").GetComponent<Text>().text = QtyLuxurySedans + " Owned";
            }
            else
            {
                GameObject.Find("Car5QTY").GetComponent<Text>().enabled = false;
                GameObject.Find("Car5QTY").transform.parent.GetComponent<Image>().enabled = false;
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            // Location 5 gets only Tommy's message and no car display. EnableFinanceButtonPanel
            // does nothing for this ID.
            pawnShop.bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "Got no car for you!";
            pawnShop.bubbleTommy.SetActive(true);
        }

        // Runs after the select panel has been shown, so a financed car skips straight to the
        // buy/finance view.
        EnableFinanceButtonPanel();
    }
    // Enables finance button and panel
    void EnableFinanceButtonPanel()
    {
        print("inside EnableFinanceButtonPanel cars");
        // Reloads the car list so the check uses the player's current data and not the list taken
        // in OnEnable.
        cars = GameManager.Instance.playerData.Cars;
        // Street level
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            carDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(false);
            // The buy/finance panel is switched on before the GameObject.Find calls below. Find
            // only returns active objects, so "BuyButtonText" and "FinanceButtonText" must be
            // visible to be found.
            carDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.RegularSedan && i.isFinanced == true).Count() > 0)
            {
                print("inside if cars.WHere");
                // The number passed is the car level, and FinancedSetup compares it with the
                // integer value of each car's subType. The level must therefore equal the
                // ItemSubType value of the car checked on the line above.
                FinancedSetup(2);
                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car2Price);
                // The finance rate is shown as a per-day figure with a "/d" suffix.
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car2FinanceRate + "/d";
            }
            else
            {
                // No financed car here, so the view goes back to the select step that OnEnable had
                // set up.
                carDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(true);
                carDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            }

        }

        // Inner city
        if (GameManager.Instance.playerData.LocationID == 2)
        {
            print("location 2");
            carDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.RedFerrari && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(3);
                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car3Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car3FinanceRate + "/d";
            }
            else
            {
                carDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(true);
                carDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            }

        }

        // High crime level
        if (GameManager.Instance.playerData.LocationID == 3)
        {
            print("location 3");
            carDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.HyperCar && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(4);
                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car4Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car4FinanceRate + "/d";
            }
            else
            {
                carDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(true);
                carDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            }

        }

        // Uptown level
        if (GameManager.Instance.playerData.LocationID == 4)
        {
            print("location 4");
            carDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(5);
                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car5Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car5FinanceRate + "/d";
            }
            else
            {
                carDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(true);
                carDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(false);

            }

        }
    }
    #region Button Callbacks
    /// <summary>
    /// Handles picking the car on display. It shows Tommy's buy-or-finance prompt and switches the
    /// location's display to its buy/finance panel. If a financed car of that type exists, the
    /// finance state is rebuilt; otherwise the pay and terminate buttons are rewired for this level
    /// and the finance UI is hidden. Buy price and daily finance rate labels are filled in for
    /// every location ID from 1 to 4.
    /// </summary>
    public void OnBtnCarSelectClick()
    {
        cars = GameManager.Instance.playerData.Cars;
        pawnShop.ClearBubbles();
        pawnShop.bubbleNephew.SetActive(false);
        pawnShop.bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "Great choice! You wanna BUY or FINANCE it?";
        pawnShop.bubbleTommy.SetActive(true);
        //animations
        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");

        // Street level car
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            carDisplayHood1.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood1.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            // Same level-to-subtype rule as in EnableFinanceButtonPanel: level 2 must match
            // RegularSedan's enum value.
            if (cars.Where(i => i.subType == ItemSubType.RegularSedan && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(2);
            }
            else
            {
                // Listeners are cleared before one is added, so repeated clicks never stack
                // handlers. Without this, a single button press could fire PawnShop's finance
                // action several times. The buttons are wired even though they are hidden here.
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(2); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(2); });
                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }
            // Runs for both branches. It needs the buy/finance panel to be active so that
            // GameObject.Find can find the label.
            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car2Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car2FinanceRate + "/d";
        }

        // Inner city car
        if (GameManager.Instance.playerData.LocationID == 2)
        {
            carDisplayHood2.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood2.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.RedFerrari && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(3);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(3); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(3); });
                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }
            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car3Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car3FinanceRate + "/d";

        }

        // High crime level car
        if (GameManager.Instance.playerData.LocationID == 3)
        {
            carDisplayHood3.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood3.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.HyperCar && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(4);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(4); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(4); });
                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car4Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car4FinanceRate + "/d";

        }

        // Uptown level car
        if (GameManager.Instance.playerData.LocationID == 4)
        {
            carDisplayHood4.transform.Find("SelectPanel").gameObject.SetActive(false);
            carDisplayHood4.transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (cars.Where(i => i.subType == ItemSubType.LuxurySedan && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(5);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(5); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(5); });
                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car5Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Car5FinanceRate + "/d";
        }
    }

    /// <summary>
    /// Checks whether the wallet covers the price of the requested car level. If it does, the
    /// confirmation panel opens with the formatted price; otherwise Tommy suggests using the ATM.
    /// The level is saved on pawnShop before the check, so OnBtnCarYesClick later knows which car
    /// to create.
    /// </summary>
    public void OnBtnCarBuyClick(int carLevel)
    {
        pawnShop.ClearBubbles();
        pawnShop.ClearMidPannel();

        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");
        // Stored even when the wallet is short. An unknown level matches no case, so only the
        // clearing, the animation and this assignment take effect.
        pawnShop.buyCarLevel = carLevel;
        switch (carLevel)
        {
            case 1:
                // Level 1 is checked against a fixed amount of 1, not against a price from
                // gameData.
                if (GameManager.Instance.playerData.WalletAmount >= 1)
                {
                    buyCarText.text = "Buy a level 1 car!\nFor " + 1;
                    buyCarPanel.SetActive(true);
                }
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                break;
            case 2:
                // The wallet must be at least the price; an equal amount passes. For example, a
                // wallet of 900 against a Car2Price of 1000 goes to the not-enough-cash bubble.
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Car2Price)
                {
                    buyCarText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car2Price);
                    buyCarPanel.SetActive(true);
                }  
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                    break;
            case 3:
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Car3Price)
                {
                    buyCarText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car3Price);
                    buyCarPanel.SetActive(true);
                }  
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                    break;
            case 4:
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Car4Price)
                {
                    buyCarText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car4Price);
                    buyCarPanel.SetActive(true);
                }     
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                break;
            case 5:
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Car5Price)
                {
                    buyCarText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Car5Price);
                    buyCarPanel.SetActive(true);
                }   
                else 
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// Confirms the purchase. It builds an unlocked, unpawned car item whose subtype is the level
    /// saved by OnBtnCarBuyClick and sends it to the server, then closes the confirmation UI.
    /// Wallet balances are not changed in this class.
    /// </summary>
    public void OnBtnCarYesClick()
    {
        SoundManager.instance.RandomizeSfx(SoundManager.instance.bigPurchasse);

        InventoryItem item = new InventoryItem();
        item.type = ItemType.Car;
        // The level number is cast directly to ItemSubType, so car levels and subtype enum values
        // must match. Level 3, for example, becomes the subtype whose integer value is 3.
        item.subType = (ItemSubType)pawnShop.buyCarLevel;
        item.locked = false;
        item.pawned = false;
        item.giftcardID = 0;

        GameManager.Instance.server.AddInventoryItem(item);

        buyCarPanel.SetActive(false);
        pawnShop.ClearBottomPanel();
        print("inside on btn car yes click ....");

        // Hides the first child of the "ButtonCars" object, found by name. That object must be
        // active, or Find returns null.
        GameObject.Find("ButtonCars").transform.GetChild(0).gameObject.SetActive(false);
    }

    #endregion

    #region VETERAN METHODS
    /// <summary>
    /// Builds the repayment UI for the first financed car whose subtype value equals itemType. When
    /// less than 24 hours remain before the due time, it shows the pay button and grey terminate
    /// button. Otherwise it shows a "Next Payment due in" label with a live countdown. Pay and
    /// terminate are then bound to this item type, and the pay button shows the car's hourly
    /// finance rate. First() throws if no financed car matches, so callers check for one first.
    /// </summary>
    void FinancedSetup(int itemType)
    {
        print("inside FinancedSetup car");
        // Stops every coroutine running on this component, including countdowns from an earlier
        // call. Without this, repeated selects would leave several loops writing to the same
        // labels.
        StopAllCoroutines();
        pawnShop.financedText.SetActive(true);
        pawnShop.terminateFinanceButton.SetActive(true);
        // Get the day of financing - today
        TimeSpan itemTime = DateTime.UtcNow - cars.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeTime;

        // Get hours left to pay
        TimeSpan remainingTime = cars.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;


        // TimeSpan.Hours is only the hour part under a day, so whole days are added back as 24
        // each. For example, 1 day 5 h gives 29. Once the due time has passed, Days is not
        // positive and Hours is zero or negative, so the pay branch is taken.
        int hour = remainingTime.Hours;
        if (remainingTime.Days > 0)
        {
            hour += remainingTime.Days * 24;
        }
        // Under 24 hours, or overdue, means payment is open now. From 24 hours upward the player
        // only sees the countdown.
        if (hour < 24)
        {
            print("inside if of FinancedSetup house < 24");
            pawnShop.terminateFinanceButtonGray.SetActive(true);
            pawnShop.payFinanceButton.SetActive(true);
        }
        else
        {
            print("inside else of financed setup house >24");
            NextDueText = pawnShop.GetPaymentDueText();
            NextDueText.SetActive(true);
            NextDueText.GetComponent<Text>().text = "Next Payment due in:";
            StartCoroutine(CountDownText(itemType));
        }
       
        //  pay finance button
     
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(itemType); });
        // The pay button text is set even when the pay button was not activated above. It shows
        // the financed car's hourly rate through FormatKNumber.
        pawnShop.payFinanceButton.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = ""+ GameManager.Instance.FormatKNumber(cars.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeHourlyRate);
        // GameManager supplies the coroutine, but it is started on this component. It therefore
        // ends with the next StopAllCoroutines call here, or when this GameObject is deactivated.
        StartCoroutine(GameManager.Instance.Countdown(itemType));

        //termination of contract button

        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // Rebinding after RemoveAllListeners keeps exactly one terminate handler, tied to the item
        // type just set up.
        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(itemType); });
    }

    /// <summary>
    /// Updates the timer label under NextDueText once a second with the time left until the
    /// financed car's due time. The loop runs for as long as that label stays active, and also ends
    /// when the coroutines on this component are stopped. Each tick looks up the car again, so it
    /// throws if no financed car of this type remains in the list.
    /// </summary>
    IEnumerator CountDownText(int itemType)
    {
        GameObject loseItemTimeText = NextDueText.transform.GetChild(0).gameObject;
        loseItemTimeText.SetActive(true);
        while (loseItemTimeText.activeSelf)
        {
            // Get hours left to pay
            TimeSpan remainingTime = cars.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;
            // Uses the same day-to-hour folding as FinancedSetup, so 2 days 3 h 4 min 5 s displays
            // as "51h 4min 5s".
            int hour = remainingTime.Hours;
            if (remainingTime.Days > 0)
            {
                hour += remainingTime.Days * 24;
            }

            loseItemTimeText.GetComponent<Text>().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";
             // WaitForSeconds uses scaled time, so the display pauses when the game's time scale
             // is zero.
             yield return new WaitForSeconds(1);
        }
    }

    #endregion
}
