/// <summary>
/// The number by which players find each other (the user's searchKey, shown as UID). Valid when
/// above 0.
/// </summary>
public class GameSearchKey
{
    public GameSearchKey(int key)
    {
        this.key = key;
    }

    /// <summary>
    /// Typed text; anything that is not a whole number gives the invalid key 0.
    /// </summary>
    public GameSearchKey(string name)
    {
        int key;
        this.key = int.TryParse((name ?? string.Empty).Trim(), out key) ? key : 0;
    }

    public int key { get; private set; }

    public bool isValid { get { return key > 0; } }

    /// <summary>
    /// The key as text, empty while invalid.
    /// </summary>
    public string name { get { return isValid ? key.ToString() : string.Empty; } }
}
