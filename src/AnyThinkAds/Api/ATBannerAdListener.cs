/*
 * Callbacks a banner ad client raises, each keyed by the ad unit id: load result, impression,
 * click, auto-refresh outcome, and close events.
 */
namespace AnyThinkAds.Api {
	public interface ATBannerAdListener {

		void onAdLoad (string unitId);
		void onAdLoadFail (string unitId, string code, string message);
		void onAdImpress (string unitId);
		void onAdClick (string unitId);

		void onAdAutoRefresh (string unitId);
		void onAdAutoRefreshFail (string unitId, string code, string message);

		void onAdClose (string unitId);
		void onAdCloseButtonTapped (string unitId);
	}

}
