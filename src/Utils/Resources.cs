namespace Utils
{
    /// <summary>
    /// Only aliased (CellGroupView: using Resources = Utils.Resources); nothing calls a member, so it
    /// has none.
    /// </summary>
    public static class Resources
    {
    }
}
