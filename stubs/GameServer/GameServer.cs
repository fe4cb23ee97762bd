// Stand-in for the Project Heist game server: a websocket server on 127.0.0.1 that answers the client's requests (rules in Rules.cs).
// It uses .NET's own websockets (HttpListener): WebSocketSharp 1.0.1's WebSocketServer drops a connection whose first frame
// arrives while it is still opening the session (WebSocket.open calls Action.BeginInvoke, which .NET does not support).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public partial class GameServer
{
	public readonly int Port;
	private string stateFile;
	private ServerState state = new ServerState ();
	private object stateLock = new object ();
	private Random random = new Random ();
	private HttpListener listener;
	private List<WebSocket> sockets = new List<WebSocket> ();
	private Timer drawTimer;
	private DateTime nextDraw;

	private static JsonSerializerOptions dumpOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public GameServer (int port, string stateFile = null)
	{
		Port = port;
		this.stateFile = stateFile;
		if (stateFile != null && File.Exists (stateFile))
			state = JsonSerializer.Deserialize<ServerState> (File.ReadAllText (stateFile), dumpOptions);
	}

	public void Start ()
	{
		nextDraw = Now () + Rules.DrawInterval;
		drawTimer = new Timer (OnDrawTime, null, Rules.DrawInterval, Rules.DrawInterval);
		listener = new HttpListener ();
		listener.Prefixes.Add ("http://127.0.0.1:" + Port + "/");
		listener.Start ();
		Thread accept = new Thread (AcceptConnections);
		accept.IsBackground = true;
		accept.Start ();
	}

	public void Stop ()
	{
		if (drawTimer != null)
			drawTimer.Dispose ();
		if (listener != null)
			listener.Close ();
		lock (stateLock) {
			foreach (WebSocket ws in sockets)
				ws.Abort ();
			sockets.Clear ();
		}
	}

	// The account with that name, or null. It is the live object: read it, don't change it while the server runs.
	public Account FindAccount (string username)
	{
		lock (stateLock) {
			return state.Accounts.Find (a => a.Username == username);
		}
	}

	private void AcceptConnections ()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext ();
			} catch (Exception) {
				return;		// stopped
			}
			Task.Run (() => Serve (context));
		}
	}

	// One client: reads its frames in order and sends each reply back on the same socket.
	private async Task Serve (HttpListenerContext context)
	{
		GameConnection conn = new GameConnection ();
		WebSocket ws = null;
		try {
			ws = (await context.AcceptWebSocketAsync (null)).WebSocket;
			conn.Socket = ws;
			lock (stateLock) {
				sockets.Add (ws);
				connections.Add (conn);
			}
			byte[] buffer = new byte[4096];
			MemoryStream frame = new MemoryStream ();
			while (true) {
				WebSocketReceiveResult received = await ws.ReceiveAsync (new ArraySegment<byte> (buffer), CancellationToken.None);
				if (received.MessageType == WebSocketMessageType.Close) {
					await ws.CloseOutputAsync (WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
					break;
				}
				frame.Write (buffer, 0, received.Count);
				if (!received.EndOfMessage)
					continue;
				JsonObject reply = Handle (conn, Encoding.UTF8.GetString (frame.ToArray ()));
				frame.SetLength (0);
				if (reply == null)
					continue;	// what was pushed goes out with the next reply
				conn.Pushes.Insert (0, reply);
				foreach (JsonObject message in conn.Pushes)
					Send (conn, message);
				conn.Pushes.Clear ();
			}
		} catch (Exception) {
			// the client went away
		}
		if (ws != null) {
			lock (stateLock) {
				sockets.Remove (ws);
				connections.Remove (conn);
			}
			ws.Dispose ();
		}
	}

	private void OnDrawTime (object unused)
	{
		lock (stateLock) {
			Rules.RunDraw (state, Now (), random);
			nextDraw = nextDraw + Rules.DrawInterval;
			Save ();
		}
	}

	private void Save ()
	{
		if (stateFile != null)
			File.WriteAllText (stateFile, JsonSerializer.Serialize (state, dumpOptions));
	}

	// UTC, whole seconds (what the "s" format keeps).
	private static DateTime Now ()
	{
		DateTime now = DateTime.UtcNow;
		return new DateTime (now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
	}

	// Answers one request frame; returns the reply, or null for none.
	internal JsonObject Handle (GameConnection conn, string data)
	{
		JsonObject req = null;
		try {
			req = JsonNode.Parse (data) as JsonObject;
		} catch (JsonException) {
		}
		if (req == null)
			return null;
		string type = Str (req, "type", "");
		lock (stateLock) {
			Console.WriteLine (type + " " + (conn.Account == null ? "-" : conn.Account.Username));
			DateTime now = Now ();
			if (type == "CLIENT_CHECK") {
				// answered with the client's next request: websocket-sharp on .NET throws (BeginInvoke) when a message comes
				// in while its OnOpen handler, which sends this request, still runs, and then delivers no more messages
				conn.Pushes.Add (Reply ("CLIENT_CHECK_OK"));
				return null;
			}
			if (type == "USERNAME_LOGIN" || type == "LOGIN") {
				string username = Str (req, "username", "");
				string password = type == "LOGIN" ? Str (req, "password", "") : null;
				Account known = state.Accounts.Find (x => x.Username == username);
				if (known != null && type == "USERNAME_LOGIN")
					return Reply ("LOGIN_EXISTS");
				if (known != null && known.Password != password) {
					JsonObject error = Reply ("LOGIN_ERROR");
					error ["message"] = "Wrong password";
					return error;
				}
				if (known == null) {
					known = Rules.NewAccount (state, username, password, now, random);
					Save ();
				}
				conn.Account = known;
				JsonObject ok = Reply ("LOGIN_OK");
				ok ["access_code"] = known.AccessCode;
				return ok;
			}
			if (type == "REGISTERED_LOGIN")
				return RegisteredLogin (conn, req);
			if (type == "FACEBOOK_LOGIN")
				return FacebookLogin (conn, req, now);
			if (type == "VALIDATE_CODE")
				return ValidateCode (conn, req);
			Account a = conn.Account;
			if (a == null)
				return null;
			JsonObject r;
			switch (type) {
			case "GET_DATA":
				Rules.FinishTraining (a, now);
				return PlayerData (a);
			case "SET_DATA":
				SetData (a, req);
				Save ();
				return Reply ("SET_DATA_OK");
			case "GET_LOANS":
				return Loans (a, "GET_LOANS_OK");
			case "GET_TIME":
				r = Reply ("GET_TIME_OK");
				r ["current_time"] = Date (now);
				return r;
			case "GET_BOW_PRIZES":
				r = Reply ("BOW_PRIZES_OK");
				r ["total_num_of_bow_balls"] = Rules.TotalBalls;
				JsonArray prizes = new JsonArray ();
				foreach (BowPrize p in Rules.Prizes)
					prizes.Add (new JsonObject { ["color"] = p.Colour, ["description"] = p.Description, ["num_of_balls"] = p.Balls });
				r ["prizes"] = prizes;
				r ["seconds_to_next_draw"] = Math.Max (0, (int)(nextDraw - now).TotalSeconds);
				return r;
			case "GET_INVENTORY":
				return Inventory (a);
			case "GET_MAPDATA":
				r = Reply ("GET_MAPDATA_OK");
				r ["start_loc_id"] = a.MapStartId;
				r ["end_loc_id"] = a.MapEndId;
				r ["pos_x"] = a.PosX;
				r ["pos_y"] = a.PosY;
				r ["pos_z"] = a.PosZ;
				r ["start_time"] = Date (a.MapStartTime);
				r ["end_time"] = Date (a.MapEndTime);
				return r;
			case "GET_COLORPIECE":
				return ColourPieces (a);
			case "CHECK_MESSAGES":
				Rules.ApplyMessageRules (state, a, now);
				Save ();
				r = Reply ("CHECK_MESSAGES_OK");
				JsonArray messages = new JsonArray ();
				foreach (AccountMessage m in a.Messages) {
					messages.Add (new JsonObject {
						["messageid"] = m.MessageId, ["message"] = m.Text, ["bow_id"] = m.BowId, ["num_bow_tickets"] = m.NumBowTickets,
						["msg_type"] = m.MsgType, ["msg_time"] = Date (m.MsgTime), ["is_read"] = m.IsRead,
						["loan_id"] = m.LoanId, ["item_id"] = m.ItemId, ["level"] = m.Level
					});
				}
				r ["messages"] = messages;
				return r;
			case "SET_MESSAGE_AS_READ":
				int messageId = Int (req, "messageid", 0);
				AccountMessage read = a.Messages.Find (m => m.MessageId == messageId);
				if (read == null)
					return Reply ("SET_MESSAGE_AS_READ_ERROR");
				read.IsRead = true;
				Save ();
				return Reply ("SET_MESSAGE_AS_READ_OK");
			case "CHECK_BOW":
				int bowId = Int (req, "bowid", 0);
				BowResult result = a.BowResults.Find (b => b.BowId == bowId);
				if (result == null)
					return Reply ("CHECK_BOW_ERROR");
				JsonObject defaultPrize = new JsonObject ();
				JsonObject won = new JsonObject ();
				won ["defaultPrize"] = defaultPrize;
				for (int c = 0; c < 5; c++) {
					defaultPrize [Rules.Colours [c]] = Rules.Prizes [c].Subtype;
					JsonArray list = new JsonArray ();
					foreach (int subtype in result.Won [c])
						list.Add (subtype);
					won [Rules.Colours [c]] = list;
				}
				r = Reply ("CHECK_BOW_OK");
				r ["winning_items"] = won;
				return r;
			case "GET_BANK_DATA":
				r = Reply ("GET_BANK_DATA_OK");
				r ["totalAmount"] = Rules.BankTotal (a);
				return r;
			case "ADD_COIN":
				r = Reply ("ADD_COIN_OK");
				r ["coin"] = Int (req, "coin", 0);
				return r;
			case "ADD_HOT_CASH":
				a.HotCash += 1000;
				a.HotCashTime = now;
				Save ();
				return null;
			case "ADD_COLORPIECE":
				Rules.NewItem (state, a, Rules.FirstColourPiece + random.Next (5), now);
				Save ();
				return ColourPieces (a);
			case "BUY_BOW":
				int tickets = Int (req, "number_of_tickets", 0);
				if (tickets < 1)
					return Reply ("BUY_BOW_ERROR");
				a.BowTickets += tickets;
				Save ();
				return Reply ("BUY_BOW_OK");
			case "ADD_INVENTORY_ITEM": case "ADD_LOAN": case "LOAN_PAYMENT": case "DELETE_LOAN": case "LAUNDER_CASH":
			case "FINANCE_ITEM": case "FINANCE_PAYMENT": case "FINANCE_TERMINATE":
				return PawnShop (conn, a, type, req, now);
			case "BURN_TIME": return BurnTime (a, now);
			case "GET_PLAYERS_AT":
				return PlayersAt (req);
			case "DELETE_INVENTORY_ITEM":
				return DeleteInventoryItem (a, req);
			case "GET_SHOP_INFO": return ShopInfo (a, req, now);
			case "SET_MAPDATA": return SetMapData (a, req);
			case "DEBUG_EXEC_BOW":
				Rules.RunDraw (state, now, random);
				Save ();
				return null;
			case "EQUIP_ITEM": return EquipItem (a, req);
			case "BUY_ACCURACY_MINUTES": return BuyAccuracyMinutes (a, req, now);
			case "SPEEDUP_TRAINING": return SpeedUpTraining (a, Int (req, "minutes", 0), now);
			case "GET_GIFT_CARDS": return GiftCards (a);
			case "SPEND_PIECE": return SpendPiece (a, req, now);
			case "REDEEM_CARD": return RedeemCard (a, req);
			case "GET_SCRATCHOFFS": return ScratchOffs ();
			case "GET_SHOP_TICKET_LIST": return ShopTickets (a, Int (req, "shopid", 0), now);
			case "PLAY_SCRATCHOFF": return PlayScratchOff (a, Int (req, "ticket_id", 0), now);
			case "REPLENISH_TICKET": return ReplenishTicket (a, Int (req, "shopid", 0), Int (req, "ticketid", 0), now);
			case "ROBBERY_START": return RobberyStart (a, Int (req, "user_to_rob", 0));
			case "CALL_GUNFIGHT": return Gunfight (a);
			case "ROBBERY_CALL_POLICE": return CallPolice (a, now);
			case "ROBBERY_LEAVE": return RobberyLeave (a);
			}
			return null;
		}
	}

	private static JsonObject Reply (string type)
	{
		return new JsonObject { ["type"] = type };
	}

	private static JsonObject PlayerData (Account a)
	{
		JsonObject r = Reply ("GET_DATA_OK");
		r ["playerid"] = a.PlayerId;
		r ["username"] = a.Username;
		r ["country"] = a.Country;
		r ["facebookid"] = a.FacebookId;
		r ["email"] = a.Email;
		r ["wallet"] = a.Wallet;
		r ["bank_amount"] = a.Bank;
		r ["accuracy"] = a.Accuracy;
		r ["level"] = a.Level;
		r ["location_name"] = a.LocationName;
		r ["locationid"] = a.LocationId;
		r ["maskid"] = a.MaskId;
		r ["fuel"] = a.Fuel;
		r ["is_inside"] = a.IsInside;
		r ["xp"] = a.Xp;
		r ["hotcash"] = a.HotCash;
		r ["hotcash_time"] = Date (a.HotCashTime);
		r ["accuracy_time"] = Date (a.AccuracyTime);
		r ["accuracy_training_minutes"] = a.AccuracyTrainingMinutes;
		r ["loan_count"] = a.LoanCount;
		r ["atm_level"] = a.AtmLevel;
		r ["atm_level_time"] = Date (a.AtmLevelTime);
		for (int i = 0; i < 5; i++) {
			string pawn = "pawn" + (i + 1);
			r [pawn + "_isopen"] = a.PawnIsOpen [i];
			r [pawn + "_trustmeter"] = a.PawnTrustMeter [i];
			r [pawn + "_opentime"] = Date (a.PawnOpenTime [i]);
			r [pawn + "_launder_count"] = a.PawnLaunderCount [i];
			r [pawn + "_launder_time"] = Date (a.PawnLaunderTime [i]);
			r [pawn + "_bribe_video"] = a.PawnBribeVideo [i];
		}
		return r;
	}

	// SET_DATA: every field Server.SetData sends; a field missing keeps its value. The username is the
	// account's key and is not changed; the level is the class rule's (ApplyMessageRules), not the client's.
	private static void SetData (Account a, JsonObject req)
	{
		a.Country = Str (req, "country", a.Country);
		a.FacebookId = Str (req, "facebookid", a.FacebookId);
		a.Email = Str (req, "email", a.Email);
		a.Wallet = Int (req, "wallet", a.Wallet);
		a.Bank = Int (req, "bank_amount", a.Bank);
		a.LocationName = Str (req, "location_name", a.LocationName);
		a.LocationId = Int (req, "locationid", a.LocationId);
		a.MaskId = Int (req, "maskid", a.MaskId);
		a.Fuel = Int (req, "fuel", a.Fuel);
		a.IsInside = Bool (req, "is_inside", a.IsInside);
		a.Xp = Int (req, "xp", a.Xp);
		a.HotCash = Int (req, "hotcash", a.HotCash);
		a.HotCashTime = Date (req, "hotcash_time", a.HotCashTime);
		a.LoanCount = Int (req, "loan_count", a.LoanCount);
		a.AtmLevel = Int (req, "atm_level", a.AtmLevel);
		a.AtmLevelTime = Date (req, "atm_level_time", a.AtmLevelTime);
		for (int i = 0; i < 5; i++) {
			string pawn = "pawn" + (i + 1);
			a.PawnIsOpen [i] = Bool (req, pawn + "_isopen", a.PawnIsOpen [i]);
			a.PawnTrustMeter [i] = Int (req, pawn + "_trustmeter", a.PawnTrustMeter [i]);
			a.PawnOpenTime [i] = Date (req, pawn + "_opentime", a.PawnOpenTime [i]);
			a.PawnLaunderCount [i] = Int (req, pawn + "_launder_count", a.PawnLaunderCount [i]);
			a.PawnLaunderTime [i] = Date (req, pawn + "_launder_time", a.PawnLaunderTime [i]);
			a.PawnBribeVideo [i] = Int (req, pawn + "_bribe_video", a.PawnBribeVideo [i]);
		}
	}

	private static JsonObject Inventory (Account a)
	{
		JsonArray items = new JsonArray ();
		foreach (AccountItem item in a.Items) {
			items.Add (new JsonObject {
				["itemid"] = item.ItemId, ["item_type"] = item.ItemType, ["item_subtype"] = item.ItemSubtype,
				["pawned"] = item.Pawned, ["locked"] = item.Locked, ["giftcardid"] = item.GiftCardId, ["loanid"] = item.LoanId,
				["is_financed"] = item.IsFinanced, ["finance_hourly_rate"] = item.FinanceHourlyRate,
				["finance_pawnshopid"] = item.FinancePawnshopId, ["is_spend"] = item.IsSpend, ["finance_time"] = Date (item.FinanceTime),
				["is_equipped"] = item.IsEquipped, ["nextDue_time"] = Date (item.NextDueTime), ["buy_time"] = Date (item.BuyTime)
			});
		}
		JsonObject r = Reply ("GET_INVENTORY_OK");
		r ["inventory"] = items;
		return r;
	}

	private static JsonObject ColourPieces (Account a)
	{
		int[] counts = Rules.ColourPieceCounts (a);
		JsonObject r = Reply ("GET_COLORPIECE_OK");
		for (int c = 0; c < 5; c++)
			r [Rules.Colours [c]] = counts [c];
		return r;
	}

	// Wire values: numbers and bools may come as JSON numbers/bools or as strings ("5", "true").
	private static string Str (JsonObject j, string key, string old)
	{
		JsonNode n = j [key];
		if (n == null)
			return old;
		if (n.GetValueKind () == JsonValueKind.String)
			return n.GetValue<string> ();
		return n.ToJsonString ();
	}

	private static int Int (JsonObject j, string key, int old)
	{
		double d;
		if (double.TryParse (Str (j, key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			return (int)d;
		return old;
	}

	private static bool Bool (JsonObject j, string key, bool old)
	{
		string s = Str (j, key, "").ToLowerInvariant ();
		if (s == "true" || s == "1")
			return true;
		if (s == "false" || s == "0")
			return false;
		return old;
	}

	private static DateTime Date (JsonObject j, string key, DateTime old)
	{
		DateTime d;
		if (DateTime.TryParse (Str (j, key, ""), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d))
			return d;
		return old;
	}

	// Every date goes out in the "s" format, UTC (e.g. 2026-12-10T14:00:00).
	private static string Date (DateTime d)
	{
		return d.ToString ("s", CultureInfo.InvariantCulture);
	}
}

// One client connection; bound to an account once it logs in.
public partial class GameConnection
{
	internal Account Account;
	internal List<JsonObject> Pushes = new List<JsonObject> ();	// messages sent after the reply
}
