// Stand-in for the AnyThink (TopOn) SDK's AnyThinkAds.Api.ATSDKAPI: initialising does nothing.
namespace AnyThinkAds.Api
{
    public class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey)
        {
        }
    }
}
