/*
 * Shows one coin amount twice: as plain text in AddCoinText's child and with a plus sign in
 * PlusCoinText, so 50 shows as "50" and "+50".
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinAddView : Panel {
    public Button AddCoinButton;
    public GameObject AddCoinText;

    public Text PlusCoinText;

    public void Init() {
    }

    public void SetAddCoinNumberText(object value) {
        Mmo.GuiUtils.SetChildText(AddCoinText, $"{value}");
        PlusCoinText.text = $"+{value}";
    }
}
