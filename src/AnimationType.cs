public enum AnimationType
{
    NORMAL, IN_GAME
}
