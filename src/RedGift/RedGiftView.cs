/*
 * Container view holding inspector references to every red gift sub-view; the mediator gets it by
 * injection and reaches each screen and icon through these fields. Its own Init does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RedGift
{
    public class RedGiftView : RedGiftBaseView
    {
        /// <summary>
        /// Each field must be set in the inspector; the mediator calls Init on most of these
        /// without null checks.
        /// </summary>
        public AcceptView AcceptView;
        public RewardedView RewardedView;
        public ExchangeGemView ExchangeGemView;
        public ExchangeInputView ExchangeInputView;
        public ExchangeSuccView ExchangeSuccView;
        public ExchangeHistoryView ExchangeHistoryView;
        public WaitingIcon WaitingIcon;
        public ExchangeIcon ExchangeIcon;
        public RedGiftWechatView WechatView;
        public FlyRedGiftView FlyRedGift;

        public void Init()
        {
        }

        /// <summary>
        /// Fills the exchange popup with four fixed sample amounts, 10, 20, 50 and 100.
        /// </summary>
        private void Tests()
        {
            List<PsRedGiftGoodsOpt> options = new List<PsRedGiftGoodsOpt>();
            options.Add(new PsRedGiftGoodsOpt() {type = 1, amount = 10});
            options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 20});
            options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 50});
            options.Add(new PsRedGiftGoodsOpt() {type = 0, amount = 100});
            ExchangeGemView.SetGemOptions(options.ToArray());
        }
    }
}
