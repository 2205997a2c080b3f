using UnityEngine;
using Data;

/// <summary>
/// Right-hand panel for an unlocked character: what the next level raises, its price and the
/// power-up button. At max level the button is disabled and no price is shown.
/// </summary>
public class Character_InfoPanel_PowerUp : UIComponent
{
    System.Action<CharacterId> onPowerUp;
    Character characterData;

    Label titleLabel;
    Label descriptionLabel;
    Label priceLabel;
    [HideInInspector]
    public GrowButton powerUpButton;

    float titleHeight = 60;
    float spacing = 10;
    float buttonWidth = 260;

    Color titleTextColor = Common.HexToColor("#645645");
    Color contentTextColor = Common.HexToColor("#836644");

    public void Setup(System.Action<CharacterId> onPowerUp)
    {
        this.onPowerUp = onPowerUp;

        titleLabel = AddLabel().SetSize(9).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
        titleLabel.localY = -titleHeight + spacing;
        titleLabel.SetText("@ui.character.powerUp.title").Commit();

        descriptionLabel = AddLabel().SetSize(6.5f).SetColor(contentTextColor).SetTextAnchor(TextAnchor.UpperRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
        descriptionLabel.localY = -titleHeight - spacing;

        powerUpButton = GrowButton.Create(transform)
            .SetText("@ui.character.powerUp.action")
            .SetIcon("UI_CoinSmall", 60, 0.8f)
            .SetSize(buttonWidth, 70)
            .SetAnchor(AnchorIds.TOP_RIGHT)
            .SetDrawOrder(20, DrawLayerIds.DEFAULT)
            .Commit();
        powerUpButton.localY = -titleHeight - 60;

        // The price sits left of the button, on its middle line.
        priceLabel = AddLabel().SetSize(8).SetColor(titleTextColor).SetTextAnchor(TextAnchor.MiddleRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
        priceLabel.localX = -buttonWidth - spacing;
        priceLabel.localY = powerUpButton.localY - 35;

        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        this.characterData = characterData;

        if (characterData.isLevelMax)
        {
            descriptionLabel.SetText("@ui.character.powerUp.max").Commit();
            priceLabel.SetText(string.Empty).Commit();
        }
        else
        {
            descriptionLabel.SetText("@ui.character.powerUp.description#@level#" + (characterData.currentLevel + 1) + "#@attribute#" + Character.AttributeType2Name(characterData.powerUpAttributeType) + "#@value#" + Mathf.RoundToInt(characterData.powerUpValue) + "#").Commit();
            priceLabel.SetText(Common.NumberText(characterData.levelSetting.upgradePrice)).Commit();
        }
        powerUpButton.isEnable = !characterData.isLevelMax;
    }

    public float walkInOut
    {
        set
        {
            // Right column: turned edge-on (89°) when hidden, resting at 15° when shown.
            transform.localEulerAngles = new Vector3(0, Mathf.Lerp(89, 15, value), 0);
            titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            descriptionLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
            priceLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            // A disabled button is drawn at 40% of the alpha.
            powerUpButton.alpha = powerUpButton.isEnable ? value : value * 0.4f;
        }
    }

    public override void OnButtonTap(Button button)
    {
        if (button == powerUpButton)
        {
            onPowerUp(characterData.characterId);
        }
    }
}
