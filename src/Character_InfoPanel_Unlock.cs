using UnityEngine;
using Data;

/// <summary>
/// Right-hand panel for a locked character: its price in coins and the unlock button.
/// </summary>
public class Character_InfoPanel_Unlock : UIComponent
{
    System.Action<CharacterId> onUnlock;
    Character characterData;

    Label titleLabel;
    Label priceLabel;
    [HideInInspector]
    public GrowButton unlockButton;

    float titleHeight = 60;
    float spacing = 10;
    float buttonWidth = 260;

    Color titleTextColor = Common.HexToColor("#645645");

    public void Setup(System.Action<CharacterId> onUnlock)
    {
        this.onUnlock = onUnlock;

        titleLabel = AddLabel().SetSize(9).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
        titleLabel.localY = -titleHeight + spacing;
        titleLabel.SetText("@ui.character.unlock.title").Commit();

        unlockButton = GrowButton.Create(transform)
            .SetText("@ui.character.unlock.action")
            .SetIcon("UI_Icon_Unlock", 60, 0.6f)
            .SetSize(buttonWidth, 70)
            .SetAnchor(AnchorIds.TOP_RIGHT)
            .SetDrawOrder(20, DrawLayerIds.DEFAULT)
            .Commit();
        unlockButton.localY = -titleHeight - spacing;

        priceLabel = AddLabel().SetSize(8).SetColor(titleTextColor).SetTextAnchor(TextAnchor.MiddleRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
        priceLabel.localX = -buttonWidth - spacing;
        priceLabel.localY = unlockButton.localY - 35;

        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        this.characterData = characterData;
        priceLabel.SetText(Common.NumberText(characterData.price)).Commit();
    }

    public float walkInOut
    {
        set
        {
            // Right column: turned edge-on (89°) when hidden, resting at 15° when shown.
            transform.localEulerAngles = new Vector3(0, Mathf.Lerp(89, 15, value), 0);
            titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            priceLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            unlockButton.alpha = value;
        }
    }

    public override void OnButtonTap(Button button)
    {
        if (button == unlockButton)
        {
            onUnlock(characterData.characterId);
        }
    }
}
