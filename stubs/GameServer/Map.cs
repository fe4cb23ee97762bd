// Stand-in for the Project Heist game server: the map's requests (the hood shops' numbers, the trip kept) and the hot cash's burn time.
using System;
using System.Globalization;
using System.Text.Json.Nodes;

public partial class GameServer
{
	private static JsonObject BurnTime (Account a, DateTime now)
	{
		JsonObject r = Reply ("BURN_TIME_OK");
		r ["time"] = Rules.BurnTime (a, now);
		return r;
	}

	private JsonObject ShopInfo (Account a, JsonObject req, DateTime now)
	{
		int shopId = Int (req, "shopid", 0);
		JsonObject r = Reply ("GET_SHOP_INFO_OK");
		r ["playable_tickets"] = Rules.PlayableTickets (a, shopId, now);
		r ["robbable_players"] = Rules.RobbablePlayers (state, a, shopId);
		return r;
	}

	// SET_MAPDATA: the trip under way (GET_MAPDATA gives it back); a field missing keeps its value.
	private JsonObject SetMapData (Account a, JsonObject req)
	{
		a.MapStartId = Int (req, "start_loc_id", a.MapStartId);
		a.MapEndId = Int (req, "end_loc_id", a.MapEndId);
		a.PosX = Float (req, "pos_x", a.PosX);
		a.PosY = Float (req, "pos_y", a.PosY);
		a.PosZ = Float (req, "pos_z", a.PosZ);
		a.MapStartTime = Date (req, "start_time", a.MapStartTime);
		a.MapEndTime = Date (req, "end_time", a.MapEndTime);
		Save ();
		return Reply ("SET_MAPDATA_OK");
	}

	private static float Float (JsonObject j, string key, float old)
	{
		double d;
		if (double.TryParse (Str (j, key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			return (float)d;
		return old;
	}
}
