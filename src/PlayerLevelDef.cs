/*
 * Definition row that adds a LevelUpExp long to the BasedDef fields.
 */
using Mmo;
public class PlayerLevelDef : BasedDef
{
    public long LevelUpExp { get; set; }
}
