/*
 * Shows the restart confirmation panel: ShowPage dims the camera effect, hides the flying red
 * package and requests a native ad over the info area. It then drops the title and reveals the
 * close and continue buttons. Close dispatches OnCloseEvent for the mediator to undo the setup,
 * while continue undoes it here and dispatches GameFail.
 */
using DG.Tweening;
using Mmo;
using RedGift;
using UnityEngine;
using UnityEngine.UI;

public class HexagonRestartGamePanelView : Panel
{
    public enum Event
    {
        SHOW,
        OnCloseEvent,
    }
    public Transform title;
    public Transform info;
    public Transform continueBtn;

    public void Init()
    {
        // closeButton comes from Panel. Each Init call adds another listener, so Init runs once.
        closeButton.onClick.AddListener(() =>
        {
            eventDispatcher.Dispatch(Event.OnCloseEvent);
        });
    }

    public void ShowPage()
    {
        StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
        StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(0);
        transform.localPosition = new Vector3(0, 0, -250);
        // The close button stays hidden until the title tween ends, so the panel can't be
        // dismissed mid-animation.
        closeButton.gameObject.SetActive(false);
        gameObject.SetActive(true);
        Canvas mCanvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
        Rect pos = GuiUtils.GetRectInCanvas(info.GetChild(0).GetComponent<RectTransform>(), mCanvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
        StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, pos);
        info.gameObject.SetActive(true);
        info.transform.localScale = Vector3.one;
        title.DOLocalMoveY(-350, 0.5f).OnComplete(() =>
        {
            continueBtn.gameObject.SetActive(true);
            continueBtn.localScale = Vector3.zero;
            closeButton.gameObject.SetActive(true);
            // The pulse of the last show is killed, so it can't fight this scale-in.
            continueBtn.DOKill();
            continueBtn.DOScale(Vector3.one, 0.3f).OnComplete(() =>
            {
                // Starts an endless yoyo pulse between scales 1 and 0.9, which the next show's
                // DOKill stops.
                continueBtn.DOScale(0.9f, 1.0f).SetLoops(-1, LoopType.Yoyo);
                continueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
                continueBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Continue resets the layout for the next show, hides the native ad and the
                    // panel, and dispatches GameFail before restoring the camera effect.
                    title.transform.localPosition = new Vector3(0, 100, 0);
                    continueBtn.gameObject.SetActive(false);
                    info.gameObject.SetActive(false);
                    StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
                    StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);
                    gameObject.SetActive(false);
                    StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.RestartGame);
                    StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameFail);
                    StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
                });
            });
        });
    }
}
