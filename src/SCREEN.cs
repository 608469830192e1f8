/// <summary>
/// The menu screen that is open, so that the back key knows what to close.
/// </summary>
public enum SCREEN
{
    MAIN,
    SETTING,
    LEADERBOARD,
    SHOP,
    MOREGEMS,
    TREASURE,
    WHEEL
}
