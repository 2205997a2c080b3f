/// <summary>
/// NONE is 0, then S, A, B and C take 1 to 4.
/// </summary>
public enum FairyRank
{
    NONE, S, A, B, C
}
