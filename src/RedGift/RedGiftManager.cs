/*
 * Holds the red gift client state and turns dispatcher events into server requests and cached
 * replies. Request events (bag, quest state, accept, give up, exchange, social connect) become
 * messageSender calls. Reply events fill the bag, the per-type quest states, the social
 * connections and the game option maps. OnTick must be driven regularly from outside; it throttles
 * sign-in retries, keep-alive, fly-gift quest checks and option refreshes by comparing
 * UnityEngine.Time.time with stored times. The CheckShow state ties a show request to the next
 * quest-state reply, so only that reply dispatches ShowFlyGift with true.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

namespace RedGift {
    public class RedGiftManager : IGpvOptionManager {
        /// <summary>
        /// Enables the periodic fly-gift quest check in OnTick. Show requests and OnHideFlyGift set
        /// it, and a reply with a token that is shown clears it.
        /// </summary>
        private bool _ischeckFlyRedState;

        private float checkSignInPeriod = 15f;
        /// <summary>
        /// Starting at -13 with a 15 s period makes the first sign-in check fire once Time.time
        /// reaches 2.
        /// </summary>
        private float _lastCheckSignInTime = -13f;

        private float keepAlivePeriod = 60f;
        /// <summary>
        /// The same way, the first keep-alive goes out at 5 s and then every 60 s after that.
        /// </summary>
        private float _lastKeepAliveTime = -55f;

        private float checkRedStatePeriod = 10f;
        /// <summary>
        /// This is an absolute time, not a last-run stamp: quest-state requests are refused before
        /// 15 s and then allowed at most every 10 s.
        /// </summary>
        private float _checkRedStateReadyTime = 15f;

        private float checkFlyRedStatePeriod = 20f;
        /// <summary>
        /// The fly-gift check needs 20 s since this stamp, so the first check can run at 25 s if it
        /// is enabled.
        /// </summary>
        private float _checkFlyRedStateReadyTime = 5f;

        private float gpvGameOptionsPeriod = 60f;
        /// <summary>
        /// Zero by default, so options are requested on the first tick after sign-in.
        /// </summary>
        private float _gpvGameOptionsReadyTime;

        private IDictionary<string, PsSocialUserConnection> _socialUserConnections
            = new Dictionary<string, PsSocialUserConnection>();

        /// <summary>
        /// Keeps the latest quest state per red packet type. An entry is removed when it is opened
        /// or given up, so each stored token is sent at most once.
        /// </summary>
        private IDictionary<int, ScRedGiftQuestState> _questStates
            = new Dictionary<int, ScRedGiftQuestState>();

        private System.Action<PsRedGiftBag> _bagCallback;
        private ScAccountSignInSocial _account;
        private PsRedGiftBag _bag;
        private ScRedGiftExchangeHistory _exchangeHistory;
        private CheckShow _checkShow;
        private IDictionary<string, PsGpvGameOption> _gpvOptionMap;
        private IDictionary<string, string> _gpvOptionProperties;
        private RedGiftListenerLike _redGiftListener;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
        
        [Inject]
        public Ball2kMessageSender messageSender { get; set; }
        
        [Inject]
        public RedGiftProperties redGiftProperties { get; set; }

        [Inject]
        public SdkManager sdkManager { get; set; }
        
        public enum CheckShow // 领取红包首次提示
        {
            IDLE,
            READY,
            OK,
        }
        /// <summary>
        /// Static and false by default, so both quest check handlers do nothing until something
        /// sets it.
        /// </summary>
        public static bool isShowGift = false; // 领取红包首次提示
        /// <summary>
        /// AcceptView resets this to 0 when the user opens a gift.
        /// </summary>
        public static int giveupTimes = 1;

        public IDictionary<string, string> gpvOptionProperties {
            get { return _gpvOptionProperties; }
        }

        public double balance {
            // Reads 0.0 until the first BagInfo reply arrives, and AcceptView and OnAcceptReq
            // treat that as an empty balance.
            get {
                if (_bag != null) return _bag.balance;
                return 0.0;
            }
        }

        public RedGiftListenerLike redGiftListener {
            set { _redGiftListener = value; }
            get { return _redGiftListener; }
        }

        /// <summary>
        /// Runs after injection, so dispatcher is available when the handlers are registered.
        /// </summary>
        [PostConstruct]
        public void Initialize() {
            dispatcher.AddListener(RedGiftEvents.BagInfoReq, OnBagInfoReq);
            dispatcher.AddListener(RedGiftEvents.CheckQuestStateReq, OnCheckQuestStateReq);
            dispatcher.AddListener(RedGiftEvents.CheckQuestAndShowReq, OnCheckQuestAndShowReq);
            dispatcher.AddListener(RedGiftEvents.AcceptReq, OnAcceptReq);
            dispatcher.AddListener(RedGiftEvents.GiveUpReq, OnGiveUpReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeGemOnlyAmountReq, OnExchangeGemOnlyAmountReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistoryReq, OnExchangeHistoryReq);
            dispatcher.AddListener(RedGiftEvents.ExchangeGemReq, OnExchangeGemReq);
            dispatcher.AddListener(RedGiftEvents.SocialConnectReq, OnSocialConnectReq);
            dispatcher.AddListener(RedGiftEvents.SignInSuccess, OnSignInSuccess);
            dispatcher.AddListener(RedGiftEvents.SocialConnectResult, OnSocialConnectResult);
            dispatcher.AddListener(RedGiftEvents.SocialUserConnections, OnSocialUserConnections);
            dispatcher.AddListener(RedGiftEvents.BagInfo, OnBagInfo);
            dispatcher.AddListener(RedGiftEvents.QuestState, OnQuestState);
            dispatcher.AddListener(RedGiftEvents.ExchangeHistory, OnExchangeHistory);
            dispatcher.AddListener(RedGiftEvents.GpvGameOptions, OnGpvGameOptions);
            dispatcher.AddListener(RedGiftEvents.HideFlyGift, OnHideFlyGift);//回到buffer界面关闭三引号
        }

        private void OnExchangeGemReq(IEvent payload) {
            messageSender.SendMessage((CsRedGiftExchange)payload.data);
        }

        private void OnBagInfoReq() {
            GetBag();
        }

        private void OnCheckQuestStateReq() {
            // IDLE is set only when CheckRedGift actually sent a request; inside the 10 s throttle
            // the state is left as it is.
            if (isShowGift && CheckRedGift()) {
                _checkShow = CheckShow.IDLE; //检查不展示第一次打开红包提示
            }
        }

        private void OnCheckQuestAndShowReq() {
            if (isShowGift) {
                // This also enables the periodic retry in OnTick until a reply with a token is
                // shown.
                _ischeckFlyRedState = true;
                CheckQuestAndShowReq();
            }
        }

        private void CheckQuestAndShowReq() {
            _checkShow = CheckShow.READY; //首次打开红包提示
            CheckRedGift();
        }

        private void OnAcceptReq() {
            // With zero balance, the gift opens at once. Otherwise the listener decides and calls
            // AfterAccept to open it, and with no listener set nothing is opened.
            if(balance==0.0){
                AfterAccept();
            }else{
               _redGiftListener?.OnAcceptQuest(AfterAccept);
            }
        }

        private void OnGiveUpReq() {
            const int packetType = 1;
            // Only a known quest of type 1 is given up, and it is removed first. Its reward
            // request carries 1 as the second argument, where OpenRedGift sends 0.
            if (_questStates.ContainsKey(packetType)) {
                ScRedGiftQuestState state = _questStates[packetType];
                _questStates.Remove(packetType);
                messageSender.CsRedGiftOpenReward(state.redPacketToken, 1);
            }
        }

        private void AfterAccept() {
            OpenRedGift(1);
        }

        private void OnExchangeHistoryReq() {
            messageSender.CsRedGiftExchangeHistory();
        }

        private void OnExchangeGemOnlyAmountReq(IEvent payload) {
            double amount = (double)payload.data;
            // For example, a balance of 5.0 and an amount of 10 shows the balance notice and sends
            // nothing; a missing bag counts as 0.
            if (balance < amount) {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.balance_not_enough);
                return;
            }

            CsRedGiftExchange data = new CsRedGiftExchange();
            data.amount = amount;
            messageSender.SendMessage(data);
        }

        private void OnSocialConnectReq(IEvent payload) {
            messageSender.SendMessage((CsAccountConnectSocial)payload.data);
        }

        public bool IsSignInNotice() {
            bool signIn = IsSignIn();
            if (!signIn) {
                dispatcher.Dispatch(RedGiftEvents.Notice, R.strings.account_not_sign_in);
            }
            return signIn;
        }

        /// <summary>
        /// Being signed in means a SignInSuccess payload has been stored.
        /// </summary>
        public bool IsSignIn() {
            return _account != null;
        }

        public bool PreShowAccept(ScRedGiftQuestState state) {
            // Outside IDLE, a show cycle is pending or done, so the accept view is held back; with
            // no listener set, IDLE allows it.
            if (_checkShow == CheckShow.IDLE) {
                return _redGiftListener?.PreShowAccept(state) ?? true;
            }
            return false;
        }

        public void GetBag() {
            messageSender.CsRedGiftBag();
        }

        private void GetSocialConnections() {
            messageSender.CsAccountGetSocialConnections();
        }
        
        private void OnSignInSuccess(IEvent payload) {
            // Storing the account enables CheckGpvGameOptions; the bag and social connections are
            // then fetched.
            _account = (ScAccountSignInSocial)payload.data;
            GetBag();
            GetSocialConnections();
        }

        private void OnSocialUserConnections(IEvent payload) {
            ScAccountGetSocialConnections response = (ScAccountGetSocialConnections)payload.data;
            // A null response or list keeps the previous map. Otherwise the map is rebuilt, and a
            // later entry with the same providerId replaces an earlier one.
            if (response != null && response.connections != null) {
                _socialUserConnections.Clear();
                foreach (PsSocialUserConnection item in response.connections) {
                    _socialUserConnections[item.providerId] = item;
                }
            }
            // Provider id "7" is the one RedGiftWechatManager uses when connecting, and its entry
            // is announced again on every reply.
            if (_socialUserConnections.ContainsKey("7")) {
                PsSocialUserConnection wechatConnection = _socialUserConnections["7"];
                dispatcher.Dispatch(RedGiftEvents.SocialUserConnectionInfo, wechatConnection);
            }
        }

        private void OnSocialConnectResult(IEvent payload) {
            ScAccountConnectSocial response = (ScAccountConnectSocial)payload.data;
            // Only a zero result code triggers a refresh of the connection list.
            if (response.resultCode == 0) {
                GetSocialConnections();
            }
        }

        private void OnBagInfo(IEvent payload) {
            _bag = (PsRedGiftBag)payload.data;
        }

        private void OnQuestState(IEvent e) {
            ScRedGiftQuestState state = (ScRedGiftQuestState)e.data;
            // Replies without a token are ignored and do not advance CheckShow.
            if (state.redPacketToken != null) {
                _questStates[state.redPacketType] = state;
                // Only the first reply after a show request passes true and stops the periodic
                // check; later replies pass false.
                if (_checkShow == CheckShow.READY) {
                    _checkShow = CheckShow.OK; //检查第一次展示提示
                    _ischeckFlyRedState = false;
                    // 回到buffer界面关闭红包小窗口弹出领取窗口
                    dispatcher.Dispatch(RedGiftEvents.ShowFlyGift, true);
                } else {
                    dispatcher.Dispatch(RedGiftEvents.ShowFlyGift, false);
                }
            }
        }

        private void OnExchangeHistory(IEvent e) {
            _exchangeHistory = (ScRedGiftExchangeHistory)e.data;
        }

        private void OnGpvGameOptions(IEvent e) {
            ScSystemGetGpvGameOptions response = (ScSystemGetGpvGameOptions)e.data;
            // Two maps are built from the same items: full entries for GetValues, and value1
            // strings, which are also broadcast to listeners.
            _gpvOptionMap = CollectionUtils.ToMap(
                response.items,
                input => input.optionId,
                input => input
            );
            IDictionary<string, string> map = CollectionUtils.ToMap(
                response.items,
                input => input.optionId,
                input => input.value1
            );
            _gpvOptionProperties = map;
            dispatcher.Dispatch(RedGiftEvents.GpvGameOptionsProperties, map);
        }

        public bool CheckRedGift() {
            // Returns whether a request was sent, so callers can tell when a call was throttled.
            // For example, a call at 16 s sends a request and blocks further ones until 26 s.
            if (UnityEngine.Time.time >= _checkRedStateReadyTime) {
                _checkRedStateReadyTime = UnityEngine.Time.time + checkRedStatePeriod;
                messageSender.CsRedGiftQuestState(1, 0); // 请求克敌类型的红包状态
                return true;
            }
            return false;
        }

        public void OpenRedGift(int packetType=1) {
            // Does nothing if no state of that type is stored. The state is removed before
            // sending, so a second call cannot reuse its token.
            if (_questStates.ContainsKey(packetType)) {
                ScRedGiftQuestState state = _questStates[packetType];
                _questStates.Remove(packetType);
                HexagonGameView.isPlayingAddOut = true; //播放金币开箱动效
                messageSender.CsRedGiftOpenReward(state.redPacketToken, 0);
                sdkManager.RedGiftReport();
            }
        }

        /// <summary>
        /// Unlike the event path, this method makes no balance check.
        /// </summary>
        public void ExchangeGem(int amount) {
            CsRedGiftExchange data = new CsRedGiftExchange();
            data.amount = amount;
            messageSender.SendMessage(data);
        }

        public string GetValue(string name) {
            // The first call only starts a request and still reads the empty map, so it returns
            // null until the options reply arrives.
            RequestGpvOptionsIfNull();
            return getLocalGpvOptionItem(name)?.value1;
        }

        public T GetValue<T>(string name) {
            return ConvertUtils.SafeConvertTo<T>(GetValue(name));
        }

        /// <summary>
        /// Reads only the cache and never triggers a request; it returns null for an unknown name.
        /// </summary>
        public string[] GetValues(string name) {
            PsGpvGameOption item = getLocalGpvOptionItem(name);
            if (item != null) {
                return new string[] {item.value1, item.value2};
            }
            return null;
        }

        public T[] GetValues<T>(string name) {
            PsGpvGameOption item = getLocalGpvOptionItem(name);
            if (item != null) {
                return new T[] {
                    ConvertUtils.SafeConvertTo<T>(item.value1),
                    ConvertUtils.SafeConvertTo<T>(item.value2)
                };
            }
            return null;
        }

        private PsGpvGameOption getLocalGpvOptionItem(string name) {
            if (_gpvOptionMap != null && _gpvOptionMap.ContainsKey(name)) {
                return _gpvOptionMap[name];
            }
            return null;
        }

        private void RequestGpvOptionsIfNull() {
            if (_gpvOptionMap == null) {
                RequestGpvOptions();
            }
        }

        private void RequestGpvOptions() {
            CsSystemGetGpvGameOptions data = new CsSystemGetGpvGameOptions();
            data.gameId = redGiftProperties.gpvOptionGameId;
            data.runtimePlatform = redGiftProperties.runtimePlatform;
            data.versionName = redGiftProperties.versionName;
            messageSender.SendMessage(data);
        }

        public void DoKeepAlive() {
            _lastKeepAliveTime = UnityEngine.Time.time;
            messageSender.CsSystemKeepAlive(DateUtils.CurrentTimeMillis().ToString(), "100");
        }

        private void CheckGpvGameOptions() {
            // No refresh is sent before sign-in; after sign-in, options are requested again every
            // 60 s.
            if (UnityEngine.Time.time >= _gpvGameOptionsReadyTime && _account != null) {
                _gpvGameOptionsReadyTime = UnityEngine.Time.time + gpvGameOptionsPeriod;
                RequestGpvOptions();
            }
        }
        private void OnHideFlyGift(IEvent e) {
            _checkShow = CheckShow.IDLE;//回到buffer界面关闭三引号
            _ischeckFlyRedState = true;
            // Resetting the stamp to now delays the next fly-gift check by a full 20 s period.
            _checkFlyRedStateReadyTime = UnityEngine.Time.time;
            dispatcher.Dispatch(RedGiftEvents.ShowQuestState); //回到buffer界面检查检查红包状态驱动红包显示
        }
        public void OnTick() { //此处驱动各类服务器请求任务
            // Every 15 s, a sign-in is attempted, but only while no access token is held.
            if (UnityEngine.Time.time - _lastCheckSignInTime >= checkSignInPeriod) {
                _lastCheckSignInTime = UnityEngine.Time.time;
                if (string.IsNullOrWhiteSpace(AccessTokenHolder.accessToken)) {
                    messageSender.CsAccountSignInSocial(null, null);
                }
            }
            if (UnityEngine.Time.time - _lastKeepAliveTime >= keepAlivePeriod) {
                DoKeepAlive();
            }

            // Runs every 20 s, and only while enabled. CheckRedGift's own 10 s throttle can still
            // skip the request.
            if (UnityEngine.Time.time - _checkFlyRedStateReadyTime >= checkFlyRedStatePeriod && _ischeckFlyRedState) {
                CheckQuestAndShowReq();
                _checkFlyRedStateReadyTime = UnityEngine.Time.time;
            }
            
            CheckGpvGameOptions();
        }
    }
}
