/// <summary>
/// An axis: HORIZONTAL has the value 0 and VERTICAL 1.
/// </summary>
public enum Direction
{
    HORIZONTAL, VERTICAL
}
