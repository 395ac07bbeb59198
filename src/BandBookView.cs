/*
 * Builds the band book as a list of row views, one for each BandBook row, under SheetGroup. It
 * keeps them in _itemObjects by row index. Each row's drag listener is forwarded to
 * GroupScrollRect, so dragging on a row scrolls the outer list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BandBookView : Panel {
    public GameObject MemberGroupPrefab;
    public GameObject SheetGroup;

    public List<GameObject> _itemObjects = new List<GameObject>();
    public GameObject ScrollerViewport;
    public ScrollRect GroupScrollRect;

    public void Init() {
    }

    public void SetBandBook(BandBook bandBook) {
        Mmo.GuiUtils.DestroyChildren(SheetGroup);
        _itemObjects.Clear();

        foreach (var typeNumber in bandBook.rows) {
            var go = Instantiate(MemberGroupPrefab, SheetGroup.transform);
            _itemObjects.Add(go);
            var view = go.GetComponent<BandBookMemberGroupView>();
            // Init must come before the subscriptions below, because it creates meListener.
            view.Init();

            view.meListener.onBeginDrag += (sender, data) => {
                GroupScrollRect.OnBeginDrag(data);
            };
            view.meListener.onDrag += (sender, data) => {
                GroupScrollRect.OnDrag(data);
            };
            view.meListener.onEndDrag += (sender, data) => {
                GroupScrollRect.OnEndDrag(data);
            };

            view.SetMembers(typeNumber);
        }
    }

    public void UpdateMember(BandMember member) {
        var rowIndex = member.rowIndex;
        var columnIndex = member.columnIndex;

        // rowIndex and columnIndex must match positions from the last SetBandBook. A bad row index
        // makes the List indexer throw, and a bad column gives null from GetListElement.
        _itemObjects[rowIndex].GetComponent<BandBookMemberGroupView>().GetListElement(columnIndex).GetComponent<BandBookMemberItemView>().SetMember(member);
    }
}
