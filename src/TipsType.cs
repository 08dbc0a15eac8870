/// <summary>
/// The praise tip after a line; the value names its sprites tipsBg_N and tipsMsg_N. ZHENBANG and
/// WANMEI follow the combo tier (BombParam index 2 and 3), PIAOLIANG a bout that kills more than
/// one monster.
/// </summary>
public enum TipsType
{
    PIAOLIANG = 1,
    ZHENBANG = 2,
    WANMEI = 3
}
