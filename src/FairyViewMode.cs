/// <summary>
/// NONE is 0; the navigation bar's three buttons pick DRAW, BUY, VIEW.
/// </summary>
public enum FairyViewMode
{
    NONE, DRAW, BUY, VIEW
}
