/// <summary>
/// Numbered as the server's reward types (RewardType); fairy draws are the egg rewards.
/// </summary>
public enum AchievementRewardType
{
    COINS = 0, GEMS = 1, FAIRY_DRAW = 3, QUALITY_FAIRY_DRAW = 4
}
