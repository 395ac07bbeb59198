namespace AnyThinkAds.Api {
	/// <summary>
	/// initFail gives only a message string, with no code as the ad listeners have.
	/// </summary>
	public interface ATSDKInitListener {

		/// <summary>
		/// init success
		/// </summary>
		void initSuccess();

		/// <summary>
		/// init fail
		/// </summary>
		/// <param name="message">error message</param>
		void initFail(string message);
	}

}
