/*
 * Reads and writes settings. Music volume is kept on the player's soundMusicVolume, and the locale
 * goes to LocaleContextHolder. Each SetItemValue dispatches a change event for its type and then
 * sends every item again as Setting_ItemValues, so listeners always get the full list after a
 * change.
 */
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;

public class SettingManager {

    /// <summary>
    /// Fixes which items GetSettingItems returns, and in what order.
    /// </summary>
    private static SettingItemType[] AllTypes = {
        SettingItemType.SettingLocale,
        SettingItemType.SoundEffect,
        SettingItemType.SoundMusic
    };

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher eventDispatcher { get; set; }

    [Inject]
    public PlayerManager playerManager { get; set; }

    [PostConstruct]
    public void Initialize() {
    }

    public void SendSettingItems() {
        eventDispatcher.Dispatch(NotificationType.Setting_ItemValues, GetSettingItems());
    }

    public IEnumerable<SettingItem> GetSettingItems() {
        var items = new List<SettingItem>();

        foreach (var type in AllTypes) {
            items.Add(new SettingItem(type, GetItemValue(type)));
        }

        return items;
    }

    public object GetItemValue(SettingItemType type) {
        if (type == SettingItemType.SoundMusic) {
            return playerManager.player.soundMusicVolume;
        }

        // Only SoundMusic has a stored value here; every other type returns an empty string.
        return "";
    }

    public void SetItemValue(SettingItemType type, object value) {
        var oldValue = GetItemValue(type);

        if (type == SettingItemType.SoundMusic) {
            // value must be a boxed float; a boxed double or int throws InvalidCastException here.
            playerManager.player.soundMusicVolume = (float) value;
            eventDispatcher.Dispatch(NotificationType.SettingSoundMusicChanged, value);
        } else if (type == SettingItemType.SettingLocale) {
            var langCode = (string) value;
            Debug.Log($"[Setting] locale = {langCode}");
            LocaleContextHolder.SetLocale(langCode);
            eventDispatcher.Dispatch(NotificationType.Setting_LocaleChanged, value);
        }

        // Runs for every type, including SoundEffect, which changes nothing above.
        SendSettingItems();
    }
}
