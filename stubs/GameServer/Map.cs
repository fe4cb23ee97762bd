// Stand-in for the Project Heist game server: the map's requests (the hood shops' numbers, the trip kept) and the hot cash's burn time.
using System;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private static JsonObject BurnTime (Account a, DateTime now)
	{
		JsonObject r = Reply ("BURN_TIME_OK");
		r ["time"] = Rules.BurnTime (a, now);
		return r;
	}
}
