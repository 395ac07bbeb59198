/*
 * Definition row with MinValue and MaxValue integers added to BasedDef.
 */
using Mmo;

public class RandomDef : BasedDef
{
    public int MaxValue { get; set; }

    public int MinValue { get; set; }
}
