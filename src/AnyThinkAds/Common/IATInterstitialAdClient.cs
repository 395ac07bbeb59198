namespace AnyThinkAds.Common {

	using AnyThinkAds.Api;

	/// <summary>
	/// Every call except setListener is keyed by unitId, while the listener is set once for the
	/// whole client.
	/// </summary>
	public interface IATInterstitialAdClient {
		/// <summary>
		/// 加载插屏广告
		/// </summary>
		/// <param name="unitId">插屏广告的广告位ID</param>
		void loadInterstitialAd(string unitId, string mapJson);

		/// <summary>
		/// 设置广告状态回调接口
		/// </summary>
		/// <param name="listener">回调接口实例</param>
		void setListener(ATInterstitialAdListener listener);

		/// <summary>
		/// 广告是否加载就绪可以播放
		/// </summary>
		/// <param name="unitId">广告位ID</param>
		/// <returns>就绪结果</returns>
		bool hasInterstitialAdReady(string unitId);

		/// <summary>
		/// 播放插屏广告
		/// </summary>
		/// <param name="unitId">广告位ID</param>
		void showInterstitialAd(string unitId);

		/// <summary>
		/// 清理插屏广告
		/// </summary>
		/// <param name="unitId">广告位ID</param>
		void cleanCache(string unitId);
	}


}
