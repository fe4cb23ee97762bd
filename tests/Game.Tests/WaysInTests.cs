/*
 * tests ways into the game other than a fresh register: restarting with stored PlayerPrefs,
 * signing in with Facebook, linking by another account's code, losing the server, and bad replies.
 * Each test changes the client's stored data, the server, or the client itself, then waits for the
 * scene and player data that follow. A login ends on scn_home with the account's data; a refused
 * or lost one goes back to scn_tutorial.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine;
using WebSocketSharp;
using Xunit;

// L3-L6: a stored login, Facebook, linking a device, and a lost connection.
public class WaysInTests
{
	[Fact]
	public void AStoredLoginLogsInByItselfAndTwiceAtOnceIsADuplicate()
	{
		using (Harness game = new Harness()) {
			game.Register("alice");
			GameManager.Instance.server.Close();	// the first start quits
			// the restarted client still has alice's stored name and code, so it logs in with no
			// clicks.
			game.Restart();
			game.Until(() => Harness.Scene == "scn_home" && Harness.Data.Username == "alice");

			game.Restart();		// a second start while that one plays
			// alice is still playing, so the server refuses this login as a duplicate.
			game.Until(() => Harness.Object("duplicatePanel").activeSelf);
			RegisterUser first = (RegisterUser)Player.Script("RegisterUser");
			game.Do("click RegisterUser.QuitGame");
			// QuitGame reloads the tutorial; a new RegisterUser script, not the one that showed
			// the panel, shows the reload has happened, with the stored name and code gone.
			game.Until(() => Player.Script("RegisterUser") != first && Player.Script("RegisterUser") != null);
			Assert.Equal("scn_tutorial", Harness.Scene);
			Assert.False(PlayerPrefs.HasKey("UserName"));
			Assert.False(PlayerPrefs.HasKey("access_code"));
		}
	}

	[Fact]
	public void FacebookSignsInTheTestUserAndATypedNameNamesTheAccount()
	{
		using (Harness game = new Harness()) {
			game.Do("load START_SCENE");
			game.Until(() => Player.Script("Login") != null);
			game.Do("click FacebookLogin.SetActive true");
			// the first sign-in makes an account under the Facebook user id.
			game.Until(() => Harness.Scene == "scn_home" && Harness.Data.FacebokID != "");
			string fbId = AccessToken.CurrentAccessToken.UserId;
			Assert.Equal(fbId, Harness.Data.FacebokID);
			int playerId = game.server.FindAccount(fbId).PlayerId;

			game.Do("load START_SCENE");
			game.Until(() => Player.Script("Login") != null);
			game.Do("click FacebookLogin.SetActive true");
			Player.Frame();		// LoginManager starts and signs in; the name is typed before the reply
			game.Do("type Login.fbUserName frank");
			game.Do("click Login.OnBtnEnterUsername");
			game.Until(() => Harness.Scene == "scn_home" && Harness.Data.Username == "frank");
			Assert.Equal(playerId, Harness.Data.PlayerID);
			// the typed name renames that same account: it keeps its player id and Facebook id.
			Assert.Equal(fbId, game.server.FindAccount("frank").FacebookId);
		}
	}

	[Fact]
	public void LinkingWithAnotherAccountsCodeLogsInAsThatAccount()
	{
		using (Harness game = new Harness()) {
			game.Register("dora");
			string code = game.server.FindAccount("dora").AccessCode;
			GameManager.Instance.server.Close();
			PlayerPrefs.DeleteAll();	// another device
			game.Restart();
			game.Until(() => Player.Script("RegisterUser") != null);
			game.Do("click RegisterUser.OnBtnReturnPlayer");
			game.Do("click RegisterUser.OnBtnLinkDevice");
			// the code with a 1 put in front is not dora's: the scene and the code panel stay.
			game.Do("type RegisterUser.oldCodeField 1" + code);
			game.Do("click RegisterUser.LinkOldDevice");
			game.Frames(1f);
			Assert.Equal("scn_tutorial", Harness.Scene);
			Assert.True(Harness.Object("RegisterCodePanel").activeSelf);

			game.Do("type RegisterUser.oldCodeField " + code);
			game.Do("click RegisterUser.LinkOldDevice");
			game.Until(() => Harness.Scene == "scn_home" && Harness.Data.Username == "dora");
			Assert.Equal(code, PlayerPrefs.GetString("access_code"));
		}
	}

	[Fact]
	public void ALostServerShowsConnectionLostAndItsReturnLogsBackIn()
	{
		// the server keeps its accounts in this file, so a second server on the same port can load
		// erin again.
		string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		using (Harness game = new Harness(file)) {
			game.Register("erin");
			game.server.Stop();
			game.Until(() => GameObject.Find("ConnectionLostCanvas") != null);
			Assert.NotNull(GameObject.Find("ConnectionLostCanvas").GetComponent<ConnectionLost>());
			game.Until(() => Harness.Scene == "scn_tutorial");

			GameServer back = new GameServer(game.server.Port, file);
			back.Start();
			try {
				game.Until(() => Harness.Scene == "scn_home" && GameObject.Find("ConnectionLostCanvas") == null);
				Assert.Equal(back.FindAccount("erin").PlayerId, Harness.Data.PlayerID);
			} finally {
				back.Stop();
				File.Delete(file);
			}
		}
	}

	[Fact]
	public void AReplyTheClientCantReadIsDroppedAndTheNextAreHandled()
	{
		using (Harness game = new Harness()) {
			game.Register("hank");
			// a map reply with an empty date, then a colour piece reply, both in one frame's queue, handed over as
			// websocket-sharp hands over a message
			Type args = typeof(MessageEventArgs);
			// MessageEventArgs has no public constructor, so it is built by reflection from the
			// text opcode and the reply's UTF-8 bytes.
			object text = Enum.ToObject(args.Assembly.GetType("WebSocketSharp.Opcode"), 1);
			foreach (string reply in new[] { "{\"type\":\"GET_MAPDATA_OK\",\"start_time\":\"\"}", "{\"type\":\"GET_COLORPIECE_OK\",\"blue\":2}" })
				GameManager.Instance.server.OnMessage(null, (MessageEventArgs)Activator.CreateInstance(args, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { text, Encoding.UTF8.GetBytes(reply) }, null));
			// the colour reply reaching bluePieces shows the unreadable map reply did not stop the
			// queue.
			game.Until(() => GameManager.Instance.bluePieces == 2, 5f);
			// the map reply is not handled again: the next replies still come through
			Harness.Data.WalletAmount = 0;
			game.Do("click Server.GetData");
			game.Until(() => Harness.Data.WalletAmount == 10000, 5f);
		}
	}

	[Fact]
	public void AStaleStoredCodeFails()
	{
		using (Harness game = new Harness()) {
			game.Register("gus");
			GameManager.Instance.server.Close();
			// the stored code is replaced by "1" before the restart; the login fails and the
			// tutorial stays with SuccesText hidden.
			PlayerPrefs.SetString("access_code", "1");
			game.Restart();
			game.Frames(1.5f);
			Assert.Equal("scn_tutorial", Harness.Scene);
			Assert.False(Harness.Object("SuccesText").activeSelf);
		}
	}
}
