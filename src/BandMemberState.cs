/// <summary>
/// 角色状态
/// </summary>
public enum BandMemberState
{
    /// <summary>
    /// Disabled is 0, so an uninitialised state reads as Disabled, not DoNotUnlock.
    /// </summary>
    Disabled,
    DoNotUnlock,
    CanBeUnlocked,
    NotUsed,
    InUse
}
