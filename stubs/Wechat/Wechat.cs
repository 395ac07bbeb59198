// Stand-in for the WeChat SDK bridge: no WeChat app is involved; each call answers through the
// registered listener a frame later with made-up local values.
using System;
using System.Collections.Generic;

public class WechatResponse {
    public bool isSuccess;
    public string code;
    public string accessToken;
    public string refreshToken;
    public string openid;
    public string nickname;
    public string headimgurl;
    public string unionid;
}

public interface IWechatListener {
    void OnAuthorizeResult(WechatResponse response);
    void OnAccessToken(WechatResponse response);
    void OnUserInfo(WechatResponse response);
}

public interface IWechatClient {
    void Initialize(string appId, string appSecret);
    void SetListener(IWechatListener listener);
    void Authorize();
    void ExchangeAccessToken(string code);
    void GetUserInfo(string accessToken, string openid);
}

public static class WechatClientFactory {
    public static IWechatClient BuildWechatClient() {
        return new StandInWechatClient();
    }

    private class StandInWechatClient : IWechatClient {
        private IWechatListener _listener;
        private List<Action> _pending = new List<Action>();

        public StandInWechatClient() {
            UnityEngine.StandIn.OnFrame += Deliver;
            UnityEngine.StandIn.OnReset += Drop;
        }

        // The scene is gone after a reset: this link goes with it.
        private void Drop() {
            UnityEngine.StandIn.OnFrame -= Deliver;
            UnityEngine.StandIn.OnReset -= Drop;
        }

        private void Deliver() {
            List<Action> ready = _pending;
            _pending = new List<Action>();
            foreach (Action answer in ready) {
                answer();
            }
        }

        public void Initialize(string appId, string appSecret) {
            // No WeChat app to register with.
        }

        public void SetListener(IWechatListener listener) {
            _listener = listener;
        }

        public void Authorize() {
            WechatResponse response = new WechatResponse { isSuccess = true, code = "local-code" };
            _pending.Add(() => _listener.OnAuthorizeResult(response));
        }

        public void ExchangeAccessToken(string code) {
            WechatResponse response = new WechatResponse {
                isSuccess = true, accessToken = "local-wx-token", refreshToken = "local-wx-refresh", openid = "local-openid"
            };
            _pending.Add(() => _listener.OnAccessToken(response));
        }

        public void GetUserInfo(string accessToken, string openid) {
            WechatResponse response = new WechatResponse {
                isSuccess = true, openid = openid, nickname = "微信用户", headimgurl = "", unionid = "local-unionid"
            };
            _pending.Add(() => _listener.OnUserInfo(response));
        }
    }
}
