/// <summary>
/// 角色状态
/// </summary>
public enum BandMemberState
{
    /// <summary>
    /// Disabled is 0, so an uninitialised state reads as Disabled, not DoNotUnlock.
    /// </summary>
    Disabled,
    /// <summary>
    /// The older name of the 0 state: a member with no saved state yet.
    /// </summary>
    Null = Disabled,
    DoNotUnlock,
    CanBeUnlocked,
    NotUsed,
    InUse
}
