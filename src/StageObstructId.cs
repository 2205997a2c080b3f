/// <summary>
/// Values come from the production data.
/// </summary>
public enum StageObstructId
{
}
