/*
 * Builds one row of the band book. It picks a title icon for the row's member type, then creates
 * one item view per member and keeps them in order, so they can be found by column. Drag events on
 * each item go both to the row's member scroller and to this row's own listener. BandBookView
 * passes that listener's drags on to the outer scroll rect, so a drag that starts on an item moves
 * both scroll views. Clicking an item dispatches BandNumberNextStateReq, with that item's member,
 * on the context dispatcher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;

[Serializable]
public class BandTypeTitleDef {
    public BandMemberType numberType;
    public Sprite Icon;
}

public class BandBookMemberGroupView : MonoBehaviour {

    public readonly IEventDispatcher eventDispatcher = new EventDispatcher();

    public GameObject MemberItemPrefab;
    public GameObject MemberGroup;
    public GameObject Title;

    [SerializeField] public List<BandTypeTitleDef> BandTypeTitleDefs;

    public ScrollRect MemberScroller;

    public EventTriggerListener meListener;

    private List<GameObject> _memberObjects = new List<GameObject>();

    public void Init() {
        // Must run before BandBookView subscribes to meListener and before SetMembers, whose drag
        // handlers call it.
        meListener = EventTriggerListener.Get(gameObject);
    }

    public GameObject GetListElement(int index) {
        // Returns null for any index outside the current items, such as -1 or Count.
        if (index > -1 && index < _memberObjects.Count) {
            return _memberObjects[index];
        }

        return null;
    }

    public void SetMembers(BandBookRow typeNumbers) {
        Sprite titleIcon = null;
        // If several defs match the type, the last one wins; if none match, the title keeps its
        // current sprite and size.
        foreach (var def in BandTypeTitleDefs) {
            if (typeNumbers.type == def.numberType) {
                titleIcon = def.Icon;
            }
        }

        if (titleIcon != null) {
            Title.GetComponent<Image>().sprite = titleIcon;
            // The title is sized to the sprite's pixel rect, so icons of different sizes are not
            // stretched.
            Title.GetComponent<RectTransform>().sizeDelta = new Vector2(titleIcon.rect.width, titleIcon.rect.height);
        }

        // Old items are removed and the list cleared first, so repeated calls do not stack items
        // and list positions keep matching member indexes.
        Mmo.GuiUtils.DestroyChildren(MemberGroup);
        _memberObjects.Clear();

        var memberNumbers = typeNumbers.members;
        for (int i = 0; i < memberNumbers.Count; i++) {
            var number = memberNumbers[i];
            var go = Instantiate(MemberItemPrefab, MemberGroup.transform);
            _memberObjects.Add(go);

            var item = go.GetComponent<BandBookMemberItemView>();
            item.Init();
            item.SetMember(number);

            var listener = EventTriggerListener.Get(go);
            listener.onClick += OnClickItem;
            listener.onBeginDrag += (sender, data) => {
                MemberScroller.OnBeginDrag(data);
                meListener.OnBeginDrag(data);
            };
            listener.onDrag += (sender, data) => {
                MemberScroller.OnDrag(data);
                meListener.OnDrag(data);
            };
            listener.onEndDrag += (sender, data) => {
                MemberScroller.OnEndDrag(data);
                meListener.OnEndDrag(data);
            };
        }
    }

    private void OnClickItem(GameObject item) {
        var view = item.GetComponent<BandBookMemberItemView>();
        var dispatcher = StrangeIocUtils.GetContextDispatcher();
        dispatcher.Dispatch(NotificationType.BandNumberNextStateReq, view.data);
    }
}
