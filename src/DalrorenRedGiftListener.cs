/*
 * Gates the red gift quest on ads. The quest is offered only while a rewarded ad is ready and no
 * level-up view is shown, and accepting it calls onSuccess only from the ad's reward callback.
 */
using System;

using RedGift;

public class DalrorenRedGiftListener : RedGiftListenerLike
{
    [Inject] public AdsServiceLike adsServiceLike { get; set; }

    public bool PreShowAccept(ScRedGiftQuestState state)
    {
        if (!adsServiceLike.IsRewardedReady())
        {
            return false;
        }
        if (Player.isShowLvupView)
        {
            return false;
        }
        return true;
    }

    public void OnAcceptQuest(Action onSuccess)
    {
        adsServiceLike.ShowRewarded(EventSource.OpenRedGift, () =>
        {
            onSuccess.Invoke();
        });
    }
}
