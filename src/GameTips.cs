/*
 * Holds the loading tip strings and picks a random one for the chosen tip type, passed through
 * Translate.T.
 */
using System;
using UnityEngine;

[Serializable]
public class GameTips
{
    public string[] gameloadingTips;

    /// <summary>
    /// A new System.Random is made on each call. With 3 tips, rd.Next(3) gives index 0, 1 or 2; an
    /// empty tip array makes the index lookup throw.
    /// </summary>
    public static string GetRandomTips(GameTipsType gameTipsType)
    {
        string _tips = string.Empty;
        System.Random rd = new System.Random();
        switch (gameTipsType)
        {
            case GameTipsType.ENTER_GAME_TIPS:
                _tips = RSProductionData.Get().gameTips.gameloadingTips[rd.Next(RSProductionData.Get().gameTips.gameloadingTips.Length)];
                break;
        }
        // Other tip types reach this line with _tips still empty.
        return Translate.T(_tips);
    }
}
