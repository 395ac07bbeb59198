// Stand-in for the AnyThink (TopOn) SDK's interstitial entry point and its listener: no ad ever loads; a load is
// answered with onInterstitialAdLoadFail.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdLoadFail(string unitId, string code, string message);
        void onInterstitialAdShow(string unitId);
        void onInterstitialAdClose(string unitId);
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        private ATInterstitialAdListener _listener;

        public void setListener(ATInterstitialAdListener listener)
        {
            _listener = listener;
        }

        public void loadInterstitialAd(string unitId, Dictionary<string, string> pairs)
        {
            if (_listener != null)
            {
                _listener.onInterstitialAdLoadFail(unitId, "-1", "no fill (stand-in)");
            }
        }

        public bool hasInterstitialAdReady(string unitId)
        {
            return false;
        }

        /// <summary>Nothing is ever ready, so nothing plays.</summary>
        public void showInterstitialAd(string unitId)
        {
        }
    }
}
