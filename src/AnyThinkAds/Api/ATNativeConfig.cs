namespace AnyThinkAds.Api {
	/// <summary>
	/// Object for configuring a SDK ad view
	/// </summary>
	public class ATNativeConfig {
		/// <summary>
		/// parent style, disable it for now
		/// </summary>
		public ATNativeItemProperty parentProperty;
		/// <summary>
		/// App Icon style
		/// </summary>
		public ATNativeItemProperty appIconProperty;
		/// <summary>
		/// main image style
		/// </summary>
		public ATNativeItemProperty mainImageProperty;
		/// <summary>
		/// ad title style
		/// </summary>
		public ATNativeItemProperty titleProperty;
		/// <summary>
		/// description style
		/// </summary>
		public ATNativeItemProperty descProperty;
		/// <summary>
		/// ad logo style
		/// </summary>
		public ATNativeItemProperty adLogoProperty;
		/// <summary>
		/// cta button style
		/// </summary>
		public ATNativeItemProperty ctaButtonProperty;

	}

}
