using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the pointer handlers of a GameObject into C# events that other scripts subscribe to.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void PointerDelegate(GameObject go, PointerEventData data);

    public event VoidDelegate onClick;
    public event PointerDelegate onBeginDrag;
    public event PointerDelegate onDrag;
    public event PointerDelegate onEndDrag;

    /// <summary>
    /// The listener on the object, added the first time.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        var listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null) onBeginDrag(gameObject, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null) onDrag(gameObject, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(gameObject, eventData);
    }
}
