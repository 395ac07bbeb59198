// Stand-in for the AnyThink (TopOn) SDK's banner entry point: no ad ever loads, so showing displays nothing. Its
// listener type (ATBannerAdListener) lives in the game's sources, so no listener is taken here.
using System.Collections.Generic;

namespace AnyThinkAds.Api
{
    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        public void loadBannerAd(string unitId, Dictionary<string, string> pairs)
        {
        }

        public void showBannerAd(string unitId, ATRect rect)
        {
        }
    }
}
