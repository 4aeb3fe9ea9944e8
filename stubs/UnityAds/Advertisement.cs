// Stand-in for Unity Ads (UnityEngine.Advertisements): after Initialize its zones are ready unless
// the host says otherwise, and a show ends at once with the result that the host chose.
using System;
using System.Collections.Generic;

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
		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get; private set; }

		static Advertisement()
		{
			Host.Resetting += () => isInitialized = false;
		}

		public static void Initialize(string appId, bool testMode)
		{
			isInitialized = true;
		}

		public static bool IsReady(string zoneId)
		{
			return isInitialized && !AdsHost.UnreadyZones.Contains(zoneId ?? string.Empty);
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			AdsHost.Shown.Add(zoneId);
			if (options != null && options.resultCallback != null)
			{
				options.resultCallback(IsReady(zoneId) ? AdsHost.Result : ShowResult.Failed);
			}
		}
	}

	/// <summary>Not Unity Ads API: what the host sets and reads of the ads the game shows.</summary>
	public static class AdsHost
	{
		public static readonly HashSet<string> UnreadyZones = new HashSet<string>();
		public static readonly List<string> Shown = new List<string>();
		public static ShowResult Result = ShowResult.Finished;

		static AdsHost()
		{
			Host.Resetting += () =>
			{
				UnreadyZones.Clear();
				Shown.Clear();
				Result = ShowResult.Finished;
			};
		}
	}
}
