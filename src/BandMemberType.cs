public enum BandMemberType
{
    /// <summary>
    /// Starts at 1, so Drum is 6; 0 is the fallback type.
    /// </summary>
    暮光男孩 = 0,
    Vocal = 1, //主唱
    LeadGuitar, //主吉他
    Bass, //贝斯
    RhythmGuitar, //节奏吉他
    Keyboard,//键盘
    Drum, //鼓
}
