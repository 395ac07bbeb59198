/*
 * Main hall panel. It shows the coin and dp counts, a balance in 元, a countdown to the next coin,
 * and the band members in use. Init resets these displays and builds the type-to-object map that
 * SetBandNumberImage reads, so it must run before any band image is set. Update redraws the
 * countdown every frame once SetCoinReadyAt has given a time.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Mmo;

[Serializable]
public class BandMemberObjectDef {
    public BandMemberType numberType;
    public GameObject memberObject;
}

public class HallPanelView : Panel {
    public Button TrainingButton;
    public Button DeathButton;
    public Button DebugButton;

    public Button BandButton;
    public GameObject BandCanBeUnlocked;

    public Button ExchangeButton;

    public Text CoinNumberText;
    public Text CoinTimeText;
    public Text trainingLevelText;
    public Text DpNumberText;
    public GameObject BalanceGroup;
    public Text BalanceText;
    public GameObject FullCoinImage;
    public Toggle MusicToggle;
    public Button AddCoinButton;

    public BandMemberObjectDef[] BandMemberObjects;

    /// <summary>
    /// Left at default(DateTime) until SetCoinReadyAt is called; while it is default, Update leaves
    /// CoinTimeText unchanged.
    /// </summary>
    private DateTime _coinReadyAt;
    private TimeSpan _timeSpan;
    private System.Collections.Generic.IDictionary<BandMemberType, GameObject> _bandMemberObjectsMap;

    public void Init() {
        SetBalanceActive(false);
        SetBalanceText(0);
        SetCoinText(0);
        SetDpText(0);
        SetIsMaxCoin(false);

        _bandMemberObjectsMap = CollectionUtils.ToMap(BandMemberObjects,
            item => item.numberType,
            item => item.memberObject
        );
    }

    private void Update() {
        if (_coinReadyAt != default(DateTime)) {
            // With 90 seconds left this shows "01:30", and a time in the past shows "00:00". Only
            // the Minutes and Seconds parts are shown, so whole hours do not appear.
            _timeSpan = _coinReadyAt - DateTime.Now;
            if (_timeSpan < TimeSpan.Zero) {
                _timeSpan = TimeSpan.Zero;
            }
            CoinTimeText.text = string.Format("{0:00}:{1:00}", _timeSpan.Minutes, _timeSpan.Seconds);
        }
    }

    public void SetBalanceActive(bool value) {
        BalanceGroup.gameObject.SetActive(value);
    }

    public void SetBalanceText(object value) {
        // The "N" format adds group separators and, by default, two decimals, so 1234.5 shows as
        // "1,234.50元" in an en-US culture.
        BalanceText.text = string.Format("{0:N}元", value);
    }

    public void SetCoinText(object value) {
        CoinNumberText.text = string.Format("{0}", value);
    }

    public void SetDpText(object value) {
        DpNumberText.text = string.Format("{0}", value);
    }

    public void SetCoinReadyAt(DateTime value) {
        _coinReadyAt = value;
    }

    public void SetIsMaxCoin(bool value) {
        FullCoinImage.SetActive(value);
        // The full-coin image and the countdown text are never shown together.
        CoinTimeText.gameObject.SetActive(!value);
    }

    public void SetInUseBandNumbers(System.Collections.Generic.IDictionary<BandMemberType, BandMember> members) {
        foreach (var item in members) {
            // A null member passes a null resId, which draws the default image for that type.
            SetBandNumberImage(item.Key, item.Value?.resId);
        }
    }

    public void SetBandNumberImage(BandMemberType memberType, string resId) {
        // Only types listed in BandMemberObjects have an entry in the map.
        var imageComponent = _bandMemberObjectsMap[memberType].GetComponent<Image>();

        int index;
        if (memberType == BandMemberType.Drum) {
            index = 0;
        } else if (memberType == BandMemberType.Bass || memberType == BandMemberType.Keyboard) {
            index = 1;
        } else {
            index = 2;
        }

        var path = R.paths.band_member + "/" + resId;

        if (resId == null) {
            // Without a resId the default sprite follows from the type's index: Bass gives
            // "Images/BandMember/0011".
            path = string.Format("{0}/001{1}", R.paths.band_member, index);
        }

        var sprite = Resources.Load<Sprite>(path);
        // If the sprite is missing, the previous one stays; otherwise the image is resized to the
        // sprite's native size.
        if (sprite != null) {
            imageComponent.sprite = sprite;
            imageComponent.SetNativeSize();
        }
    }
}
