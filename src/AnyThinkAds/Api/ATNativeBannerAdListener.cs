/*
 * Callbacks for native banner ads, keyed by unit id: load result, impression, click, auto-refresh
 * success or failure, and close-button click.
 */
namespace AnyThinkAds.Api {
	public interface ATNativeBannerAdListener {
		void onAdLoaded (string unitId);
		void onAdLoadFail (string unitId, string code, string message);

		void onAdImpressed (string unitId);
		void onAdClicked (string unitId);

		void onAdAutoRefresh (string unitId);
		void onAdAutoRefreshFailure (string unitId, string code, string message);
		void onAdCloseButtonClicked (string unitId);
	}
}
