/*
 * Shows the settings panel but holds no state: each button dispatches an event to the mediator,
 * which calls SetMusicMute and SetHaptics back to switch each icon and label. ShowPage hides the
 * flying red package and turns off the camera effect, and HidePage reverses both.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HexagonSettingView : Panel
{
    public enum Event
    {
        RestartGame,
        ChangeAudioState,
        HapticsChanged,
    }


    public Button ExitSetting;
    public Button ChangeAudio;
    public Button RestartGame;
    public Button HapticsBtn;
    public Image _musicImage;
    public Image _hapticsImage;

    public Sprite _musicOpenSpri;
    public Sprite _musicCloseSpri;
    public Sprite _hapticsOpenSpri;
    public Sprite _hapticsCloseSpri;
    public Text _musicText;
    public Text _hapticText;

    /// <summary>
    /// Listeners are added on every call, so init runs once. initSetting is invoked last, after the
    /// buttons are wired, and it calls back into SetMusicMute and SetHaptics on this view.
    /// </summary>
    public void init(Action initSetting)
    {
        ExitSetting.onClick.AddListener(HidePage);
        ChangeAudio.onClick.AddListener(ChangeAudioFunction);
        RestartGame.onClick.AddListener(RestartGameRequest);
        HapticsBtn.onClick.AddListener(OnHapticsBtnClick);
        initSetting.Invoke();
    }

    private void OnHapticsBtnClick()
    {
        eventDispatcher.Dispatch(Event.HapticsChanged);
    }

    public void ShowPage()
    {
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(0);
        transform.localPosition = new Vector3(0, 0, -250);
        transform.gameObject.SetActive(true);
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
    }

    /// <summary>
    /// Both the exit button and the mediator use this, the mediator before it opens the restart
    /// panel.
    /// </summary>
    public void HidePage()
    {
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
        transform.gameObject.SetActive(false);
    }

    public void ChangeAudioFunction()
    {
        eventDispatcher.Dispatch(Event.ChangeAudioState);
    }

    /// <summary>
    /// True shows the closed music icon with a "Music: Off" label, and false shows the open icon
    /// with "Music: On".
    /// </summary>
    public void SetMusicMute(bool isMute)
    {
        if (isMute)
        {
            _musicImage.sprite = _musicCloseSpri;
            _musicText.text = "音乐：关";
        }
        else
        {
            _musicImage.sprite = _musicOpenSpri;
            _musicText.text = "音乐：开";
        }

    }

    public void RestartGameRequest()
    {
        eventDispatcher.Dispatch(Event.RestartGame);
    }

    /// <summary>
    /// True means vibration is on.
    /// </summary>
    public void SetHaptics(bool isHapticsOn)
    {
        if (isHapticsOn)
        {
            _hapticsImage.sprite = _hapticsOpenSpri;
            _hapticText.text = "震动：开";
        }
        else
        {
            _hapticsImage.sprite = _hapticsCloseSpri;
            _hapticText.text = "震动：关";
        }
    }

}
