// Stand-in for the SmartIAP billing plug-in: no store can be had here, so every purchase answers unpaid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class SmartIAPListener
{
	// the error code a purchase answers: not 0, unpaid; only a test's own call may change it
	internal static int errorCode = 1;

	public static void DoPurchase(string sku, Action<string, int> callback)
	{
		callback(sku, errorCode);
	}
}
