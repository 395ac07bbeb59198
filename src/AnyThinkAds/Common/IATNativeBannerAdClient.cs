/*
 * Contract for a native banner ad client: load a unit with JSON options, check readiness, show it
 * in a rect, remove it.
 */
namespace AnyThinkAds.Common {
	using System.Collections.Generic;
	using AnyThinkAds.Api;

	public interface IATNativeBannerAdClient {

		void loadAd(string unitId, string mapJson);

		bool adReady(string unitId);

		void setListener(ATNativeBannerAdListener listener);

		void showAd(string unitId, ATRect rect, Dictionary<string, string> pairs);

		void removeAd(string unitId);
	}
}
