/*
 * Builds the full-level coin panel's buttons in code and turns their clicks into string events on
 * the injected dispatcher. BoxFullLevelNowCoinUIMediator listens for those events after it calls
 * Init.
 */
using System;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BoxFullLevelNowCoinUIView : Panel
{
    internal const string Event_OnClickGetBtn = "Event_OnClickGetBtn";
    internal const string Event_OnClickGoOnBtn = "Event_OnClickGoOnBtn";

    [Inject]
    public IEventDispatcher dispatcher  { set; get; }

    private GameObject GetBtnObj;
    private GameObject GoOnBtnObj;
    private GameObject NowCoinUIText;
    
    /// <summary>
    /// Must run before any click can be forwarded. All three children are looked up under one
    /// centre container, and Transform.Find returns null for a missing child, so a renamed node
    /// makes the .gameObject access throw. Button components are added here, so the objects need
    /// none beforehand.
    /// </summary>
    internal void Init()
    {
        NowCoinUIText = gameObject.transform.Find("ScreenAdaption_FullLevelNowCoinUI_Center").Find("NowCoinText").gameObject;
        {
            GetBtnObj = gameObject.transform.Find("ScreenAdaption_FullLevelNowCoinUI_Center").Find("GetBtn").gameObject;
            GetBtnObj.AddComponent<Button>().onClick.AddListener(OnClickGetBtn);
            
            GoOnBtnObj = gameObject.transform.Find("ScreenAdaption_FullLevelNowCoinUI_Center").Find("GoOnBtn").gameObject;
            GoOnBtnObj.AddComponent<Button>().onClick.AddListener(OnClickGoOnBtn);
        }
        
        NowCoinUIText.GetComponent<I18nedText>().SetParams("1000");
    }

    /// <summary>
    /// Clicks are not handled here; they are re-raised as the string constants above, for the
    /// mediator to act on.
    /// </summary>
    private void OnClickGetBtn()
    {
        dispatcher.Dispatch(Event_OnClickGetBtn);
    }

    private void OnClickGoOnBtn()
    {
        dispatcher.Dispatch(Event_OnClickGoOnBtn);
    }

    protected override void OnOpen()
    {
        transform.localPosition = new Vector3(0, 0, -200);
        transform.gameObject.SetActive(true);
    }
}
