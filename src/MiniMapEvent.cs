/// <summary>
/// Four event kinds: a trap, an item hit, a death, the game's end.
/// </summary>
public enum MiniMapEvent
{
    TRAP, HIT_BY_ITEM, DEAD, END_GAME
}
