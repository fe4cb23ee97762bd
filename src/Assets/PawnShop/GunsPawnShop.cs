/*
 * Runs the gun counter of a pawn shop screen, where locations 1, 2 and 5 each sell one gun that
 * can be bought or financed. OnBtnGunsClick goes ahead only if the shop at the player's location
 * is open. It shows that location's display with owned and financed markers, then calls
 * EnableFinanceButtonPanel, which reopens the buy/finance panel when that gun is already financed.
 * OnBtnGunSelectClick opens that panel, OnBtnGunBuyClick checks the wallet and stores the level in
 * pawnShop.buyGunLevel, and OnBtnGunYesClick turns that level into an inventory item.
 * FinancedSetup and CountDownText show a financed gun's payment state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The same pattern repeats per location. Location 1 uses gunDisplayHoods[0], NineMM, Gun2QTY,
/// Gun2Price and number 12. Location 2 uses [1], SawedOff, Gun3QTY, Gun3Price and 13. Location 5
/// uses [2], Tech9, Gun5QTY, Gun4Price and 14. Changing one location means keeping these in step
/// across every method below.
/// </summary>
public class GunsPawnShop : MonoBehaviour
{
    /// <summary>
    /// Replaced in Start by the PawnShop found on the scene object named "SceneManager", so a value
    /// set in the inspector is overwritten once Start runs.
    /// </summary>
    public PawnShop pawnShop;
    public GameObject gunDisplay;
    public GameObject buyGunPanel;
    public Text buyGunText;
    /// <summary>
    /// Indexed by location: 0 for location 1, 1 for location 2, 2 for location 5. It needs at least
    /// three entries, each with children named "SelectPanel" and "BuyFinancePanel" that
    /// transform.Find can reach.
    /// </summary>
    public GameObject[] gunDisplayHoods;

    /// <summary>
    /// Set by FinancedSetup when the next payment is 24 hours or more away, and read by
    /// CountDownText. That coroutine must start only after this assignment, which is the order
    /// FinancedSetup uses.
    /// </summary>
    private GameObject NextDueText;

    // Use this for initialization
    void Start()
    {
        // GameObject.Find only returns active objects, so the "SceneManager" object must be active
        // and carry a PawnShop component when this runs.
        pawnShop = GameObject.Find("SceneManager").GetComponent<PawnShop>();
    }

    #region Gun Handling

    public void OnBtnGunsClick()
    {
        GameManager.Instance.server.GetInventory();

        int playerHoodLocation = GameManager.Instance.playerData.LocationID;

        // Passes only when the player is at location N (1 to 5) and PawnNIsOpen is true for that
        // same N; at location 2, for example, only Pawn2IsOpen counts. Locations 3 and 4 can pass
        // but then fall through to the "no guns" branch, and any other location always gets the
        // bribe message.
        if ((GameManager.Instance.playerData.Pawn1IsOpen == true && playerHoodLocation == 1) || (GameManager.Instance.playerData.Pawn2IsOpen == true && playerHoodLocation == 2) || (GameManager.Instance.playerData.Pawn3IsOpen == true && playerHoodLocation == 3) || (GameManager.Instance.playerData.Pawn4IsOpen == true && playerHoodLocation == 4) || (GameManager.Instance.playerData.Pawn5IsOpen == true && playerHoodLocation == 5))
        {

            // Resets the shared pawnShop panels and bubbles before the gun display is shown.
            pawnShop.ClearBottomPanel();
            pawnShop.ClearMidPannel();
            pawnShop.ClearBuying();
            pawnShop.ClearBubbles();

            pawnShop.terminateFinanceButton.SetActive(false);

            if (GameManager.Instance.playerData.LocationID == 1)
            {
                // The greeting and display setup run only while the display is closed. A repeat
                // click while it is open just refreshes the markers below.
                if (gunDisplay.activeSelf == false)
                {
                    pawnShop.bubbleTommyText.text = "So you want a gun?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
                    gunDisplay.SetActive(true);
                    gunDisplayHoods[0].SetActive(true);
                    gunDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(true);
                    gunDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                }

                // Shows the financed marker if at least one NineMM in playerData.Guns has
                // isFinanced set.
                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == true).Count() > 0)
                {
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    pawnShop.financedText.SetActive(false);
                }

                // The owned count leaves out financed guns. For example, two NineMM owned outright
                // plus one financed show "2 Owned" together with the financed marker.
                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == false).Count() > 0)
                {
                    GameObject.Find("Gun2QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Gun2QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == false).Count() + " Owned";
                    GameObject.Find("Gun2QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    // The label is hidden by disabling its Text and parent Image rather than
                    // deactivating the GameObject. This keeps it findable by GameObject.Find on
                    // the next click.
                    GameObject.Find("Gun2QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Gun2QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }
            else if (GameManager.Instance.playerData.LocationID == 2)
            {
                if (gunDisplay.activeSelf == false)
                {
                    pawnShop.bubbleTommyText.text = "So you want a gun?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
                    gunDisplay.SetActive(true);
                    gunDisplayHoods[1].SetActive(true);
                    gunDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(true);
                    gunDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                }

                // Same steps as location 1, with SawedOff and the Gun3QTY label.
                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == true).Count() > 0)
                {
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    pawnShop.financedText.SetActive(false);
                }

                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == false).Count() > 0)
                {
                    GameObject.Find("Gun3QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Gun3QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == false).Count() + " Owned";
                    GameObject.Find("Gun3QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    GameObject.Find("Gun3QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Gun3QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }
            else if (GameManager.Instance.playerData.LocationID == 5)
            {
                if (gunDisplay.activeSelf == false)
                {
                    pawnShop.bubbleTommyText.text = "So you want a gun?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
                    gunDisplay.SetActive(true);
                    gunDisplayHoods[2].SetActive(true);
                    gunDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(true);
                    gunDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                }
                // Same steps as location 1, with Tech9 and the Gun5QTY label; the print calls only
                // write to the log.
                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == true).Count() > 0)
                {
                    print(" if (GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == 14 && i.isFinanced == true).Count() > 0)");
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    print("else of if (GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == 14 && i.isFinanced == true).Count() > 0)");
                    pawnShop.financedText.SetActive(false);
                }

                if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == false).Count() > 0)
                {
                    print("inside if (GameManager.Instance.playerData.Guns.Where (i => (int)i.subType == 14 && i.pawned == false && i.isFinanced == false).Count () > 0) { ");
                    GameObject.Find("Gun5QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Gun5QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == false).Count() + " Owned";
                    GameObject.Find("Gun5QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    print("inside else // Gun5QTY");
                    GameObject.Find("Gun5QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Gun5QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }

            else
            {
                // Locations 3 and 4 reach this branch after passing the gate; no gun display is
                // opened for them.
                if (gunDisplay.activeSelf == false)
                {
                    pawnShop.bubbleTommyText.text = "I have no guns to sell!";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
                }
            }
        }
        else
        {
            // The shop at this location is not open, so the panels are cleared and the bribe
            // message is shown instead of guns.
            pawnShop.ClearMidPannel();
            pawnShop.ClearBottomPanel();
            pawnShop.ClearBubbles();
            pawnShop.bubbleTommyText.text = "You have to bribe me first to open the black market!";
            pawnShop.bubbleTommy.SetActive(true);
            pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
        }

        // Runs on every path, including the bribe path. It reads only LocationID and
        // playerData.Guns, not the PawnNIsOpen flags.
        EnableFinanceButtonPanel();
    }

    /// <summary>
    /// Opens the buy/finance panel first so that GameObject.Find can reach "BuyButtonText" and
    /// "FinanceButtonText". The panel stays open only if this location's gun is financed, and
    /// FinancedSetup then shows its payment state; otherwise the select panel comes back. Does
    /// nothing at locations other than 1, 2 and 5.
    /// </summary>
    void EnableFinanceButtonPanel()
    {
        print("inside EnableFinanceButtonPanel guns");
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            gunDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == true).Count() > 0)
            {
                // 12 must equal the integer value of ItemSubType.NineMM. FinancedSetup filters
                // with (int)subType and calls First(), which throws when nothing matches.
                FinancedSetup(12);

                // Location 1 pairs with Gun2Price and Gun2FinanceRate, the same pair
                // OnBtnGunBuyClick uses for gunLevel 1.
                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun2Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun2FinanceRate + "/d";
            }
            else
            {
                // Not financed, so the switch above is undone and the player still has to pick the
                // gun first.
                gunDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(true);
                gunDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            gunDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == true).Count() > 0)
            {
                // Same rule as location 1: 13 must match the integer value of
                // ItemSubType.SawedOff.
                FinancedSetup(13);

                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun3Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun3FinanceRate + "/d";
            }
            else
            {
                gunDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(true);
                gunDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            gunDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == true).Count() > 0)
            {
                // Same rule: 14 must match the integer value of ItemSubType.Tech9.
                FinancedSetup(14);

                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun4Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun4FinanceRate + "/d";
            }
            else
            {
                gunDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(true);
                gunDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called when the player picks the displayed gun. It switches that location's display to the
    /// buy/finance panel and fills in the price and rate texts. If the gun is financed,
    /// FinancedSetup wires the pay and terminate buttons. If not, they are wired here for the same
    /// number, and the terminate button and financed marker are hidden.
    /// </summary>
    public void OnBtnGunSelectClick()
    {
        pawnShop.ClearBubbles();
        pawnShop.bubbleNephew.SetActive(false);
        pawnShop.bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "Great choice! You wanna BUY or FINANCE it?";
        pawnShop.bubbleTommy.SetActive(true);
        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");

        if (GameManager.Instance.playerData.LocationID == 1)
        {
            gunDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.NineMM && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(12);
            }
            else
            {
                // RemoveAllListeners before AddListener keeps a single handler per button. Without
                // it, each select click would add another listener, and one press would call the
                // handler several times. It only clears listeners added from code, not ones set in
                // the inspector.
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(12); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(12); });

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            // BuyFinancePanel was activated above, which GameObject.Find needs in order to locate
            // these texts.
            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun2Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun2FinanceRate + "/d";
        }
        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            gunDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.SawedOff && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(13);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(13); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(13); });

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun3Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun3FinanceRate + "/d";
        }
        else if (GameManager.Instance.playerData.LocationID == 5)
        {
            gunDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(false);
            gunDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Guns.Where(i => i.subType == ItemSubType.Tech9 && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(14);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(14); });
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(14); });

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun4Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Gun4FinanceRate + "/d";
        }
    }

    /// <summary>
    /// gunLevel 1, 2 and 3 pair with Gun2Price, Gun3Price and Gun4Price. The level is saved in
    /// pawnShop.buyGunLevel before the wallet check, so OnBtnGunYesClick reads the last level
    /// clicked even when this click was refused. Any other level is stored but shows nothing.
    /// </summary>
    public void OnBtnGunBuyClick(int gunLevel)
    {
        pawnShop.ClearBubbles();
        pawnShop.ClearMidPannel();
        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");

        pawnShop.buyGunLevel = gunLevel;

        switch (gunLevel)
        {
            case 1:
                // ">=" means a wallet exactly equal to the price is enough; with a price of 500
                // and 500 in the wallet, the confirm panel opens.
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Gun2Price)
                {
                    buyGunText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun2Price);
                    buyGunPanel.SetActive(true);
                }
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                break;
            case 2:
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Gun3Price)
                {
                    buyGunText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun3Price);
                    buyGunPanel.SetActive(true);
                }
                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
                break;
            case 3:
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Gun4Price)
                {
                    buyGunText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Gun4Price);
                    buyGunPanel.SetActive(true);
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
    /// Confirm handler for buyGunPanel. It builds an unlocked, unpawned gun item from
    /// pawnShop.buyGunLevel and passes it to server.AddInventoryItem. This method itself never
    /// reads or changes WalletAmount.
    /// </summary>
    public void OnBtnGunYesClick()
    {
        SoundManager.instance.RandomizeSfx(SoundManager.instance.bigPurchasse);

        var inventoryItem = new InventoryItem();
        inventoryItem.type = ItemType.Gun;
        // Levels 1, 2 and 3 become subtypes 12, 13 and 14, the same numbers FinancedSetup gets for
        // locations 1, 2 and 5. For example, buyGunLevel 2 gives (ItemSubType)13.
        inventoryItem.subType = (ItemSubType)(11 + pawnShop.buyGunLevel);
        inventoryItem.locked = false;
        inventoryItem.pawned = false;
        inventoryItem.giftcardID = 0;

        GameManager.Instance.server.AddInventoryItem(inventoryItem);

        buyGunPanel.SetActive(false);
        pawnShop.ClearBottomPanel();

        print("inside on btn house yes click ....");
        // Hides the first child of the "ButtonGuns" object, which must be active for
        // GameObject.Find to reach it.
        GameObject.Find("ButtonGuns").transform.GetChild(0).gameObject.SetActive(false);

    }

    #endregion

    #region Finance System

    /// <summary>
    /// Shows the payment state for the financed gun whose (int)subType equals itemType. Callers
    /// check first that one exists, because each First() here throws InvalidOperationException when
    /// nothing matches. If several match, only the first financed gun of that type is used.
    /// </summary>
    void FinancedSetup(int itemType)
    {
        print("inside FinancedSetup gun");
        // CountDownText and GameManager's Countdown below are both started with this component's
        // StartCoroutine. This call therefore stops the previous gun's timers before new ones
        // begin.
        StopAllCoroutines();
        pawnShop.financedText.SetActive(true);
        pawnShop.terminateFinanceButton.SetActive(true);

        TimeSpan passedTime = DateTime.UtcNow - GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeTime;
        TimeSpan remainingTime = GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;

        // Total hours left: Hours holds only the part below a day, so whole days are added back,
        // and 1 day 5 h gives 29. Once the due time has passed, the span is negative, Days is not
        // above 0 and hour stays negative, so it lands in the under-24 branch.
        int hour = remainingTime.Hours;
        if (remainingTime.Days > 0)
            hour += (remainingTime.Days * 24);

        // With under 24 hours left, or overdue, the pay button and the gray terminate button are
        // shown. Otherwise "Next Payment due in:" appears with a live countdown.
        if (hour < 24)
        {
            print("inside if of FinancedSetup gun < 24");
            pawnShop.terminateFinanceButtonGray.SetActive(true);
            pawnShop.payFinanceButton.SetActive(true);
        }
        else
        {
            print("inside else of financed setup gun >24");
            // Kept in NextDueText so CountDownText can read its first child.
            NextDueText = pawnShop.GetPaymentDueText();
            NextDueText.SetActive(true);
            NextDueText.GetComponent<Text>().text = "Next Payment due in:";
            StartCoroutine(CountDownText(itemType));
        }

        // Rewired on every call so the pay and terminate buttons act on this itemType rather than
        // one from an earlier call.
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnPayFinanceClick(itemType); });
        // The pay button label shows the gun's financeHourlyRate formatted by FormatKNumber.
        pawnShop.payFinanceButton.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = string.Empty + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeHourlyRate); // hourly cost
        StartCoroutine(GameManager.Instance.Countdown(itemType));

        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => { pawnShop.OnBtnTerminateFinanceClick(itemType); });
    }

    /// <summary>
    /// Refreshes the countdown label once a second while that label stays active. Deactivating it
    /// ends the loop at the next check, as does StopAllCoroutines in FinancedSetup. The matching
    /// financed gun must stay in playerData.Guns meanwhile, because First() runs again each tick
    /// and throws when nothing matches.
    /// </summary>
    IEnumerator CountDownText(int itemType)
    {
        GameObject loseItemTimeText = NextDueText.transform.GetChild(0).gameObject;
        loseItemTimeText.SetActive(true);
        while (loseItemTimeText.activeSelf)
        {
            TimeSpan remainingTime = GameManager.Instance.playerData.Guns.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;

            int hour = remainingTime.Hours;
            if (remainingTime.Days > 0)
                hour += (remainingTime.Days * 24);

            // Uses the same hour total as FinancedSetup; 1 day 2 h 3 min 4 s reads "26h 3min 4s".
            // Minutes and seconds are not zero-padded.
            loseItemTimeText.GetComponent<Text>().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";
            yield return new WaitForSeconds(1);
        }
    }

    #endregion
}
