/*
 * Central coordinator between the red gift views and the rest of the feature. OnRegister
 * initialises every sub-view, wires their show and close events to native ad and camera handling,
 * hides the main views, and subscribes to context events for requests and server results. Request
 * events open views, and result events fill them with data. OpenView keeps one main view visible
 * by deactivating the others in allViews. A repeating one-second timer forwards ticks to the
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
using v2;

namespace RedGift
{
    public class RedGiftMediator : strange.extensions.mediation.impl.EventMediator
    {
        /// <summary>
        /// Views that OpenView and CloseView switch off; ExchangeHistoryView and WechatView are not
        /// in this list, so those calls leave them as they are.
        /// </summary>
        private List<Component> allViews = new List<Component>();

        [Inject]
        public RedGiftView viewGroup { get; set; }

        [Inject]
        public RedGiftProperties redGiftProperties { get; set; }

        [Inject]
        public RedGiftManager redGiftManager { get; set; }

        /// <summary>
        /// Every view's Init runs before any listener is added, so button handlers are in place
        /// before events can open a view.
        /// </summary>
        public override void OnRegister()
        {
            viewGroup.Init();
            viewGroup.AcceptView.Init();
            viewGroup.RewardedView.Init();
            viewGroup.ExchangeGemView.Init();
            viewGroup.ExchangeHistoryView.Init();
            viewGroup.ExchangeIcon.Init();
            viewGroup.WaitingIcon.Init();
            viewGroup.ExchangeInputView.Init();
            viewGroup.ExchangeSuccView.Init();
            viewGroup.WechatView.Init();

            viewGroup.AcceptView.eventDispatcher.AddListener(RedGiftEvents.ViewShow, HideNativeAd);
            viewGroup.ExchangeHistoryView.eventDispatcher.AddListener(RedGiftEvents.ViewShow, () => { HideNativeAd(); });
            viewGroup.ExchangeHistoryView.eventDispatcher.AddListener(RedGiftEvents.ViewClosing, () => { viewGroup.ExchangeGemView.ShowNativeAd(); });
            viewGroup.ExchangeInputView.eventDispatcher.AddListener(RedGiftEvents.ViewShow, () => { HideNativeAd(); });
            viewGroup.ExchangeInputView.eventDispatcher.AddListener(RedGiftEvents.ViewClosing, () => { viewGroup.ExchangeGemView.ShowNativeAd(); });
            // Closing the rewarded view hides the ad and repeats the close on the context
            // dispatcher with the view type, so other listeners learn which view closed.
            viewGroup.RewardedView.eventDispatcher.AddListener(RedGiftEvents.ViewClosing, () =>
            {
                HideNativeAd();
                dispatcher.Dispatch(RedGiftEvents.ViewClosing, RedGiftViewType.Rewarded);
            });
            viewGroup.ExchangeGemView.eventDispatcher.AddListener(RedGiftEvents.ViewClosing, () =>
            {
                HideNativeAd();
                dispatcher.Dispatch(RedGiftEvents.ViewClosing, RedGiftViewType.ExchangeGem);
            });

            allViews.Add(viewGroup.AcceptView);
            allViews.Add(viewGroup.RewardedView);
            allViews.Add(viewGroup.ExchangeGemView);
            allViews.Add(viewGroup.ExchangeInputView);
            allViews.Add(viewGroup.ExchangeSuccView);
            allViews.Add(viewGroup.WaitingIcon);
            allViews.Add(viewGroup.ExchangeIcon);

            // Called with no exclusion, this deactivates every view in allViews at start; it uses
            // SetActive directly, so no ViewClosing events are sent.
            CloseView();

            dispatcher.AddListener(RedGiftEvents.ExchangeGemOpenReq, OnExchangeGemOpenReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeRuleLinkOpenReq, OnExchangeRuleLinkOpenReq);
            dispatcher.AddListener(RedGiftEvents.AcceptOpenReq, OnAcceptOpenReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeInputOpenReq, OnExchangeInputOpenReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeOpenHistoryReq, OnExchangeOpenHistoryReq);
            dispatcher.AddListener(RedGiftEvents.Notice, OnNotice);
            dispatcher.AddListener(RedGiftEvents.BagInfo, OnBagInfo);
            dispatcher.AddListener(RedGiftEvents.QuestState, OnQuestState);
            dispatcher.AddListener(RedGiftEvents.QuestRewarded, OnQuestRewarded);
            dispatcher.AddListener(RedGiftEvents.SocialUserConnectionInfo, OnSocialUserConnectionInfo);
            dispatcher.AddListener(RedGiftEvents.ExchangeResult, OnExchangeResult);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistory, OnExchangeHistory);
            dispatcher.AddListener(RedGiftEvents.ShowQuestState, ShowQuestState);
        }

        private void OnExchangeRuleLinkOpenReq()
        {
            Application.OpenURL(redGiftProperties.ruleFileUrl);
        }

        private void OnNotice(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            // The payload must be a string; any other data type makes the cast throw.
            var message = (string)payload.data;
            Debug.Log("[RedGift] Notice: " + message);
        }

        private void OnAcceptOpenReq()
        {
            OpenView(viewGroup.AcceptView);
        }

        /// <summary>
        /// Nothing opens when IsSignInNotice returns false. Otherwise the popup opens and bag info
        /// is requested; OnBagInfo fills in balance and options when the reply arrives.
        /// </summary>
        private void OnExchangeGemOpenReq()
        {
            if (!redGiftManager.IsSignInNotice())
            {
                return;
            }

            OpenView(viewGroup.ExchangeGemView);
            dispatcher.Dispatch(RedGiftEvents.BagInfoReq);
        }

        private void OnExchangeInputOpenReq(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            // The payload must be a boxed double; a boxed int, for example, throws
            // InvalidCastException on unboxing.
            double amount = (double)payload.data;
            // Equal amounts pass: with a balance of 10.0, asking for 10.0 opens the form, while
            // 10.5 gives the not-enough notice.
            if (redGiftManager.balance < amount)
            {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.balance_not_enough);
                return;
            }
            
            // The form is shown with Show, not OpenView, so the exchange popup behind it stays
            // active.
            viewGroup.ExchangeInputView.Show();
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            viewGroup.ExchangeInputView.SetAmount(amount);
            HideNativeAd();
        }
        
        private void HideNativeAd()
        {
            dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
        }

        /// <summary>
        /// History is requested before the popup shows, so the popup shows its empty state until
        /// OnExchangeHistory fills it.
        /// </summary>
        private void OnExchangeOpenHistoryReq()
        {
            dispatcher.Dispatch(RedGiftEvents.ExchangeHistoryReq);
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            viewGroup.ExchangeHistoryView.Show();
        }

        private void OnQuestRewarded(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            ScRedGiftOpenReward reward = (ScRedGiftOpenReward)payload.data;
            // The waiting animation stops whether or not the reward view opens; the view opens
            // only when giveUpFlag is not 1.
            viewGroup.WaitingIcon.SetAnimationPlay(false);
            if (reward.giveUpFlag != 1)
            {
                OpenView(viewGroup.RewardedView);
                viewGroup.RewardedView.SetBalanceAmount(reward.wallet.balance);
                viewGroup.RewardedView.SetRewardAmount(reward.redPacketAmount);
            }
        }

        private void OnSocialUserConnectionInfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            var userConnection = (PsSocialUserConnection)payload.data;
            // Only connections whose providerId is "7" update the view; others are ignored.
            if ("7".Equals(userConnection.providerId))
            {
                viewGroup.WechatView.SetNickname(userConnection.displayName);
                viewGroup.WechatView.SetImageUrl(userConnection.imageUrl);
            }
        }

        private void OnExchangeResult(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            var result = (ScRedGiftExchange)payload.data;
            // When hbType is 3 only a success notice is sent and the input form stays open;
            // otherwise the form closes and the confirmation view shows the order.
            if (redGiftProperties.hbType == 3)
            {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.exchange_success);
                return;
            }

            viewGroup.ExchangeInputView.Hide();
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            viewGroup.ExchangeSuccView.Show();
            viewGroup.ExchangeSuccView.SetOrderNum(result.withdrawalOrder.id);
            viewGroup.ExchangeSuccView.SetAccount(result.withdrawalOrder.alipayAccount);
        }

        private void OnExchangeHistory(strange.extensions.dispatcher.eventdispatcher.api.IEvent e)
        {
            var result = (ScRedGiftExchangeHistory)e.data;
            // The null-conditional chain passes null when the result or its orders are missing,
            // which SetOrders treats as empty history.
            viewGroup.ExchangeHistoryView.SetOrders(result?.orders?.ToArray());
        }

        private void OnBagInfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            var psRedGiftBag = (PsRedGiftBag)payload.data;
            viewGroup.ExchangeGemView.SetBalance(psRedGiftBag.balance);
            viewGroup.ExchangeGemView.SetGemOptions(psRedGiftBag.withdrawalOpts.ToArray());
            // Every bag info reply shows the floating icon and restarts its animation, even if the
            // exchange popup is not open.
            viewGroup.ExchangeIcon.Show();
            viewGroup.ExchangeIcon.SetAnimationPlay(true);
            viewGroup.ExchangeIcon.SetBalance(psRedGiftBag.balance);
        }

        private void OnQuestState(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            ScRedGiftQuestState state = (ScRedGiftQuestState)payload.data;
            // The manager can veto the popup; when it does, neither the icon nor the animation
            // changes.
            if (!redGiftManager.PreShowAccept(state))
            {
                return;
            }

            // Only stateCode 0 shows the waiting icon and accept view; any other code just stops
            // the animation and leaves views as they were.
            var isWaiting = state.stateCode == 0;
            viewGroup.WaitingIcon.SetAnimationPlay(isWaiting);
            if (isWaiting)
            {
                viewGroup.WaitingIcon.Show();
                viewGroup.AcceptView.Show();
            }
        }

        /// <summary>
        /// Shows both views with no state check, unlike OnQuestState.
        /// </summary>
        public void ShowQuestState()
        {
            viewGroup.WaitingIcon.Show();
            viewGroup.AcceptView.Show();
        }

        /// <summary>
        /// The target is shown first and then excluded from CloseView, so it is the only view in
        /// allViews left active.
        /// </summary>
        private void OpenView(RedGiftBaseView targetView)
        {
            targetView.Show();
            CloseView(targetView);
        }

        private void CloseView(Component excludeView = null)
        {
            foreach (var view in allViews)
            {
                // The null check skips list entries that were never assigned in the inspector.
                if (view != excludeView && view != null)
                {
                    view.gameObject.SetActive(false);
                }
            }
        }

        private void Start()
        {
            // The timer finds OnTick by name, so renaming that method stops the ticks without a
            // compile error; the first tick comes after one second.
            InvokeRepeating("OnTick", 1f, 1f);
        }

        private void OnTick()
        {
            // The null-conditional guards ticks that fire before injection has set the manager.
            redGiftManager?.OnTick();
        }
    }
}
