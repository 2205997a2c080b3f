/// <summary>
/// Settings of a gem-making special in a stage section; the code reads none of them yet.
/// </summary>
[System.Serializable]
public class GemMakerData
{
}
