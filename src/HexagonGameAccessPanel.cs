/*
 * Shows an animated interstitial panel. ShowPage hides the flying red package and the red gift
 * icon, switches the camera effect, and asks native code for an ad placed over the info area. It
 * then slides in the title and a pulsing continue button. Clicking continue undoes each of those
 * changes and resets the panel for its next showing; when the caller passed true, it also restarts
 * the game and adds a goal after a one-second timer.
 */
using DG.Tweening;
using Mmo;
using RedGift;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

public class HexagonGameAccessPanel : Panel
{
    public Transform title;
    public Transform info;
    
    public Transform continueBtn;

    public void Init()
    {
        
    }

    // 控制赛赛界面动态显示
    public void ShowPage(bool isGameAcess)
    {
        // Scale 0 set here is undone by the continue click, which sets it back to 1.
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(0);
        // 切换到渲染灰色模式
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
        // Looked up by name and may be absent, so both the hiding and the later restore check for
        // null. The click handler captures this same reference.
        var redGift = GameObject.Find("RedGift");
        if (redGift != null)
        {
            redGift.transform.Find("RedGiftAccept").localScale = Vector3.zero;
        }
        transform.localPosition = new Vector3(0, 0, -250);
        Canvas canvasUI = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
        // The info rect is converted to Android screen space for the native ad request, so the ad
        // is placed over that area.
        Rect rectRef = GuiUtils.GetRectInCanvas(info.GetComponent<RectTransform>(), canvasUI, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        
        // 通知原生层原生广告创建
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq,rectRef);
        // Each step starts in the previous tween's OnComplete. The title drops to y -350 over 0.5
        // s, then its text turns yellow and slides to x 0 over 0.1 s, then the button scales in
        // over 0.3 s.
        title.DOLocalMoveY(-350, 0.5f).OnComplete(() =>
        {
            // ResetPanel hid the text when the panel last closed.
            title.GetChild(0).gameObject.SetActive(true);
            title.GetChild(0).GetComponent<Text>().DOColor(new Color(1, 231/255f, 0), 0.1f);
            title.GetChild(0).DOLocalMoveX(0, 0.1f).OnComplete(() =>
            {
                continueBtn.gameObject.SetActive(true);
                continueBtn.localScale = Vector3.zero;
                // The pulse of the last showing is stopped, so it can't fight this scale-in.
                continueBtn.DOKill();
                continueBtn.DOScale(Vector3.one, 0.3f).OnComplete(() =>
                {
                    // Pulses between full size and 0.9 every second with no end (-1 loops). Only
                    // the DOKill at the next showing stops it.
                    continueBtn.DOScale(0.9f, 1f).SetLoops(-1, LoopType.Yoyo);
                    // Cleared first, so repeated showings don't stack handlers on one click.
                    continueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                    continueBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // 切换到默认正常渲染
                        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
                        // 删除原生层广告
                        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
                        
                        ResetPanel();
                        // 飞的红包大小
                        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
                        
                        gameObject.SetActive(false);
                        if (isGameAcess)
                        {
                            Debug.LogError("游戏重新开始");
                            // 重置
                            StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameReStart,true);
                            // If no timer is returned, the goal is not added.
                            var timer = TimerManagerService.Instance.CreateOrRestartTimer(TimerId.RedGiftDelay, 1.0f);
                            if (timer != null)
                            {
                                timer.AddCompleteListener(() =>
                                {
                                    // 游戏开始增加目标
                                    StrangeIocUtils.GetInstance<GameManager>().ResetMerageInLevelOrAcessGoal(false);
                                });
                            }
                        }

                        if (redGift != null)
                        {
                            redGift.transform.Find("RedGiftAccept").localScale = Vector3.one;

                        }
                    });
                });
            });
        });
    }

    void ResetPanel()
    {
        // Puts the title back at y 100, which is where the next slide to -350 starts.
        title.localPosition = new Vector3(0, 100, 0);
        title.GetChild(0).gameObject.SetActive(false);
        continueBtn.gameObject.SetActive(false);
        info.gameObject.SetActive(false);
    }
}
