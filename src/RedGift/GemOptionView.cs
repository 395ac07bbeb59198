/*
 * One selectable withdrawal amount in the gem exchange list. Toggle changes drive SetSelected,
 * which keeps the selected flag and the selected icon in step, and amount holds the value a caller
 * reads back for the chosen option.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RedGift
{
    public class GemOptionView : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public Toggle Toggle;

        public Text Text;
        public GameObject SelectedIcon;
        public GameObject NewbieIcon;
        public bool selected { get; set; }
        public double amount { get; set; }

        /// <summary>
        /// Registering the toggle listener here and then resetting the state means every option
        /// starts unselected and without the newbie icon.
        /// </summary>
        private void Awake()
        {
            Toggle.onValueChanged.AddListener(onToggleValueChanged);
            SetNewbie(false);
            SetSelected(false);
        }

        private void onToggleValueChanged(bool value)
        {
            SetSelected(value);
        }

        public void SetNewbie(bool value)
        {
            NewbieIcon.SetActive(value);
        }

        public void SetSelected(bool value)
        {
            // The flag and icon are always updated together, so callers should use this rather
            // than setting selected directly.
            selected = value;
            SelectedIcon.SetActive(value);
        }

        public void OnSelect(BaseEventData eventData)
        {
        }

        public void OnDeselect(BaseEventData eventData)
        {
        }

        public void SetAmount(double value)
        {
            amount = value;
            // For example 20 shows as "20.00元" under an English culture.
            Text.text = string.Format("{0:N}元", value);
        }
    }
}
