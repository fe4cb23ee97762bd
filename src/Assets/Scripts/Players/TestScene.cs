/*
 * Drives a scripted set of client requests through GameManager.Instance.server and logs what comes
 * back, for exercising server calls from one scene. Start sends a login message, prints sample
 * results of the two accuracy conversion helpers, and attaches a handler to each reply event it
 * uses on mainEventManager; OnDestroy detaches that same set. The public Btn and OnBtn methods
 * each fire one request with fixed ids, and the matching On...Ok or On...Error handler logs the
 * reply JSON and sometimes the local playerData. Two handlers chain further requests, so a
 * successful login leads to GetData and then GetLoans.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// All state lives on the shared GameManager.Instance (server, mainEventManager, playerData); the
/// component keeps no fields of its own, so every method reads and writes that shared object.
/// </summary>
public class TestScene : MonoBehaviour {

	/// <summary>
	/// Login is sent first and the handlers are attached afterwards, all in the same call; the
	/// login reply's handler OnLoginOK starts the GetData and then GetLoans chain.
	/// </summary>
	void Start () {
		Debug.Log("Login...");

		// The login request is a SimpleJSON object node with string keys; the "type" key names the
		// request, and the credential keys travel alongside it in the same object.
		JSONNode jsonObj = new JSONClass();
		jsonObj["type"]="LOGIN";
		jsonObj["username"]="player1";
		jsonObj["password"]="PASSWORD_PLACEHOLDER";

		// The message is handed to the server object as a plain JSONNode, so any JSON message can
		// be sent this way without a dedicated server method (BtnTestAdmin does the same).
		GameManager.Instance.server.SendMessage(jsonObj);
	
		// These lines print the percent-to-minutes helper's result for a set of inputs, 55 to 80
		// in steps of 5, so the log shows how its output moves across that range.
		Debug.Log("PERCENT TO MIN 55 - "+GameManager.Instance.accuracyPercentToMin(55));
		Debug.Log("PERCENT TO MIN 60 - "+GameManager.Instance.accuracyPercentToMin(60));
		Debug.Log("PERCENT TO MIN 65 - "+GameManager.Instance.accuracyPercentToMin(65));
		Debug.Log("PERCENT TO MIN 70 - "+GameManager.Instance.accuracyPercentToMin(70));
		Debug.Log("PERCENT TO MIN 75 - "+GameManager.Instance.accuracyPercentToMin(75));
		Debug.Log("PERCENT TO MIN 80 - "+GameManager.Instance.accuracyPercentToMin(80));
		// Zero and 1111 lie outside the 55 to 80 run above, so these two lines show what the
		// helper returns at and well past the ends of its usual range.
		Debug.Log("PERCENT TO MIN 0 - "+GameManager.Instance.accuracyPercentToMin(0));
		Debug.Log("PERCENT TO MIN 1111 - "+GameManager.Instance.accuracyPercentToMin(1111));
	
		Debug.Log("----------------- ");
	
		// This group prints the reverse helper, minutes to percent, for rising inputs, so the two
		// tables can be compared by eye in the log.
		Debug.Log("MIN TO PERCENT 5 - "+GameManager.Instance.accuracyMinToPercent(5));
		Debug.Log("MIN TO PERCENT 10 - "+GameManager.Instance.accuracyMinToPercent(10));
		Debug.Log("MIN TO PERCENT 23 - "+GameManager.Instance.accuracyMinToPercent(23));
		Debug.Log("MIN TO PERCENT 66 - "+GameManager.Instance.accuracyMinToPercent(66));
		// The inputs 150 and 5000, and the 0 below, sit past the small values above, so the log
		// records the helper's output at the extremes as well.
		Debug.Log("MIN TO PERCENT 150 - "+GameManager.Instance.accuracyMinToPercent(150));
		Debug.Log("MIN TO PERCENT 5000 - "+GameManager.Instance.accuracyMinToPercent(5000));
		Debug.Log("MIN TO PERCENT 0 - "+GameManager.Instance.accuracyMinToPercent(0));

		// Each line adds one method to one event. OnDestroy must remove every one of them with the
		// same pairing, or the event manager keeps a reference to this component after it is
		// destroyed and still calls into it.
		GameManager.Instance.mainEventManager.RobberyStartOk += OnRobberyStart;
		GameManager.Instance.mainEventManager.RobberyTick += OnRobberyTick;
		GameManager.Instance.mainEventManager.RobberyStartERROR += OnRobberyStartError;
		// GetPlayersAtLocationOk gets two handlers, this one and OnGetPlayersAtLocationOk below,
		// so one reply to that request is logged twice: once as a per-player list and once as raw
		// JSON.
		GameManager.Instance.mainEventManager.GetPlayersAtLocationOk += OnGetPlayersInShop;
		GameManager.Instance.mainEventManager.RobberyEnd += OnRobberyEnd;
		GameManager.Instance.mainEventManager.RobberyPoliceWasCalled += OnPoliceWasCalled;
		GameManager.Instance.mainEventManager.LoginOK += OnLoginOK;
		GameManager.Instance.mainEventManager.GetDataOk += OnGetDataOk;
		GameManager.Instance.mainEventManager.AddInventoryItemOk += OnAddInventoryItemOk;
		GameManager.Instance.mainEventManager.AddInventoryItemError += OnAddInventoryItemError;
		GameManager.Instance.mainEventManager.DeleteInventoryItemOk += OnDeleteInventoryItemOk;
		GameManager.Instance.mainEventManager.DeleteInventoryItemError += OnDeleteInventoryItemError;
		GameManager.Instance.mainEventManager.GetLoansOk += OnGetLoansOk;
		GameManager.Instance.mainEventManager.GetLoansError += OnGetLoansError;
		GameManager.Instance.mainEventManager.AddLoanOk += OnAddLoanOk;
		GameManager.Instance.mainEventManager.AddLoanError += OnAddLoanError;
		GameManager.Instance.mainEventManager.DeleteLoanOk += OnDeleteLoanOk;
		GameManager.Instance.mainEventManager.DeleteLoanError += OnDeleteLoanError;
		GameManager.Instance.mainEventManager.RobberyShootOut += OnRobberyShootout;
		// This is the second handler on GetPlayersAtLocationOk; removing only one of the pair in
		// OnDestroy would leave the other still attached.
		GameManager.Instance.mainEventManager.GetPlayersAtLocationOk += OnGetPlayersAtLocationOk;
		GameManager.Instance.mainEventManager.GetTimeOk += OnGetTimeOk;
		GameManager.Instance.mainEventManager.BuyBOWOk += OnBuyBOWOk;
		GameManager.Instance.mainEventManager.BuyBOWError += OnBuyBOWError;
		GameManager.Instance.mainEventManager.GetMapDataOk += OnGetMapDataOk;
		GameManager.Instance.mainEventManager.GetMapDataError += OnGetMapDataError;
		GameManager.Instance.mainEventManager.SetMapDataOk += OnSetMapDataOk;
		GameManager.Instance.mainEventManager.SetMapDataError += OnSetMapDataError;
		GameManager.Instance.mainEventManager.CheckBOWOk += OnCheckBOWOk;
		GameManager.Instance.mainEventManager.CheckBOWError += OnCheckBOWERROR;
		GameManager.Instance.mainEventManager.PlayScratchOffOk += OnPlayScratchOffOk;
		GameManager.Instance.mainEventManager.GetInventoryOk += OnGetInventoryOk;
		GameManager.Instance.mainEventManager.CheckMessagesOk += OnCheckMessagesOk;
		GameManager.Instance.mainEventManager.CheckMessagesError += OnCheckMessagesError;
		GameManager.Instance.mainEventManager.GetBOWPrizesOk += OnGetBOWPrizesOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesError += OnGetBOWPrizesError;
		// ServerBounce has only one handler and no request method in this class sends for it, so
		// whatever raises it on the event manager is logged by OnServerBounce.
		GameManager.Instance.mainEventManager.ServerBounce += OnServerBounce;
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesOk += OnBuyAccuracyMinutesOk;
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesError += OnBuyAccuracyMinutesError;
		GameManager.Instance.mainEventManager.SetMessageAsReadOk += OnSetMessageAsReadOk;
		GameManager.Instance.mainEventManager.SetMessageAsReadError += OnSetMessageAsReadError;
		GameManager.Instance.mainEventManager.FinanceItemOk += OnFinanceItemOk;
		GameManager.Instance.mainEventManager.FinanceItemError += OnFinanceItemError;
		GameManager.Instance.mainEventManager.FinancePaymentOk += OnFinancePaymentOk;
		GameManager.Instance.mainEventManager.FinancePaymentError += OnFinancePaymentError;
		GameManager.Instance.mainEventManager.FinanceTerminateOk += OnFinanceTerminateOk;
		GameManager.Instance.mainEventManager.FinanceTerminateError += OnFinanceTerminateError;
		GameManager.Instance.mainEventManager.EquipItemOk += OnEquipItemOk;
		GameManager.Instance.mainEventManager.EquipItemError += OnEquipItemError;
		GameManager.Instance.mainEventManager.SpeedUpTrainingOk += OnSpeedUpTrainingOk;
		GameManager.Instance.mainEventManager.SpeedUpTrainingError += OnSpeedUpTrainingError;
		GameManager.Instance.mainEventManager.GetScratchOffsListOk += OnGetScratchOffsListOk;
		GameManager.Instance.mainEventManager.GetScratchOffsListError += OnGetScratchOffsListError;
		GameManager.Instance.mainEventManager.GetShopTicketListOk += OnGetShopTicketListOk;
		GameManager.Instance.mainEventManager.GetShopTicketListError += OnGetShopTicketListError;
		GameManager.Instance.mainEventManager.GetShopInfoOk += OnGetShopInfoOk;
		GameManager.Instance.mainEventManager.GetShopInfoError += OnGetShopInfoError;
		GameManager.Instance.mainEventManager.LoanPaymentOk += OnLoanPaymentOk;
		GameManager.Instance.mainEventManager.LoanPaymentError += OnLoanPaymentError;
		GameManager.Instance.mainEventManager.SpendPieceOk += OnSpendColorPieceOk;
		GameManager.Instance.mainEventManager.SpendPieceError += OnSpendColorPieceError;
		GameManager.Instance.mainEventManager.RedeemCardOk += OnRedeemCardOk;
		GameManager.Instance.mainEventManager.RedeemCardError += OnRedeemCardError;
		GameManager.Instance.mainEventManager.GetGiftCardsOk += OnGetGiftCardsOk;
		GameManager.Instance.mainEventManager.GetGiftCardsError += OnGetGiftCardsError;
	}

	/// <summary>
	/// This removes exactly the handlers Start added, event for event, so that once Unity destroys
	/// the component no server reply can reach a method on it through the shared event manager.
	/// </summary>
	void OnDestroy() {
		GameManager.Instance.mainEventManager.RobberyStartOk -= OnRobberyStart;
		GameManager.Instance.mainEventManager.RobberyTick -= OnRobberyTick;
		GameManager.Instance.mainEventManager.RobberyStartERROR -= OnRobberyStartError;
		// This removes the first of the two GetPlayersAtLocationOk handlers; the second is removed
		// further down.
		GameManager.Instance.mainEventManager.GetPlayersAtLocationOk -= OnGetPlayersInShop;
		GameManager.Instance.mainEventManager.RobberyEnd -= OnRobberyEnd;
		GameManager.Instance.mainEventManager.RobberyPoliceWasCalled -= OnPoliceWasCalled;
		GameManager.Instance.mainEventManager.LoginOK -= OnLoginOK;
		GameManager.Instance.mainEventManager.GetDataOk -= OnGetDataOk;
		GameManager.Instance.mainEventManager.AddInventoryItemOk -= OnAddInventoryItemOk;
		GameManager.Instance.mainEventManager.AddInventoryItemError -= OnAddInventoryItemError;
		GameManager.Instance.mainEventManager.DeleteInventoryItemOk -= OnDeleteInventoryItemOk;
		GameManager.Instance.mainEventManager.DeleteInventoryItemError -= OnDeleteInventoryItemError;
		GameManager.Instance.mainEventManager.GetLoansOk -= OnGetLoansOk;
		GameManager.Instance.mainEventManager.GetLoansError -= OnGetLoansError;
		GameManager.Instance.mainEventManager.AddLoanOk -= OnAddLoanOk;
		GameManager.Instance.mainEventManager.AddLoanError -= OnAddLoanError;
		GameManager.Instance.mainEventManager.DeleteLoanOk -= OnDeleteLoanOk;
		GameManager.Instance.mainEventManager.DeleteLoanError -= OnDeleteLoanError;
		GameManager.Instance.mainEventManager.RobberyShootOut -= OnRobberyShootout;
		// This removes the second GetPlayersAtLocationOk handler, so both attached in Start are
		// gone.
		GameManager.Instance.mainEventManager.GetPlayersAtLocationOk -= OnGetPlayersAtLocationOk;
		GameManager.Instance.mainEventManager.GetTimeOk -= OnGetTimeOk;
		GameManager.Instance.mainEventManager.BuyBOWOk -= OnBuyBOWOk;
		GameManager.Instance.mainEventManager.BuyBOWError -= OnBuyBOWError;
		GameManager.Instance.mainEventManager.GetMapDataOk -= OnGetMapDataOk;
		GameManager.Instance.mainEventManager.GetMapDataError -= OnGetMapDataError;
		GameManager.Instance.mainEventManager.SetMapDataOk -= OnSetMapDataOk;
		GameManager.Instance.mainEventManager.SetMapDataError -= OnSetMapDataError;
		GameManager.Instance.mainEventManager.CheckBOWOk -= OnCheckBOWOk;
		GameManager.Instance.mainEventManager.CheckBOWError -= OnCheckBOWERROR;
		GameManager.Instance.mainEventManager.PlayScratchOffOk -= OnPlayScratchOffOk;
		GameManager.Instance.mainEventManager.GetInventoryOk -= OnGetInventoryOk;
		GameManager.Instance.mainEventManager.CheckMessagesOk -= OnCheckMessagesOk;
		GameManager.Instance.mainEventManager.CheckMessagesError -= OnCheckMessagesError;
		GameManager.Instance.mainEventManager.GetBOWPrizesOk  -= OnGetBOWPrizesOk;
		GameManager.Instance.mainEventManager.GetBOWPrizesError  -= OnGetBOWPrizesError;
		GameManager.Instance.mainEventManager.ServerBounce -= OnServerBounce;
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesOk -= OnBuyAccuracyMinutesOk;
		GameManager.Instance.mainEventManager.BuyAccuracyMinutesError -= OnBuyAccuracyMinutesError;
		GameManager.Instance.mainEventManager.SetMessageAsReadOk -= OnSetMessageAsReadOk;
		GameManager.Instance.mainEventManager.SetMessageAsReadError -= OnSetMessageAsReadError;
		GameManager.Instance.mainEventManager.FinanceItemOk -= OnFinanceItemOk;
		GameManager.Instance.mainEventManager.FinanceItemError -= OnFinanceItemError;
		GameManager.Instance.mainEventManager.FinancePaymentOk -= OnFinancePaymentOk;
		GameManager.Instance.mainEventManager.FinancePaymentError -= OnFinancePaymentError;
		GameManager.Instance.mainEventManager.FinanceTerminateOk -= OnFinanceTerminateOk;
		GameManager.Instance.mainEventManager.FinanceTerminateError -= OnFinanceTerminateError;
		GameManager.Instance.mainEventManager.EquipItemOk -= OnEquipItemOk;
		GameManager.Instance.mainEventManager.EquipItemError -= OnEquipItemError;
		GameManager.Instance.mainEventManager.SpeedUpTrainingOk -= OnSpeedUpTrainingOk;
		GameManager.Instance.mainEventManager.SpeedUpTrainingError -= OnSpeedUpTrainingError;
		GameManager.Instance.mainEventManager.GetScratchOffsListOk -= OnGetScratchOffsListOk;
		GameManager.Instance.mainEventManager.GetScratchOffsListError -= OnGetScratchOffsListError;
		GameManager.Instance.mainEventManager.GetShopTicketListOk -= OnGetShopTicketListOk;
		GameManager.Instance.mainEventManager.GetShopTicketListError -= OnGetShopTicketListError;
		GameManager.Instance.mainEventManager.GetShopInfoOk -= OnGetShopInfoOk;
		GameManager.Instance.mainEventManager.GetShopInfoError -= OnGetShopInfoError;
		GameManager.Instance.mainEventManager.LoanPaymentOk -= OnLoanPaymentOk;
		GameManager.Instance.mainEventManager.LoanPaymentError -= OnLoanPaymentError;
		GameManager.Instance.mainEventManager.SpendPieceOk -= OnSpendColorPieceOk;
		GameManager.Instance.mainEventManager.SpendPieceError -= OnSpendColorPieceError;
		GameManager.Instance.mainEventManager.RedeemCardOk -= OnRedeemCardOk;
		GameManager.Instance.mainEventManager.RedeemCardError -= OnRedeemCardError;
		GameManager.Instance.mainEventManager.GetGiftCardsOk -= OnGetGiftCardsOk;
		GameManager.Instance.mainEventManager.GetGiftCardsError -= OnGetGiftCardsError;
	}
	
	
	/// <summary>
	/// This is the first link in the chain that Start's login message begins: a successful login
	/// triggers GetData, whose reply reaches OnGetDataOk.
	/// </summary>
	public void OnLoginOK(System.Object sender, System.EventArgs e){
		print("get data from");
		GameManager.Instance.server.GetData();
	}
	
	/// <summary>
	/// This is the second link in the chain. After player data arrives it requests loans, so one
	/// login produces three replies in a row: LoginOK, GetDataOk, GetLoansOk.
	/// </summary>
	public void OnGetDataOk(System.Object sender, System.EventArgs e){
		Debug.Log("Test scene getadataok");
		GameManager.Instance.server.GetLoans();
	}
	
	/// <summary>
	/// The robbery is started with a fixed id; its replies come back through OnRobberyStart or
	/// OnRobberyStartError, and later through the tick, shootout, police and end handlers.
	/// </summary>
	public void StartRobberyButton(){
		GameManager.Instance.server.StartRobbery(10000002);
	}
	
	public void LeaveRobberyButton(){
	}
	
	/// <summary>
	/// The reply is expected to carry a "players" array. Each entry's "playerid" and "username" are
	/// logged as text and "level" is parsed with AsInt, so a level of "7" logs as 7.
	/// </summary>
	public void OnGetPlayersInShop(System.Object sender, System.EventArgs e){
		// This explicit cast throws InvalidCastException if the event is raised with any EventArgs
		// type other than JsonEventArg; every handler below that reads JSON relies on the same
		// cast.
		JsonEventArg eEvent = (JsonEventArg)e;
		JSONArray jsonPlayersList = eEvent.json["players"].AsArray;
		
		foreach (JSONNode player in jsonPlayersList ){
			Debug.Log(player["playerid"] + " " + player["username"] + " " + player["level"].AsInt);
		}
	}
	
	/// <summary>
	/// The robbery handlers from here down to OnPoliceWasCalled log only the full reply JSON; none
	/// of them change playerData or send a follow-up request.
	/// </summary>
	public void OnRobberyStartError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	
	public void OnRobberyEnd(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	
	public void OnRobberyStart(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	
	public void OnRobberyTick(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	public void OnRobberyShootout(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	
	public void OnPoliceWasCalled(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log(eEvent.json.ToString());
	}
	
	/// <summary>
	/// Fills every listed playerData field with a recognisable value, prints the data, then asks
	/// the server to save it with SetData. SetData takes no arguments, so the values reach it only
	/// through playerData.
	/// </summary>
	public void OnBtnSetTestdata(){
		// XP is assigned twice in this method; the later assignment of 11 is the value present
		// when the data is printed and sent.
		GameManager.Instance.playerData.XP = 123;
		GameManager.Instance.playerData.Accuracy = 1.00f;
		GameManager.Instance.playerData.BankAmount = 3;
		GameManager.Instance.playerData.Country = "BA1";
		GameManager.Instance.playerData.FacebokID = "1234567890";
		GameManager.Instance.playerData.Fuel = 4;
		GameManager.Instance.playerData.Level = 5;
		GameManager.Instance.playerData.LocationID = 6;
		GameManager.Instance.playerData.LocationName = "NAME123446";
		GameManager.Instance.playerData.MaskID = 7;
		GameManager.Instance.playerData.PlayerID = 8;
		GameManager.Instance.playerData.WalletAmount = 10;
		GameManager.Instance.playerData.XP = 11;
		GameManager.Instance.playerData.HotCash = 99999;

		GameManager.Instance.playerData.Pawn1IsOpen = true;
		GameManager.Instance.playerData.Pawn1TrustMeter = 99;
		// The five pawn slots get staggered open times: slot n opens at now plus n minus 1 hours,
		// so slot 1 is now and slot 5 is four hours ahead. The open flags alternate true and
		// false, and trust meters count down from 99 to 95.
		GameManager.Instance.playerData.Pawn1OpenTime = DateTime.UtcNow;
		GameManager.Instance.playerData.Pawn2IsOpen = false;
		GameManager.Instance.playerData.Pawn2TrustMeter = 98;
		GameManager.Instance.playerData.Pawn2OpenTime = DateTime.UtcNow.AddHours(1);
		GameManager.Instance.playerData.Pawn3IsOpen = true;
		GameManager.Instance.playerData.Pawn3TrustMeter = 97;
		GameManager.Instance.playerData.Pawn3OpenTime = DateTime.UtcNow.AddHours(2);
		GameManager.Instance.playerData.Pawn4IsOpen = false;
		GameManager.Instance.playerData.Pawn4TrustMeter = 96;
		GameManager.Instance.playerData.Pawn4OpenTime = DateTime.UtcNow.AddHours(3);
		GameManager.Instance.playerData.Pawn5IsOpen = true;
		GameManager.Instance.playerData.Pawn5TrustMeter = 95;
		GameManager.Instance.playerData.Pawn5OpenTime = DateTime.UtcNow.AddHours(4);
		
		// The times here are all relative to DateTime.UtcNow at the moment of the click, so
		// pressing the button twice sends different timestamps even though every other value
		// repeats.
		GameManager.Instance.playerData.AccuracyTime = DateTime.UtcNow;
		GameManager.Instance.playerData.AccuracyTrainingMinutes = 95;
		GameManager.Instance.playerData.HotcashTime = DateTime.UtcNow.AddHours(1);
		GameManager.Instance.playerData.LoanCount = 1;
		// The launder counts run 2 to 6 for slots 1 to 5, one more than the slot number, which
		// makes each slot's value easy to pick out in the printed data.
		GameManager.Instance.playerData.Pawn1LaunderCount = 2;
		GameManager.Instance.playerData.Pawn2LaunderCount = 3;
		GameManager.Instance.playerData.Pawn3LaunderCount = 4;
		GameManager.Instance.playerData.Pawn4LaunderCount = 5;
		GameManager.Instance.playerData.Pawn5LaunderCount = 6;
		GameManager.Instance.playerData.AtmLevel = 9;
		GameManager.Instance.playerData.AtmLevelTime = DateTime.UtcNow.AddHours(12);
		
		// Launder times are offset by the slot number itself, slot n at now plus n hours, unlike
		// the open times above, which are offset by one hour less.
		GameManager.Instance.playerData.Pawn1LaunderTime = DateTime.UtcNow.AddHours(1);
		GameManager.Instance.playerData.Pawn2LaunderTime = DateTime.UtcNow.AddHours(2);
		GameManager.Instance.playerData.Pawn3LaunderTime = DateTime.UtcNow.AddHours(3);
		GameManager.Instance.playerData.Pawn4LaunderTime = DateTime.UtcNow.AddHours(4);
		GameManager.Instance.playerData.Pawn5LaunderTime = DateTime.UtcNow.AddHours(5);
		
		// Each slot's bribe video value equals its slot number, 1 to 5.
		GameManager.Instance.playerData.Pawn1BribeVideo = 1;
		GameManager.Instance.playerData.Pawn2BribeVideo = 2;
		GameManager.Instance.playerData.Pawn3BribeVideo = 3;
		GameManager.Instance.playerData.Pawn4BribeVideo = 4;
		GameManager.Instance.playerData.Pawn5BribeVideo = 5;
		
		
		// The print comes before SetData so that the log shows the local values as they were when
		// the save request was sent, before any reply can change them.
		GameManager.Instance.playerData.DebugPrintData();
		GameManager.Instance.server.SetData();
		
		
	}
	
	/// <summary>
	/// This sends the same request as OnLoginOK but without needing a login reply first, so its
	/// GetDataOk reply also triggers the GetLoans call in OnGetDataOk.
	/// </summary>
	public void OnBtnGetData(){
		print("get data from");
		GameManager.Instance.server.GetData();
	
	}
	
	/// <summary>
	/// This has the same effect as BtnGetInventory further down; the reply reaches OnGetInventoryOk
	/// either way.
	/// </summary>
	public void OnBtnGetInventory(){
		GameManager.Instance.server.GetInventory();
	}
	
	/// <summary>
	/// Builds a new inventory item locally, an unlocked, unpawned and unfinanced car of the
	/// HyperCar subtype with a fixed gift card id, and hands it to the server; success or failure
	/// shows up in the two handlers below.
	/// </summary>
	public void OnBtnAddInventoryItem(){
		
		InventoryItem item = new InventoryItem();
		item.type = ItemType.Car;
		item.subType = ItemSubType.HyperCar;
		item.locked = false;
		item.pawned= false;
		item.giftcardID =99999;
		item.isFinanced =false;
		GameManager.Instance.server.AddInventoryItem(item);
	}
	
	/// <summary>
	/// After a successful add, the handler prints the locally held inventory rather than the reply,
	/// so the log shows playerData as it stands when the event fires.
	/// </summary>
	public void OnAddInventoryItemOk(System.Object sender, System.EventArgs e){
		Debug.Log("ADD OK");
		GameManager.Instance.playerData.DebugPrintInventory();
	}
	
	public void OnAddInventoryItemError(System.Object sender, System.EventArgs e){
		Debug.Log("ADD ERROR");
	}
	
	public void OnBtnDeleteInventoryItem(){
		// The item id is fixed, so once that item has been removed, repeating the click asks the
		// server to delete an id it no longer has; the reply then comes to whichever of the two
		// handlers below the event manager raises.
		GameManager.Instance.server.DeleteInventoryItem(378);
	}
	
	public void OnDeleteInventoryItemOk(System.Object sender, System.EventArgs e){
		Debug.Log("DELETE OK");
		GameManager.Instance.playerData.DebugPrintInventory();
	}
	
	public void OnDeleteInventoryItemError(System.Object sender, System.EventArgs e){
		Debug.Log("DELETE ERROR");
	}
	

	
	/// <summary>
	/// This requests the loan list; the reply reaches OnGetLoansOk, the same handler used by the
	/// login chain.
	/// </summary>
	public void OnBtnGetLoans(){
		GameManager.Instance.server.GetLoans();
	}
	public void OnGetLoansOk(System.Object sender, System.EventArgs e){
		Debug.Log("GET LOANS OK");
		GameManager.Instance.playerData.DebugPrintLoans();
	}
	public void OnGetLoansError(System.Object sender, System.EventArgs e){
		Debug.Log("GET LOANS ERROR");
	}
	
	/// <summary>
	/// Builds a loan with fixed amount, interest and pawn shop values stamped with the current UTC
	/// time, and sends it together with a one-entry list of item ids, here the single id 380.
	/// </summary>
	public void OnBtnAddLoan(){
		
		Loan l = new Loan();
		l.loanTime=DateTime.UtcNow;
		l.loanAmount = 1111;
		l.interestRate = 2222;
		l.pawnShopId = 9;

		// The item ids go in a separate list beside the loan, so more than one item could be
		// attached by adding further ids before the call.
		List<int> items = new List<int>();
		items.Add(380);
		
		GameManager.Instance.server.AddLoan(l, items);
	}
	
	public void OnAddLoanOk(System.Object sender, System.EventArgs e){
		Debug.Log("ADD LOAN OK");

		GameManager.Instance.playerData.DebugPrintLoans();
	}
	
	public void OnAddLoanError(System.Object sender, System.EventArgs e){
		Debug.Log("ADD LOANS ERROR");
	}
	
	
	/// <summary>
	/// This deletes the loan with the fixed id 1; the result is printed by OnDeleteLoanOk as the
	/// local loan list.
	/// </summary>
	public void OnBtnDeleteLoan(){
		GameManager.Instance.server.DeleteLoan(1);
	}
	
	public void OnDeleteLoanOk(System.Object sender, System.EventArgs e){
		Debug.Log("DELETE LOAN OK");

		GameManager.Instance.playerData.DebugPrintLoans();
	}
	
	public void OnDeleteLoanError(System.Object sender, System.EventArgs e){
		Debug.Log("DELETE LOAN ERROR");
	}
	
	/// <summary>
	/// This pays the loan with the fixed id 81; on success the handler prints the local loan list
	/// so the change shows up there.
	/// </summary>
	public void OnBtnLoanPayment(){
		GameManager.Instance.server.LoanPayment(81);
	}
	
	public void OnLoanPaymentOk(System.Object sender, System.EventArgs e){
		Debug.Log("LOAN PAYMENT OK");
		GameManager.Instance.playerData.DebugPrintLoans();
	}
	public void OnLoanPaymentError(System.Object sender, System.EventArgs e){
		Debug.Log("LOAN PAYMNET ERROR");
	}
	

	/// <summary>
	/// Location 6 is the same id this class uses for the shop ticket list and shop info requests.
	/// The reply is logged by both GetPlayersAtLocationOk handlers.
	/// </summary>
	public void BtnGetPlayersAtLocation(){
		GameManager.Instance.server.GetPlayersAtLocation(6);
	}
	
	public void OnGetPlayersAtLocationOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("LOCATON LIST: "+ eEvent.json.ToString());
	}
	
	public void BtnGetTime(){
		GameManager.Instance.server.GetTime();
	}

	/// <summary>
	/// This logs the reply and then playerData.ServerTime separately, so the log shows the raw
	/// server answer next to the value held locally when the handler runs.
	/// </summary>
	public void OnGetTimeOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("GET TIME refresh: "+ eEvent.json.ToString());
		Debug.Log("GET TIME "+ GameManager.Instance.playerData.ServerTime.ToString());
	}

	/// <summary>
	/// This requests a BOW ticket purchase with the fixed argument 300; the reply is logged raw by
	/// one of the two handlers below.
	/// </summary>
	public void BtnBuyBOW(){
		GameManager.Instance.server.BuyBOWTicket(300);
	}
	
	public void OnBuyBOWOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("BUY BOW OK: "+ eEvent.json.ToString());
	}
	
	public void OnBuyBOWError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("BUY BOW ERROR: "+ eEvent.json.ToString());
	}
	
	
	/// <summary>
	/// The map fields are written into playerData first and SetMapData is then called with no
	/// arguments, the same pattern as OnBtnSetTestdata. Start and end times are both the current
	/// UTC time, so the two stamps are effectively equal.
	/// </summary>
	public void BtnSetMapData(){
		GameManager.Instance.playerData.MapStartId = 1;
		GameManager.Instance.playerData.MapEndId = 2;
		// The position is a Vector3 with distinct components, 1.1, 2.2 and 3.3, so each axis can
		// be told apart in the saved data.
		GameManager.Instance.playerData.MapPos = new Vector3(1.1f,2.2f,3.3f);
		GameManager.Instance.playerData.MapStartTime = DateTime.UtcNow;
		GameManager.Instance.playerData.MapEndTime = DateTime.UtcNow;
		GameManager.Instance.server.SetMapData();
	}
	
	/// <summary>
	/// This reads the map data back; OnGetMapDataOk then prints the whole of playerData, so the
	/// values written by BtnSetMapData can be compared with what returns.
	/// </summary>
	public void BtngetMapData(){
		GameManager.Instance.server.GetMapData();
	}
	
	public void OnSetMapDataOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSetMapDataok: "+ eEvent.json.ToString());
	}
	
	public void OnSetMapDataError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSetMapDataError: "+ eEvent.json.ToString());
	}
	

	
	
	/// <summary>
	/// Besides the reply JSON, this prints the whole of playerData through DebugPrintData, not only
	/// the map fields.
	/// </summary>
	public void OnGetMapDataOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSetMapDataError: "+ eEvent.json.ToString());
		GameManager.Instance.playerData.DebugPrintData();
	}
	
	public void OnGetMapDataError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSetMapDataError: "+ eEvent.json.ToString());
	}
	
	
	/// <summary>
	/// This checks a BOW ticket with the fixed argument 3; the reply is logged raw by OnCheckBOWOk
	/// or OnCheckBOWERROR.
	/// </summary>
	public void BtnCheckBOW(){
		GameManager.Instance.server.CheckBOW(3);
	}
	
	public void OnCheckBOWOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnCheckBOWOk: "+ eEvent.json.ToString());
	}
	
	public void OnCheckBOWERROR(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnCheckBOWERROR: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This plays scratch-off 1. Only a success handler is attached for this request, so any error
	/// reply has no handler in this class.
	/// </summary>
	public void BtnPlayScratchOff(){
		GameManager.Instance.server.PlayScratchOff(1);
	}
	
	public void OnPlayScratchOffOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnPlayScratchOffOk: "+ eEvent.json.ToString());
		
	}
	
	/// <summary>
	/// The admin request has no server helper method; it is built by hand as a bare object with
	/// only a "type" key and sent through SendMessage like the login in Start. No handler here
	/// listens for its reply.
	/// </summary>
	public void BtnTestAdmin(){
		
		JSONNode jsonObj = new JSONClass();
		jsonObj["type"]="AUSER_CNT";
		
		GameManager.Instance.server.SendMessage(jsonObj);
		
	}
	
	/// <summary>
	/// This sends the same request as OnBtnGetInventory; both routes end in OnGetInventoryOk.
	/// </summary>
	public void BtnGetInventory(){
		GameManager.Instance.server.GetInventory();
	}
	
	/// <summary>
	/// This logs the reply and then the local inventory, so the log shows whether the local list
	/// matches what the server returned.
	/// </summary>
	public void OnGetInventoryOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetInventoryOk: "+ eEvent.json.ToString());
		GameManager.Instance.playerData.DebugPrintInventory();
	}
	
	/// <summary>
	/// This requests messages; the success handler prints the locally held messages after logging
	/// the reply.
	/// </summary>
	public void BtnCheckMessages(){
		GameManager.Instance.server.CheckMessages();
	}
	
	public void OnCheckMessagesOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnCheckMessagesOk: "+ eEvent.json.ToString());
		GameManager.Instance.playerData.DebugPrintMessages();
	}
	
	public void OnCheckMessagesError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnCheckMessagesError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This calls a server debug method directly and attaches no handler for it, so any effect
	/// shows only through other events, such as later BOW or message replies.
	/// </summary>
	public void BtnForceBOW(){
		GameManager.Instance.server.DebugExecBOW();
	}
	
	/// <summary>
	/// The print marks in the log that the prize request came from this class, ahead of the reply
	/// logged by OnGetBOWPrizesOk or OnGetBOWPrizesError.
	/// </summary>
	public void BtnGetBOWPrizes(){
		print("Get Bow Prizes from test.cs");
		GameManager.Instance.server.GetBowPrizes();
	}

	public void OnGetBOWPrizesOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetBOWPrizesOk: "+ eEvent.json.ToString());
		
	}
	
	public void OnGetBOWPrizesError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetBOWPrizesError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This handles the ServerBounce event, which no request in this class sends for; it only logs
	/// the JSON carried with the event.
	/// </summary>
	public void OnServerBounce(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnServerBounce: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This buys accuracy minutes with the arguments 10 and 0; the reply is logged raw by one of
	/// the two handlers below.
	/// </summary>
	public void BtnBuyAccuracyMinutes(){
		GameManager.Instance.server.BuyAccuracyMinutes(10,0);
	}
	
	public void OnBuyAccuracyMinutesOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("BuyAccuracyMinutesOk: "+ eEvent.json.ToString());
	}
	
	public void OnBuyAccuracyMinutesError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("BuyAccuracyMinutesError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This marks the message with the fixed id 11 as read; the result is logged raw, and the local
	/// message list is not printed.
	/// </summary>
	public void BtnSetMessageAsRead(){
		GameManager.Instance.server.SetMessageAsRead(11);
	}
	
	public void OnSetMessageAsReadOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("SetMessageAsReadOk: "+ eEvent.json.ToString());
	}
	
	public void OnSetMessageAsReadError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("SetMessageAsReadError: "+ eEvent.json.ToString());
	}
	
	public void BtnFinanceItem(){
		
	}
	
	/// <summary>
	/// These finance item handlers are attached in Start and log any FinanceItem reply that
	/// arrives, even though BtnFinanceItem above sends nothing.
	/// </summary>
	public void OnFinanceItemOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinanceItemOk: "+ eEvent.json.ToString());
	}
	
	public void OnFinanceItemError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinanceItemError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// The payment and termination buttons both use id 370, so a termination followed by a payment
	/// on the same id can be tried from the two buttons.
	/// </summary>
	public void BtnFinancePayment(){
		GameManager.Instance.server.FinancePayment(370);
	}
	
	public void OnFinancePaymentOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinancePaymentOk: "+ eEvent.json.ToString());
	}
	
	public void OnFinancePaymentError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinancePaymentError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This terminates financing on the same id 370 used by BtnFinancePayment.
	/// </summary>
	public void BtnFinanceTerminate(){
		GameManager.Instance.server.FinanceTerminate(370);
	}
	
	public void OnFinanceTerminateOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinanceTerminateOk: "+ eEvent.json.ToString());
	}
	
	public void OnFinanceTerminateError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnFinanceTerminateError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This equips item 377; on success the local inventory is printed so the equipped state can be
	/// checked there.
	/// </summary>
	public void BtnEquipItem(){
		GameManager.Instance.server.EquipItem(377);
	}
	public void OnEquipItemOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnEquipItemOk: "+ eEvent.json.ToString());
		GameManager.Instance.playerData.DebugPrintInventory();
	}
	public void OnEquipItemError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnEquipItemError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This speeds up accuracy training with the argument 15; the reply is logged raw and
	/// playerData is not printed.
	/// </summary>
	public void BtnSpeedupTraining(){
		GameManager.Instance.server.SpeedUpAccuracyTraining(15);
	}
	
	public void OnSpeedUpTrainingOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSpeedUpTrainingOk: "+ eEvent.json.ToString());
	}
	
	public void OnSpeedUpTrainingError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSpeedUpTrainingError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This requests the scratch-off list; on success the local copy is printed by
	/// DebugPrintScratchOffsList.
	/// </summary>
	public void BtnGetScratchOffsList(){
		GameManager.Instance.server.GetScratchOffsList();
	}
	
	public void OnGetScratchOffsListOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetScratchOffsListOk: "+ eEvent.json.ToString());
		GameManager.Instance.playerData.DebugPrintScratchOffsList();
	}
	
	public void OnGetScratchOffsListError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetScratchOffsListError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This uses location id 6, the same one as BtnGetPlayersAtLocation and BtnGetShopInfo.
	/// </summary>
	public void BtnGetShopTicketList(){
		GameManager.Instance.server.GetShopTicketList(6);
	}
	
	public void OnGetShopTicketListOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetShopTicketListOk: "+ eEvent.json.ToString());
	
	}
	
	public void OnGetShopTicketListError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetShopTicketListError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// Shop info is requested for location 6 as well, so the three location-based calls can be
	/// compared against one shop.
	/// </summary>
	public void BtnGetShopInfo(){
		GameManager.Instance.server.GetShopInfo(6);
		
	}
	
	public void OnGetShopInfoOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetShopInfoOk: "+ eEvent.json.ToString());
	}
	
	public void OnGetShopInfoError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetShopInfoError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This sends five separate requests in one go, each with the first argument 23 and the second
	/// argument taken from the run 594 to 598. Each gets its own reply, so the Ok or Error handler
	/// can run up to five times and the log lines need not come back in send order.
	/// </summary>
	public void BtnSpendPiece(){
		GameManager.Instance.server.SpendColorPiece(23, 594);
		GameManager.Instance.server.SpendColorPiece(23, 595);
		GameManager.Instance.server.SpendColorPiece(23, 596);
		GameManager.Instance.server.SpendColorPiece(23, 597);
		GameManager.Instance.server.SpendColorPiece(23, 598);
	}
	
	public void OnSpendColorPieceOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSpendColorPieceOk: "+ eEvent.json.ToString());
	}
	
	public void OnSpendColorPieceError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnSpendColorPieceError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This redeems the card with the fixed id 12; the outcome is logged raw by OnRedeemCardOk or
	/// OnRedeemCardError.
	/// </summary>
	public void BtnRedeemCard(){
		GameManager.Instance.server.RedeemCard(12);
		
	}
	
	public void OnRedeemCardOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnRedeemCardOk: "+ eEvent.json.ToString());
		
	}
	
	public void OnRedeemCardError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnRedeemCardError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// This requests the gift card list; only the raw reply is logged, and no local list is
	/// printed.
	/// </summary>
	public void BtnGetGiftCards(){
		GameManager.Instance.server.GetGiftCardsList();
		
	}
	
	public void OnGetGiftCardsOk(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetGiftCardsOk: "+ eEvent.json.ToString());

		
	}
	
	public void OnGetGiftCardsError(System.Object sender, System.EventArgs e){
		JsonEventArg eEvent = (JsonEventArg)e;
		Debug.Log("OnGetGiftCardsError: "+ eEvent.json.ToString());
	}
	
	/// <summary>
	/// The loop runs all 10,000 iterations inside one call on Unity's main thread. Each iteration
	/// prints a line and sends five requests, so one click queues 50,000 requests and blocks the
	/// frame until the loop ends. The replies reach the handlers above, and each GetData reply in
	/// turn sends one more GetLoans through OnGetDataOk.
	/// </summary>
	public void BtnTEST(){
	
		
		// With the counter running from 0 to 9999, the five requests in the body are sent in the
		// same fixed order every time: inventory, players at location 6, get data, set data,
		// loans.
		for(int i=0;i<10000;i++){
			print("get data from");
			GameManager.Instance.server.GetInventory();
			GameManager.Instance.server.GetPlayersAtLocation(6);
			GameManager.Instance.server.GetData();
			GameManager.Instance.server.SetData();
			GameManager.Instance.server.GetLoans();
		
		}
	}
	
}
