using UnityEngine;
using Data;

/// <summary>
/// Left-hand panel with the character's skill: icon, name and description.
/// </summary>
public class Character_InfoPanel_Skill : UIComponent
{
    public tk2dSprite skillIconSprite;

    Label nameLabel;
    Label descriptionLabel;

    float mainWidth = 430;
    float titleHeight = 60;
    float spacing = 10;

    Color titleTextColor = Common.HexToColor("#645645");
    Color contentTextColor = Common.HexToColor("#836644");

    public void Setup()
    {
        skillIconSprite.transform.localPosition = new Vector3(titleHeight / 2, -titleHeight / 2, 0);

        nameLabel = AddLabel()
            .SetSize(9)
            .SetColor(titleTextColor)
            .SetTextAnchor(TextAnchor.LowerLeft)
            .SetDrawOrder(10, DrawLayerIds.DEFAULT);
        nameLabel.localX = titleHeight + spacing;
        nameLabel.localY = -titleHeight + spacing;

        descriptionLabel = AddLabel()
            .SetSize(6.5f)
            .SetColor(contentTextColor)
            .SetTextAnchor(TextAnchor.UpperLeft)
            .SetWordWarp(mainWidth)
            .SetDrawOrder(10, DrawLayerIds.DEFAULT);
        descriptionLabel.localY = -titleHeight - spacing;

        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        skillIconSprite.SetSprite(characterData.skillPreset.iconSpriteName);
        nameLabel.SetText(Translate.T(characterData.skillPreset.nameTK)).Commit();
        descriptionLabel.SetText(Translate.T(characterData.skillPreset.descriptionTK)).Commit();
    }

    public float walkInOut
    {
        set
        {
            // Left column: turned edge-on (-89°) when hidden, resting at -15° when shown.
            transform.localEulerAngles = new Vector3(0, Mathf.Lerp(-89, -15, value), 0);
            skillIconSprite.color = new Color(1, 1, 1, value);
            nameLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
            descriptionLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
        }
    }
}
