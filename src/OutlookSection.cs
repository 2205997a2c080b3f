/// <summary>
/// Two sections; UPPER is 0, the enum's default value.
/// </summary>
public enum OutlookSection
{
    UPPER, LOWER
}
