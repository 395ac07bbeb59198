/*
 * Floating balance icon that opens the gem exchange popup when tapped. The mediator shows it and
 * sets the balance when bag info arrives. onShow and onHide let a caller show or hide it with its
 * animation, but onShow only works after OnActive has been called once.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class ExchangeIcon : RedGiftBaseView
    {
        public Text BalanceText;
        public Animation Animation;
        public Button Button;

        /// <summary>
        /// Set by OnActive and never cleared here; it gates onShow.
        /// </summary>
        private bool _isActive;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            SetBalance(0);
            SetAnimationPlay(false);
            // A tap is ignored while GameManager.IsMerage is true; otherwise the animation stops
            // and the exchange popup is requested.
            Button.onClick.AddListener(() =>
            {
                if (GameManager.IsMerage)
                {
                    return;
                }

                SetAnimationPlay(false);
                contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemOpenReq);
            });
        }

        public void SetBalance(double balance)
        {
            // N format uses the current culture with two decimals, for example 1234.5 shows as
            // 1,234.50 under an English culture.
            BalanceText.text = string.Format("{0:N}", balance);
        }

        public void OnActive()
        {
            _isActive = true;
        }

        public void onShow()
        {
            // Before OnActive this does nothing, so the icon stays hidden.
            if (_isActive)
            {
                SetAnimationPlay(true);
                Show();
            }
        }

        public void onHide()
        {
            SetAnimationPlay(false);
            Hide();
        }

        public void SetAnimationPlay(bool value)
        {
            if (value)
            {
                Animation.Play();
            }
            else
            {
                Animation.Stop();
            }
        }
    }
}
