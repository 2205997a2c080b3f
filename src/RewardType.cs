/// <summary>
/// Numbered 0 to 5 as the server's reward types.
/// </summary>
public enum RewardType
{
    COINS, GEMS, FAIRY, FAIRY_EGG, QUALITY_EGG, OUTLOOK
}
