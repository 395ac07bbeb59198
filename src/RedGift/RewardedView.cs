/*
 * Popup showing the money just won and the new balance, with a button to go to the exchange popup.
 * Opening it turns off the camera effect and asks for a native ad placed over the NativeAd
 * placeholder; closing it turns the effect back on. The mediator sets both amounts right after
 * opening it.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class RewardedView : RedGiftBaseView
    {
        public Button ExchangeButton;
        public Button CloseButton;
        public Text RewardAmountText;
        public Text BalanceAmountText;
        public GameObject NativeAd;
        
        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            ExchangeButton.onClick.AddListener(OnExchangeButtonClick);
            CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

        /// <summary>
        /// Runs from Show after the object is active, so the placeholder's layout is in place when
        /// the ad rect is measured.
        /// </summary>
        protected override void OnOpen()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            ShowNativeAd();
        }

        protected override void OnClose()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        }
        
        public void ShowNativeAd()
        {
            // Needs an object tagged CanvasUI with a Canvas and a main camera; the placeholder
            // rect is converted into Android screen space for the ad request.
            var canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
            var clientRect = Mmo.GuiUtils.GetRectInCanvas(NativeAd.GetComponent<RectTransform>(), canvas, Camera.main, Mmo.GuiUtils.SpaceType.AndroidScreen);
            contextDispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, clientRect);
        }
        
        /// <summary>
        /// Sends only the hide request; the mediator also hides the ad when this view closes.
        /// </summary>
        public void HideNativeAd()
        {
            contextDispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
        }

        private void OnCloseButtonClick()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            Hide();
        }

        /// <summary>
        /// The popup stays open here; the mediator's exchange handler opens the exchange view and
        /// closes the others.
        /// </summary>
        private void OnExchangeButtonClick()
        {
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
        }

        public void SetRewardAmount(double value)
        {
            RewardAmountText.text = string.Format("{0:N}元", value);
        }

        public void SetBalanceAmount(double value)
        {
            // For example 12.3 shows as "当前余额12.30元" under an English culture.
            BalanceAmountText.text = string.Format("当前余额{0:N}元", value);
        }
    }
}
