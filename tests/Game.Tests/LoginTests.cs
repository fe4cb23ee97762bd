/*
 * Tests the two ways into the game: registering a new player's name in the tutorial, and a
 * password login from START_SCENE. Each Harness brings its own server, so the same names can be
 * used in other files.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
	[Fact]
	public void NewPlayerPicksANameAndATakenNameFails()
	{
		using (Harness game = new Harness()) {
			game.Until(() => Harness.Scene == "scn_tutorial");
			game.Register("alice");
			Account alice = game.server.FindAccount("alice");
			// Registration stores the server's player id in the client and its access code in
			// PlayerPrefs.
			Assert.Equal(alice.PlayerId, Harness.Data.PlayerID);
			Assert.Equal(alice.AccessCode, PlayerPrefs.GetString("access_code"));

			PlayerPrefs.DeleteAll();	// another device, with no stored login
			game.Do("load scn_tutorial");
			game.Until(() => Harness.Scene == "scn_tutorial" && Player.Script("RegisterUser") != null);
			game.Do("type RegisterUser.field alice");
			game.Do("click RegisterUser.OnBtnDoneClick");
			// The server refuses the taken name: the failure text shows, the success text stays
			// hidden, the done button works again and the scene stays the same.
			game.Until(() => Harness.Object("FailureText").activeSelf);
			Assert.False(Harness.Object("SuccesText").activeSelf);
			Assert.True(((RegisterUser)Player.Script("RegisterUser")).DoneBtn.GetComponent<Button>().interactable);
			Assert.Equal("scn_tutorial", Harness.Scene);
		}
	}

	[Fact]
	public void PasswordLoginAndAWrongPassword()
	{
		using (Harness game = new Harness()) {
			game.Do("load START_SCENE");
			game.Until(() => Player.Script("Login") != null);
			game.Do("type Login.username bob");
			game.Do("type Login.password secret");
			game.Do("click Login.OnBtnLoginClick");
			game.Until(() => Harness.Scene == "scn_home" && Harness.Data.Username == "bob");
			// A login with a name the server does not know creates the account with the password
			// given.
			Assert.Equal("secret", game.server.FindAccount("bob").Password);

			game.Do("load START_SCENE");
			game.Until(() => Harness.Scene == "START_SCENE" && Player.Script("Login") != null);
			PlayerPrefs.SetInt("rememberMe", 1);
			Login first = (Login)Player.Script("Login");
			game.Do("type Login.username bob");
			game.Do("type Login.password other");
			game.Do("click Login.OnBtnLoginClick");
			// A wrong password reloads START_SCENE, so the scene name alone cannot show the
			// reload, but a new Login script can.
			game.Until(() => Player.Script("Login") != first && Player.Script("Login") != null);
			Assert.Equal("START_SCENE", Harness.Scene);
			// The failed login also resets rememberMe to 0.
			Assert.Equal("0", PlayerPrefs.GetString("rememberMe"));
		}
	}
}
