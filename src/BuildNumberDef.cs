/*
 * Number-table row that adds a public groupId field to the base id.
 */
using Mmo;

public class BuildNumberDef : BasedDef
{
    public int groupId;
}
