/*
 * Header panel with the user's level, a caption, coin and diamond balances, and buy buttons.
 * Create takes a pooled instance, and Setup fills the labels from Game.runtimeData.user. Setup
 * then parks the content 720 units right, fully transparent. WalkIn, WalkOut and WalkInBack each
 * add a horizontal slide tween to the base fade. OnUserInfoUpdated refreshes the balances.
 */
using UnityEngine;
using System;

public class UIUserInfoPanel : UIComponent
{
    public Transform mainJoint_T;

    #region - level -
    public Transform levelLabelContainer_T;
    private Label levelLabel;
    #endregion

    #region - name -
    public Transform nameLabelContainer_T;
    private Label nameLabel;
    #endregion

    #region - Coin -
    public Transform coin_LabelJoint_T;
    private Label coin_Label;
    #endregion

    #region - Diamond -
    public Transform diamond_LabelJoint_T;
    private Label diamond_Label;
    #endregion

    private Color textColor = Common.HexToColor("#f4ede4");

    public Button buyCoinButton;
    public Button buyDiamondButton;

    /// <summary>
    /// Numeric balances saved by the last label update.
    /// </summary>
    private int currentCoin = 0;
    private int currentDiamond = 0;

    public static UIUserInfoPanel Create(Transform parentTransform)
    {
        var component = UIComponentPool.Load<UIUserInfoPanel>(
            PrefabID.UIUserInfoPanel_Prefab, parentTransform);

        component.Setup();

        return component;
    }

    private void Setup()
    {
        SetupTexts();

        // Matches offset 0 of WalkIn's slide and fade, so the panel starts where WalkIn begins.
        mainJoint_T.localPosition = new Vector3(720, 0, 0);
        OnWalkInOut(0f);
    }

    private void SetupTexts()
    {
        // Labels are created only once; a pooled instance keeps them and only the texts below are
        // refreshed.
        if (levelLabel == null)
        levelLabel = AddLabel(levelLabelContainer_T)
            .SetColor(textColor)
            .SetSize(10)
            .SetDrawOrder(5)
            .SetTextAnchor(TextAnchor.MiddleCenter)
            .SetBorder(true, new Color(0f, 0f, 0f));

        if (nameLabel == null)
        nameLabel = AddLabel(nameLabelContainer_T)
            .SetColor(textColor)
            .SetSize(5)
            .SetDrawOrder(5)
            .SetTextAnchor(TextAnchor.MiddleCenter)
            .SetBorder(true, new Color(0f, 0f, 0f));

        if (coin_Label == null)
        coin_Label = AddLabel(coin_LabelJoint_T)
            .SetColor(textColor)
            .SetSize(7)
            .SetDrawOrder(5)
            .SetTextAnchor(TextAnchor.MiddleRight)
            .SetBorder(true, new Color(0f, 0f, 0f));

        if (diamond_Label == null)
        diamond_Label = AddLabel(diamond_LabelJoint_T)
            .SetColor(textColor)
            .SetSize(7)
            .SetDrawOrder(5)
            .SetTextAnchor(TextAnchor.MiddleRight)
            .SetBorder(true, new Color(0f, 0f, 0f));

        levelLabel.SetText(Game.runtimeData.user.gameLevel.level.ToString()).Commit();
        nameLabel.SetText("@keyword.player.level").Commit();
        SetCoinLabel(Game.runtimeData.user.gameCoin);
        SetDiamondLabel(Game.runtimeData.user.gameDiamond);
    }

    #region - Transitions -
    public override void OnWalkInOut(float offset)
    {
        // Reshapes the linear visibility with EaseInOutCubic, then uses it as alpha for the sprite
        // collection and every label, keeping the text color's RGB.
        offset = Easing.EaseInOutCubic(0f, 1f, offset);

        spritesAlpha = offset;
        levelLabel.SetColor(new Color(this.textColor.r, this.textColor.g, this.textColor.b, offset)).Commit();
        nameLabel.SetColor(new Color(this.textColor.r, this.textColor.g, this.textColor.b, offset)).Commit();
        coin_Label.SetColor(new Color(this.textColor.r, this.textColor.g, this.textColor.b, offset)).Commit();
        diamond_Label.SetColor(new Color(this.textColor.r, this.textColor.g, this.textColor.b, offset)).Commit();
    }

    public override void WalkIn(Action onComplete, float time)
    {
        // Slides from x 720 to 0 while base.WalkIn fades in, both for the same time on this
        // gameObject.
        Common.iTweenChange(
            gameObject, time,
            (float offset) =>
            {
                var posX = Easing.EaseInOutCubic(720f, 0f, offset);
                mainJoint_T.localPosition = new Vector3(posX, 0f, 0f);
            }
        );

        base.WalkIn(onComplete, time);
    }

    public override void WalkOut(Action onComplete, float time)
    {
        Common.iTweenChange(
            gameObject, time,
            (float offset) =>
            {
                // Slides left, ending at -300, while base.WalkOut fades out.
                var posX = Easing.EaseInOutCubic(0f, -300f, offset);
                mainJoint_T.localPosition = new Vector3(posX, 0f, 0f);
            }
        );

        base.WalkOut(onComplete, time);
    }

    public void WalkInBack(Action onComplete, float time)
    {
        // Fades out like WalkOut but slides right, from 0 to 500.
        Common.iTweenChange(
            gameObject, time,
            (float offset) =>
            {
                var posX = Easing.EaseInOutCubic(0f, 500, offset);
                mainJoint_T.localPosition = new Vector3(posX, 0f, 0f);
            }
        );

        base.WalkOut(onComplete, time);
    }
    #endregion

    #region - OnButtonTap -
    public override void OnButtonTap(Button button)
    {
        // The completion callbacks passed to the buy flows do nothing.
        if (button == buyCoinButton) BuyAssetController.BuyCoin(() => { });
        if (button == buyDiamondButton) BuyAssetController.BuyDiamond(() => { });
    }
    #endregion

    #region - UserInfo -
    private void OnUserInfoUpdateBC()
    {
        OnUserInfoUpdated();
    }

    /// <summary>
    /// Re-reads only the balances; the level and caption labels stay as Setup left them.
    /// </summary>
    public void OnUserInfoUpdated()
    {
        SetCoinLabel(Game.runtimeData.user.gameCoin);
        SetDiamondLabel(Game.runtimeData.user.gameDiamond);
    }

    private void SetCoinLabel(GameCoin gameCoin)
    {
        currentCoin = gameCoin.coin;
        coin_Label.SetText(gameCoin.coinString).Commit();
    }

    private void SetDiamondLabel(GameDiamond gameDiamond)
    {
        currentDiamond = gameDiamond.diamond;
        diamond_Label.SetText(gameDiamond.diamondString).Commit();
    }
    #endregion
}
