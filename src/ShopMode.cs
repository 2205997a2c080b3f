/// <summary>
/// Three shop modes; NONE is 0, so it is the default value.
/// </summary>
public enum ShopMode
{
    NONE, COIN, DIAMOND
}
