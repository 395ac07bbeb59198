// Stand-in for the AnyThink (TopOn) SDK's rewarded video entry point and its listener: no ad ever loads; a load is
// answered with onRewardedVideoAdLoadFail.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdLoadFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayStart(string unitId);
        void onReward(string unitId);
        void onRewardedVideoAdPlayClosed(string unitId);
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        private ATRewardedVideoListener _listener;

        public void setListener(ATRewardedVideoListener listener)
        {
            _listener = listener;
        }

        public void loadVideoAd(string unitId, Dictionary<string, string> pairs)
        {
            if (_listener != null)
            {
                _listener.onRewardedVideoAdLoadFail(unitId, "-1", "no fill (stand-in)");
            }
        }

        public bool hasAdReady(string unitId)
        {
            return false;
        }

        /// <summary>Nothing is ever ready, so nothing plays.</summary>
        public void showAd(string unitId)
        {
        }
    }
}
