/*
 * Runs the pawn shop's financing actions: putting an item on finance, paying a financed item off
 * and ending a finance plan. Button handlers read the static itemType and the player's inventory,
 * send a request through GameManager's server and close their panel. The server's answers come
 * back as events on mainEventManager, which Start subscribes to and OnDestroy unsubscribes from.
 * Each answer handler reloads the inventory, and success handlers also set a flag on the PawnShop
 * component that Awake looks up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Control de la scena de finances
/// </summary>
public class Finance : MonoBehaviour
{
    /// <summary>
    /// PawnShop component on the scene object named "SceneManager"; it supplies the finance panel,
    /// the speech bubble and the success flags set below.
    /// </summary>
    private PawnShop pawnShop; 
    /// <summary>
    /// Static, so every Finance instance shares it; pay and terminate compare it with each
    /// inventory item's subType cast to int, so it must be set before those buttons are pressed.
    /// </summary>
    public static int itemType;


    //-------------- AUDIO -----------------------------
    [Header("Audio")]
    public AudioClip smallPurchase;
    public AudioClip bigPurchase;
    

    //-------------INventory ------------------------
    private InventoryItem invItem;
    
    public void Awake()
    {
        
        
        // GameObject.Find matches by name, so an object called "SceneManager" must exist when
        // Awake runs.
        pawnShop = GameObject.Find("SceneManager").GetComponent<PawnShop>();
    }

    // Use this for initialization
    public void Start()
    {
        // These subscriptions are removed one for one in OnDestroy, so a destroyed Finance is not
        // called by later server events.
        GameManager.Instance.mainEventManager.FinanceItemOk += this.OnFinanceItemOk;
        GameManager.Instance.mainEventManager.FinanceItemError += this.OnFinanceItemError;

        GameManager.Instance.mainEventManager.FinancePaymentOk += this.OnFinancePaymentOk;
        GameManager.Instance.mainEventManager.FinancePaymentError += this.OnFinancePaymentError;

        GameManager.Instance.mainEventManager.FinanceTerminateOk += this.OnFinanceTerminateOk;
        GameManager.Instance.mainEventManager.FinanceTerminateError += this.OnFinanceTerminateError;
    }

    public void OnDestroy()
    {
        GameManager.Instance.mainEventManager.FinanceItemOk -= this.OnFinanceItemOk;
        GameManager.Instance.mainEventManager.FinanceItemError -= this.OnFinanceItemError;

        GameManager.Instance.mainEventManager.FinancePaymentOk -= this.OnFinancePaymentOk;
        GameManager.Instance.mainEventManager.FinancePaymentError -= this.OnFinancePaymentError;

        GameManager.Instance.mainEventManager.FinanceTerminateOk -= this.OnFinanceTerminateOk;
        GameManager.Instance.mainEventManager.FinanceTerminateError -= this.OnFinanceTerminateError;
    }

    public void OnBtnCommitFinanceClick()
    {
         //-------------AUDIO----------------
         SoundManager.instance.RandomizeSfx(SoundManager.instance.smallPurchasse,SoundManager.instance.bigPurchasse);
         
         // The player's current location is stored as the item's finance pawnshop id and sent with
         // itemType in the request.
         invItem.finance_pawnshopid = GameManager.Instance.playerData.LocationID;
         print("committed finance location: "+ invItem.finance_pawnshopid);
         GameManager.Instance.server.FinanceItem(itemType, invItem.finance_pawnshopid);

         // The panel closes as soon as the request is sent; the outcome arrives later through
         // OnFinanceItemOk or OnFinanceItemError.
         pawnShop.financePanel.SetActive(false);
    }

    public void OnFinanceItemOk(object sender, System.EventArgs e)
    {
        pawnShop.financeOk = true;
        GameManager.Instance.server.GetInventory();
        GameManager.Instance.CheckFinanceExpired();

        // The cast expects a JsonEventArg; any other EventArgs type throws InvalidCastException.
        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinanceItemOk: " + arg.json.ToString());
    }

    public void OnFinanceItemError(object sender, System.EventArgs e)
    {
        GameManager.Instance.server.GetInventory();

        // On failure the player is told through the shop's speech bubble.
        pawnShop.bubbleTommyText.text = "Something went wrong with the financing try again.";
        pawnShop.bubbleTommy.SetActive(true);

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinanceItemError: " + arg.json.ToString());
    }

    public void OnBtnPayFinanceNow()
    {

        List<InventoryItem> itemsList = GameManager.Instance.playerData.Inventory;
        // The loop does not stop at the first match, so each financed item whose subtype equals
        // itemType goes through the payment steps.
        for (int i = 0; i < itemsList.Count(); i++)
        {


            if (itemsList[i].isFinanced)
            {
                if ((int)itemsList[i].subType == itemType)
                {

                    // The amount is read from the label under the pay button; commas are removed
                    // so that "1,250" becomes "1250" for int.Parse, and any other non-digit text
                    // makes int.Parse throw FormatException.
                    string amount = GameObject.Find("PayFinanceButton").transform.GetChild(0).GetChild(0).GetComponent<Text>().text.ToString();
                                        amount = amount.Replace(",", string.Empty);
                    print("amount: "+amount);


                    // The wallet is checked and reduced on the client before FinancePayment is
                    // sent.
                    if (GameManager.Instance.playerData.WalletAmount >= int.Parse(amount))
                    {
                        GameManager.Instance.playerData.WalletAmount -= int.Parse(amount);
                        // The wallet label is rewritten with FormatKNumber so the shown balance
                        // matches the new amount.
                        GameObject.Find("Wallet").transform.FindChild("WalletAmount").GetComponent<Text>().text = GameManager.Instance.FormatKNumber(GameManager.Instance.playerData.WalletAmount);


                        int inventoryID = itemsList[i].itemID;


                        // The item's itemID identifies it to the server; the answer arrives
                        // through OnFinancePaymentOk or OnFinancePaymentError.
                        GameManager.Instance.server.FinancePayment(inventoryID);
                        GameObject.Find("PayFinancePanel").SetActive(false);

                        print("Inside pn btn pay finance now");

                        // The item's type chooses which category button loses its first child, for
                        // example a House hides the first child of ButtonHouses.
                        if (itemsList[i].type == ItemType.House)
                        {
                            print("inside paying house");
                            GameObject.Find("ButtonHouses").transform.GetChild(0).gameObject.SetActive(false);
                        }
                        else if (itemsList[i].type == ItemType.Car)
                        {
                            print("inside on btn pay cars");
                            GameObject.Find("ButtonCars").transform.GetChild(0).gameObject.SetActive(false);
                        }
                        else if (itemsList[i].type == ItemType.Gun)
                        {
                            print("inside on btn pay cars");
                            GameObject.Find("ButtonGuns").transform.GetChild(0).gameObject.SetActive(false);
                        }
                        else if (itemsList[i].type == ItemType.Mask)
                        {
                            print("inside on btn pay cars");
                            GameObject.Find("ButtonMasks").transform.GetChild(0).gameObject.SetActive(false);
                        }

                    }
                    else
                    {
                        // If the wallet holds less than the amount, nothing is sent and the player
                        // is told to withdraw savings.
                        pawnShop.bubbleTommyText.text = "Not enough cash in your wallet! Use ATM at a Run N’ Gun to get money from your savings.";
                        pawnShop.bubbleTommy.SetActive(true);
                    }


                }
            }
        }
    }

    public void OnFinancePaymentOk(object sender, System.EventArgs e)
    {
        // The inventory is reloaded so the paid item's state comes from the server.
        GameManager.Instance.server.GetInventory();
        pawnShop.financePaymentOk = true;

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinancePaymentOk: " + arg.json.ToString());
    }

    public void OnFinancePaymentError(object sender, System.EventArgs e)
    {
        // A failed payment only reloads the inventory and logs; no message is shown to the player.
        GameManager.Instance.server.GetInventory();

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinancePaymentError: " + arg.json.ToString());
    }

    public void OnBtnTerminateNow()
    {
        List<InventoryItem> itemsList = GameManager.Instance.playerData.Inventory;
        // Every financed item matching itemType is sent for termination; unlike payment, no wallet
        // check is made.
        for (int i = 0; i < itemsList.Count(); i++)
        {


            if (itemsList[i].isFinanced)
            {
                if ((int)itemsList[i].subType == itemType)
                {

                    int inventoryID = itemsList[i].itemID;


                    GameManager.Instance.server.FinanceTerminate(inventoryID);
                    GameObject.Find("TerminateFinancePanel").SetActive(false);
                }
            }
        }
    }

    public void OnFinanceTerminateOk(object sender, System.EventArgs e)
    {
        // On success the flag is set, the inventory reloaded and finance expiry checked, as after
        // a new finance.
        pawnShop.financeTerminateOk = true;
        GameManager.Instance.server.GetInventory();
        GameManager.Instance.CheckFinanceExpired();

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinanceTerminateOk: " + arg.json.ToString());
    }

    public void OnFinanceTerminateError(object sender, System.EventArgs e)
    {
        GameManager.Instance.server.GetInventory();

        // Same player message as a failed financing request.
        pawnShop.bubbleTommyText.text = "Something went wrong with the financing try again.";
        pawnShop.bubbleTommy.SetActive(true);

        JsonEventArg arg = (JsonEventArg)e;
        Debug.Log("OnFinanceTerminateError: " + arg.json.ToString());
    }

}
