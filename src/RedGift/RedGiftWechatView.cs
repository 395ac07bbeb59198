/*
 * Social account panel that asks for authorisation and shows the linked profile's nickname and
 * avatar. The connect button sends SocialAuthorizeReq, and when connection info comes back the
 * mediator calls SetNickname and SetImageUrl, which downloads the avatar in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class RedGiftWechatView : RedGiftBaseView
    {
        public Button ConnectButton;
        public Image HeadImage;
        public Text NicknameText;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            ConnectButton.onClick.AddListener(OnConnectButtonClick);
        }

        private void OnConnectButtonClick()
        {
            contextDispatcher.Dispatch(RedGiftEvents.SocialAuthorizeReq, "7");
        }

        public void SetImageUrl(string imageUrl)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so while hidden the avatar
            // is skipped; the nickname is still set.
            if (!gameObject.activeSelf)
            {
                return;
            }

            StartCoroutine(LoadImage(imageUrl));
        }

        private IEnumerator LoadImage(string imageUrl)
        {
            WWW www = new WWW(imageUrl);
            // Yielding the WWW object waits until the download finishes.
            yield return www;
            // The sprite is replaced only when there was no download error; on failure the old
            // image stays.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                Texture2D tex = www.texture;
                // The sprite covers the whole texture with its pivot at the centre, since
                // Vector2.one / 2 is (0.5, 0.5).
                HeadImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one / 2);
            }
        }

        public void SetNickname(string displayName)
        {
            NicknameText.text = displayName;
        }
    }
}
