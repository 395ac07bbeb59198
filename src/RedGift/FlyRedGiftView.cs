using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine.UI;

namespace RedGift {
    /// <summary>
    /// The small flying red packet: it appears when a packet waits, and tapping it opens the accept
    /// panel. A state that asks to pop at once closes it and hands over through HideFlyGift.
    /// </summary>
    public class FlyRedGiftView : RedGiftBaseView {
        public Button CircleBtn;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        /// <summary>
        /// Listens from the first frame on and then hides, so the object must start active to be
        /// injected.
        /// </summary>
        protected override void Start() {
            base.Start();
            CircleBtn.onClick.AddListener(OnCircleBtnClick);
            contextDispatcher.AddListener(RedGiftEvents.ShowFlyGift, OnShowFlyGift);
            contextDispatcher.AddListener(RedGiftEvents.QuestRewarded, OnQuestRewarded);
            gameObject.SetActive(false);
        }

        private void OnShowFlyGift(IEvent payload) {
            bool popNow = (bool)payload.data;
            if (popNow) {
                // 回到buffer界面关闭红包小窗口弹出领取窗口
                gameObject.SetActive(false);
                contextDispatcher.Dispatch(RedGiftEvents.HideFlyGift);
                return;
            }
            Show();
        }

        private void OnQuestRewarded() {
            // The packet was opened or given up, so nothing is waiting any more.
            gameObject.SetActive(false);
        }

        private void OnCircleBtnClick() {
            Hide();
            contextDispatcher.Dispatch(RedGiftEvents.AcceptOpenReq);
        }
    }
}
