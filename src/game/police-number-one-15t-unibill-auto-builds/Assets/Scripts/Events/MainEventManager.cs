/*
 * Acts as a hub of plain .NET events for client-server outcomes and game notifications. Each event
 * is declared on this MonoBehaviour, and a public virtual On… method raises it. Code that has a
 * result calls that method with a sender and, in most cases, a JsonEventArg payload. The method
 * copies the event's delegate into a local and, if anyone is subscribed, invokes every subscriber
 * with the same sender and arguments. Listeners attach with += and need a reference to this
 * component to do so. No state is kept beyond the subscriber lists, and no call order is imposed.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// An event can only be invoked from inside its declaring class, so other scripts cannot fire these
/// directly. They must go through the public On methods, which is why those raisers are public
/// rather than protected.
/// </summary>
public class MainEventManager : MonoBehaviour
{
	/// <summary>
	/// Field-like events start out null. Until something subscribes, the matching raiser's null
	/// check fails and the call does nothing at all.
	/// </summary>
	public event System.EventHandler ClientCheckOK;
	public event System.EventHandler ClientCheckError;
	
	/// <summary>
	/// Login has three outcomes here, not two. LoginExist is separate from LoginERROR, so a
	/// listener that handles only LoginERROR never hears about it.
	/// </summary>
	public event System.EventHandler LoginOK;
	public event System.EventHandler LoginERROR;
	public event System.EventHandler LoginExist;

	/// <summary>
	/// Registration follows the plain Ok/ERROR pairing, raised by OnRegisterOK and OnRegisterERROR.
	/// </summary>
	public event System.EventHandler RegisterOK;
	public event System.EventHandler RegisterERROR;

	/// <summary>
	/// GetDataOk has no error counterpart among these events, so a failure of that request is not
	/// reported through this component.
	/// </summary>
	public event System.EventHandler GetDataOk;

	public event System.EventHandler GetPlayersAtLocationOk;

	/// <summary>
	/// Robbery outcomes are split into one event per phase, each with its own subscriber list. A
	/// listener must subscribe to every phase it wants, including both RobberyTick and
	/// RobberyTickVictim.
	/// </summary>
	public event System.EventHandler RobberyStartOk;
	public event System.EventHandler RobberyStartERROR;
	public event System.EventHandler RobberyTick;
	public event System.EventHandler RobberyTickVictim;
	public event System.EventHandler RobberyEnd;
	public event System.EventHandler RobberyPoliceWasCalled;

	/// <summary>
	/// SetDataOk likewise has only a success event.
	/// </summary>
	public event System.EventHandler SetDataOk;

	/// <summary>
	/// Inventory reads, adds and deletes each come as an Ok/Error pair, and each event has its own
	/// raiser.
	/// </summary>
	public event System.EventHandler GetInventoryOk;
	public event System.EventHandler GetInventoryError;
	
	public event System.EventHandler AddInventoryItemOk;
	public event System.EventHandler AddInventoryItemError;

	public event System.EventHandler DeleteInventoryItemOk;
	public event System.EventHandler DeleteInventoryItemError;

	/// <summary>
	/// Loan listing, adding and deleting use the same pairing. Loan payments have their own pair
	/// further down.
	/// </summary>
	public event System.EventHandler GetLoansOk;
	public event System.EventHandler GetLoansError;
	
	public event System.EventHandler AddLoanOk;
	public event System.EventHandler AddLoanError;
	
	public event System.EventHandler DeleteLoanOk;
	public event System.EventHandler DeleteLoanError;

	/// <summary>
	/// RobberyShootOut is separate from GunfightWon and GunfightLost, so subscribing to one does
	/// not deliver the others.
	/// </summary>
	public event System.EventHandler RobberyShootOut;

	public event System.EventHandler GetTimeOk;

	/// <summary>
	/// The BOW purchase, check and prize events follow the Ok/Error pairing. PlayScratchOffOk has
	/// no error event.
	/// </summary>
	public event System.EventHandler BuyBOWOk;
	public event System.EventHandler BuyBOWError;

	public event System.EventHandler GetMapDataOk;
	public event System.EventHandler GetMapDataError;

	public event System.EventHandler SetMapDataOk;
	public event System.EventHandler SetMapDataError;

	public event System.EventHandler CheckBOWOk;
	public event System.EventHandler CheckBOWError;

	public event System.EventHandler PlayScratchOffOk;

	public event System.EventHandler CheckMessagesOk;
	public event System.EventHandler CheckMessagesError;

	public event System.EventHandler GetBOWPrizesOk;
	public event System.EventHandler GetBOWPrizesError;

	/// <summary>
	/// ServerBounce has no Ok/Error suffix and is raised by OnServerBounce with the same
	/// pass-through pattern.
	/// </summary>
	public event System.EventHandler ServerBounce;

	public event System.EventHandler BuyAccuracyMinutesOk;
	public event System.EventHandler BuyAccuracyMinutesError;

	public event System.EventHandler SetMessageAsReadOk;
	public event System.EventHandler SetMessageAsReadError;

	/// <summary>
	/// Financing has three separate operations (item, payment, terminate), each with its own pair
	/// of events.
	/// </summary>
	public event System.EventHandler FinanceItemOk;
	public event System.EventHandler FinanceItemError;
	
	public event System.EventHandler FinancePaymentOk;
	public event System.EventHandler FinancePaymentError;

	public event System.EventHandler FinanceTerminateOk;
	public event System.EventHandler FinanceTerminateError;

	public event System.EventHandler EquipItemOk;
	public event System.EventHandler EquipItemError;

	public event System.EventHandler SpeedUpTrainingOk;
	public event System.EventHandler SpeedUpTrainingError;
	
	public event System.EventHandler GetScratchOffsListOk;
	public event System.EventHandler GetScratchOffsListError;

	public event System.EventHandler GetShopTicketListOk;
	public event System.EventHandler GetShopTicketListError;

	public event System.EventHandler GetShopInfoOk;
	public event System.EventHandler GetShopInfoError;

	public event System.EventHandler LoanPaymentOk;
	public event System.EventHandler LoanPaymentError;

	public event System.EventHandler SpendPieceOk;
	public event System.EventHandler SpendPieceError;

	public event System.EventHandler RedeemCardOk;
	public event System.EventHandler RedeemCardError;
	
	public event System.EventHandler GetGiftCardsOk;
	public event System.EventHandler GetGiftCardsError;

	/// <summary>
	/// From here most events carry no Ok/Error suffix. GetBankData is raised by OnGetBankDataOk,
	/// whose name does not match the event's.
	/// </summary>
	public event System.EventHandler GetBowMaxTicket;
    public event System.EventHandler BeingRobbed;
    public event System.EventHandler RobberLeft;

    public event System.EventHandler GunfightWon;
    public event System.EventHandler GunfightLost;

    public event System.EventHandler PoliceCalled;
    public event System.EventHandler PoliceCaught;
    public event System.EventHandler PoliceArrived;
    public event System.EventHandler CallPolice;

    public event System.EventHandler BurnTimeOk;
    public event System.EventHandler CashLaundered;
    public event System.EventHandler GetColorPiece;
    public event System.EventHandler CheckLocker;
    public event System.EventHandler GetBankData;
    public event System.EventHandler CodeReturned;
    public event System.EventHandler AddCoinOK;
    public event System.EventHandler GetBowInventory;

    /// <summary>
    /// ShowAdsOk is raised by OnDoneShowingAd, another case where the raiser's name differs from
    /// the event it fires.
    /// </summary>
    public event System.EventHandler DuplicateUser;
    public event System.EventHandler ShowAdsOk;

    /// <summary>
    /// This is the only raiser whose second parameter is System.EventArgs instead of JsonEventArg.
    /// Its signature matches System.EventHandler, so it can itself be added as a handler to another
    /// EventHandler event and forwards whatever args arrive.
    /// </summary>
    public virtual void OnDoneShowingAd(object sender, System.EventArgs e)
    {
        // Reading the event field once into a local means the null check and the call see the same
        // delegate. If the last subscriber leaves on another thread between the two, the local
        // still holds the old list rather than null.
        System.EventHandler handler;
        handler = ShowAdsOk;
        if (handler != null)
        {
            // Invocation is synchronous. Subscribers run in the order they were added, on the
            // caller's thread, before this method returns. An exception from one skips the rest
            // and propagates to the caller.
            handler(sender, e);
        }
    }

    /// <summary>
    /// A JsonEventArg is passed where EventHandler expects EventArgs, so it must convert to
    /// EventArgs. Subscribers receive it typed as EventArgs and have to cast it back to read its
    /// contents.
    /// </summary>
    public virtual void OnGetGiftCardsOk(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        // Delegates are immutable, so this local is a snapshot. With subscribers A and B, if A
        // removes B while running, B is still called this time because the local holds the
        // two-entry list taken before the call.
        handler = GetGiftCardsOk;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// The raisers are virtual. A subclass that overrides one without calling the base method stops
    /// that event from reaching its subscribers.
    /// </summary>
    public virtual void OnGetBowMaxTicket(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GetBowMaxTicket;
        if (handler != null)
        {
            handler(sender, args);
        }
    }
    /// <summary>
    /// BeingRobbed and RobberLeft are independent events. Nothing here requires one to precede the
    /// other or pairs them up.
    /// </summary>
    public virtual void OnBeingRobbed(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = BeingRobbed;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// Raised by whoever calls it; this component does not check that a matching BeingRobbed came
    /// first.
    /// </summary>
    public virtual void OnRobberLeft(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = RobberLeft;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// The sender is forwarded as given, not replaced with this component, so handlers see whatever
    /// object the caller passed, which may be null.
    /// </summary>
    public virtual void OnBurnTimeOk(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = BurnTimeOk;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// Same pass-through pattern: the payload reaches CashLaundered subscribers unchanged and
    /// unread by this class.
    /// </summary>
    public virtual void OnCashLaundered(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = CashLaundered;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// GetColorPiece has only this raiser and no error variant.
    /// </summary>
    public virtual void OnGetColorPiece(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GetColorPiece;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// CheckLocker subscribers get the caller's args directly; the class does no parsing or
    /// validation of the payload.
    /// </summary>
    public virtual void OnCheckLocker(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = CheckLocker;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// Raises GetBankData, not an event named GetBankDataOk, so a search for the event name will
    /// not find its raiser.
    /// </summary>
    public virtual void OnGetBankDataOk(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GetBankData;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// CodeReturned subscribers receive the JsonEventArg cast down to EventArgs, like every other
    /// JsonEventArg raiser here.
    /// </summary>
    public virtual void OnCodeReturned(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = CodeReturned;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// AddCoinOK has no error event here, so a failed coin addition has no event on this component.
    /// </summary>
    public virtual void OnAddCoinOK(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = AddCoinOK;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// GetBowInventory is separate from the inventory Ok/Error events above and has its own
    /// subscribers.
    /// </summary>
    public virtual void OnGetBowInventory(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GetBowInventory;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// Won and lost are two events, so a listener that wants either result must subscribe to both.
    /// </summary>
    public virtual void OnGunfightWon(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GunfightWon;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    public virtual void OnGunfightLost(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = GunfightLost;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// There are four police events (called, caught, arrived, call). Each keeps its own list, and
    /// raising one notifies nobody on the others.
    /// </summary>
    public virtual void OnPoliceCalled(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = PoliceCalled;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// Despite the similar names, CallPolice and PoliceCalled are different events. Raising this
    /// one does not reach PoliceCalled listeners.
    /// </summary>
    public virtual void OnCallPolice(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = CallPolice;
        if (handler != null)
        {
            handler(sender, args);
        }
    }


    public virtual void OnPoliceCaught(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = PoliceCaught;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

    public virtual void OnPoliceArrived(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = PoliceArrived;
        if (handler != null)
        {
            handler(sender, args);
        }
    }

	/// <summary>
	/// Error raisers have the same shape as Ok raisers. Whether the args carry any error detail
	/// depends entirely on what the caller puts in the JsonEventArg.
	/// </summary>
	public virtual void OnGetGiftCardsError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetGiftCardsError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnRedeemCardOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RedeemCardOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnRedeemCardError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RedeemCardError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// SpendPieceOk and SpendPieceError are not exclusive here. If a caller raised both, both
	/// subscriber lists would run.
	/// </summary>
	public virtual void OnSpendPieceOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SpendPieceOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnSpendPieceError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SpendPieceError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// Loan payment has its own pair, separate from AddLoan and DeleteLoan, so payment listeners
	/// must subscribe here explicitly.
	/// </summary>
	public virtual void OnLoanPaymentOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = LoanPaymentOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnLoanPaymentError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = LoanPaymentError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetShopInfoOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetShopInfoOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetShopInfoError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetShopInfoError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetShopTicketListOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetShopTicketListOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetShopTicketListError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetShopTicketListError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetScratchOffsListOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetScratchOffsListOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetScratchOffsListError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetScratchOffsListError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// ClientCheckOK is spelled with capital OK, like LoginOK and RegisterOK, while most other
	/// events use Ok. Subscribers must match the exact casing.
	/// </summary>
	public virtual void OnClientCheckOK(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = ClientCheckOK;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnClientCheckError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = ClientCheckError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// No throttling or deduplication: calling a raiser twice runs every subscriber twice.
	/// </summary>
	public virtual void OnSpeedUpTrainingOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SpeedUpTrainingOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnSpeedUpTrainingError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SpeedUpTrainingError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnEquipItemOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = EquipItemOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnEquipItemError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = EquipItemError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnFinancePaymentOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinancePaymentOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnFinancePaymentError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinancePaymentError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnFinanceTerminateOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinanceTerminateOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnFinanceTerminateError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinanceTerminateError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnFinanceItemOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinanceItemOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnFinanceItemError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = FinanceItemError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnSetMessageAsReadOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SetMessageAsReadOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnSetMessageAsReadError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SetMessageAsReadError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// Nothing ties an Ok to an Error or to a particular request. The caller alone chooses which
	/// one to raise.
	/// </summary>
	public virtual void OnBuyAccuracyMinutesError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = BuyAccuracyMinutesError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnBuyAccuracyMinutesOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = BuyAccuracyMinutesOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// If a handler subscribes during this call, it is not run this time, because the snapshot was
	/// taken before invocation began.
	/// </summary>
	public virtual void OnServerBounce(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = ServerBounce;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetBOWPrizesOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetBOWPrizesOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetBOWPrizesError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetBOWPrizesError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnCheckMessagesError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = CheckMessagesError;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnCheckMessagesOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = CheckMessagesOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	public virtual void OnPlayScratchOffOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = PlayScratchOffOk;
		if (handler != null)
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// CheckBOW uses the Ok/Error pairing; subscribers to one do not receive the other.
	/// </summary>
	public virtual void OnCheckBOWError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = CheckBOWError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnCheckBOWOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = CheckBOWOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// Map data reads and writes each have their own pair, so a save failure and a load failure
	/// reach different listeners.
	/// </summary>
	public virtual void OnSetMapDataError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SetMapDataError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnSetMapDataOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SetMapDataOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetMapDataError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetMapDataError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetMapDataOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetMapDataOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnBuyBOWError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = BuyBOWError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnBuyBOWOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = BuyBOWOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// GetTimeOk has only a success event, with the payload forwarded as received.
	/// </summary>
	public virtual void OnGetTimeOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetTimeOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// RobberyShootOut is raised here, independently of the robbery start, tick and end raisers
	/// below.
	/// </summary>
	public virtual void OnRobberyShootOut(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyShootOut;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetLoansError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetLoansError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetInventoryError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetInventoryError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnDeleteLoanError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = DeleteLoanError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnDeleteLoanOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = DeleteLoanOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnAddLoanError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = AddLoanError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnAddLoanOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = AddLoanOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnGetLoansOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetLoansOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// Delete and add results for inventory items each have their own raiser, so a listener for
	/// deletions must subscribe separately from one for additions.
	/// </summary>
	public virtual void OnDeleteInventoryItemOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = DeleteInventoryItemOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnDeleteInventoryItemError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = DeleteInventoryItemError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnAddInventoryItemOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = AddInventoryItemOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnAddInventoryItemError(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = AddInventoryItemError;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetInventoryOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetInventoryOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnSetDataOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = SetDataOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// RobberyPoliceWasCalled is distinct from PoliceCalled and CallPolice. Raising it reaches only
	/// its own subscribers.
	/// </summary>
	public virtual void OnRobberyPoliceWasCalled(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyPoliceWasCalled;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnRobberyEnd(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyEnd;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnRobberyStartERROR(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyStartERROR;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	/// <summary>
	/// Each call notifies all current subscribers again. The raiser keeps no count or state between
	/// calls, so any per-tick bookkeeping must live in the handlers.
	/// </summary>
	public virtual void OnRobberyTick(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyTick;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	/// <summary>
	/// The victim-side tick is a separate event, so raising OnRobberyTick does not reach
	/// RobberyTickVictim listeners, or the reverse.
	/// </summary>
	public virtual void OnRobberyTickVictim(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyTickVictim;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}
	
	public virtual void OnRobberyStartOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RobberyStartOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// The players-at-location result has only a success event here.
	/// </summary>
	public virtual void OnGetPlayersAtLocationOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetPlayersAtLocationOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnGetDataOk(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = GetDataOk;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// A handler that throws here keeps later LoginOK subscribers from running and surfaces in the
	/// code that called this method.
	/// </summary>
	public virtual void OnLoginOK(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = LoginOK;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnLoginERROR(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = LoginERROR;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	/// <summary>
	/// LoginExist is raised on its own path, separate from OnLoginOK and OnLoginERROR.
	/// </summary>
	public virtual void OnLoginExist(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = LoginExist;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnRegisterOK(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RegisterOK;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

	public virtual void OnRegisterERROR(object sender, JsonEventArg args)
	{
		System.EventHandler handler;
		handler = RegisterERROR;
		if (handler != null) 
		{
			handler (sender, args);
		}
	}

    /// <summary>
    /// DuplicateUser has its own subscriber list, separate from LoginExist and RegisterERROR.
    /// </summary>
    public virtual void OnDuplicateUser(object sender, JsonEventArg args)
    {
        System.EventHandler handler;
        handler = DuplicateUser;
        if (handler != null)
        {
            handler(sender, args);
        }
    }
}
