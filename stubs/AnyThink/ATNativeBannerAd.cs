// Stand-in for the AnyThink (TopOn) SDK's native banner entry point: no ad ever loads. Its listener type
// (ATNativeBannerAdListener) lives in the game's sources, so no listener is taken here.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATNativeBannerAd
    {
        public static readonly ATNativeBannerAd Instance = new ATNativeBannerAd();

        public void loadAd(string unitId, Dictionary<string, string> pairs)
        {
        }

        public bool adReady(string unitId)
        {
            return false;
        }

        public void showAd(string unitId, ATRect rect, Dictionary<string, string> pairs)
        {
        }

        public void removeAd(string unitId)
        {
        }
    }
}
