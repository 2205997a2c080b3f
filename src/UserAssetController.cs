using System;

/// <summary>
/// Checks the user's coins or diamonds before a purchase. Enough: onAccept runs at once. Not
/// enough: a dialog offers the shop for that currency, and onReject runs when it is left.
/// </summary>
public class UserAssetController
{
    public void CoinRequire(GameCoin require, Action onAccept, Action onReject)
    {
        if (Game.runtimeData.user.gameCoin.coin >= require.coin)
        {
            onAccept();
            return;
        }
        ShowInsufficient("coin", require.coin, () => BuyAssetController.BuyCoin(onReject), onReject);
    }

    public void DiamondRequire(GameDiamond require, Action onAccept, Action onReject)
    {
        if (Game.runtimeData.user.gameDiamond.diamond >= require.diamond)
        {
            onAccept();
            return;
        }
        ShowInsufficient("diamond", require.diamond, () => BuyAssetController.BuyDiamond(onReject), onReject);
    }

    /// <summary>
    /// Uses the "@error.coin.insufficient.*" or "@error.diamond.insufficient.*" texts, the message
    /// filled with the price asked in "@coinNeed" or "@diamondNeed" (as BuyAssetController does).
    /// </summary>
    private void ShowInsufficient(string currency, int amount, Action openShop, Action onReject)
    {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@error." + currency + ".insufficient.title");
        dialogSetting.SetSubTitle("@error." + currency + ".insufficient.message#@" + currency + "Need#" + Common.NumberText(amount) + "#");
        dialogSetting.SetCancelButton(onReject);
        dialogSetting.AddButton("@error." + currency + ".insufficient.action", openShop);
        DialogController.Show(dialogSetting);
    }
}
