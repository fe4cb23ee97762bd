// Stand-in for the Project Heist game server: the gas stations' requests (scratch-off tickets, robberies; the ATM and gas
// go by SET_DATA), and what a robbery sends to the other player's connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public partial class GameConnection
{
	internal WebSocket Socket;
}

public partial class GameServer
{
	private List<Robbery> robberies = new List<Robbery> ();
	private Timer robberyTimer;

	// sends on that connection, one message at a time on a socket; a connection gone is let be
	private void Send (GameConnection conn, JsonObject message)
	{
		lock (conn.Socket) {
			try {
				conn.Socket.SendAsync (new ArraySegment<byte> (Encoding.UTF8.GetBytes (message.ToJsonString ())), WebSocketMessageType.Text, true, CancellationToken.None).Wait ();
			} catch (Exception) {
			}
		}
	}

	// to every connection of that player
	private void Push (Account a, JsonObject message)
	{
		foreach (GameConnection conn in connections.Where (c => c.Account == a).ToList ())
			Send (conn, message);
	}

	private JsonObject ScratchOffs ()
	{
		JsonArray list = new JsonArray ();
		foreach (ScratchOff t in Rules.ScratchOffs) {
			list.Add (new JsonObject {
				["ticketid"] = t.TicketId, ["itemid"] = t.ItemId, ["hood"] = t.Hood, ["shopid"] = t.ShopId, ["price"] = t.Price,
				["common_prize"] = t.CommonPrize, ["grand_prize"] = t.GrandPrize, ["chances"] = t.Chances
			});
		}
		JsonObject r = Reply ("GET_SCRATCHOFFS_OK");
		r ["scratchoffs"] = list;
		return r;
	}

	private JsonObject ShopTickets (Account a, int shopId, DateTime now)
	{
		JsonArray list = new JsonArray ();
		foreach (ScratchOff t in Rules.ScratchOffs.Where (t => t.ShopId == shopId)) {
			DateTime played;
			a.TicketPlayTime.TryGetValue (t.TicketId, out played);
			int left = Rules.TicketTimeLeft (a, t.TicketId, now);
			list.Add (new JsonObject { ["ticketid"] = t.TicketId, ["isPlayable"] = left == 0, ["playtime"] = Date (played), ["timeLeft"] = left });
		}
		JsonObject r = Reply ("GET_SHOP_TICKET_LIST_OK");
		r ["tickets"] = list;
		return r;
	}

	// no reply when it can't be played: the client has no error for it
	private JsonObject PlayScratchOff (Account a, int ticketId, DateTime now)
	{
		ScratchOff t = Rules.ScratchOffs.FirstOrDefault (x => x.TicketId == ticketId);
		(int money, int item)? won = t == null ? null : Rules.PlayScratchOff (state, a, t, now, random);
		if (won == null)
			return null;
		Save ();
		JsonObject r = Reply ("PLAY_SCRATCHOFF_OK");
		r ["did_win_money"] = won.Value.money > 0;
		r ["did_win_item"] = won.Value.item > 0;
		r ["possible_item"] = t.ItemId;
		r ["item_sub_type"] = won.Value.item;
		r ["money_amount_won"] = won.Value.money;
		return r;
	}

	// Rule: a ticket is restocked at once (the client asks when its countdown ends, or for a video watched), and the shop's
	// list is sent again, since the client cleared its own on asking.
	private JsonObject ReplenishTicket (Account a, int shopId, int ticketId, DateTime now)
	{
		a.TicketPlayTime.Remove (ticketId);
		Save ();
		return ShopTickets (a, shopId, now);
	}

	private JsonObject RobberyStart (Account a, int victimId)
	{
		Account victim = state.Accounts.Find (x => x.PlayerId == victimId);
		if (victim == null || !Rules.CanRob (a, victim, connections.Exists (c => c.Account == victim), robberies)) {
			JsonObject error = Reply ("ROBBERY_START_ERROR");
			error ["message"] = "This player can't be robbed";
			return error;
		}
		robberies.Add (Rules.StartRobbery (a, victim));
		if (robberyTimer == null)
			robberyTimer = new Timer (OnRobberyTime, null, 1000, 1000);
		Push (victim, Robber ("BEING_ROBBED", a));
		return Robber ("ROBBERY_START_OK", a);
	}

