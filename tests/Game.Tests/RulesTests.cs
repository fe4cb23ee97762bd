using System;
using UnityEngine;
using Xunit;

// The rules the jobs rest on, without a server: the home screen's accuracy target.
public class RulesTests
{
	[Fact]
	public void TheAccuracyTargetFollowsTheLevel()
	{
		// Runs without a harness or server. The handler is called directly with the player data
		// set by hand.
		Engine.Reset();
		GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
		HomeScreen home = new GameObject("HomeScreen").AddComponent<HomeScreen>();
		gm.playerData.Accuracy = 35;
		// Targets for levels 1 to 5.
		string[] targets = { "40", "50", "60", "70", "75" };
		for (int level = 1; level <= 5; level++) {
			gm.playerData.Level = level;
			home.OnGetDataOk(null, EventArgs.Empty);
			Assert.Equal("35/" + targets[level - 1] + "%", home.homeScreenAcurracyDisplayText.text);
		}
	}
}
