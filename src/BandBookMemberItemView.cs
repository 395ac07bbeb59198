using UnityEngine;
using UnityEngine.UI;

public class BandBookMemberItemView : MonoBehaviour {
    public RawImage IconImage;
    public GameObject CanBeUnlocked;
    public GameObject DoNotUnlock;
    public GameObject InUse;
    public BandMember data;

    public Text LockedText;

    public EventTriggerListener meListener;

    public void Init() {
        meListener = EventTriggerListener.Get(gameObject);
        // Every overlay starts hidden; SetMember then shows one of them.
        InUse.SetActive(false);
        CanBeUnlocked.SetActive(false);
        DoNotUnlock.SetActive(false);
    }

    public void SetMember(BandMember member) {
        data = member;

        var resId = member.resId;
        // Locked members show the shared icon "0000" (path "Images/BandMemberIcon/0000") instead
        // of their own.
        if (member.state == BandMemberState.DoNotUnlock) {
            resId = "0000";
        }
        var iconRes = Resources.Load<Texture>(R.paths.band_member_icon + "/" + resId);
        // If no texture is found, the previous icon stays.
        if (iconRes != null) {
            IconImage.texture = iconRes;
        }
        SetState(member.state);

        // With UnlockMission and unlockParam 5 this gives "第5关解锁"; unlock types not listed leave
        // LockedText unchanged.
        if (member.def.unlockType == DalrorenConsts.UnlockMission) {
            LockedText.text = string.Format("第{0}关解锁", member.def.unlockParam);
        }
        if (member.def.unlockType == DalrorenConsts.UnlockAds) {
            LockedText.text = string.Format("观看{0}个广告", member.def.unlockParam);
        }
        if (member.def.unlockType == DalrorenConsts.UnlockDeath) {
            LockedText.text = string.Format("一猜到底通关{0}次", member.def.unlockParam);
        }
    }

    public void SetState(BandMemberState state) {
        // Everything is hidden first, so each of the three known states shows exactly one overlay
        // and any other state shows none.
        InUse.SetActive(false);
        CanBeUnlocked.SetActive(false);
        DoNotUnlock.SetActive(false);

        switch (state) {
            case BandMemberState.DoNotUnlock:
                DoNotUnlock.SetActive(true);
                break;

            case BandMemberState.CanBeUnlocked:
                CanBeUnlocked.SetActive(true);
                break;

            case BandMemberState.InUse:
                InUse.SetActive(true);
                break;
        }
    }
}
