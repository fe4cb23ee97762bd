// Stand-in for the Unity Ads service: no ads can be had here, so an ad is always ready and each one
// shown is watched to the end, reported to its callback on the next frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			Engine.NextFrame(() => options.resultCallback(ShowResult.Finished));
		}
	}
}
