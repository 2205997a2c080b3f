/// <summary>
/// An amount of diamonds and its texts: short for headers, full for prices.
/// </summary>
public class GameDiamond
{
    public GameDiamond(int diamond)
    {
        this.diamond = diamond;
    }

    public int diamond { get; private set; }

    public string diamondString { get { return GameCoin.ShortText(diamond); } }

    public string diamondStringFull { get { return Common.NumberText(diamond); } }

    public override string ToString()
    {
        return diamond.ToString();
    }
}
