// Stand-in for the Unity Ads plug-in (UnityEngine.Advertisements), only the members the game calls.
// No ad network here: no video is ready unless a test's own call makes one ready with
// Advertisement.SetReady(placementId, true). Showing a ready video answers ShowResult.Finished at once
// (or the result a test set with SetShowResult); showing one that is not ready answers ShowResult.Failed.
using System;
using System.Collections.Generic;
using UnityEngine;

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
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static readonly HashSet<string> readyPlacements = new HashSet<string>();
		private static ShowResult showResult = ShowResult.Finished;

		// Videos shown so far, by placement (for tests).
		public static readonly List<string> Shown = new List<string>();

		// Test hook: makes a video ready (or not) for a placement.
		public static void SetReady(string placementId, bool ready)
		{
			if (ready)
				readyPlacements.Add(placementId);
			else
				readyPlacements.Remove(placementId);
		}

		// Test hook: the result that showing a ready video answers.
		public static void SetShowResult(ShowResult result)
		{
			showResult = result;
		}

		public static void Initialize(string appId, bool testModeEnabled)
		{
			Debug.Log("[Advertisement stand-in] initialized " + appId + (testModeEnabled ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId)
		{
			return placementId != null && readyPlacements.Contains(placementId);
		}

		public static void Show(string placementId, ShowOptions options)
		{
			var result = IsReady(placementId) ? showResult : ShowResult.Failed;
			if (result != ShowResult.Failed)
				Shown.Add(placementId);
			Debug.Log("[Advertisement stand-in] show " + placementId + " => " + result);
			// The callback runs before Show returns. Unity Ads calls it only after the video is
			// closed.
			if (options != null && options.resultCallback != null)
				options.resultCallback(result);
		}
	}
}
