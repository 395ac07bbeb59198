using System;

/// <summary>
/// 游戏选项属性,用于基于选项来设置GameOptions的字段值
/// </summary>
public class GameOptionAttr : Attribute
{
    public GameOptionAttr ()
    {
    }

    /// <summary>
    /// id is the option id matched against the string keys of the merged option pairs.
    /// </summary>
    public GameOptionAttr (int id)
    {
        Id = id;
    }

    /// <summary>
    /// Gets or sets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public int Id { get; set; }

}
