/*
 * Bridges settings events to SettingManager. One request has it send all setting items; the other
 * sets one item's value.
 */
using UnityEngine;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

using Mmo;

public class SettingCommand : EventCommand
{
    [Inject] public SettingManager settingManager { get; set; }

    public override void Execute()
    {
        this.Retain();
        dispatcher.AddListener(NotificationType.Setting_GetItemValuesReq, OnGetItemValues);
        dispatcher.AddListener(NotificationType.Setting_SetItemValueReq, OnSetItemValue);
        Debug.Log($"[Setting] SettingCommand Initialized.");
    }

    private void OnGetItemValues(IEvent e)
    {
        Debug.Log($"[Setting] Setting_GetItemValues");

        settingManager.SendSettingItems();
    }

    private void OnSetItemValue(IEvent e)
    {
        Debug.Log($"[Setting] Setting_SetItemValue " + ObjectUtils.NullSafeToString(e.data, true));

        // The payload is an object array with the SettingItemType first and the new value second;
        // a shorter array throws on indexing.
        var rawData = (object[])e.data;
        var itemType = (SettingItemType)rawData[0];
        var itemValue = rawData[1];

        settingManager.SetItemValue(itemType, itemValue);
    }
}
