/*
 * Base for definition rows: an integer id and a reflection-built ToString.
 */
using Mmo;

public class BasedDef
{
	/// <summary>
	/// 完全匹配的ID
	/// </summary>
	public int id { get; set; }

	public override string ToString ()
	{
		return ObjectUtils.ToStringReflection (this);
	}
}
