/*
 * Builds a character detail screen from six sub-panels. Setup places each sub-panel in a left or
 * right column, and the class then forwards character data, walk-in progress and button taps to
 * them. Setup must run before Refresh, because it hands the platform controller and the power-up
 * and unlock callbacks to the sub-panels that use them. Refresh shows either the power-up panel or
 * the outlook and unlock pair, depending on whether the character is unlocked.
 */
using UnityEngine;
using Data;

public class Character_InfoPanel : UIComponent
{
    public Character_InfoPanel_Story storyPanel;
    public Character_InfoPanel_Data dataPanel;
    public Character_InfoPanel_Skill skillPanel;
    public Character_InfoPanel_Outlook outlookPanel;
    public Character_InfoPanel_PowerUp powerUpPanel;
    public Character_InfoPanel_Unlock unlockPanel;

    Character characterData;

    public void Setup(Character_PlatformsController platformController, System.Action<CharacterId> onPowerUp, System.Action<CharacterId> onUnlock)
    {
        // Right-column panels sit 50 units in from canvasWidth and left-column panels 50 units in
        // from zero, while the y values stack each column from top to bottom.
        storyPanel.transform.localPosition = new Vector3(canvasWidth - 50, -30, 0);
        storyPanel.Setup();
        
        dataPanel.transform.localPosition = new Vector3(50, -30, 0);
        dataPanel.Setup();

        skillPanel.transform.localPosition = new Vector3(50, -480, 0);
        skillPanel.Setup();

        outlookPanel.transform.localPosition = new Vector3(canvasWidth - 50, -390, 0);
        outlookPanel.Setup(platformController);

        // This nearly overlaps the outlook panel (-410 against -390), but Refresh never shows the
        // two together.
        powerUpPanel.transform.localPosition = new Vector3(canvasWidth - 50, -410, 0);
        powerUpPanel.Setup(onPowerUp);

        unlockPanel.transform.localPosition = new Vector3(canvasWidth - 50, -530, 0);
        unlockPanel.Setup(onUnlock);

        // Puts every sub-panel in its fully walked-out state until the first OnWalkInOut call.
        walkInOut = 0;
    }

    public void Refresh(Character characterData)
    {
        this.characterData = characterData;

        storyPanel.Refresh(characterData);
        
        dataPanel.Refresh(characterData);
        
        skillPanel.Refresh(characterData);

        // Unlocked characters get only the power-up panel, and locked ones get the outlook preview
        // and unlock panels instead.
        if (characterData.isUnlocked)
        {
            outlookPanel.SetActive(false);
            unlockPanel.SetActive(false);
            powerUpPanel.Refresh(characterData);
            powerUpPanel.SetActive(true);
        }
        else
        {
            powerUpPanel.SetActive(false);
            outlookPanel.Refresh(characterData);
            outlookPanel.SetActive(true);
            unlockPanel.Refresh(characterData);
            unlockPanel.SetActive(true);
        }
    }

    public override void OnWalkInOut(float offset)
    {
        walkInOut = offset;
        base.OnWalkInOut(offset);
    }

    /// <summary>
    /// This property is write-only and passes the same progress value to all six sub-panels.
    /// </summary>
    public float walkInOut
    {
        set
        {
            storyPanel.walkInOut = value;
            dataPanel.walkInOut = value;
            skillPanel.walkInOut = value;
            outlookPanel.walkInOut = value;
            powerUpPanel.walkInOut = value;
            unlockPanel.walkInOut = value;
        }
    }

    public override void OnButtonTap(Button button)
    {
        base.OnButtonTap(button);

        // Only these three sub-panels take taps, and each one compares the button against its own.
        outlookPanel.OnButtonTap(button);
        powerUpPanel.OnButtonTap(button);
        unlockPanel.OnButtonTap(button);
    }
}
