using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The city map (P1-P6), the hot cash's burn timer and the intro video (L7).
public class MapTests
{
	[Fact]
	public void HotCashBurnsAnHourAfterItWasGot()
	{
		DateTime now = DateTime.UtcNow;
		Account a = new Account { HotCash = 1000, HotCashTime = now.AddMinutes(-10) };
		Assert.Equal(3000, Rules.BurnTime(a, now));
		Assert.Equal(0, Rules.BurnTime(a, now.AddHours(2)));
		a.HotCash = 0;
		Assert.Equal(0, Rules.BurnTime(a, now));
	}
}
