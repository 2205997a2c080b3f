/*
 * Shows a row of position buttons for none, upper, lower and accessory, and reports the chosen
 * position through a callback. Create loads the prefab and stores the starting position and the
 * callback. Setup then builds the buttons, highlights the current one and snaps the panel to its
 * hidden state with OnWalkInOut(0). A tapped button goes through OnPositionChange. That method
 * ignores the position already selected; otherwise it updates the highlight and then invokes the
 * callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//================================================================================
public class Outlook_Preview_PositionPanel : UIComponent {
    OutlookPosition currentPosition;
    Action<OutlookPosition> onPositionChanged;

    static float iconMargin = 10;

    public static Outlook_Preview_PositionPanel Create(Transform parentTransform, OutlookPosition currentPosition, Action<OutlookPosition> onPositionChanged) {
        var component = PrefabLoader.Load<Outlook_Preview_PositionPanel>(PrefabID.Outlook_Preview_PositionPanel_Prefab, parentTransform);
        component.currentPosition = currentPosition;
        component.onPositionChanged = onPositionChanged;

        component.Setup();
        return component;
    }

    public Transform mainJoint_T;
    public Transform subJoint_T;

    void Setup() {
        SetupUIs();
        Refresh();
        OnWalkInOut(0);
    }

    Dictionary<OutlookPosition, OutlookTypeIcon> typeButtons;
    void SetupUIs() {
        typeButtons = new Dictionary<OutlookPosition, OutlookTypeIcon>();

        typeButtons.Add(OutlookPosition.NONE, OutlookTypeIcon.Create(subJoint_T));
        typeButtons.Add(OutlookPosition.UPPER, OutlookTypeIcon.Create(subJoint_T));
        typeButtons.Add(OutlookPosition.LOWER, OutlookTypeIcon.Create(subJoint_T));
        typeButtons.Add(OutlookPosition.ACCESSORIE, OutlookTypeIcon.Create(subJoint_T));
        
        var currentIndex = 0;
        // Buttons are placed 110 apart starting at x 0, then subJoint_T is moved left by half the
        // row width plus half a gap. With four buttons they start at 0, 110, 220 and 330; the
        // joint moves to -165, so they end up centred at -165, -55, 55 and 165.
        var margin = 110f;
        foreach(var typeButton in typeButtons) {
            typeButton.Value.localX = currentIndex * margin;
            currentIndex++;
        }

        subJoint_T.localPosition = new Vector3(- ((currentIndex * margin) / 2) + (margin / 2), 0, 0);
    }

    ////=======================================
    public void Refresh() {
        foreach(var typeButton in typeButtons) {
            // Every button is set up again and only the one matching currentPosition is marked
            // selected.
            typeButton.Value.Setup(typeButton.Key, currentPosition == typeButton.Key);
        }
    }
    public override void OnButtonTap (Button button){
        foreach(var typeButton in typeButtons) {
            if (button == typeButton.Value) { // 部位

                OnPositionChange(typeButton.Key);
            }
        }

        base.OnButtonTap(button);
    }

    public void OnPositionChange(OutlookPosition position) {
        // Selecting the current position again does nothing, so the callback fires only on a real
        // change and after the highlight has been refreshed.
        if(position != currentPosition) {
            currentPosition = position;
            Refresh();
            onPositionChanged(position);
        }
    }


    public override void OnWalkInOut(float offset) {
        // The offset is eased first. At 0 the main joint sits 300 below its rest point and the
        // buttons are fully transparent; at 1 it is at rest and the buttons are opaque.
        offset = Easing.EaseInOutCubic(0.0f, 1, offset);
        mainJoint_T.localPosition = new Vector3(0, -300 * (1 - offset), 0);
        foreach(var typeButton in typeButtons) {
            typeButton.Value.color = new Color(1, 1, 1, 1 * offset);
        }
    }
}
