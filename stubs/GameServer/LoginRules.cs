// Stand-in for the Project Heist game server: the rules of the other ways in and of the debug panel's requests.
using System;
using System.Collections.Generic;

public static partial class Rules
{
	// Rule: an account plays from one client at a time: a stored login of an account that another connected
	// client is logged in to is a duplicate.
	public static bool PlayingElsewhere (Account a, GameConnection conn, List<GameConnection> connections)
	{
		return connections.Exists (c => c != conn && c.Account == a);
	}

	// Rule: a Facebook id's account is made on first sight, named by the name sent, else by the id; a name sent
	// later renames it. No password: it logs in through Facebook.
	public static Account FacebookAccount (ServerState state, Account a, string fbId, string username, DateTime now, Random random)
	{
		if (a == null) {
			a = NewAccount (state, username ?? fbId, null, now, random);
			a.FacebookId = fbId;
		} else if (username != null) {
			a.Username = username;
		}
		return a;
	}

	// Rule: the players at a location are the accounts whose location id it is.
	public static List<Account> PlayersAt (ServerState state, int locationId)
	{
		return state.Accounts.FindAll (x => x.LocationId == locationId);
	}
}
