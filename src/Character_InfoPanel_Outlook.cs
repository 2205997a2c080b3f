/*
 * Shows four preset outlook choices for a character and, when one is tapped, sends that preset to
 * the platform controller. Setup stores the controller and places the four buttons in a row, and
 * Refresh stores the character and sets each button's icon from the outlook database. Refresh must
 * run before any tap is handled, because OnButtonTap reads the stored character data.
 */
using UnityEngine;
using System.Linq;
using Data;

public class Character_InfoPanel_Outlook : UIComponent
{
    float titleHeight;

    public Button outlookTrail01Button, outlookTrail02Button, outlookTrail03Button, outlookTrail04Button;
    public tk2dSprite outlookTrail01ButtonSprite, outlookTrail02ButtonSprite, outlookTrail03ButtonSprite, outlookTrail04ButtonSprite;
    public tk2dSprite outlookIcon01Sprite, outlookIcon02Sprite, outlookIcon03Sprite, outlookIcon04Sprite;

    Character_PlatformsController platformController;

    Character characterData;

    float mainWidth = 430;
    float contentHeight = 320;
    float iconOffset = 60;

    Color titleTextColor = Common.HexToColor("#645645");
    Color titleBreakLineColor = Common.HexToColor("#aea395");

    float spacing = 15;

    public void Setup(Character_PlatformsController platformController)
    {
        this.platformController = platformController;

        // The buttons sit 110 units apart, from x -380 to -50, at y equal to -titleHeight -
        // iconOffset.
        outlookTrail01Button.transform.localPosition = new Vector3(-380, -titleHeight - iconOffset, 0);
        outlookTrail02Button.transform.localPosition = new Vector3(-270, -titleHeight - iconOffset, 0);
        outlookTrail03Button.transform.localPosition = new Vector3(-160, -titleHeight - iconOffset, 0);
        outlookTrail04Button.transform.localPosition = new Vector3( -50, -titleHeight - iconOffset, 0);

        // Starts the panel turned away and fully transparent.
        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        this.characterData = characterData;

        // Only element 1 of each outlook trial array is used, as the outlookDb key for the icon
        // sprite, while a tap sends the whole array.
        outlookIcon01Sprite.SetSprite(Game.runtimeData.outlookDb[characterData.characterSettingPreset.outlookTrial01[1]].spriteName);
        outlookIcon02Sprite.SetSprite(Game.runtimeData.outlookDb[characterData.characterSettingPreset.outlookTrial02[1]].spriteName);
        outlookIcon03Sprite.SetSprite(Game.runtimeData.outlookDb[characterData.characterSettingPreset.outlookTrial03[1]].spriteName);
        outlookIcon04Sprite.SetSprite(Game.runtimeData.outlookDb[characterData.characterSettingPreset.outlookTrial04[1]].spriteName);

    }

    public float walkInOut
    {
        set
        {
            // This mirrors the data panel's swing, turning from 89 degrees at value 0 to 15
            // degrees at 1, with Mathf.Lerp clamping value to 0..1.
            transform.localEulerAngles = new Vector3(0, Mathf.Lerp(89, 15, value), 0);

            outlookTrail01ButtonSprite.color = new Color(1, 1, 1, value);
            outlookTrail02ButtonSprite.color = new Color(1, 1, 1, value);
            outlookTrail03ButtonSprite.color = new Color(1, 1, 1, value);
            outlookTrail04ButtonSprite.color = new Color(1, 1, 1, value);

            outlookIcon01Sprite.color = new Color(1, 1, 1, value);
            outlookIcon02Sprite.color = new Color(1, 1, 1, value);
            outlookIcon03Sprite.color = new Color(1, 1, 1, value);
            outlookIcon04Sprite.color = new Color(1, 1, 1, value);
        }
    }

    /// <summary>
    /// A button that belongs to another panel matches no branch and is ignored, which lets the
    /// parent forward every tap here.
    /// </summary>
    public override void OnButtonTap(Button button)
    {
        if (button == outlookTrail01Button)
        {
            // Copies the preset array into a list to build an OutlookSet tagged with the current
            // character's id.
            platformController.UpdateOutlook(new OutlookSet(characterData.characterId, characterData.characterSettingPreset.outlookTrial01.ToList()));
        }
        else if (button == outlookTrail02Button)
        {
            platformController.UpdateOutlook(new OutlookSet(characterData.characterId, characterData.characterSettingPreset.outlookTrial02.ToList()));
        }
        else if (button == outlookTrail03Button)
        {
            platformController.UpdateOutlook(new OutlookSet(characterData.characterId, characterData.characterSettingPreset.outlookTrial03.ToList()));
        }
        else if (button == outlookTrail04Button)
        {
            platformController.UpdateOutlook(new OutlookSet(characterData.characterId, characterData.characterSettingPreset.outlookTrial04.ToList()));
        }
    }
}
