/*
 * Initializes the Facebook SDK on Start and, once that succeeds, logs in with three read
 * permissions. The logged-in user's id is then passed to Login._instance.OnFbLogin. Each step runs
 * from the previous step's callback, so login can't begin before initialization. OnHideUnity
 * pauses game time while the SDK hides the game.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour
{

	void Start()
	{
		FB.Init(InitCallback, OnHideUnity);
	}

	/* Facebook Function */
	private void InitCallback()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp ();
			var perms = new List<string>(){"public_profile", "email", "user_friends"};
			FB.LogInWithReadPermissions(perms, AuthCallback);
		} else {
			Debug.Log ("Failed to Initialize the Facebook SDK");
		}
	}

	void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown) {
			// A timeScale of zero stops scaled time, pausing the game until it is shown again.
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	void AuthCallback(ILoginResult result)
	{
		// This checks FB.IsLoggedIn rather than the result, so a failed login also takes the else
		// branch.
		if (FB.IsLoggedIn) {
			var aToken = Facebook.Unity.AccessToken.CurrentAccessToken;
			Debug.Log(aToken.UserId);
			DoLotteryLogin(aToken.UserId);
		} else {
			Debug.Log ("User cancelled login");
		}
	}

	private void DoLotteryLogin(string userId){
		Login._instance.OnFbLogin ("test1",userId);
	}
}
