/*
 * Confirmation popup shown after a successful exchange, showing the order number and the bound
 * account. The mediator hides the input form, shows this view, then fills both texts from the
 * exchange result.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class ExchangeSuccView : RedGiftBaseView
    {
        public Button CloseButton;
        public Text OrderNumText;
        public Text AccountText;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            // Blanking at Init leaves the order text empty and the account text as only the fixed
            // suffix.
            SetOrderNum("");
            SetAccount("");
            CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

        private void OnCloseButtonClick()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            Hide();
        }

        /// <summary>
        /// Takes object so any id type can be shown; a null value gives an empty string through
        /// interpolation.
        /// </summary>
        public void SetOrderNum(object value)
        {
            OrderNumText.text = $"{value}";
        }

        public void SetAccount(object value)
        {
            AccountText.text = $"{value}(已绑定)";
        }
    }
}
