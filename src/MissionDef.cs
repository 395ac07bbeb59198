/*
 * Definition row that adds a GoalValue integer to the BasedDef fields.
 */
using Mmo;

public class MissionDef : BasedDef
{
    public int GoalValue { get; set; }
}
