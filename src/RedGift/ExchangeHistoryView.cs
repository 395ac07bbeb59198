/*
 * Popup that lists past exchange orders, one prefab instance per order. The mediator calls
 * SetOrders when history arrives; each call rebuilds the list from scratch, and a null or empty
 * array switches to the empty-history text instead.
 */
using UnityEngine;
using UnityEngine.UI;
using v2;

namespace RedGift
{
    public class ExchangeHistoryView : RedGiftBaseView
    {
        public GameObject ItemPrefab;
        public Button CloseButton;

        public GameObject ItemGroup;
        public Text EmptyHistoryText;

        [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
        public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher contextDispatcher { get; set; }

        public void Init()
        {
            CloseButton.onClick.AddListener(OnCloseButtonClick);
            // Starts in the empty state, so the popup shows the empty text until real orders are
            // set.
            SetOrders(new PsRedGiftGemOrder[0]);
        }

        /// <summary>
        /// Restores the camera effect that the mediator turned off when it opened this popup, then
        /// hides.
        /// </summary>
        private void OnCloseButtonClick()
        {
            StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
            Hide();
        }

        public void SetOrders(PsRedGiftGemOrder[] orders)
        {
            // Old rows are destroyed first, so repeated calls replace the list rather than append
            // to it.
            Mmo.GuiUtils.DestroyChildren(ItemGroup);
            if (orders == null || orders.Length == 0)
            {
                EmptyHistoryText.gameObject.SetActive(true);
                ItemGroup.SetActive(false);
                EmptyHistoryText.gameObject.SetActive(true);
                return;
            }

            EmptyHistoryText.gameObject.SetActive(false);
            ItemGroup.SetActive(true);
            for (int i = 0; i < orders.Length; i++)
            {
                PsRedGiftGemOrder order = orders[i];
                // Rows are created in array order under ItemGroup, so the list order follows the
                // order of the orders array; the prefab must carry an ExchangeHistoryItemView.
                GameObject item = Instantiate(ItemPrefab, ItemGroup.transform);
                ExchangeHistoryItemView itemView = item.GetComponent<ExchangeHistoryItemView>();
                itemView.Clear();
                itemView.SetOrderNumber(order.id);
                itemView.SetAmount(order.amount);
                itemView.SetCreateDate(order.createdAt);
            }
        }
    }
}
