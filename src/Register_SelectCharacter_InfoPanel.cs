/*
 * Places five character info sub-panels at fixed spots based on the canvas width, sets them up,
 * and passes walk-in, walk-out and progress values on to them. The outlook panel receives the
 * platform controller and the trial panel during setup. The trial panel is included in WalkOut and
 * in the progress setter but not in WalkIn.
 */
using UnityEngine;

//================================================================================
public class Register_SelectCharacter_InfoPanel : UIComponent {
    public Register_SelectCharacter_InfoPanel_Story storyPanel;
    public Register_SelectCharacter_InfoPanel_Data dataPanel;
    public Register_SelectCharacter_InfoPanel_Skill skillPanel;
    public Register_SelectCharacter_InfoPanel_Outlook outlookPanel;
    public Register_SelectCharacter_InfoPanel_Trial trialPanel;

    public void Setup (Register_SelectCharacter_PlatformsController platformController) {
        // The panels on the right are placed 50 in from the canvas width, the left ones at 50, and
        // the trial panel at the horizontal centre.
        storyPanel.transform.localPosition = new Vector3(canvasWidth - 50, -30, 0);
        storyPanel.Setup();

        dataPanel.transform.localPosition = new Vector3(50, -30, 0);
        dataPanel.Setup();

        skillPanel.transform.localPosition = new Vector3(50, -480, 0);
        skillPanel.Setup();

        trialPanel.transform.localPosition = new Vector3(canvasWidth / 2, -60, 0);
        trialPanel.Setup();

        outlookPanel.transform.localPosition = new Vector3(canvasWidth - 50, -465, 0);
        outlookPanel.Setup(platformController, trialPanel);

        // Setting the progress to 0 puts every sub-panel in its starting walk state after setup.
        walkInOut = 0;
    }

    public void WalkIn(Data.Character characterData){
        storyPanel.WalkIn(characterData);
        dataPanel.WalkIn(characterData);
        skillPanel.WalkIn(characterData);
        outlookPanel.WalkIn(characterData);
    }

    public void WalkOut() {
        storyPanel.WalkOut();
        dataPanel.WalkOut();
        skillPanel.WalkOut();
        outlookPanel.WalkOut();
        trialPanel.WalkOut();
    }

    /// <summary>
    /// Write-only: the same progress value is passed to all five sub-panels.
    /// </summary>
    public float walkInOut { 
        set {
            storyPanel.walkInOut = value;
            dataPanel.walkInOut = value;
            skillPanel.walkInOut = value;
            outlookPanel.walkInOut = value;
            trialPanel.walkInOut = value;
        }
    }

    public override void OnButtonTap (Button button){
        // The base handles the tap first; only the outlook panel gets it afterwards.
        base.OnButtonTap(button);

        outlookPanel.OnButtonTap(button);
    }
}
