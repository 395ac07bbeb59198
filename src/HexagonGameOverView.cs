/*
 * Shows the game-over panel in stages. ShowPage activates the panel and requests a native ad
 * placed over the info area's first child. It then chains tweens that slide the title, fade in the
 * score and a label, and pop in the continue and restart buttons. The button listeners are
 * attached only after those animations finish. Continue shows a rewarded ad, and its callback
 * resets the panel, hides it and dispatches revival. ResetPanel puts the title, texts, buttons and
 * info back into their hidden starting state.
 */
using Mmo;
using DG.Tweening;
using strange.extensions.injector.api;
using RedGift;
using UnityEngine;
using UnityEngine.UI;

public class HexagonGameOverView : Panel
{
	public enum Events
	{
		RESTART,
		CONTINUE,
		SHOW
	}
	[
		Inject]
	public AdsServiceLike	adsService { get; set; }
	public Button			_reStartBtn;
	public Button			_continueBtn;
	public Text				_scoreText;
	public GameObject		_natived;

	public Transform		title;
	public Transform		info;
	public Transform		continueBtn;
	public Transform		restart;

	public void Init()
	{
	}

	public void ShowPage()
	{
	
		// Clears continue listeners from an earlier showing, so a tap before the intro tweens
		// finish does nothing.
		continueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
	
		StrangeIocUtils.GetInstance<GameManager>().ChangeCameraNotRenderEffect();
		StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(0);
		gameObject.SetActive(true);
		transform.localPosition = new Vector3(0,0,-250);
		info.gameObject.SetActive(true);
		info.localScale = Vector3.one;
		Canvas canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
		// The canvas-space rect of info's first child tells the native ad where to draw.
		Rect infoRect = info.GetChild(0).GetComponent<RectTransform>().GetRectInCanvas(canvas, Camera.main, GuiUtils.SpaceType.AndroidScreen);
		StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdShowReq, infoRect);
		
		// Each stage starts in the previous tween's OnComplete, so the order is title slide, then
		// text slide-in, then buttons.
		title.transform.DOLocalMoveY(-350, 0.5f).OnComplete(() =>
		{
			title.transform.GetChild(0).GetComponent<Text>().text = StrangeIocUtils.GetInstance<HexagonPlayerManager>().PlayerData.Score.ToString();
			// Each text starts transparent and offset by 100 on X, and the 0.3 s tweens fade it in
			// while sliding it to X 0.
			title.transform.GetChild(0).GetComponent<Text>().color = new Color(0, 0, 0, 0);
			title.transform.GetChild(0).localPosition = new Vector3(100, -256, 0);
			title.transform.GetChild(0).gameObject.SetActive(true);
			title.transform.GetChild(1).GetComponent<Text>().color = new Color(0, 0, 0, 0);
			title.transform.GetChild(1).localPosition = new Vector3(100, -180, 0);
			title.transform.GetChild(1).gameObject.SetActive(true);

			title.transform.GetChild(1).GetComponent<Text>().DOColor(Color.white, 0.3f);
			title.transform.GetChild(1).DOLocalMoveX(0, 0.3f);
			title.transform.GetChild(0).GetComponent<Text>().DOColor(new Color(1f, 0.9058f, 0), 0.3f);
	
			title.transform.GetChild(0).DOLocalMoveX(0, 0.3f).OnComplete(() =>
			{
				continueBtn.localScale = Vector3.zero;
				restart.localScale = Vector3.zero;
				continueBtn.gameObject.SetActive(true);
				restart.gameObject.SetActive(true);
				// DOKill stops any tween left running on the button, so two scale tweens don't
				// fight.
				restart.DOKill();
				restart.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f);
				continueBtn.DOKill();
				continueBtn.DOScale(Vector3.one, 0.3f).OnComplete(() =>
				{
					continueBtn.DOKill();
					// After reaching full size, continue pulses between 1 and 0.9 over one second
					// per leg, endlessly (-1 loops, Yoyo).
					continueBtn.DOScale(0.9f, 1).SetLoops(-1,LoopType.Yoyo);

					continueBtn.GetComponent<Button>().onClick.RemoveAllListeners();
					continueBtn.GetComponent<Button>().onClick.AddListener(() =>
					{
						StrangeIocUtils.GetInstance<GameManager>().SetFlyingRedPackageScale(1);
						HexagonGameView.isPlayingAddOut = true;
						// The panel reset, the close and the revival event happen only in the
						// reward callback, while hiding the native ad and the camera change happen
						// right away.
						adsService.ShowRewarded(EventSource.WatchAdGetGift,()=>{
							ResetPanel();
							StrangeIocUtils.GetInstance<PopupMediator>().HidePanel(PanelKeys.HexagonGameOver);
							StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(GameEventType.GameRevival);
						});
						StrangeIocUtils.GetInstance<GameManager>().dispatcher.Dispatch(RedGiftEvents.NativeAdHideReq);

						StrangeIocUtils.GetInstance<GameManager>().ChangeCameraRenderEffect();
					});
				});
		
				_reStartBtn.onClick.RemoveAllListeners();
				_reStartBtn.onClick.AddListener(() =>
				{
					eventDispatcher.Dispatch(Events.RESTART);
				});
			});
		});
	}

	public Rect GetNativeAdRect()
	{
		Canvas canvas = GameObject.FindGameObjectWithTag("CanvasUI").GetComponent<Canvas>();
		return _natived.GetComponent<RectTransform>().GetRectInCanvas(canvas, Camera.main,GuiUtils.SpaceType.AndroidScreen);
	}

	public void ResetPanel()
	{
		// Undoes ShowPage's layout: the title returns to Y 100 from the -350 it was tweened to,
		// and both buttons go back to scale zero and hidden.
		title.transform.localPosition = new Vector3(0, 100, 0);
		title.transform.GetChild(0).gameObject.SetActive(false);
		title.transform.GetChild(1).gameObject.SetActive(false);
		continueBtn.localScale = Vector3.zero;
		restart.localScale = Vector3.zero;
		continueBtn.gameObject.SetActive(false);
		restart.gameObject.SetActive(false);
		info.gameObject.SetActive(false);
	}
}
