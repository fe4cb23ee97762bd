// Stand-in for the Project Heist game server: the other ways in (a stored login, Facebook, a linked device's code)
// and the debug panel's requests no other area answers.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

public partial class GameServer
{
	// the clients connected now
	private List<GameConnection> connections = new List<GameConnection> ();

	// REGISTERED_LOGIN {username, access_code}: the login a device keeps.
	private JsonObject RegisteredLogin (GameConnection conn, JsonObject req)
	{
		Account a = state.Accounts.Find (x => x.Username == Str (req, "username", "") && x.AccessCode == Str (req, "access_code", ""));
		if (a == null)
			return Reply ("LOGIN_ERROR");
		if (Rules.PlayingElsewhere (a, conn, connections))
			return Reply ("USER_DUPLICATET");
		return LoggedIn (conn, a);
	}

	// FACEBOOK_LOGIN {fb_Id[, username]}
	private JsonObject FacebookLogin (GameConnection conn, JsonObject req, DateTime now)
	{
		string fbId = Str (req, "fb_Id", "");
		string username = Str (req, "username", null);
		Account a = state.Accounts.Find (x => x.FacebookId == fbId);
		if (fbId == "" || (username != null && state.Accounts.Exists (x => x.Username == username && x != a)))
			return Reply ("LOGIN_ERROR");
		a = Rules.FacebookAccount (state, a, fbId, username, now, random);
		Save ();
		return LoggedIn (conn, a);
	}

	// VALIDATE_CODE {code}: an old device's access code
	private JsonObject ValidateCode (GameConnection conn, JsonObject req)
	{
		Account a = state.Accounts.Find (x => x.AccessCode == Str (req, "code", ""));
		if (a == null)
			return Reply ("LOGIN_ERROR");
		return LoggedIn (conn, a);
	}

	private static JsonObject LoggedIn (GameConnection conn, Account a)
	{
		conn.Account = a;
		JsonObject ok = Reply ("LOGIN_OK");
		ok ["access_code"] = a.AccessCode;
		return ok;
	}

	// GET_PLAYERS_AT {locationid}
	private JsonObject PlayersAt (JsonObject req)
	{
		JsonArray players = new JsonArray ();
		foreach (Account p in Rules.PlayersAt (state, Int (req, "locationid", 0)))
			players.Add (new JsonObject { ["playerid"] = p.PlayerId, ["username"] = p.Username, ["level"] = p.Level });
		JsonObject r = Reply ("GET_PLAYERS_AT_OK");
		r ["players"] = players;
		return r;
	}

	// DELETE_INVENTORY_ITEM {itemid}: the reply carries the whole inventory left
	private JsonObject DeleteInventoryItem (Account a, JsonObject req)
	{
		int itemId = Int (req, "itemid", 0);
		if (a.Items.RemoveAll (i => i.ItemId == itemId) == 0)
			return Reply ("DELETE_INVENTORY_ITEM_ERROR");
		Save ();
		JsonObject r = Inventory (a);
		r ["type"] = "DELETE_INVENTORY_ITEM_OK";
		return r;
	}
}
