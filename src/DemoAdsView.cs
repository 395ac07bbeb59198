/// <summary>
/// Demo 广告面板, registered at PanelKeys.DemoAds. DemoAdsService plays its ads without opening it.
/// </summary>
public class DemoAdsView : Panel
{
}
