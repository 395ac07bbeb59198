/*
 * Drives the gem exchange screen. Init wires the buttons and starts from a zero balance and no
 * options. After that, SetBalance and SetGemOptions are fed from outside, and SetGemOptions
 * rebuilds one toggle per offer under OptionGroup. Submitting reads the selected option's amount
 * and, once the rule toggle is on, either requests a direct exchange or opens the input screen,
 * depending on hbType. Opening the screen also measures the NativeAd placeholder and dispatches
 * its rect so the ad can be placed over it; closing restores the camera render effect.
 */
using Mmo;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

namespace RedGift {
    public class ExchangeGemView : RedGiftBaseView {
        public Button HistoryButton;
        public Button SubmitButton;
        public Button CloseButton;
        public Text BalanceText;
        public GameObject OptionGroup;
        public GameObject OptionPrefab;
        public ToggleGroup ToggleGroup;
        public GameObject NativeAd;
        public Toggle RuleToggle;
        public Button RuleLinkButton;

        [Inject]
        public RedGiftProperties redGiftProperties { get; set; }

        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher contextDispatcher { get; set; }

        /// <summary>
        /// Call this once, because repeated calls stack button listeners. The empty array still
        /// runs SetGemOptions, which clears whatever children OptionGroup already has.
        /// </summary>
        public void Init() {
            SubmitButton.onClick.AddListener(OnSubmitButtonClick);
            HistoryButton.onClick.AddListener(OnHistoryButtonClick);
            CloseButton.onClick.AddListener(OnCloseButtonClick);
            RuleLinkButton.onClick.AddListener(OnRuleLinkButtonClick);
            SetBalance(0);
            SetGemOptions(new PsRedGiftGoodsOpt[0]);
        }

        private void OnRuleLinkButtonClick() {
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeRuleLinkOpenReq);
        }

        protected override void OnOpen() {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
            
            ShowNativeAd();
        }

