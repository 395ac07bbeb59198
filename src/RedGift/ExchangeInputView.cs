/*
 * Form that collects account, real name and phone for a withdrawal and sends it as an exchange
 * request. The mediator shows it, then calls SetAmount with the chosen amount; Submit reads the
 * texts, checks them in a fixed order, and dispatches ExchangeGemReq only if all pass. A failed
 * check dispatches one Notice and stops.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class ExchangeInputView : RedGiftBaseView
    {
        public Button CloseButton;
        public Button SubmitButton;
        /// <summary>
        /// Amount set by SetAmount and copied into the request; it stays zero if SetAmount was
        /// never called.
        /// </summary>
        private double _amount;

        public Text AmountText;
        public Text AccountText;
        public Text RealNameText;
        public Text PhoneText;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            CloseButton.onClick.AddListener(OnCloseButtonClick);
            SubmitButton.onClick.AddListener(OnSubmitButtonClick);
        }

        /// <summary>
        /// The request is built before validation, so the log line shows what was typed even when a
        /// check fails.
        /// </summary>
        private void OnSubmitButtonClick()
        {
            CsRedGiftExchange req = new CsRedGiftExchange
            {
                amount = _amount,
                alipayAccount = AccountText.text,
                realName = RealNameText.text,
                mobilePhone = PhoneText.text
            };
            Debug.Log(string.Format("ExchangeInputView Submit: {0}", req));

            // Checks run account, then name, then phone, so only the first failing field produces
            // a notice.
            if (string.IsNullOrWhiteSpace(req.alipayAccount))
            {
                contextDispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_account_error);
                return;
            }

            if (string.IsNullOrWhiteSpace(req.realName))
            {
                contextDispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_real_name_error);
                return;
            }

            // A phone number shorter than 11 characters is rejected, for example "1381234567" (10
            // characters) fails while "13812345678" passes; no other format check is made.
            if (string.IsNullOrWhiteSpace(req.mobilePhone) || req.mobilePhone.Length < 11)
            {
                contextDispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_phone_error);
                return;
            }
            
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemReq, req);
        }

        /// <summary>
        /// Restores the camera effect turned off when the form opened.
        /// </summary>
        private void OnCloseButtonClick()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            Hide();
        }

        /// <summary>
        /// The stored amount is what Submit sends; the text is only for display, shown with two
        /// decimals.
        /// </summary>
        public void SetAmount(double amount)
        {
            _amount = amount;
            AmountText.text = $"提现金额：{amount:N}元";
        }
    }
}
