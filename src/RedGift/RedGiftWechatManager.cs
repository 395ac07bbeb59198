/*
 * Runs the social login chain used to connect an account. Authorize starts it; the nested listener
 * exchanges the returned code for an access token and then asks for user info. Finally it packs
 * the token and profile into a CsAccountConnectSocial with provider id "7" and dispatches it as
 * SocialConnectReq, which RedGiftManager sends to the server. Any failed step returns quietly, so
 * the chain just stops there.
 */
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace RedGift {
    public class RedGiftWechatManager  {
        private IWechatClient _wechatClient;
        private RedGiftWechatListener _listener;
        private WechatResponse _accessToken;
        private WechatResponse _userInfo;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public IEnvironment environment { get; set; }

        [PostConstruct]
        public void Initialize() {
            _wechatClient = WechatClientFactory.BuildWechatClient();
            // The app credentials come from the injected environment, which [PostConstruct]
            // guarantees is set before this runs.
            string appId = environment["social.wechat.app-id"];
            string appSecret = environment["social.wechat.app-secret"];
            _wechatClient.Initialize(appId, appSecret);
            // The listener keeps a back reference so it can reach the client, the stored responses
            // and the dispatcher.
            _listener = new RedGiftWechatListener(this);
            _wechatClient.SetListener(_listener);
        }

        public void Authorize() {
            _wechatClient.Authorize();
        }

        private class RedGiftWechatListener : IWechatListener {
            private RedGiftWechatManager _manager;

            public RedGiftWechatListener(RedGiftWechatManager manager) {
                _manager = manager;
            }

            public void OnAuthorizeResult(WechatResponse response) {
                UnityEngine.Debug.Log(string.Format("RedGift Wechat OnAuthorizeResult ${0}", response));
                if (!response.isSuccess) {
                    return;
                }
                // The authorization code is used only for this one exchange.
                _manager._wechatClient.ExchangeAccessToken(response.code);
            }

            public void OnAccessToken(WechatResponse response) {
                UnityEngine.Debug.Log(string.Format("RedGift Wechat OnAccessToken ${0}", response.isSuccess));
                if (!response.isSuccess) {
                    return;
                }
                // This is stored before GetUserInfo is called, because OnUserInfo reads its
                // tokens.
                _manager._accessToken = response;
                _manager._wechatClient.GetUserInfo(response.accessToken, response.openid);
            }

            public void OnUserInfo(WechatResponse response) {
                UnityEngine.Debug.Log(string.Format("RedGift Wechat OnUserInfo ${0}", response));
                if (!response.isSuccess) {
                    return;
                }
                _manager._userInfo = response;

                CsAccountConnectSocial data = new CsAccountConnectSocial();
                data.providerId = "7";
                // The tokens come from the access-token step, and the identity fields come from
                // the user info step.
                data.accessToken = _manager._accessToken.accessToken;
                data.refreshToken = _manager._accessToken.refreshToken;
                data.providerUserId = _manager._userInfo.openid;
                data.nickname = _manager._userInfo.nickname;
                data.imageUrl = _manager._userInfo.headimgurl;
                data.unionId = _manager._userInfo.unionid;
                _manager.dispatcher.Dispatch(RedGiftEvents.SocialConnectReq, data);
            }
        }
    }
}
