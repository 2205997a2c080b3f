/// <summary>
/// An amount of coins and its text for headers and dialogs.
/// </summary>
public class GameCoin
{
    public GameCoin(int coin)
    {
        this.coin = coin;
    }

    public int coin { get; private set; }

    public string coinString { get { return ShortText(coin); } }

    /// <summary>
    /// Up to 99,999 in full; above, in thousands ("123K") or millions ("12M") so it fits a
    /// header.
    /// </summary>
    public static string ShortText(int amount)
    {
        if (amount >= 100000000) return Common.NumberText(amount / 1000000) + "M";
        if (amount >= 100000) return Common.NumberText(amount / 1000) + "K";
        return Common.NumberText(amount);
    }
}
