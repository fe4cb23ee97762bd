/*
 * Runs the mask counter of the pawn shop screen, in which the mask on sale depends on the player's
 * LocationID. Unity UI buttons call it in order: the masks button opens the display, the select
 * button shows buy and finance options, the buy button checks the wallet, and the yes button adds
 * the mask to inventory through the server. It shares state with the PawnShop component: its
 * speech bubbles, finance buttons, the financed label, and the buyMaskLevel field that carries the
 * chosen level from the buy step to the confirm step. When the player already has a financed mask
 * of that kind, the finance buttons get wired to that item and a countdown to the next payment is
 * shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// UI handler behaviour for the mask counter; its public methods are meant to be bound to buttons
/// in the scene.
/// </summary>
public class MasksPawnShop : MonoBehaviour 
{
	
    /// <summary>
    /// Shared pawn shop controller that owns the bubbles, finance buttons and buyMaskLevel; Start
    /// overwrites any value set in the inspector.
    /// </summary>
    public PawnShop pawnShop;

    /// <summary>
    /// Parent of the mask hoods; whether it is already active decides if the greeting and the reset
    /// to the select panel run again.
    /// </summary>
    public GameObject maskDisplay;
    /// <summary>
    /// Confirmation panel opened by OnBtnMaskBuyClick when the wallet covers the price, and closed
    /// again by OnBtnMaskYesClick.
    /// </summary>
    public GameObject buyMaskPanel;
    public Text buyMaskText;
    /// <summary>
    /// One hood per location, indexed as LocationID minus one, so index 0 serves location 1; each
    /// hood has child objects named "SelectPanel" and "BuyFinancePanel".
    /// </summary>
    public GameObject[] maskDisplayHoods;
    /// <summary>
    /// Set in FinancedSetup just before CountDownText starts, which reads its first child as the
    /// live timer label.
    /// </summary>
    private GameObject NextDueText;

	void Start () 
    {
        // Needs an active object named "SceneManager" that carries a PawnShop component, or every
        // later pawnShop access fails.
        pawnShop = GameObject.Find("SceneManager").GetComponent<PawnShop>();
	}

    /// <summary>
    /// Handler for the masks button: checks that the black market at the current location is open,
    /// then shows that location's mask with its owned and financed state, and finally runs
    /// EnableFinanceButtonPanel on every path.
    /// </summary>
    public void OnBtnMasksClick()
    {
        // Asks the server for the inventory before playerData.Masks is read below.
        GameManager.Instance.server.GetInventory();
        int pawnID = GameManager.Instance.playerData.LocationID;

        // Pawn shop N counts as open only while the player stands at location N. Example:
        // Pawn2IsOpen true at LocationID 3 still falls to the bribe message unless Pawn3IsOpen is
        // also true.
        if ((GameManager.Instance.playerData.Pawn1IsOpen && pawnID == 1) || (GameManager.Instance.playerData.Pawn2IsOpen && pawnID == 2) || (GameManager.Instance.playerData.Pawn3IsOpen && pawnID == 3) || (GameManager.Instance.playerData.Pawn4IsOpen && pawnID == 4) || (GameManager.Instance.playerData.Pawn5IsOpen && pawnID == 5))
        {
            pawnShop.ClearBottomPanel();
            pawnShop.ClearMidPannel();
            pawnShop.ClearBuying();
            pawnShop.ClearBubbles();

            // Hidden here; FinancedSetup shows it again when a financed mask of this kind exists.
            pawnShop.terminateFinanceButton.SetActive(false);

            if (GameManager.Instance.playerData.LocationID == 1)
            {
                // Only the first click while the display is hidden greets the player and resets
                // the hood to its select panel; repeated clicks just refresh the labels below.
                if (!maskDisplay.activeSelf)
                {
                    pawnShop.bubbleTommyText.text = "So you want a mask?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");

                    maskDisplay.SetActive(true);
                    maskDisplayHoods[0].SetActive(true);
                    maskDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(true);
                    maskDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                    print("mask 1 quantity : " + GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && !i.isFinanced).Count());
                }

                // The "financed" label follows whether any mask of this kind is currently
                // financed, independent of the owned count.
                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && i.isFinanced == true).Count() > 0)
                {
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    pawnShop.financedText.SetActive(false);
                }

                // Only masks that are not financed count as owned. Example: two paid Jason masks
                // plus one financed gives "2 Owned"; with none, both the text and its parent
                // background image are hidden.
                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && !i.isFinanced).Count() > 0)
                {
                    GameObject.Find("Mask1QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Mask1QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && !i.isFinanced).Count() + " Owned";
                    GameObject.Find("Mask1QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    GameObject.Find("Mask1QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Mask1QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }

            else if (GameManager.Instance.playerData.LocationID == 2)
            {
                if (!maskDisplay.activeSelf)
                {
                    pawnShop.bubbleTommyText.text = "So you want a mask?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");

                    maskDisplay.SetActive(true);
                    maskDisplayHoods[1].SetActive(true);
                    maskDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(true);
                    maskDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                }

                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && i.isFinanced == true).Count() > 0)
                {
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    pawnShop.financedText.SetActive(false);
                }

                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && !i.isFinanced).Count() > 0)
                {
                    GameObject.Find("Mask2QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Mask2QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && !i.isFinanced).Count() + " Owned";
                    GameObject.Find("Mask2QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    GameObject.Find("Mask2QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Mask2QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }

            else if (GameManager.Instance.playerData.LocationID == 3)
            {
                if (!maskDisplay.activeSelf)
                {
                    pawnShop.bubbleTommyText.text = "So you want a mask?";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");

                    maskDisplay.SetActive(true);
                    maskDisplayHoods[2].SetActive(true);
                    maskDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(true);
                    maskDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
                }

                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && i.isFinanced == true).Count() > 0)
                {
                    pawnShop.financedText.SetActive(true);
                }
                else
                {
                    pawnShop.financedText.SetActive(false);
                }

                if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && !i.isFinanced).Count() > 0)
                {
                    GameObject.Find("Mask3QTY").GetComponent<Text>().enabled = true;
                    GameObject.Find("Mask3QTY").GetComponent<Text>().text = GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && !i.isFinanced).Count() + " Owned";
                    GameObject.Find("Mask3QTY").transform.parent.GetComponent<Image>().enabled = true;
                }
                else
                {
                    GameObject.Find("Mask3QTY").GetComponent<Text>().enabled = false;
                    GameObject.Find("Mask3QTY").transform.parent.GetComponent<Image>().enabled = false;
                }
            }

            else
            {
                // Locations 4 and 5 pass the open check but have no hood, so only a message is
                // shown.
                if (!maskDisplay.activeSelf)
                {
                    pawnShop.bubbleTommyText.text = "I have no masks to sell!";
                    pawnShop.bubbleTommy.SetActive(true);
                    pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
                }
            }
        }

        else
        {
            // Closed black market: the panels are cleared and only the bribe hint is shown, yet
            // the call at the end still runs.
            pawnShop.ClearMidPannel();
            pawnShop.ClearBottomPanel();

            pawnShop.ClearBubbles();

            pawnShop.bubbleTommyText.text = "You have to bribe me first to open the black market!";
            pawnShop.bubbleTommy.SetActive(true);
            pawnShop.tommyAnimator.SetTrigger("trig_raiseOneBrow");
        }

        // Runs after both branches, so at locations 1 to 3 it can switch the hood to the
        // buy/finance panel even when the bribe message was shown.
        EnableFinanceButtonPanel();
    }

    /// <summary>
    /// Shows the buy/finance panel only when a mask of this location's kind is financed, filling
    /// the payment countdown and button captions; otherwise it turns the hood back to its select
    /// panel. LocationID values other than 1 to 3 change nothing.
    /// </summary>
    private void EnableFinanceButtonPanel()
    {
        print("inside EnableFinanceButtonPanel masks");
        if (GameManager.Instance.playerData.LocationID == 1)
        {
            maskDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            // FinancedSetup relies on this check, because it calls First() on the same query and
            // would throw if no financed item matched.
            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && i.isFinanced == true).Count() > 0)
            {
                // 15, 16 and 17 are the subtype numbers FinancedSetup compares against the masks
                // of locations 1, 2 and 3.
                FinancedSetup(15);

                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask1Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask1FinanceRate + "/d";
            }
            else
            {
                // No financed mask, so the panel switch made just above is undone.
                maskDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(true);
                maskDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }

        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            maskDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(16);

                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask2Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask2FinanceRate + "/d";
            }
            else
            {
                maskDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(true);
                maskDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }

        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            maskDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(17);

                GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask3Price);
                GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask3FinanceRate + "/d";
            }
            else
            {
                maskDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(true);
                maskDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handler for the select button: opens the buy/finance panel of this location's hood and
    /// rewires the pay and terminate buttons to this mask's subtype number.
    /// </summary>
    public void OnBtnMaskSelectClick()
    {
        pawnShop.ClearBubbles();
        pawnShop.bubbleNephew.SetActive(false);

        // Writes through the bubble's "Text" child here rather than the bubbleTommyText field used
        // elsewhere.
        pawnShop.bubbleTommy.transform.Find("Text").GetComponent<Text>().text = "Great choice! You wanna BUY or FINANCE it?";
        pawnShop.bubbleTommy.SetActive(true);
        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");

        if (GameManager.Instance.playerData.LocationID == 1)
        {
            maskDisplayHoods[0].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[0].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            // A financed mask gets the full setup with timer; otherwise the listeners are still
            // rebound so the shared buttons point at this mask rather than at an item chosen
            // earlier in another counter.
            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Jason && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(15);
            }
            else
            {
                // Clearing listeners before adding one keeps repeated clicks from stacking
                // handlers that would fire several times.
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnTerminateFinanceClick(15));
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnPayFinanceClick(15));

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            // Captions come from the shop's game data: the buy price in K format and the daily
            // finance rate with a "/d" suffix.
            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask1Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask1FinanceRate + "/d";
        }

        else if (GameManager.Instance.playerData.LocationID == 2)
        {
            maskDisplayHoods[1].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[1].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Batman && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(16);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnTerminateFinanceClick(16));
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnPayFinanceClick(16));

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask2Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask2FinanceRate + "/d";
        }

        else if (GameManager.Instance.playerData.LocationID == 3)
        {
            maskDisplayHoods[2].transform.Find("SelectPanel").gameObject.SetActive(false);
            maskDisplayHoods[2].transform.Find("BuyFinancePanel").gameObject.SetActive(true);

            if (GameManager.Instance.playerData.Masks.Where(i => i.subType == ItemSubType.Minecraft && i.isFinanced == true).Count() > 0)
            {
                FinancedSetup(17);
            }
            else
            {
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnTerminateFinanceClick(17));
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
                pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnPayFinanceClick(17));

                pawnShop.financedText.SetActive(false);
                pawnShop.terminateFinanceButton.SetActive(false);
            }

            GameObject.Find("BuyButtonText").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask3Price);
            GameObject.Find("FinanceButtonText").GetComponent<Text>().text = GameManager.Instance.gameData.Mask3FinanceRate + "/d";
        }
    }

    /// <summary>
    /// Checks the wallet for the chosen mask level (1 to 3) and either opens the confirmation panel
    /// with the price or shows the ATM hint.
    /// </summary>
    public void OnBtnMaskBuyClick(int maskLevel)
    {
        pawnShop.ClearBubbles();
        pawnShop.ClearMidPannel();

        pawnShop.tommyAnimator.SetTrigger("trig_raiseBrows");

        // Stored before the switch and for any value, so OnBtnMaskYesClick later builds the item
        // from whatever level was last passed in.
        pawnShop.buyMaskLevel = maskLevel;

        switch (maskLevel)
        {
            case 1:            

                // The check uses >=, so a wallet exactly equal to the price is enough. Example:
                // wallet 500 and price 500 opens the panel.
                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Mask1Price)
                {
                    buyMaskText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask1Price);
                    buyMaskPanel.SetActive(true);
                }

                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }

                break;

            case 2:

                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Mask2Price)
                {
                    buyMaskText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask2Price);
                    buyMaskPanel.SetActive(true);
                }

                else
                {
                    pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                    pawnShop.bubbleTommy.SetActive(true);
                }
             
                break;

            case 3:

                if (GameManager.Instance.playerData.WalletAmount >= GameManager.Instance.gameData.Mask3Price)
                {
                    buyMaskText.text = GameManager.Instance.FormatKNumber(GameManager.Instance.gameData.Mask3Price);
                    buyMaskPanel.SetActive(true);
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
    /// Confirm handler: builds a new unlocked, unpawned mask item from the stored level and hands
    /// it to the server.
    /// </summary>
    public void OnBtnMaskYesClick()
    {        
        SoundManager.instance.RandomizeSfx(SoundManager.instance.bigPurchasse);

        InventoryItem item = new InventoryItem();
        item.type = ItemType.Mask;
        // The level is turned into a subtype by adding 14. Example: buyMaskLevel 2 gives 16, the
        // same number FinancedSetup uses for the location 2 mask.
        item.subType = (ItemSubType)(14 + pawnShop.buyMaskLevel);
        item.locked = false;
        item.pawned = false;
        item.giftcardID = 0;

        // The item goes only to the server here; this method does not touch the wallet or the
        // local Masks list.
        GameManager.Instance.server.AddInventoryItem(item);

        buyMaskPanel.SetActive(false);
        pawnShop.ClearBottomPanel();
        print("inside on btn house yes click ....");
        // Hides the first child of the object named "ButtonMasks"; that object must exist in the
        // scene when this runs.
        GameObject.Find("ButtonMasks").transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Precondition: at least one financed mask whose subtype number equals itemType must exist,
    /// since each query here ends in First(). Shows the financed label and terminate button, picks
    /// the pay-now or countdown view, and binds the pay and terminate buttons to itemType.
    /// </summary>
    private void FinancedSetup(int itemType)
    {
        print("inside FinancedSetup gun");
        // Stops every coroutine on this component, including an earlier CountDownText and the
        // GameManager Countdown started below, so repeated calls never leave two timers running.
        StopAllCoroutines();
        pawnShop.financedText.SetActive(true);
        pawnShop.terminateFinanceButton.SetActive(true);

        // Read from the first financed match only; when several exist, the others are ignored.
        TimeSpan passedTime = DateTime.UtcNow - GameManager.Instance.playerData.Masks.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeTime;
        TimeSpan remainingTime = GameManager.Instance.playerData.Masks.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;

        // Whole hours left until the due time. Example: 1 day 5 hours gives 5 + 24 = 29, which
        // shows the countdown; 23 hours, or a due time already past, gives under 24 and shows the
        // pay button.
        int hour = remainingTime.Hours;
        if (remainingTime.Days > 0) hour += remainingTime.Days * 24;
        if (hour < 24)
        {
            print("inside if of FinancedSetup gun < 24");

            // Under 24 hours, the gray terminate overlay and the pay button are shown instead of
            // the countdown text.
            pawnShop.terminateFinanceButtonGray.SetActive(true);
            pawnShop.payFinanceButton.SetActive(true);
        }
        else
        {
            print("inside else of financed setup gun >24");

            // The due text object comes from PawnShop and is cached in the field that
            // CountDownText reads, so it must be set before the coroutine starts.
            NextDueText = pawnShop.GetPaymentDueText();
            NextDueText.SetActive(true);
            NextDueText.GetComponent<Text>().text = "Next Payment due in:";

            StartCoroutine(CountDownText(itemType));
        }

        // Rebinds the pay button each time and captions it with the item's financeHourlyRate in K
        // format.
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.RemoveAllListeners();
        pawnShop.payFinanceButton.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnPayFinanceClick(itemType));
        pawnShop.payFinanceButton.transform.Find("Button").transform.Find("Text").GetComponent<Text>().text = string.Empty + GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.Masks.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeHourlyRate);
        // Started on this component, so the StopAllCoroutines at the top of the next call also
        // stops it.
        StartCoroutine(GameManager.Instance.Countdown(itemType));

        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda captures itemType, so the terminate button acts on the subtype passed to this
        // call.
        pawnShop.terminateFinanceButton.GetComponent<Button>().onClick.AddListener(() => pawnShop.OnBtnTerminateFinanceClick(itemType));
    }

    /// <summary>
    /// Rewrites the due text's first child once per second with the time left until financeDueTime
    /// of the first financed mask matching itemType.
    /// </summary>
    private IEnumerator CountDownText(int itemType)
    {       
        GameObject loseItemTimeText = NextDueText.transform.GetChild(0).gameObject;
        loseItemTimeText.SetActive(true);

        // The loop ends once the label is deactivated, for example by the pawn shop's clearing
        // calls, or when StopAllCoroutines runs.
        while (loseItemTimeText.activeSelf)
        {
            TimeSpan remainingTime = GameManager.Instance.playerData.Masks.Where(i => (int)i.subType == itemType && i.isFinanced == true).First().financeDueTime - DateTime.UtcNow;

            int hour = remainingTime.Hours;
            if (remainingTime.Days > 0) hour += remainingTime.Days * 24;
            // Hours include whole days, as in FinancedSetup. Example: 2 days 3 h 4 min 5 s shows
            // "51h 4min 5s".
            loseItemTimeText.GetComponent<Text>().text = hour + "h " + remainingTime.Minutes + "min " + remainingTime.Seconds + "s";
            // Uses scaled time, so the label stops updating while Time.timeScale is 0.
            yield return new WaitForSeconds(1f);
        }
    }
}
