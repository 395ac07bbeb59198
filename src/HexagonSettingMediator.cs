/*
 * Owns the music-mute and haptics flags behind the settings panel. The view's buttons raise
 * events, and each handler flips a flag and pushes it to the view and to the audio or vibration
 * manager. A restart request closes settings and opens the restart confirmation panel.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;


public class HexagonSettingMediator : BasedMediator
{
    bool _isMute = false;
    bool _isHapticsOn = false;

    [Inject] public HexagonSettingView view { get; set; }

    public override void OnRegister()
    {
        AddView(PanelKeys.Setting, view);
        // view.init wires the buttons and then calls InitSetting, so each registration starts
        // unmuted with haptics shown as on.
        view.init(InitSetting);
        view.eventDispatcher.AddListener(HexagonSettingView.Event.ChangeAudioState, ChangeAudioState);
        view.eventDispatcher.AddListener(HexagonSettingView.Event.RestartGame, RestartGameRequest);
        view.eventDispatcher.AddListener(HexagonSettingView.Event.HapticsChanged, OnHapticsChanged);
        dispatcher.AddListener(HexagonGameView.Events.ClickSetting, ShowView);
    }

    void InitSetting()
    {
        InitMusicSetting();
        InitHaptic();
    }

    void OnHapticsChanged(IEvent payload)
    {
        _isHapticsOn = !_isHapticsOn;
        view.SetHaptics(_isHapticsOn);
        MoreMountains.NiceVibrations.MMVibrationManager.SetHapticsActive(_isHapticsOn);
    }

    public void InitMusicSetting()
    {
        _isMute = false;
        view.SetMusicMute(_isMute);
        AudioPlayer.Instance.SetMusicMute(_isMute);
    }

    public void InitHaptic()
    {
        _isHapticsOn = true;
        view.SetHaptics(_isHapticsOn);
    }

    public void ShowView()
    {
        view.ShowPage();
    }

    public void ChangeAudioState()
    {
        _isMute = !_isMute;
        Debug.Log("_isMute == " + _isMute.ToString());
        view.SetMusicMute(_isMute);
        AudioPlayer.Instance.SetMusicMute(_isMute);
    }

    public void RestartGameRequest()
    {
        view.HidePage();
        //唤出确认页面
        HexagonRestartGamePanelView restartView = StrangeIocUtils.GetInstance<PopupMediator>().OpenPanel(PanelKeys.RestartGame) as HexagonRestartGamePanelView;
        restartView.ShowPage();
    }
}