	// the robber, as the robbed panel shows him: his mask and gun are those he has equipped
	private static JsonObject Robber (string type, Account robber)
	{
		JsonObject r = Reply (type);
		r ["robber_name"] = robber.Username;
		r ["robber_accuracy"] = (int)robber.Accuracy;
		r ["robber_maskid"] = Equipped (robber, 4);
		r ["robber_gun_id"] = Equipped (robber, 3);
		r ["robber_level"] = robber.Level;
		return r;
	}

	private static int Equipped (Account a, int itemType)
	{
		AccountItem item = a.Items.Find (i => i.IsEquipped && i.ItemType == itemType);
		return item == null ? 0 : item.ItemSubtype;
	}

	// every second: the police arrive, or a tick; a robbery that ran out ends
	private void OnRobberyTime (object unused)
	{
		lock (stateLock) {
			DateTime now = Now ();
			foreach (Robbery r in robberies.ToList ()) {
				if (r.PoliceCalled != null && now >= r.PoliceCalled + Rules.PoliceDelay) {
					robberies.Remove (r);
					Rules.PoliceArrive (r);
					Push (r.Victim, Reply ("POLICE_ARRIVED"));
					Push (r.Robber, Reply ("POLICE_CAUGHT"));
					continue;
				}
				bool over = Rules.RobberyTick (r);
				Push (r.Robber, Message ("ROBBERY_TICK", "money_taken", r.Taken));
				Push (r.Victim, Message ("ROBBERY_TICK_VICTIM", "money_taken", r.Taken));
				if (over) {
					robberies.Remove (r);
					Push (r.Robber, Message ("ROBBERY_END", "message", "You got away with $" + r.Taken));
					Push (r.Victim, Message ("ROBBERY_END", "message", r.Robber.Username + " got away with $" + r.Taken));
				}
			}
			Save ();
			if (robberies.Count == 0) {
				robberyTimer.Dispose ();
				robberyTimer = null;
			}
		}
	}

	private static JsonObject Message (string type, string key, JsonNode value)
	{
		JsonObject r = Reply (type);
		r [key] = value;
		return r;
	}

	// the victim's gunfight: his reply, and the shootout's for the robber (code 1 he lost, 2 he won)
	private JsonObject Gunfight (Account a)
	{
		Robbery r = robberies.Find (x => x.Victim == a);
		if (r == null)
			return null;
		robberies.Remove (r);
		bool won = Rules.Gunfight (r);
		Save ();
		JsonObject shootout = Message ("ROBBERY_SHOOTOUT", "message", won ? a.Username + " won the gunfight" : "You won the gunfight");
		shootout ["code"] = won ? 1 : 2;
		Push (r.Robber, shootout);
		return Message (won ? "GUNFIGHT_WON" : "GUNFIGHT_LOST", "your_accuracy_diff", (int)(a.Accuracy - r.Robber.Accuracy));
	}

	private JsonObject CallPolice (Account a, DateTime now)
	{
		Robbery r = robberies.Find (x => x.Victim == a);
		if (r == null)
			return null;
		r.PoliceCalled = now;
		Push (r.Robber, Message ("ROBBERY_POLICE_WAS_CALLED", "message", "The police are coming"));
		return Reply ("ROBBERY_CALL_POLICE_OK");
	}

	private JsonObject RobberyLeave (Account a)
	{
		Robbery r = robberies.Find (x => x.Robber == a);
		if (r == null)
			return null;
		robberies.Remove (r);
		Push (r.Victim, Message ("ROBBER_LEFT", "message", a.Username + " left with $" + r.Taken));
		return null;
	}
}
