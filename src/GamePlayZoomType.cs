/// <summary>
/// A zoom setting for gameplay with two values, NEAR and FAR.
/// </summary>
public enum GamePlayZoomType
{
    NEAR, FAR
}
