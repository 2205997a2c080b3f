/// <summary>
/// The values are sorting layer ids.
/// </summary>
public enum DrawLayerIds
{
    DEFAULT = 0, HUD = 1
}
