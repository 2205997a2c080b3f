/// <summary>
/// Numbered as the server's priceType (1 coins, 2 diamonds); Coin and Diamond are the same members.
/// </summary>
public enum BuyType
{
    COIN = 1, DIAMOND = 2, Coin = COIN, Diamond = DIAMOND
}
