/*
 * Wires the band book panel into the event flow. It registers the view under PanelKeys.Band and
 * sends HallEnterReq when the close button is clicked. BandBookInfo events make the view rebuild
 * fully, and BandMemberInfo events refresh a single member.
 */
using UnityEngine.Events;

public class BandBookMediator : BasedMediator {
    [Inject]
    public BandBookView view { get; set; }

    public override void OnRegister() {
        AddView(PanelKeys.Band, view);

        view.Init();

        view.closeButton.onClick.AddListener(delegate {
            dispatcher.Dispatch(NotificationType.HallEnterReq);
        });

        dispatcher.AddListener(NotificationType.BandBookInfo, OnBandBookInfo);
        dispatcher.AddListener(NotificationType.BandMemberInfo, OnBandMemberInfo);
    }

    private void OnBandMemberInfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload) {
        var member = (BandMember) payload.data;

        view.UpdateMember(member);
    }

    private void OnBandBookInfo(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload) {
        var numbers = (BandBook) payload.data;

        view.SetBandBook(numbers);
    }
}
