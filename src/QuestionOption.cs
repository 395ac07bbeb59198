/// <summary>
/// 题目选项
/// </summary>
public class QuestionOption
{
    /// <summary>
    /// 歌曲数据
    /// </summary>
    public SongDef songDef;
    
    /// <summary>
    /// 选择状态
    /// </summary>
    public QuestionState state;
    
    /// <summary>
    /// 歌曲名称
    /// </summary>
    public string name => this.songDef?.name;

    /// <summary>
    /// Option starts in the default state.
    /// </summary>
    public QuestionOption(SongDef songDef)
    {
        this.songDef = songDef;
    }
}
