// Starts the game server stand-in on a free loopback port and the game through the Player's own setup and
// scene table, gives commands as the Player does, and runs frames until what is awaited is seen.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
	public readonly GameServer server;
	readonly string prefs = Path.GetTempFileName();

	public Harness(string stateFile = null)
	{
		// port 0 lets the system pick a free loopback port, and the probe is stopped again so the
		// server can listen on it
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new GameServer(port, stateFile);
		server.Start();
		// set before the Player starts; Restart keeps the same file and Dispose deletes it
		Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
		Player.Start("ws://127.0.0.1:" + port);
		Until(() => Scene == "scn_tutorial");
	}

	public void Dispose()
	{
		server.Stop();
		File.Delete(prefs);
		// set back to 1 after each test, the value under which a test purchase stays unpaid, so a
		// test that sets 0 leaves no paid purchases for the next one
		SmartIAPListener.errorCode = 1;
	}

	public static string Scene
	{
		get { return Application.loadedLevelName; }
	}

	public static PlayerData Data
	{
		get { return GameManager.Instance.playerData; }
	}

	public void Do(string command)
	{
		Assert.True(Player.Execute(command));
	}

	// what the Player's show prints
	public string Show(string name)
	{
		return Printed("show " + name);
	}

	// what a command prints
	public string Printed(string command)
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		Do(command);
		Console.SetOut(console);
		return output.ToString();
	}

	public void Until(Func<bool> seen, float seconds = 20f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		// seen is asked once more after the deadline, so a condition first met on the last frame
		// still passes
		while (!seen() && DateTime.UtcNow < end) {
			Player.Frame();
			Thread.Sleep(5);
		}
		Assert.True(seen(), "not seen in " + seconds + " s");
	}

	// frames for a while, for replies that must not change anything
	public void Frames(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end) {
			Player.Frame();
			Thread.Sleep(5);
		}
	}

	public static GameObject Object(string name)
	{
		return Player.Object(name);
	}

	public static string Text(string name)
	{
		return Object(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	// a new player picks a name and arrives on the home screen, whose requests are then answered
	public void Register(string name)
	{
		Do("type RegisterUser.field " + name);
		Do("click RegisterUser.OnBtnDoneClick");
		Until(() => Scene == "scn_home" && Data.Username == name);
		Frames(0.5f);
	}

	public void LogIn(string name, string password)
	{
		Do("load START_SCENE");
		Until(() => Player.Script("Login") != null);
		Do("type Login.username " + name);
		Do("type Login.password " + password);
		Do("click Login.OnBtnLoginClick");
		Until(() => Scene == "scn_home" && Data.Username == name);
		Frames(0.5f);
	}

	// an item the account holds on the server, got now
	public static AccountItem Give(Account a, ItemSubType subtype)
	{
		// ids start at 900 and grow with the account's item count, e.g. the third item given to an
		// empty account gets 902
		AccountItem item = new AccountItem { ItemId = 900 + a.Items.Count, ItemType = Rules.ItemTypeOf((int)subtype), ItemSubtype = (int)subtype };
		// a due time of now means a financed item is due at once unless the test moves it
		item.BuyTime = item.FinanceTime = item.NextDueTime = DateTime.UtcNow;
		a.Items.Add(item);
		return item;
	}

	// the Player started again on the same server and PlayerPrefs: a second start, or a second device
	public void Restart()
	{
		// same port, so the accounts made before the restart are still on the server
		Player.Start("ws://127.0.0.1:" + server.Port);
		Until(() => Scene == "scn_tutorial");
	}
}
