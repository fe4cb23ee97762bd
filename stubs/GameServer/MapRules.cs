// Stand-in for the Project Heist game server: the map's rules and the hot cash's burn time.
using System;

public static partial class Rules
{
	// Rule: hot cash burns an hour after it was got (hotcash_time); BURN_TIME tells the seconds left,
	// 0 once it has burnt or when the account holds none.
	public static readonly TimeSpan HotCashLife = TimeSpan.FromHours (1);

	public static int BurnTime (Account a, DateTime now)
	{
		if (a.HotCash <= 0)
			return 0;
		return Math.Max (0, (int)(a.HotCashTime + HotCashLife - now).TotalSeconds);
	}
}
