/// <summary>
/// String keys and integer marker values for stored player, map and first-play data; each int pair
/// tells a first time apart from later ones.
/// </summary>
public class GameConst
{
	public const string PlayerDataKey = "PlayerDataKey";
	public const string MapDataKey = "MapDataKey";

	/*游戏第一次进入*/
	public const string GameFirstFailKey="GameFirstKey";/*记录第一次失败玩游戏次数*/
	public const int GameFirstFailValue = 1;/*第一次*/
	public const int GameUnFirstFailValue = 2; /*第二次*/

	/*游戏玩家是否是第一次进入的游戏*/
	public const string IsFirstEnterGameKey="IsFirstEnterGameKey123566554566";
	public const int FirstEnterGameKeyValue = 4;
	public const int NotFirstEnterGameKeyValue = 5;
}
