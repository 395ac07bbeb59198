/*
 * Holds plain settings with defaults. hbType 2 selects the input-view exchange path.
 * runtimePlatform and versionName stay null until set, yet both are sent with every game options
 * request.
 */
namespace RedGift {
    public class RedGiftProperties {
        
        public int hbType { set; get; } = 2;
        
        public string providerAndroid {
            set; get;
        } = "60";

        public string providerIos {
            set; get;
        } = "61";

        public string ruleFileUrl {
            set; get;
        } = "https://game.example/privacy_policy/notice.html";

        public string gpvOptionGameId {
            set; get;
        } = "ball2k";

        public string runtimePlatform {
            set; get;
        }

        public string versionName {
            set; get;
        }
    }
}
