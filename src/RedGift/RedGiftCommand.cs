using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

namespace RedGift {
    /// <summary>
    /// Runs once at start: hands the manager its listener, turns each game server message into its
    /// context event and sends WeChat authorize requests to the WeChat manager.
    /// </summary>
    public class RedGiftCommand : EventCommand {
        private static readonly Dictionary<Type, RedGiftEvents> ServerEvents = new Dictionary<Type, RedGiftEvents> {
            {typeof(ScAccountSignInSocial), RedGiftEvents.SignInSuccess},
            {typeof(ScAccountGetSocialConnections), RedGiftEvents.SocialUserConnections},
            {typeof(ScAccountConnectSocial), RedGiftEvents.SocialConnectResult},
            {typeof(ScSystemGetGpvGameOptions), RedGiftEvents.GpvGameOptions},
            {typeof(PsRedGiftBag), RedGiftEvents.BagInfo},
            {typeof(ScRedGiftQuestState), RedGiftEvents.QuestState},
            {typeof(ScRedGiftOpenReward), RedGiftEvents.QuestRewarded},
            {typeof(ScRedGiftExchange), RedGiftEvents.ExchangeResult},
            {typeof(ScRedGiftExchangeHistory), RedGiftEvents.ExchangeHistory},
        };

        [Inject]
        public RedGiftManager redGiftManager { get; set; }

        [Inject]
        public RedGiftWechatManager redGiftWechatManager { get; set; }

        [Inject]
        public Ball2kMessageSender messageSender { get; set; }

        [Inject]
        public RedGiftListenerLike redGiftListener { get; set; }

        public override void Execute() {
            this.Retain();
            // A new session starts signed out.
            AccessTokenHolder.accessToken = null;
            redGiftManager.redGiftListener = redGiftListener;
            messageSender.OnMessage += OnServerMessage;
            dispatcher.AddListener(RedGiftEvents.SocialAuthorizeReq, OnSocialAuthorizeReq);
            Debug.Log("[RedGift] Command Initialized.");
        }

        private void OnSocialAuthorizeReq() {
            // "7" (微信) is the only provider the views send.
            redGiftWechatManager.Authorize();
        }

        private void OnServerMessage(object message) {
            ScAccountSignInSocial signIn = message as ScAccountSignInSocial;
            if (signIn != null) {
                AccessTokenHolder.accessToken = signIn.accessToken;
            }
            // A refused exchange has no order; the player only gets a notice.
            ScRedGiftExchange exchange = message as ScRedGiftExchange;
            if (exchange != null && exchange.resultCode != 0) {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.balance_not_enough);
                return;
            }
            RedGiftEvents evt;
            if (ServerEvents.TryGetValue(message.GetType(), out evt)) {
                dispatcher.Dispatch(evt, message);
            }
        }
    }
}
