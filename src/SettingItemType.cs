/// <summary>
/// Settings entries: locale, sound effects and music volume toggles.
/// </summary>
public enum SettingItemType
{
    SettingLocale,
    SoundEffect,
    SoundMusic
}
