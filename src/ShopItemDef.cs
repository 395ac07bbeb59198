/*
 * Shop definition row with FreeUnLock and SkinId integers added to BasedDef.
 */
using Mmo;

public class ShopItemDef : BasedDef
{
    public int FreeUnLock { get; set; }
    public int SkinId { get; set; }
}
