using LitJson;

/// <summary>
/// 成员信息
/// </summary>
public class BandMemberDef : BasedDef
{

    public int type { get; set; }//1：鼓手

    public string name { get; set; } //名字

    /// <summary>
    /// Plain-data row for a band member; int flags use 1 and 2 rather than 0 and 1.
    /// </summary>
    public int freeUnlock { get; set; } //1代表默认解锁 2未默认解锁

    public int unlockType { get; set; } // 解锁方式 //1代表分享解锁 2代表关数解锁

    public int unlockParam { get; set; } //解锁参数

    public string resId { get; set; } //资源id

    public int enabled { get; set; } //是否上架 1上 2下

}
