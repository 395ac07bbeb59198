/*
 * Shows the accept-or-give-up prompt for a red gift. Opening it pauses the camera render effect,
 * clears the merge goal position, holds back the give-up button for two seconds, and shows the
 * first-time mask only at zero balance. Either button restores the render effect, hides the view
 * and dispatches AcceptReq or GiveUpReq for RedGiftManager to handle.
 */
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace RedGift {
    public class AcceptView : RedGiftBaseView {
        [SerializeField]
        private Button openButton;

        [SerializeField]
        private Button giveUpButton;
        
        [SerializeField]
        private GameObject FirstMaskImg;

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }
        
        [Inject]
        public RedGiftManager redGiftManager { get; set; }

        /// <summary>
        /// Call this once after injection, because each call adds another listener and a repeat
        /// would fire each handler twice per click.
        /// </summary>
        public void Init() {
            openButton.onClick.AddListener(OnOpenButtonClick);
            giveUpButton.onClick.AddListener(OnGiveUpButtonClick);
        }

        protected override void OnOpen() {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(
                    GameEventType.ClearMeragePos,StrangeIocUtils.GetInstance<GameManager>().ResetGoalPos);//关闭界面恢复合并动画
            giveUpButton.gameObject.SetActive(false);//显示领取按钮前先关闭再开启，防止按死放弃按钮
            // Invoke finds the method by its name, so renaming ShowGiveUpButton would stop the
            // button from ever reappearing.
            Invoke("ShowGiveUpButton", 2);
            if (redGiftManager.balance == 0){
                FirstMaskImg.SetActive(true);    
            }
            else{
                FirstMaskImg.SetActive(false);    
            }
        }

        private void ShowGiveUpButton(){
            giveUpButton.gameObject.SetActive(true);//显示放弃按钮
        }
        private void OnGiveUpButtonClick() {

            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            this.gameObject.SetActive(false);
            contextDispatcher.Dispatch(RedGiftEvents.GiveUpReq);
        }

        private void OnOpenButtonClick() {
            RedGiftManager.giveupTimes = 0;

            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            this.gameObject.SetActive(false);
            contextDispatcher.Dispatch(RedGiftEvents.AcceptReq);
        }
    }
}