        public void ShowNativeAd() {
            // This needs an object tagged CanvasUI in the scene; FindGameObjectWithTag returns
            // null otherwise and the next line throws.
            GameObject canvasUIGo = GameObject.FindGameObjectWithTag("CanvasUI");
            Canvas canvasUI = canvasUIGo.GetComponent<Canvas>();
            // GuiUtils converts the placeholder into AndroidScreen space through the main camera,
            // and the resulting rect is the payload of NativeAdShowReq.
            Rect rect = GuiUtils.GetRectInCanvas(NativeAd.GetComponent<RectTransform>(), canvasUI, Camera.main, GuiUtils.SpaceType.AndroidScreen);
            contextDispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, rect);
        }

        public void HideNativeAd() {
            contextDispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
        }

        protected override void OnClose() {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        }

        private void OnHistoryButtonClick() {
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeOpenHistoryReq);
        }

        private void OnSubmitButtonClick() {
            // The amount stays -1 when no option is selected, and that -1 is what gets dispatched.
            double amount = -1;
            // Each child must carry a GemOptionView, and the first one reporting selected wins.
            for (int i = 0; i < OptionGroup.transform.childCount; i++) {
                GemOptionView option = OptionGroup.transform.GetChild(i).gameObject.GetComponent<GemOptionView>();
                if (option.selected) {
                    amount = option.amount;
                    break;
                }
            }
            // If the rule toggle is off, the click does nothing and gives no notice.
            if (!RuleToggle.isOn) {
                return;
            }
            // With hbType 3, the manager checks the amount against the balance and sends the
            // exchange at once. Any other value, including the default 2, opens the input view
            // with the amount.
            if (redGiftProperties.hbType == 3) { // 充值结审核之后将策略修改为3，取消弹出actionview，直接兑换
                contextDispatcher.Dispatch(RedGiftEvents.ExchangeGemOnlyAmountReq, amount);
                return;
            }
            contextDispatcher.Dispatch(RedGiftEvents.ExchangeInputOpenReq, amount);
        }

        private void LogNativeAdPosition() {
            Camera mainCamera = Camera.main;
            RectTransform rect = (RectTransform)NativeAd.transform;
            Vector3 screenPoint = mainCamera.WorldToScreenPoint(rect.position);
            Vector2 canvasPoint = Vector2.zero;
            GameObject canvasUIGo = GameObject.FindGameObjectWithTag("CanvasUI");
            Canvas canvasUI = canvasUIGo.GetComponent<Canvas>();
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasUI.GetComponent<RectTransform>(), screenPoint, mainCamera, out canvasPoint);
            Vector2 mouseScreenPoint = RectTransformUtility.WorldToScreenPoint(mainCamera, Input.mousePosition);
            Vector2 screenSize = new Vector2(Screen.width, Screen.height);
            float scaleFactor = canvasUI.scaleFactor;
            RectTransform canvasUIRect = canvasUIGo.GetComponent<RectTransform>();
            Vector2 rectSize = rect.sizeDelta;
            Vector2 leftBottomPos = canvasPoint - rectSize / 2;
            Vector2 rightTopPos = canvasPoint + rectSize / 2;
            leftBottomPos *= scaleFactor;
            rightTopPos *= scaleFactor;
            leftBottomPos += screenSize / 2;
            rightTopPos += screenSize / 2;
            Vector2 scaledCanvasPoint = canvasPoint * scaleFactor;
            Debug.Log($"screenSize: {screenSize}, screenPos : {screenPoint}, canvasSize : {canvasUIRect.sizeDelta}, " +
                      $"canvasPos : {canvasPoint}, canvasPos2 : {scaledCanvasPoint}");
            Debug.Log($"leftBottomPos: {leftBottomPos}, rightTopPos : {rightTopPos}");
            Debug.Log($"leftBottomPos: {leftBottomPos * scaleFactor}, rightTopPos : {rightTopPos * scaleFactor}");
            Debug.Log($"mousePosition: {Input.mousePosition}");
            Debug.Log($"mouseScreenPoint: {mouseScreenPoint}");
        }

        private Rect GetScreenRectInCanvas(RectTransform transform, Canvas canvas) {
            Vector2 canvasSize = canvas.GetComponent<RectTransform>().sizeDelta;
            float scaleFactor = canvas.scaleFactor;
            Vector2 leftBottomAnchorPos = canvasSize * transform.anchorMin;
            Vector2 rightTopAnchorPos = canvasSize * transform.anchorMax;
            Vector2 leftBottom = leftBottomAnchorPos + transform.offsetMin;
            Vector2 rightTop = rightTopAnchorPos + transform.offsetMax;
            leftBottom *= scaleFactor;
            rightTop *= scaleFactor; 
            return new Rect(leftBottom, rightTop - leftBottom);
        }
        
        private void OnCloseButtonClick() {
            Hide();
        }

        public void SetBalance(double balance) {
            // The N format uses the current culture with two decimals by default, so 1234.5 shows
            // as 1,234.50 under en-US.
            BalanceText.text = string.Format("{0:N}", balance);
        }

        public void SetGemOptions(PsRedGiftGoodsOpt[] options) {
            // Old options are removed first, so repeated calls replace the list rather than append
            // to it.
            GuiUtils.DestroyChildren(OptionGroup);
            for (int i = 0; i < options.Length; i++) {
                PsRedGiftGoodsOpt option = options[i];
                GameObject optGo = Instantiate(OptionPrefab, OptionGroup.transform);
                GemOptionView optView = optGo.GetComponent<GemOptionView>();
                // Offers with type 1 are marked as newbie options; every other type is not.
                optView.SetNewbie(option.type == 1);
                optView.SetAmount(option.amount);
                // Sharing one ToggleGroup lets only one amount toggle be on at a time.
                optGo.GetComponent<Toggle>().group = ToggleGroup;
            }
        }
    }
}
