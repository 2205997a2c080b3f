/// <summary>
/// Fairy ids the code names. AM05 hands out an item every value1 seconds; it takes 18, the first
/// id that no other fairy effect uses (1-6 stats, 7-17 items, 19, 21, 22).
/// </summary>
public static class FairyId
{
    public const int AM05 = 18;
}
