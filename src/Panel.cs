using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine.UI;

/// <summary>
/// Base for all game panels: Show and Hide toggle the object; eventDispatcher is the bus between
/// the panel and its mediator.
/// </summary>
public class Panel : View
{
    [Inject]
    public IEventDispatcher eventDispatcher { get; set; }

    /// <summary>
    /// Optional; set in the prefab. Mediators wire it to Hide.
    /// </summary>
    public Button closeButton;

    public void Show()
    {
        // The object is activated before OnOpen, so overrides see the panel already active.
        gameObject.SetActive(true);
        OnOpen();
    }

    protected virtual void OnOpen()
    {
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        OnClose();
    }

    protected virtual void OnClose()
    {
    }
}
