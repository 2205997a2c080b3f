/// <summary>
/// Item preset ids the code names; an item's companion fairy is its id + 6 (fairy 13 lengthens
/// the boots).
/// </summary>
public static class ItemId
{
    public const int BOOTS = 7;
}
