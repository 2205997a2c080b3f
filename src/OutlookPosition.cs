/// <summary>
/// UPPER is the default: OutlookData.Commit leaves upper parts at it.
/// </summary>
public enum OutlookPosition
{
    UPPER, LOWER, ACCESSORIE, EFFECT, NONE
}
