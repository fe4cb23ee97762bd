// Stand-in for the Facebook SDK for Unity, sign-in only: Init calls back at once; a login signs in a local test
// user (its id from the environment variable FB_USER_ID, else a fixed one) and calls back; the access token carries that id.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result);

	public interface ILoginResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			AccessToken.CurrentAccessToken = new AccessToken { UserId = Environment.GetEnvironmentVariable("FB_USER_ID") ?? "100000000000001" };
			callback(new LoginResult());
		}

		class LoginResult : ILoginResult
		{
		}
	}
}

// only imported by the game
namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
