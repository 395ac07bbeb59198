//游戏公共配置数据类
public class GameOptions
{
    //奖池投币
    [GameOptionAttr(1001)]
    public int firstCoin = 20;
    //试听看广告额外赠送
    [GameOptionAttr(1002)]
    public int adAddCoin = 3;
    //答对
    [GameOptionAttr(1003)]
    public int trainingSuccessCoin;
    //训练回答再次出题
    [GameOptionAttr(1004)]
    public int trainingAgainCoin = 1;
    //玩家投币券上限值
    [GameOptionAttr(1005)]
    public int coinMax = 50;
    //投币券 恢复时间间隔（秒）
    [GameOptionAttr(1006)]
    public int coinRecoveryPeriodTime = 60;
    //投币券 恢复数量
    [GameOptionAttr(1007)]
    public int coinRecoveryValue = 1;
    
    //玩家双出的票数
    [GameOptionAttr(3001)]
    public int dpDailyTimes = 3;
    //玩家双出的票补充数量
    [GameOptionAttr(3002)]
    public int dpDailySupplyTimes = 10;
    //双出关卡最大值
    [GameOptionAttr(3003)]
    public int dpMaxLevel = 20;
    //双出答对奖励
    [GameOptionAttr(3004)]
    public int[] dpRewards = new int[]{2, 3, 5, 5, 15, 6, 20, 10};
    
    //放弃延长时间(单位 分钟)
    [GameOptionAttr(1508)]
    public int giveUpAdPeriod = 2;
    /// <summary>
    /// Option id 1601. It has no initializer, so it stays 0 unless something assigns it.
    /// </summary>
    [GameOptionAttr(1601)]
    public int redGiftState;

    /// <summary>
    /// Formats every field through Mmo.ObjectUtils.ToStringReflection. PlayerManager logs Player
    /// objects formatted the same way.
    /// </summary>
    public override string ToString()
    {
        return Mmo.ObjectUtils.ToStringReflection(this);
    }
}
