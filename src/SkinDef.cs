/*
 * Skin definition row with ShowImage and Order integers added to BasedDef.
 */
using Mmo;

public class SkinDef : BasedDef
{
    public int ShowImage { get; set; }

    public int Order { get; set; }
}
