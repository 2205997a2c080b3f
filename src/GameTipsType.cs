/// <summary>
/// Two kinds of tips: GAME_LOADING and ENTER_GAME_TIPS.
/// </summary>
public enum GameTipsType
{
    GAME_LOADING, ENTER_GAME_TIPS
}
