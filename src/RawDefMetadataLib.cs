using System.Collections.Generic;
using LitJson;
using Mmo;
using UnityEngine;

/// <summary>
/// Shape of the whole metadata JSON; each property name must match a top-level key in the data
/// file.
/// </summary>
public class RawDefMetadataLib : RawDefBased
{
    /// <summary>
    /// 游戏配置
    /// </summary>
    public List<RawDefOption> options { get; set; }
 
    /// <summary>
    /// 任务列表
    /// </summary>
    public List<RawDefBased> missions { get; set; }

  
    /// <summary>
    /// 球类型
    /// </summary>
    public List<RawDefBall> balls { get; set; }
    
    /// <summary>
    ///球尺寸
    /// </summary>
    public List<RawDefBallSize> ballSizes { get; set; }
    

    /// <summary>
    /// 玩家等级
    /// </summary>
    public List<RawDefBased> playerLevels { get; set; }
    /// <summary>
    /// 皮肤商店列表
    /// </summary>
    public List<RawDefBased> shopItems { get; set; }
    /// <summary>
    /// 皮肤收费列表
    /// </summary>
    public List<RawDefBased> shopPrices { get; set; }
   /// <summary>
   /// 皮肤列表
   /// </summary>
    public List<RawDefBased> skins { get; set; }
    /// <summary>
    /// 字符串
    /// </summary>
    public List<RawDefStrings> strings { get; set; }
    /// <summary>
    /// 转盘
    /// </summary>
    public List<RawDefBased> turnTable { get; set; }
    /// <summary>
    /// 奖励宝箱
    /// </summary>
    public List<RawDefBased> rewardBox { get; set; }
    /// <summary>
    /// 所有歌曲
    /// </summary>
    public List<RawDefBased> songs { get; set; }
    /// <summary>
    /// 所有乐队成员
    /// </summary>
    public List<RawDefBased> bandMembers { get; set; }

    /// <summary>
    /// Rows below stay as untyped RawDefBased, so their fields are read from __SourceData__.
    /// </summary>
    public List<RawDefBased> rewards { get; set; }
    
    
    /// <summary>
    /// Build tables, kept raw like the rewards table above.
    /// </summary>
    public List<RawDefBased> buildNumbers { get; set; }
    public List<RawDefBased> buildShapes { get; set; }
    /// <summary>
    /// Raw group rows, mapped to GroupDef by GameDefManager.
    /// </summary>
    public List<RawDefBased> groups { get; set; }
}
