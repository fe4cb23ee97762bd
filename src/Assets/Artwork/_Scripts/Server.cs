/*
 * Keeps one WebSocket connection to the game server, sends it JSON requests tagged with a "type"
 * field, and turns the server's JSON replies into calls on GameManager.Instance.mainEventManager.
 * Replies arrive on websocket-sharp's own threads, so OnMessage only parses them into messageList
 * under thisLock, and Update drains that list on Unity's main thread, dispatching each reply by
 * its "type" string. For some reply types Update first rebuilds part of
 * GameManager.Instance.playerData (player fields, inventory, loans, map data, messages,
 * scratch-off list) and only then raises the event, so listeners read fresh data. Connection
 * failures are also only flagged off the main thread and turned into a "ConnectionLostCanvas"
 * panel by Update. Each public request method builds a JSONClass and hands it to SendMessage,
 * which reconnects first if the socket is down.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using WebSocketSharp;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using SimpleJSON;

public class Server : MonoBehaviour
{
	/// <summary>
	/// Server URL the socket is built from; InitiateServer overwrites it with Address2 when
	/// SwitchToLocal is set, so the inspector value is lost for that session.
	/// </summary>
	public string Address;
	public string Address2;
	/// <summary>
	/// Sent as "version" in the CLIENT_CHECK that OnOpen sends on each open; the answer comes back
	/// as CLIENT_CHECK_OK or CLIENT_CHECK_ERROR.
	/// </summary>
	public int ProtocolVersion = 1;
	/// <summary>
	/// Created once in InitiateServer during Awake; OnDisable, Close and SendMessage all
	/// dereference it.
	/// </summary>
	private WebSocket ws;
	public bool SwitchToLocal;
	/// <summary>
	/// Set by OnMessage and cleared by Update, both inside lock (thisLock); it tells Update there
	/// is work queued in messageList.
	/// </summary>
	private bool isMessageReceived;
	/// <summary>
	/// Written from socket threads by OnConnectionError and OnClose, then read and reset by Update
	/// on the main thread; it is not guarded by thisLock.
	/// </summary>
	private bool connectionLost;

	/// <summary>
	/// Parsed replies in arrival order, filled by the socket thread and emptied by Update; touch it
	/// only inside lock (thisLock).
	/// </summary>
	private List<JSONNode> messageList;

	/// <summary>
	/// Prefab that Update instantiates when the connection is flagged as lost; it must carry a
	/// RectTransform because Update reads one from the copy.
	/// </summary>
	public GameObject connectionLostDisplay;
	// ********    some object ************ //
	private InventoryItem invItem;

	/// <summary>
	/// Single lock object shared by OnMessage and Update for messageList and isMessageReceived.
	/// </summary>
	private object thisLock = new object ();

	/// <summary>
	/// Opening the socket in Awake starts the handshake before any Start method runs, though it may
	/// not be open yet when others first send; SendMessage connects on demand in that case.
	/// </summary>
	void Awake()
	{
		InitiateServer ();
	}

	void InitiateServer()
	{
		
		// The list must exist before ConnectAsync below, because OnMessage can fire on a socket
		// thread as soon as the connection opens.
		messageList = new List<JSONNode> ();

		// The switch is read only here, once; toggling it later does not move the open socket.
		if (SwitchToLocal == true) {
			Address = Address2;
		}

		ws =new WebSocket (Address);

		Debug.Log ("--- unity server address: " + Address);
		// All handlers are attached before ConnectAsync so the open event cannot be missed;
		// ConnectAsync returns at once and the handshake completes in the background.
		ws.OnOpen += OnOpen;
		ws.OnError += OnConnectionError;
		ws.OnMessage += OnMessage;
		ws.OnClose += OnClose;
		ws.ConnectAsync ();		
	}

	public void OnConnectionError (object sender, ErrorEventArgs e)
	{	
		// Runs on a socket thread, so it only raises a flag; Update builds the panel on the main
		// thread, where Unity's API may be used.
		connectionLost = true;
	}

	void OnDisable ()
	{
		// Detaches the message, error and close handlers, so replies and closes after this point
		// no longer reach the queue or the lost-connection flag, and then closes the socket;
		// OnOpen stays attached.
		Debug.Log ("Destroy server...");
		ws.OnMessage -= OnMessage;
		ws.OnError -= OnConnectionError;
		ws.OnClose -= OnClose;

		if (ws != null)
			ws.Close ();
	}

	public void Close ()
	{
		// Closes only a live socket and leaves the handlers attached, so OnClose still runs and
		// can flag an unclean close.
		Debug.Log ("Closing server...");
		if (ws.IsAlive) ws.Close ();
	}

	private void OnOpen (object sender, EventArgs e)
	{
		// Each successful open, including one made by SendMessage's reconnect, sends a
		// CLIENT_CHECK carrying ProtocolVersion and a fixed "US" territory before the client's own
		// requests are answered.
		Debug.Log ("Server.cs Connection open. Checking protocol version...");
		JSONNode jsonVersion = new JSONClass ();
		jsonVersion ["type"] = "CLIENT_CHECK";
		jsonVersion ["version"].AsInt = ProtocolVersion;
		jsonVersion ["territory"] = "US";
		SendMessage (jsonVersion);

	}
	/// <summary>
	/// Worked case: a clean close (WasClean true) leaves connectionLost as it was, while a dropped
	/// connection (WasClean false) sets it, and Update shows the panel on its next frame.
	/// </summary>
	private void OnClose (object sender, CloseEventArgs e)
	{
		Debug.Log ("Closed: " + e.Code);
		connectionLost |= !e.WasClean;	// websocket-sharp reports a lost connection as a close without the closing handshake
	}

	public void OnMessage (object sender, MessageEventArgs e)
	{
		// e.Data holds the text frame; parsing here, off the main thread, means Update only has
		// ready nodes to dispatch.
		JSONNode json = JSON.Parse (e.Data.ToString ());
		lock (thisLock) {
			messageList.Add (json);
			isMessageReceived = true;
			// Logs the whole pending queue, not only the new reply: with one reply still
			// undrained, the next arrival logs both.
			foreach (var item in messageList) {
				Debug.Log ("---unity jdoe OnMessage() " + item.ToString ());
			}
		}
	}

	/// <summary>
	/// Runs every frame on the main thread: first turns a lost-connection flag into a panel, then
	/// drains every queued reply and routes each one by its "type" to playerData updates and
	/// mainEventManager events.
	/// </summary>
	void Update ()
	{
		if (connectionLost) {
			// Reset before the panel is built so one loss gives one panel; a later loss sets the
			// flag again and is handled on that frame.
			connectionLost = false;
			// Looked up by name so a panel still showing from an earlier loss is not stacked with
			// a second copy.
			if (GameObject.Find ("ConnectionLostCanvas") == null) {
				GameObject go = Instantiate (connectionLostDisplay);
				go.name = "ConnectionLostCanvas";
				go.transform.localPosition = new Vector3 (0, 0, 0);
				go.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
				// Zero offsets make the panel's edges coincide with its anchors, so with stretched
				// anchors it fills its parent.
				go.GetComponent <RectTransform> ().offsetMax = new Vector2 (0, 0);
				go.GetComponent <RectTransform> ().offsetMin = new Vector2 (0, 0);
			}
		}


		// The lock is held for the whole drain, so OnMessage waits until dispatch ends and no
		// reply can slip in between the snapshot below and Clear.
		lock (thisLock) {
			if (isMessageReceived) {
				// Iterates a snapshot while removing from the live list front-first: with A, B, C
				// queued, after B is handled the list holds only C. If a parser or handler throws,
				// the reply in hand is already removed, the rest stay queued and isMessageReceived
				// stays true, so the next frame resumes with the following reply.
				foreach (var assignJsonmsg in messageList.ToArray ()) {
					messageList.RemoveAt (0);
					// Each branch compares the "type" string exactly, case included; a type with
					// no branch falls through to the final log and is dropped.
					if (assignJsonmsg ["type"].Value == "CLIENT_CHECK_OK") {
						// Each handler gets this Server as sender and a JsonEventArg wrapping the
						// whole reply, so handlers read any extra fields from it themselves.
						GameManager.Instance.mainEventManager.OnClientCheckOK (this, new JsonEventArg (assignJsonmsg));
					}

					else if (assignJsonmsg ["type"].Value == "CLIENT_CHECK_ERROR") {
						GameManager.Instance.mainEventManager.OnClientCheckError (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg ["type"].Value == "LOGIN_OK") {
						GameManager.Instance.mainEventManager.OnLoginOK (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "LOGIN_ERROR") {
						GameManager.Instance.mainEventManager.OnLoginERROR (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "LOGIN_EXISTS") {
						GameManager.Instance.mainEventManager.OnLoginExist (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "REGISTER_OK") {
						GameManager.Instance.mainEventManager.OnRegisterOK (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "REGISTER_ERROR") {
						GameManager.Instance.mainEventManager.OnRegisterERROR (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "USER_DUPLICATET") {
						GameManager.Instance.mainEventManager.OnDuplicateUser (this, new JsonEventArg (assignJsonmsg));	
					} else if (assignJsonmsg ["type"].Value == "GET_DATA_OK") {		
						// playerData is refreshed before OnGetDataOk fires so listeners see the
						// new values; if a field fails to parse, the event is not raised.
						UpdatePlayerData (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnGetDataOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "SET_DATA_OK") {
						// No more calls to SetPlayerData from the views
						// Changes should be made in GameManager.playerData directly
						// calls from the server are recieved by the server script

						GameManager.Instance.mainEventManager.OnSetDataOk (this, new JsonEventArg (assignJsonmsg));

						// Unlike GET_DATA_OK this reply changes nothing in playerData; it is only
						// passed on and logged.
						Debug.Log ("SET_DATA_OK: " + assignJsonmsg.ToString ());
					} else if (assignJsonmsg ["type"].Value == "GET_PLAYERS_AT_OK") {
						// Currently not used!
						GameManager.Instance.mainEventManager.OnGetPlayersAtLocationOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_START_OK") {
						GameManager.Instance.mainEventManager.OnRobberyStartOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_START_ERROR") {
						GameManager.Instance.mainEventManager.OnRobberyStartERROR (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_TICK") {					
						GameManager.Instance.mainEventManager.OnRobberyTick (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_TICK_VICTIM") {									
						GameManager.Instance.mainEventManager.OnRobberyTickVictim (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_SHOOTOUT") {	
						GameManager.Instance.mainEventManager.OnRobberyShootOut (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_END") {
						GameManager.Instance.mainEventManager.OnRobberyEnd (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ROBBERY_POLICE_WAS_CALLED") {
						GameManager.Instance.mainEventManager.OnRobberyPoliceWasCalled (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_INVENTORY_OK") {
						// The inventory is rebuilt from the reply's full "inventory" array before
						// the event, the same as for the add, delete and equip replies.
						UpdateInventory (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnGetInventoryOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_INVENTORY_ERROR") {
						GameManager.Instance.mainEventManager.OnGetInventoryError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ADD_INVENTORY_ITEM_OK") {
						UpdateInventory (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnAddInventoryItemOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ADD_INVENTORY_ITEM_ERROR") {
						GameManager.Instance.mainEventManager.OnAddInventoryItemError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "DELETE_INVENTORY_ITEM_OK") {
						UpdateInventory (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnDeleteInventoryItemOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "DELETE_INVENTORY_ITEM_ERROR") {
						GameManager.Instance.mainEventManager.OnDeleteInventoryItemError (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "GET_LOANS_OK") {
						// Loans are rebuilt from the reply's full "loans" array before the event,
						// the same as for add and delete.
						UpdateLoans (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnGetLoansOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "GET_LOANS_ERROR") {
						GameManager.Instance.mainEventManager.OnGetLoansError (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "ADD_LOAN_OK") {
						UpdateLoans (assignJsonmsg);						
						GameManager.Instance.mainEventManager.OnAddLoanOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "ADD_LOAN_ERROR") {
						GameManager.Instance.mainEventManager.OnAddLoanError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "DELETE_LOAN_OK") {
						UpdateLoans (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnDeleteLoanOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "DELETE_LOAN_ERROR") {
						GameManager.Instance.mainEventManager.OnDeleteLoanError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_TIME_OK") {
						// ServerTime is parsed from "current_time" before OnGetTimeOk; a value
						// DateTime.Parse cannot read throws, and the event is not raised.
						GameManager.Instance.playerData.ServerTime = DateTime.Parse (assignJsonmsg ["current_time"].Value);
						GameManager.Instance.mainEventManager.OnGetTimeOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "BUY_BOW_OK") {
						GameManager.Instance.mainEventManager.OnBuyBOWOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "BUY_BOW_ERROR") {							
						GameManager.Instance.mainEventManager.OnBuyBOWError (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "CHECK_BOW_OK") {							
						GameManager.Instance.mainEventManager.OnCheckBOWOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "CHECK_BOW_ERROR") {
						GameManager.Instance.mainEventManager.OnCheckBOWError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_MAPDATA_OK") {							
						// Map state in playerData is replaced before the event so the handler
						// reads the stored route.
						UpdateMapData (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnGetMapDataOk (this, new JsonEventArg (assignJsonmsg));				
					} else if (assignJsonmsg ["type"].Value == "GET_MAPDATA_ERROR") {
						GameManager.Instance.mainEventManager.OnGetMapDataError (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "SET_MAPDATA_OK") {
						GameManager.Instance.mainEventManager.OnSetMapDataOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SET_MAPDATA_ERROR") {
						GameManager.Instance.mainEventManager.OnSetMapDataError (this, new JsonEventArg (assignJsonmsg));


					} else if (assignJsonmsg ["type"].Value == "PLAY_SCRATCHOFF_OK") {
						GameManager.Instance.mainEventManager.OnPlayScratchOffOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "CHECK_MESSAGES_OK") {

						// The message list is replaced wholesale from "messages" before the event.
						UpdateMessages (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnCheckMessagesOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "CHECK_MESSAGES_ERROR") {							
						GameManager.Instance.mainEventManager.OnCheckMessagesError (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "BOW_PRIZES_OK") {
					
						GameManager.Instance.mainEventManager.OnGetBOWPrizesOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "BOW_PRIZES_ERROR") {
						
						GameManager.Instance.mainEventManager.OnGetBOWPrizesError (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg ["type"].Value == "BOUNCE") {
						
						GameManager.Instance.mainEventManager.OnServerBounce (this, new JsonEventArg (assignJsonmsg));

					}
					// Accuracy points section
					else if (assignJsonmsg ["type"].Value == "BUY_ACCURACY_MINUTES_OK") {

						GameManager.Instance.mainEventManager.OnBuyAccuracyMinutesOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "BUY_ACCURACY_MINUTES_ERROR") {

						GameManager.Instance.mainEventManager.OnBuyAccuracyMinutesError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SET_MESSAGE_AS_READ_OK") {

						GameManager.Instance.mainEventManager.OnSetMessageAsReadOk (this, new JsonEventArg (assignJsonmsg));

					} else if (assignJsonmsg ["type"].Value == "SET_MESSAGE_AS_READ_ERROR") {
						GameManager.Instance.mainEventManager.OnSetMessageAsReadError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_ITEM_OK") {

						GameManager.Instance.mainEventManager.OnFinanceItemOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_ITEM_ERROR") {

						GameManager.Instance.mainEventManager.OnFinanceItemError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_PAYMENT_OK") {

						GameManager.Instance.mainEventManager.OnFinancePaymentOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_PAYMENT_ERROR") {

						GameManager.Instance.mainEventManager.OnFinancePaymentError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_TERMINATE_OK") {

						GameManager.Instance.mainEventManager.OnFinanceTerminateOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "FINANCE_TERMINATE_ERROR") {

						GameManager.Instance.mainEventManager.OnFinanceTerminateError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "EQUIP_ITEM_OK") {
						UpdateInventory (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnEquipItemOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "EQUIP_ITEM_ERROR") {
						GameManager.Instance.mainEventManager.OnEquipItemError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SPEEDUP_TRAINING_OK") {

						GameManager.Instance.mainEventManager.OnSpeedUpTrainingOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SPEEDUP_TRAINING_ERROR") {

						GameManager.Instance.mainEventManager.OnSpeedUpTrainingError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SCRATCHOFFS_OK") {
						// The scratch-off list is replaced from "scratchoffs" before the event.
						UpdateScratchOffsList (assignJsonmsg);
						GameManager.Instance.mainEventManager.OnGetScratchOffsListOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SCRATCHOFFS_ERROR") {

						GameManager.Instance.mainEventManager.OnGetScratchOffsListError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SHOP_TICKET_LIST_OK") {

						GameManager.Instance.mainEventManager.OnGetShopTicketListOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SHOP_TICKET_LIST_ERROR") {

						GameManager.Instance.mainEventManager.OnGetShopTicketListError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SHOP_INFO_OK") {

						GameManager.Instance.mainEventManager.OnGetShopInfoOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_SHOP_INFO_ERROR") {

						GameManager.Instance.mainEventManager.OnGetShopInfoError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "LOAN_PAYMENT_OK") {

						GameManager.Instance.mainEventManager.OnLoanPaymentOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "LOAN_PAYMENT_ERROR") {

						GameManager.Instance.mainEventManager.OnLoanPaymentError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SPEND_COLORPIECE_OK") {

						// The OK reply type is SPEND_COLORPIECE_OK while the error type is
						// SPEND_PIECE_ERROR; both lead to the OnSpendPiece handlers.
						GameManager.Instance.mainEventManager.OnSpendPieceOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "SPEND_PIECE_ERROR") {

						GameManager.Instance.mainEventManager.OnSpendPieceError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "REDEEM_CARD_OK") {

						GameManager.Instance.mainEventManager.OnRedeemCardOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "REDEEM_CARD_ERROR") {

						GameManager.Instance.mainEventManager.OnRedeemCardError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_GIFT_CARDS_OK") {

						GameManager.Instance.mainEventManager.OnGetGiftCardsOk (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_GIFT_CARDS_ERROR") {

						GameManager.Instance.mainEventManager.OnGetGiftCardsError (this, new JsonEventArg (assignJsonmsg));
					} else if (assignJsonmsg ["type"].Value == "GET_BOW_MAX_TICKET_OK") {
						GameManager.Instance.mainEventManager.OnGetBowMaxTicket (this, new JsonEventArg (assignJsonmsg));
					}  else if (assignJsonmsg["type"].Value == "BEING_ROBBED") {
						GameManager.Instance.mainEventManager.OnBeingRobbed (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "ROBBER_LEFT") {
						GameManager.Instance.mainEventManager.OnRobberLeft (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "GUNFIGHT_WON") {
						GameManager.Instance.mainEventManager.OnGunfightWon (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "GUNFIGHT_LOST") {
						GameManager.Instance.mainEventManager.OnGunfightLost (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "ROBBERY_POLICE_CALLED") {
						GameManager.Instance.mainEventManager.OnPoliceCalled (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "ROBBERY_CALL_POLICE_OK") {
						print ("got type  ROBBERY_CALL_POLICE_OK");
						GameManager.Instance.mainEventManager.OnCallPolice (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "POLICE_ARRIVED") {
						GameManager.Instance.mainEventManager.OnPoliceArrived (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "POLICE_CAUGHT") {
						GameManager.Instance.mainEventManager.OnPoliceCaught (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "BURN_TIME_OK") {
						GameManager.Instance.mainEventManager.OnBurnTimeOk (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "LAUNDER_CASH_OK") {
						GameManager.Instance.mainEventManager.OnCashLaundered (this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "GET_COLORPIECE_OK") {
						GameManager.Instance.mainEventManager.OnGetColorPiece(this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "CHECK_LOCKER_OK") {
						GameManager.Instance.mainEventManager.OnCheckLocker(this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "GET_BANK_DATA_OK") {
						GameManager.Instance.mainEventManager.OnGetBankDataOk(this, new JsonEventArg (assignJsonmsg));
					}						
					else if (assignJsonmsg["type"].Value == "CODE_RETUREND") {
						GameManager.Instance.mainEventManager.OnCodeReturned(this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "ADD_COIN_OK") {
						GameManager.Instance.mainEventManager.OnAddCoinOK(this, new JsonEventArg (assignJsonmsg));
					}
					else if (assignJsonmsg["type"].Value == "GET_BOW_INVENTORY_OK") {
						GameManager.Instance.mainEventManager.OnGetBowInventory(this, new JsonEventArg (assignJsonmsg));
					}

					else {
						// Any reply type not matched above ends here; it is logged and dropped
						// along with its slot in the queue.
						Debug.Log("MESAGE PARSE ERROR: " + assignJsonmsg.ToString());
					}
				}


				// Every snapshot entry was already removed in the loop; Clear and the flag reset
				// leave the queue empty and idle until OnMessage adds again.
				messageList.Clear ();
				isMessageReceived = false;


			}
		}



	}

	/// <summary>
	/// Copies a GET_DATA_OK reply field by field into playerData in the order written. It reads
	/// accuracy, accuracy_time and accuracy_training_minutes, which SetData never sends, and
	/// ignores color_piece_added, which SetData does send.
	/// </summary>
	private void UpdatePlayerData(JSONNode json)
	{
		GameManager.Instance.playerData.PlayerID = json ["playerid"].AsInt;
		GameManager.Instance.playerData.Username = json ["username"].Value;
		GameManager.Instance.playerData.Country = json ["country"].Value;
		GameManager.Instance.playerData.FacebokID = json ["facebookid"].Value;
		GameManager.Instance.playerData.Email = json ["email"].Value;
		GameManager.Instance.playerData.WalletAmount = json ["wallet"].AsInt;
		GameManager.Instance.playerData.BankAmount = json ["bank_amount"].AsInt;
		GameManager.Instance.playerData.Accuracy = json ["accuracy"].AsFloat;
		GameManager.Instance.playerData.Level = json ["level"].AsInt;
		GameManager.Instance.playerData.LocationName = json ["location_name"].Value;
		GameManager.Instance.playerData.LocationID = json ["locationid"].AsInt;
		GameManager.Instance.playerData.MaskID = json ["maskid"].AsInt;
		GameManager.Instance.playerData.Fuel = json ["fuel"].AsInt;
		GameManager.Instance.playerData.IsInside = json ["is_inside"].AsBool;
		GameManager.Instance.playerData.XP = json ["xp"].AsInt;
		GameManager.Instance.playerData.HotCash = json ["hotcash"].AsInt;
		GameManager.Instance.playerData.Pawn1IsOpen = json ["pawn1_isopen"].AsBool;
		GameManager.Instance.playerData.Pawn2IsOpen = json ["pawn2_isopen"].AsBool;
		GameManager.Instance.playerData.Pawn3IsOpen = json ["pawn3_isopen"].AsBool;
		GameManager.Instance.playerData.Pawn4IsOpen = json ["pawn4_isopen"].AsBool;
		GameManager.Instance.playerData.Pawn5IsOpen = json ["pawn5_isopen"].AsBool;
		GameManager.Instance.playerData.Pawn1TrustMeter = json ["pawn1_trustmeter"].AsInt;
		GameManager.Instance.playerData.Pawn2TrustMeter = json ["pawn2_trustmeter"].AsInt;
		GameManager.Instance.playerData.Pawn3TrustMeter = json ["pawn3_trustmeter"].AsInt;
		GameManager.Instance.playerData.Pawn4TrustMeter = json ["pawn4_trustmeter"].AsInt;
		GameManager.Instance.playerData.Pawn5TrustMeter = json ["pawn5_trustmeter"].AsInt;


		// DateTime.Parse throws on a value it cannot read; the fields above keep their new values,
		// those below keep their old ones, and the exception leaves Update before OnGetDataOk.
		GameManager.Instance.playerData.Pawn1OpenTime = DateTime.Parse (json ["pawn1_opentime"].Value);
		GameManager.Instance.playerData.Pawn2OpenTime = DateTime.Parse (json ["pawn2_opentime"].Value);
		GameManager.Instance.playerData.Pawn3OpenTime = DateTime.Parse (json ["pawn3_opentime"].Value);
		GameManager.Instance.playerData.Pawn4OpenTime = DateTime.Parse (json ["pawn4_opentime"].Value);
		GameManager.Instance.playerData.Pawn5OpenTime = DateTime.Parse (json ["pawn5_opentime"].Value);
		GameManager.Instance.playerData.AccuracyTime = DateTime.Parse (json ["accuracy_time"].Value);
		GameManager.Instance.playerData.AccuracyTrainingMinutes = json ["accuracy_training_minutes"].AsInt;
		GameManager.Instance.playerData.HotcashTime = DateTime.Parse (json ["hotcash_time"].Value);



		GameManager.Instance.playerData.LoanCount = json ["loan_count"].AsInt;
		GameManager.Instance.playerData.Pawn1LaunderCount = json ["pawn1_launder_count"].AsInt;
		GameManager.Instance.playerData.Pawn2LaunderCount = json ["pawn2_launder_count"].AsInt;
		GameManager.Instance.playerData.Pawn3LaunderCount = json ["pawn3_launder_count"].AsInt;
		GameManager.Instance.playerData.Pawn4LaunderCount = json ["pawn4_launder_count"].AsInt;
		GameManager.Instance.playerData.Pawn5LaunderCount = json ["pawn5_launder_count"].AsInt;

		GameManager.Instance.playerData.AtmLevel = json ["atm_level"].AsInt;
		GameManager.Instance.playerData.AtmLevelTime = DateTime.Parse (json ["atm_level_time"].Value);
		GameManager.Instance.playerData.Pawn1LaunderTime = DateTime.Parse (json ["pawn1_launder_time"].Value);
		GameManager.Instance.playerData.Pawn2LaunderTime = DateTime.Parse (json ["pawn2_launder_time"].Value);
		GameManager.Instance.playerData.Pawn3LaunderTime = DateTime.Parse (json ["pawn3_launder_time"].Value);
		GameManager.Instance.playerData.Pawn4LaunderTime = DateTime.Parse (json ["pawn4_launder_time"].Value);
		GameManager.Instance.playerData.Pawn5LaunderTime = DateTime.Parse (json ["pawn5_launder_time"].Value);

		GameManager.Instance.playerData.Pawn1BribeVideo = json ["pawn1_bribe_video"].AsInt;
		GameManager.Instance.playerData.Pawn2BribeVideo = json ["pawn2_bribe_video"].AsInt;
		GameManager.Instance.playerData.Pawn3BribeVideo = json ["pawn3_bribe_video"].AsInt;
		GameManager.Instance.playerData.Pawn4BribeVideo = json ["pawn4_bribe_video"].AsInt;
		GameManager.Instance.playerData.Pawn5BribeVideo = json ["pawn5_bribe_video"].AsInt;
	}

	/// <summary>
	/// Stores the travel record from a GET_MAPDATA_OK reply: start and end location ids, a position
	/// built from three floats, and start and end times, the same keys SetMapData sends.
	/// </summary>
	private void UpdateMapData(JSONNode json)
	{
		GameManager.Instance.playerData.MapStartId = json ["start_loc_id"].AsInt;
		GameManager.Instance.playerData.MapEndId = json ["end_loc_id"].AsInt;

		//Vector3
		GameManager.Instance.playerData.MapPos = new Vector3 (json ["pos_x"].AsFloat, json ["pos_y"].AsFloat, json ["pos_z"].AsFloat);

		//DateTime
		GameManager.Instance.playerData.MapStartTime = DateTime.Parse (json ["start_time"].Value);
		GameManager.Instance.playerData.MapEndTime = DateTime.Parse (json ["end_time"].Value);
	}


	/// <summary>
	/// Empties the stored inventory and refills it from the reply's "inventory" array, so
	/// afterwards it mirrors that array in the same order; an empty array leaves the inventory
	/// empty.
	/// </summary>
	private void UpdateInventory(JSONNode json)
	{
		GameManager.Instance.playerData._ClearInventory ();		
		for (int i = 0; i < json ["inventory"].Count; i++) {
			// InventoryItem is filled field by field without new, which only compiles for a struct
			// whose every field is set before use; a field added to the struct needs an assignment
			// here.
			InventoryItem item;
			item.itemID = json ["inventory"] [i] ["itemid"].AsInt;
			item.type = (ItemType)json ["inventory"] [i] ["item_type"].AsInt;
			item.subType = (ItemSubType)json ["inventory"] [i] ["item_subtype"].AsInt;		
			item.pawned = json ["inventory"] [i] ["pawned"].AsBool;
			item.locked = json ["inventory"] [i] ["locked"].AsBool;
			item.giftcardID = json ["inventory"] [i] ["giftcardid"].AsInt;
			item.loanID = json ["inventory"] [i] ["loanid"].AsInt;
			item.isFinanced = json ["inventory"] [i] ["is_financed"].AsBool;
			item.financeHourlyRate = json ["inventory"] [i] ["finance_hourly_rate"].AsInt;

			item.finance_pawnshopid = json ["inventory"] [i] ["finance_pawnshopid"].AsInt;
			item.isSpend = json ["inventory"] [i] ["is_spend"].AsBool;
			// Three time fields go through DateTime.Parse; one that fails throws mid-loop, leaving
			// the inventory holding only the items before it.
			item.financeTime = DateTime.Parse (json ["inventory"] [i] ["finance_time"].Value);


			item.isEquipped = json ["inventory"] [i] ["is_equipped"].AsBool;


			item.financeDueTime = DateTime.Parse (json ["inventory"] [i] ["nextDue_time"].Value);
			item.buyTime = DateTime.Parse (json ["inventory"] [i] ["buy_time"].Value);
	
			GameManager.Instance.playerData._AddInventoryItem (item);
		}
	}

	/// <summary>
	/// Empties the stored loans and refills them from the reply's "loans" array in order; an
	/// unreadable loan_time throws and leaves only the loans before it.
	/// </summary>
	private void UpdateLoans(JSONNode json)
	{
		GameManager.Instance.playerData._ClearLoans ();		
		for (int i = 0; i < json ["loans"].Count; i++) {
			// Like InventoryItem, Loan is filled without new, so each of its fields must be
			// assigned here before _AddLoan.
			Loan loan;
			loan.loanID = json ["loans"] [i] ["loanid"].AsInt;
			loan.loanTime = DateTime.Parse (json ["loans"] [i] ["loan_time"].Value);
			loan.interestRate = json ["loans"] [i] ["interest_rate"].AsInt;
			loan.loanAmount = json ["loans"] [i] ["loan_amount"].AsInt;
			loan.pawnShopId = json ["loans"] [i] ["pawnshopid"].AsInt;
			GameManager.Instance.playerData._AddLoan (loan);
		}
	}

	/// <summary>
	/// Empties the stored messages and refills them from the reply's "messages" array in order.
	/// </summary>
	private void UpdateMessages(JSONNode json)
	{
		GameManager.Instance.playerData._ClearMessages ();
		for (int i = 0; i < json ["messages"].Count; i++) {
			Message message;					
			// Built with new, so any field of Message not assigned below keeps its default value.
			message = new Message ();
			message.messageID = json ["messages"] [i] ["messageid"].AsInt;
			message.message = json ["messages"] [i] ["message"].Value;
			message.bowid = json ["messages"] [i] ["bow_id"].AsInt;
			message.numBOWTickets = json ["messages"] [i] ["num_bow_tickets"].AsInt;
			message.messageType = (GlobalMessageType) json ["messages"] [i] ["msg_type"].AsInt;
			message.messageTime = DateTime.Parse (json ["messages"] [i] ["msg_time"].Value);
			message.isRead = json ["messages"] [i] ["is_read"].AsBool;

			message.loanid = json ["messages"] [i] ["loan_id"].AsInt;
			message.itemid = json ["messages"] [i] ["item_id"].AsInt;
			Debug.Log ("item id in check msg updarte: " + json ["messages"] [i] ["item_id"].AsInt);
			message.level = json ["messages"] [i] ["level"].AsInt;


			GameManager.Instance.playerData._AddMessage (message);

		}

	}


	/// <summary>
	/// Empties the stored scratch-off list and refills it from the reply's "scratchoffs" array in
	/// order.
	/// </summary>
	private void UpdateScratchOffsList(JSONNode json)
	{
		GameManager.Instance.playerData._ClearScratchOffsList ();
		for (int i = 0; i < json ["scratchoffs"].Count; i++) {				
			// Filled without new, so every field of ScratchoffsItem must be assigned before
			// _AddScratchOffListItem.
			ScratchoffsItem item;
			item.ticketid = json ["scratchoffs"] [i] ["ticketid"].AsInt;
			item.hood = json ["scratchoffs"] [i] ["hood"].AsInt;
			item.shopid = json ["scratchoffs"] [i] ["shopid"].AsInt;
			item.price = json ["scratchoffs"] [i] ["price"].AsInt;
			item.commonPrize = json ["scratchoffs"] [i] ["common_prize"].AsInt;
			item.grandPrize = json ["scratchoffs"] [i] ["grand_prize"].AsInt;
			item.itemId = json ["scratchoffs"] [i] ["itemid"].AsInt;
			item.chance = json ["scratchoffs"] [i] ["chances"].AsFloat;

			GameManager.Instance.playerData._AddScratchOffListItem (item);
		}
	}


	// All api called from here. `GameManager.Instance.mainEventManager.` will be called from another script.`
	public void GetData()
	{
		// Requests the full player record; the GET_DATA_OK reply is written into playerData by
		// UpdatePlayerData before OnGetDataOk.
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_DATA";
		SendMessage (json);
		Debug.Log ("---unity GET_DATA: " + json.ToString ());

	}

	/// <summary>
	/// Sends the current playerData as one SET_DATA request; the SET_DATA_OK reply only raises
	/// OnSetDataOk and does not write anything back into playerData.
	/// </summary>
	public void SetData()
	{

		JSONNode json = new JSONClass ();
		json ["username"] = GameManager.Instance.playerData.Username;
		json ["country"] = GameManager.Instance.playerData.Country;
		json ["facebookid"] = GameManager.Instance.playerData.FacebokID;
		json ["email"] = GameManager.Instance.playerData.Email;
		json ["wallet"].AsInt = GameManager.Instance.playerData.WalletAmount;
		json ["bank_amount"].AsInt = GameManager.Instance.playerData.BankAmount;
		json ["level"].AsInt = GameManager.Instance.playerData.Level;
		json ["location_name"] = GameManager.Instance.playerData.LocationName;
		json ["locationid"].AsInt = GameManager.Instance.playerData.LocationID;
		json ["maskid"].AsInt = GameManager.Instance.playerData.MaskID;
		json ["fuel"].AsInt = GameManager.Instance.playerData.Fuel;
		json ["is_inside"].AsBool = GameManager.Instance.playerData.IsInside;
		json ["xp"].AsInt = GameManager.Instance.playerData.XP;
		json ["hotcash"].AsInt = GameManager.Instance.playerData.HotCash;
		json ["pawn1_isopen"].AsBool = GameManager.Instance.playerData.Pawn1IsOpen;
		json ["pawn2_isopen"].AsBool = GameManager.Instance.playerData.Pawn2IsOpen;
		json ["pawn3_isopen"].AsBool = GameManager.Instance.playerData.Pawn3IsOpen;
		json ["pawn4_isopen"].AsBool = GameManager.Instance.playerData.Pawn4IsOpen;
		json ["pawn5_isopen"].AsBool = GameManager.Instance.playerData.Pawn5IsOpen;
		json ["pawn1_trustmeter"].AsInt = GameManager.Instance.playerData.Pawn1TrustMeter;
		json ["pawn2_trustmeter"].AsInt = GameManager.Instance.playerData.Pawn2TrustMeter;
		json ["pawn3_trustmeter"].AsInt = GameManager.Instance.playerData.Pawn3TrustMeter;
		json ["pawn4_trustmeter"].AsInt = GameManager.Instance.playerData.Pawn4TrustMeter;
		json ["pawn5_trustmeter"].AsInt = GameManager.Instance.playerData.Pawn5TrustMeter;

		// The "s" format writes yyyy-MM-ddTHH:mm:ss with no time zone, the form UpdatePlayerData
		// reads back with DateTime.Parse.
		json ["pawn1_opentime"] = GameManager.Instance.playerData.Pawn1OpenTime.ToString ("s");
		json ["pawn2_opentime"] = GameManager.Instance.playerData.Pawn2OpenTime.ToString ("s");
		json ["pawn3_opentime"] = GameManager.Instance.playerData.Pawn3OpenTime.ToString ("s");
		json ["pawn4_opentime"] = GameManager.Instance.playerData.Pawn4OpenTime.ToString ("s");
		json ["pawn5_opentime"] = GameManager.Instance.playerData.Pawn5OpenTime.ToString ("s");
		json ["hotcash_time"] = GameManager.Instance.playerData.HotcashTime.ToString ("s");


		json ["loan_count"].AsInt = GameManager.Instance.playerData.LoanCount;
		json ["pawn1_launder_count"].AsInt = GameManager.Instance.playerData.Pawn1LaunderCount;
		json ["pawn2_launder_count"].AsInt = GameManager.Instance.playerData.Pawn2LaunderCount;
		json ["pawn3_launder_count"].AsInt = GameManager.Instance.playerData.Pawn3LaunderCount;
		json ["pawn4_launder_count"].AsInt = GameManager.Instance.playerData.Pawn4LaunderCount;
		json ["pawn5_launder_count"].AsInt = GameManager.Instance.playerData.Pawn5LaunderCount;

		json ["atm_level"].AsInt = GameManager.Instance.playerData.AtmLevel;
		json ["atm_level_time"] = GameManager.Instance.playerData.AtmLevelTime.ToString ("s");
		json ["pawn1_launder_time"] = GameManager.Instance.playerData.Pawn1LaunderTime.ToString ("s");
		json ["pawn2_launder_time"] = GameManager.Instance.playerData.Pawn2LaunderTime.ToString ("s");
		json ["pawn3_launder_time"] = GameManager.Instance.playerData.Pawn3LaunderTime.ToString ("s");
		json ["pawn4_launder_time"] = GameManager.Instance.playerData.Pawn4LaunderTime.ToString ("s");
		json ["pawn5_launder_time"] = GameManager.Instance.playerData.Pawn5LaunderTime.ToString ("s");

		json ["pawn1_bribe_video"].AsInt = GameManager.Instance.playerData.Pawn1BribeVideo;
		json ["pawn2_bribe_video"].AsInt = GameManager.Instance.playerData.Pawn2BribeVideo;
		json ["pawn3_bribe_video"].AsInt = GameManager.Instance.playerData.Pawn3BribeVideo;
		json ["pawn4_bribe_video"].AsInt = GameManager.Instance.playerData.Pawn4BribeVideo;
		json ["pawn5_bribe_video"].AsInt = GameManager.Instance.playerData.Pawn5BribeVideo;
		json ["color_piece_added"].AsBool = GameManager.Instance.playerData.ColorPieceAdded;


		json ["type"] = "SET_DATA";
		SendMessage (json);

	}

	/// <summary>
	/// Asks who is at a location; the reply GET_PLAYERS_AT_OK goes to OnGetPlayersAtLocationOk.
	/// </summary>
	public void GetPlayersAtLocation(int locationid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_PLAYERS_AT";
		json ["locationid"].AsInt = locationid;
		SendMessage (json);
	}

	/// <summary>
	/// The target's id goes out as a string under user_to_rob; the reply is ROBBERY_START_OK or
	/// ROBBERY_START_ERROR.
	/// </summary>
	public void StartRobbery(int userToRob)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "ROBBERY_START";
		json ["user_to_rob"] = userToRob.ToString();
		print ("start robbery :  " + json.ToString ());
		SendMessage (json);
	}

	/// <summary>
	/// The id goes out as a string under robber_id.
	/// </summary>
	public void LeaveRobbery(int opponentId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "ROBBERY_LEAVE";
		json ["robber_id"] = opponentId.ToString ();
		Debug.Log (json);
		SendMessage (json);
	}

	// atm burn time
	public void GetBurnTime()
	{
		// Replies of type BURN_TIME_OK go to OnBurnTimeOk.
		JSONNode json = new JSONClass ();
		json ["type"] = "BURN_TIME";

		SendMessage (json);
	}

	/// <summary>
	/// Takes the target as a string, unlike StartRobbery's int, and sends it unchanged under
	/// user_to_rob.
	/// </summary>
	public void StartGunFight(string userToRob)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "CALL_GUNFIGHT";
		json ["user_to_rob"] = userToRob;		
		Debug.Log ("startgunfight: " + json.ToString ());
		SendMessage (json);
	}

	/// <summary>
	/// Reply type ROBBERY_CALL_POLICE_OK goes to OnCallPolice.
	/// </summary>
	public void CallPoliceRobbery(string robberName)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "ROBBERY_CALL_POLICE";
		json ["user_by_rob"] = robberName;
		SendMessage (json);
		print (json);
	}

	/// <summary>
	/// Every request passes through here. If the socket is not alive, Connect blocks the caller,
	/// normally Unity's main thread, until the handshake ends, and a successful reconnect raises
	/// OnOpen, which sends its own CLIENT_CHECK. The node is then sent as JSON text. It takes a
	/// JSONNode, making it an overload beside MonoBehaviour's string-based SendMessage.
	/// </summary>
	public void SendMessage(JSONNode json){
		
		if (!ws.IsAlive) {
			ws.Connect ();
		}
		ws.Send (json.ToString());
	}


	/// <summary>
	/// The GET_INVENTORY_OK reply rebuilds playerData's inventory before OnGetInventoryOk.
	/// </summary>
	public void GetInventory()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_INVENTORY";						
		SendMessage (json);
		print ("Calling GetInventory");
	}

	/// <summary>
	/// Only type, subtype, pawned, locked and giftcardID of the item are sent; its itemID and
	/// finance fields are not. The ADD_INVENTORY_ITEM_OK reply carries the full inventory, which
	/// replaces the stored one.
	/// </summary>
	public void AddInventoryItem(InventoryItem item)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "ADD_INVENTORY_ITEM";
		json ["item_type"].AsInt = (int)item.type;
		json ["item_subtype"].AsInt = (int)item.subType;
		json ["pawned"].AsBool = item.pawned;
		json ["locked"].AsBool = item.locked;
		json ["giftcardid"].AsInt = item.giftcardID;

		SendMessage (json);
		Debug.Log ("Add inv log: " + json.ToString ());
	}

	/// <summary>
	/// The DELETE_INVENTORY_ITEM_OK reply carries the full inventory, which replaces the stored
	/// one.
	/// </summary>
	public void DeleteInventoryItem(int itemid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "DELETE_INVENTORY_ITEM";
		json ["itemid"].AsInt = itemid;
		SendMessage (json);
	}
	/// <summary>
	/// Replies of type GET_BOW_INVENTORY_OK go to OnGetBowInventory without touching playerData.
	/// </summary>
	public void GetBowInventory()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_BOW_INVENTORY";			
		SendMessage (json);
	}

	/// <summary>
	/// The GET_LOANS_OK reply rebuilds the stored loans.
	/// </summary>
	public void GetLoans()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_LOANS";	
		SendMessage (json);
	}

	/// <summary>
	/// The loan's loanID is not sent. Each id in pawnedItems becomes an object in pawned_items: for
	/// ids 4 and 9 the array is [{"itemid":4},{"itemid":9}]; an empty list sends an empty array.
	/// </summary>
	public void AddLoan(Loan item, List<int> pawnedItems)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "ADD_LOAN";
		json ["loan_time"] = item.loanTime.ToString ("s");
		json ["interest_rate"].AsInt = item.interestRate;
		json ["loan_amount"].AsInt = item.loanAmount;
		json ["pawnshopid"].AsInt = item.pawnShopId;

		JSONArray pawnedItemArray = new JSONArray();
		foreach (int i in pawnedItems) {
			JSONNode itemNode = new JSONClass ();
			itemNode ["itemid"].AsInt = i;
			pawnedItemArray.Add (itemNode);
		}

		json ["pawned_items"] = pawnedItemArray;	

		SendMessage (json);
	}

	/// <summary>
	/// Replies are LOAN_PAYMENT_OK or LOAN_PAYMENT_ERROR; neither changes playerData here.
	/// </summary>
	public void LoanPayment(int loanId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "LOAN_PAYMENT";
		json ["loanid"].AsInt = loanId;			
		print ("LoanPayment msg: " + json.ToString ());
		SendMessage (json);
	}

	/// <summary>
	/// The DELETE_LOAN_OK reply carries the full loan list, which replaces the stored one.
	/// </summary>
	public void DeleteLoan(int loanid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "DELETE_LOAN";
		json ["loanid"].AsInt = loanid;
		SendMessage (json);
	}

	/// <summary>
	/// The GET_TIME_OK reply sets playerData.ServerTime from its "current_time" field.
	/// </summary>
	public void GetTime()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_TIME";
		SendMessage (json);			
	}


	/// <summary>
	/// Replies are BUY_BOW_OK or BUY_BOW_ERROR.
	/// </summary>
	public void BuyBOWTicket(int numberOfTickets)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "BUY_BOW";
		json ["number_of_tickets"].AsInt = numberOfTickets;		
		SendMessage (json);
	}

	/// <summary>
	/// Replies are CHECK_BOW_OK or CHECK_BOW_ERROR.
	/// </summary>
	public void CheckBOW(int bowid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "CHECK_BOW";
		json ["bowid"].AsInt = bowid;		
		SendMessage (json);
		print ("inside CheckBow");
	}

	/// <summary>
	/// The GET_MAPDATA_OK reply is stored through UpdateMapData.
	/// </summary>
	public void GetMapData()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_MAPDATA";
		SendMessage (json);
	}

	/// <summary>
	/// Sends the map state held in playerData; the float position is widened to doubles here and
	/// read back as floats by UpdateMapData.
	/// </summary>
	public void SetMapData()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "SET_MAPDATA";
		json ["start_loc_id"].AsInt = GameManager.Instance.playerData.MapStartId;
		json ["end_loc_id"].AsInt = GameManager.Instance.playerData.MapEndId;
		json ["pos_x"].AsDouble = GameManager.Instance.playerData.MapPos.x;
		json ["pos_y"].AsDouble = GameManager.Instance.playerData.MapPos.y;
		json ["pos_z"].AsDouble = GameManager.Instance.playerData.MapPos.z;
		json ["start_time"] = GameManager.Instance.playerData.MapStartTime.ToString ("s");
		json ["end_time"] = GameManager.Instance.playerData.MapEndTime.ToString ("s");
		SendMessage (json);
	}

	/// <summary>
	/// The ticket id goes out under ticket_id; the reply PLAY_SCRATCHOFF_OK goes to
	/// OnPlayScratchOffOk.
	/// </summary>
	public void PlayScratchOff(int ticketId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "PLAY_SCRATCHOFF";
		json ["ticket_id"].AsInt = ticketId;
		SendMessage (json);
	}

	/// <summary>
	/// The GET_BANK_DATA_OK reply goes to OnGetBankDataOk without touching playerData.
	/// </summary>
	public void GetBankData()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_BANK_DATA";
		SendMessage (json);
	}

	/// <summary>
	/// The CHECK_MESSAGES_OK reply replaces the stored messages through UpdateMessages.
	/// </summary>
	public void CheckMessages()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "CHECK_MESSAGES";
		SendMessage (json);
	}

	/// <summary>
	/// The reply types are BOW_PRIZES_OK and BOW_PRIZES_ERROR, without the GET_ prefix used in the
	/// request.
	/// </summary>
	public void GetBowPrizes()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_BOW_PRIZES";
		SendMessage (json);
	}

	/// <summary>
	/// The GET_BOW_MAX_TICKET_OK reply goes to OnGetBowMaxTicket.
	/// </summary>
	public void GetMaxBowTickets()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_BOW_MAX_TICKET";
		SendMessage (json);
		print ("calling max tickets for bow" + json.ToString ());
	}

	/// <summary>
	/// Sends a bare DEBUG_EXEC_BOW request with no fields.
	/// </summary>
	public void DebugExecBOW()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "DEBUG_EXEC_BOW";
		SendMessage (json);
	}

	/// <summary>
	/// Replies are BUY_ACCURACY_MINUTES_OK or BUY_ACCURACY_MINUTES_ERROR.
	/// </summary>
	public void BuyAccuracyMinutes(int minutes, int skipValue)
	{
		//here skips is the cost of buying one minute
		JSONNode json = new JSONClass ();
		json ["type"] = "BUY_ACCURACY_MINUTES";
		json ["minutes"].AsInt = minutes;
		json ["skipValue"].AsInt = skipValue;
		SendMessage (json);
	}

	/// <summary>
	/// Replies are SET_MESSAGE_AS_READ_OK or SET_MESSAGE_AS_READ_ERROR; the stored message's isRead
	/// is not changed here.
	/// </summary>
	public void SetMessageAsRead(int msgid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "SET_MESSAGE_AS_READ";
		json ["messageid"].AsInt = msgid;
		SendMessage (json);
		print ("click and setmsgread send " + json.ToString ());
	}

	/// <summary>
	/// Replies are FINANCE_ITEM_OK or FINANCE_ITEM_ERROR; neither rebuilds the inventory.
	/// </summary>
	public void FinanceItem(int itemSubtype, int pawnId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "FINANCE_ITEM";
		json ["item_subtype"].AsInt = itemSubtype;
		// That's how id is accessed pawn1id, pawn2id etc.,


		json ["finance_pawnshopid"].AsInt = pawnId;
		Debug.Log ("****** FinanceItem pawnshop id sent:  " + pawnId);
		SendMessage (json);
	}

	/// <summary>
	/// Replies are FINANCE_PAYMENT_OK or FINANCE_PAYMENT_ERROR.
	/// </summary>
	public void FinancePayment(int itemid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "FINANCE_PAYMENT";
		json ["itemid"].AsInt = itemid;
		SendMessage (json);
	}

	/// <summary>
	/// Replies are FINANCE_TERMINATE_OK or FINANCE_TERMINATE_ERROR.
	/// </summary>
	public void FinanceTerminate(int itemid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "FINANCE_TERMINATE";
		json ["itemid"].AsInt = itemid;
		SendMessage (json);
	}

	/// <summary>
	/// The EQUIP_ITEM_OK reply carries the full inventory, which replaces the stored one before
	/// OnEquipItemOk.
	/// </summary>
	public void EquipItem(int itemid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "EQUIP_ITEM";
		json ["itemid"].AsInt = itemid;
		Debug.Log ("equip item message: " + json.ToString ());
		SendMessage (json);
	}

	// accuracy
	public void SpeedUpAccuracyTraining(int minutes)
	{
		// Replies are SPEEDUP_TRAINING_OK or SPEEDUP_TRAINING_ERROR.
		JSONNode json = new JSONClass ();
		json ["type"] = "SPEEDUP_TRAINING";
		json ["minutes"].AsInt = minutes;
		SendMessage (json);
	}

	/// <summary>
	/// The GET_SCRATCHOFFS_OK reply replaces the stored scratch-off list.
	/// </summary>
	public void GetScratchOffsList()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_SCRATCHOFFS";
		SendMessage (json);
	}

	/// <summary>
	/// Replies are GET_SHOP_TICKET_LIST_OK or GET_SHOP_TICKET_LIST_ERROR, passed on without
	/// touching playerData.
	/// </summary>
	public void GetShopTicketList(int shopid)
	{			
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_SHOP_TICKET_LIST";
		json ["shopid"].AsInt = shopid;
		SendMessage (json);
		Debug.Log ("///////========   GetShopTicket list:   " + json.ToString ());
	}

	/// <summary>
	/// Replies are GET_SHOP_INFO_OK or GET_SHOP_INFO_ERROR.
	/// </summary>
	public void GetShopInfo(int shopid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_SHOP_INFO";
		json ["shopid"].AsInt = shopid;
		SendMessage (json);
	}

	/// <summary>
	/// This two-argument overload sends SPEND_PIECE, while the one-argument overload below sends
	/// SPEND_COLORPIECE.
	/// </summary>
	public void SpendColorPiece(int giftCardSubtypeId, int colorPieceSubtypeId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "SPEND_PIECE";
		json ["gift_card_subtype_id"].AsInt = giftCardSubtypeId;
		json ["color_piece_id"].AsInt = colorPieceSubtypeId;
		SendMessage (json);
	}

	/// <summary>
	/// Replies are REDEEM_CARD_OK or REDEEM_CARD_ERROR.
	/// </summary>
	public void RedeemCard(int giftCardId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "REDEEM_CARD";
		json ["gift_card_id"].AsInt = giftCardId;
		SendMessage (json);
	}

	/// <summary>
	/// Replies are GET_GIFT_CARDS_OK or GET_GIFT_CARDS_ERROR.
	/// </summary>
	public void GetGiftCardsList()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_GIFT_CARDS";
		SendMessage (json);
	}

	/// <summary>
	/// The shop id is taken and sent as a string here, while GetShopTicketList and GetShopInfo send
	/// it as an int.
	/// </summary>
	public void ReplenishTicket(int ticketId, string shopId)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "REPLENISH_TICKET";
		json ["shopid"] = shopId;
		json ["ticketid"].AsInt = ticketId;
		SendMessage (json);
		Debug.Log ("---Replenish ticket: id, shopid: " + json.ToString());
	}

	/// <summary>
	/// The LAUNDER_CASH_OK reply goes to OnCashLaundered.
	/// </summary>
	public void LaunderCash(int amount){
		JSONNode json = new JSONClass ();
		json ["type"] = "LAUNDER_CASH";
		json ["amount"].AsInt = amount;
		SendMessage (json);
		Debug.Log ("launder cash: " + json.ToString ());

	}

	/// <summary>
	/// The GET_COLORPIECE_OK reply goes to OnGetColorPiece.
	/// </summary>
	public void GetColorPiece()
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "GET_COLORPIECE";
		SendMessage (json);
	}

	/// <summary>
	/// Sends the hood id under "hood"; the SPEND_COLORPIECE_OK reply goes to OnSpendPieceOk.
	/// </summary>
	public void SpendColorPiece(int hoodid)
	{
		JSONNode json = new JSONClass ();
		json ["type"] = "SPEND_COLORPIECE";
		json ["hood"].AsInt = hoodid;
		SendMessage (json);
	}

	public void ResetCoolDown()
	{		
		// Sends a bare RESET_COOLDOWN request with no fields.
		JSONNode json = new JSONClass ();
		json ["type"] = "RESET_COOLDOWN";			
		SendMessage (json);

	}



}
