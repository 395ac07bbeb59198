using System.Collections.Generic;
using Mmo;
using strange.extensions.dispatcher.eventdispatcher.api;

/// <summary>
/// 关卡数据模型类
/// </summary>
public class Mission
{
    /// <summary>
    /// 关卡当前的问题（数据模型）
    /// </summary>
    private Question _question;
    
    /// <summary>
    /// 历史题目 (最多保持10个)
    /// </summary>
    private readonly List<int> _historyAnswerIds = new List<int>();
    
    /// <summary>
    ///关卡类型：关卡/训练/双出
    /// </summary>
    public MissionType type;
    
    /// <summary>
    /// 关卡当前等级
    /// </summary>
    public int level;
    
    /// <summary>
    /// 关卡最佳等级
    /// </summary>
    public int bestLevel;
    
    /// <summary>
    /// 关卡最大等级
    /// </summary>
    public int maxLevel;
    
    /// <summary>
    /// 关卡状态 (状态机)
    /// </summary>
    public MissionState state;

    /// <summary>
    /// 标题文本
    /// </summary>
    public string titleText => type.ToString();

    /// <summary>
    /// 进度，最大为1,值为当前等级占最大等级的百分比
    /// </summary>
    public float progressValue
    {
        // Returns 0 when maxLevel is 0, so there is no division by zero.
        get
        {
            // Example: level 5 with maxLevel 20 gives 0.25. Level can exceed maxLevel, so the
            // value is not clamped to 1.
            if (this.maxLevel != 0)
            {
                return (float) (1d * this.level / this.maxLevel);
            }

            return 0;
        }
    }

    /// <summary>
    /// 死亡模式是否已结束
    /// </summary>
    public bool over => this.type == MissionType.Death && this.state != MissionState.Idle;
    
    /// <summary>
    /// 答对次数
    /// </summary>
    public int questionYesCount =>this.question?.state == QuestionState.Yes ? this.level :  this.level - 1;
    /// <summary>
    /// 历史题目id集合引用
    /// </summary>
    public ICollection<int> historyAnswerIds => this._historyAnswerIds;
    /// <summary>
    /// 当前题目
    /// </summary>
    public Question question
    {
        // Plain field access; setting it does not validate the question.
        get { return this._question; }
        set { this._question = value; }
    }

    /// <summary>
    /// 当前题目是否合法
    /// </summary>
    /// <returns></returns>
    public bool IsValidQuestion => this.question != null && this.question.IsValidQuestion;
    
    /// <summary>
    /// 添加问题历史答案引用
    /// </summary>
    /// <param name="answerId"></param>
    public void AddHistoryAnswerId(int answerId)
    {
         // Keeps only the last 10 ids, dropping the oldest from the front. Example: 12 entries
         // gives diff 2, so the first 2 are removed.
         this._historyAnswerIds.Add(answerId);
         int diff = this._historyAnswerIds.Count - 10;
         if (diff > 0) this._historyAnswerIds.RemoveRange(0, diff);
    }

    /// <summary>
    /// 设置 所有的问题历史
    /// </summary>
    /// <param name="values"></param>
    public void setHistoryAnswerIds(int[] values)
    {
        // Replaces the whole history; the saved array is loaded as-is, even if it holds more than
        // 10.
        this._historyAnswerIds.Clear();
        this._historyAnswerIds.AddAll(values);
    }
    
    /// <summary>
    /// Reflection dump, used in logs.
    /// </summary>
    public override string ToString()
    {
        return ObjectUtils.ToStringReflection(this);
    }
}
