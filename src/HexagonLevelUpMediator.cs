/*
 * Registers the level-up panel, initializes its view and passes each ShowPanel event's boolean
 * data to ShowPage. ShowXpingIntervalTimes is the shared show counter used to pace interstitials.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HexagonLevelUpMediator : BasedMediator
{
    public static int ShowXpingIntervalTimes;
    
    [Inject] public HexagonLevelUpView view { get; set; }


    public override void OnRegister()
    {
        AddView(PanelKeys.LevelUp, view);
        view.Init();
        dispatcher.AddListener(HexagonLevelUpView.Event.ShowPanel, ShowPanel);
    }

    private void ShowPanel(IEvent e)
    {
        view.ShowPage((bool)e.data);
    }
}
