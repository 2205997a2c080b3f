/// <summary>
/// Two kinds of item upgrade: POWER and DURATION.
/// </summary>
public enum ItemUpgradeType
{
    POWER, DURATION
}
