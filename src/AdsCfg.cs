/*
 * Chooses and builds the ads service from the environment's ads-provider-type value, with Demo as
 * the default passed to the parse. env must be set before Initialize, because Initialize reads it.
 * A TopOn manager is given the environment and initialized before it becomes the service.
 */
using UnityEngine;

public class AdsCfg
{
    private Mmo.IEnvironment _env;

    public Mmo.IEnvironment env
    {
        get => _env;
        set => _env = value;
    }

    public AdsServiceLike adsService { get; private set; }

    public void Initialize()
    {
        var providerType = Mmo.EnumUtils.Parse(_env["ads-provider-type"], AdsProvider.Demo);
        Debug.LogFormat("[Ads] using provider: {0}", new object[]
        {
            providerType
        });
        AdsServiceLike service = null;
        if (providerType == AdsProvider.Demo)
        {
            service = new DemoAdsService();
        }
        else if(providerType == AdsProvider.TopOn)
        {
            var advertising = new ToponAdManager();
            advertising.environment = env;
            advertising.Initialize();
            service = advertising;
        }
        else
        {
            // Any other provider value stops startup here, and adsService stays null.
            throw new System.Exception(string.Format("Not found AdsProvider {0}", providerType));
        }

        adsService = service;
    }
}
