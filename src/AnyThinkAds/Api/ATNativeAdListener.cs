/*
 * Callbacks for native ads, keyed by unit id: load outcome, impression, click, and the video's
 * start, end and progress.
 */
namespace AnyThinkAds.Api {
	public interface ATNativeAdListener {

		void onAdLoaded (string unitId);

		void onAdLoadFail (string unitId, string code, string message);

		void onAdImpressed (string unitId);
		void onAdClicked (string unitId);

		void onAdVideoStart (string unitId);
		void onAdVideoEnd (string unitId);
		void onAdVideoProgress (string unitId, int progress);

	}
}
