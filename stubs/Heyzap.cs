// Stand-in for the Heyzap ads SDK: a fetched rewarded ad is "shown" by printing, and its
// listener hears on the next frame that it was watched to the end. Interstitials are printed.
using UnityEngine;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static void Start(string publisherId, int flags) { }
	}

	public static class HZIncentivizedAd
	{
		public delegate void AdDisplayListener(string adState, string adTag);

		static bool available;
		static AdDisplayListener listener;

		public static void Fetch() => available = true;

		public static bool IsAvailable() => available;

		public static void Show()
		{
			if (!available)
				return;
			available = false;
			Debug.Log("Heyzap: incentivized ad shown");
			// The listener is read when the result arrives, so one set after Show still hears it.
			Engine.Later(() => listener?.Invoke("incentivized_result_complete", "default"));
		}

		public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
	}

	public static class HZInterstitialAd
	{
		public static void Show() => Debug.Log("Heyzap: interstitial ad shown");
	}
}
