// Stand-in for the AnyThink (TopOn) SDK's AnyThinkAds.Api.ATNativeItemProperty: only the type is used (ATNativeConfig fields).
namespace AnyThinkAds.Api
{
    public class ATNativeItemProperty
    {
    }
}
