/*
 * Fills one exchange-history row with an order number, a date and an amount, each prefixed by a
 * fixed Chinese label; Clear blanks all three so the row can be reused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RedGift {
    public class ExchangeHistoryItemView : MonoBehaviour {
        public Text OrderNumText;
        public Text CreateDateText;
        public Text AmountText;

        public void Clear() {
            OrderNumText.text = "";
            CreateDateText.text = "";
            AmountText.text = "";
        }

        public void SetOrderNumber(string value) {
            OrderNumText.text = "订单号:" + value;
        }

        public void SetCreateDate(string value) {
            CreateDateText.text = "日期:" + value;
        }

        public void SetAmount(object value) {
            // A numeric value gets N formatting with separators, while a string is inserted as it
            // is.
            AmountText.text = string.Format("金额:{0:N}", value);
        }
    }
}
