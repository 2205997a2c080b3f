public enum AccessoriePosition
{
    BACK, TAIL
}
