/*
 * Shows the user's remaining and total talent points, a reset button, and a fixed description
 * block. `Create` loads the prefab, stores the size and reset callback, then `Setup` builds the
 * labels and button once and fills them. `Refresh` can be called again after points change, and
 * can optionally hide the description block.
 */
using UnityEngine;
using System;

public class Talent_InfoPanel : UIComponent {
    private Vector2 size;
    private Action onResetPoint;

    public Transform mainJoint_T;

    public Transform pointLabelContainer_T;
    private Label pointLabel;

    public Transform pointTotalLabelContainer_T;
    private Label pointTotalLabel;

    public tk2dSlicedSprite breakLine;

    public Transform resetButtonContainer_T;
    private GrowButton resetButton;

    public Transform descriptionContainer_T;
    public tk2dSprite descriptionBackground_Sprite;
    public Transform descriptionLabelContainer_T;
    private Label descriptionLabel;

    /// <summary>
    /// Used only to narrow the reset button: the button is the panel width minus this width.
    /// </summary>
    public Vector2 iconSize = new Vector2(140, 140);

    public static Talent_InfoPanel Create(Transform parent, Vector2 size, System.Action onResetPoint) {
        Talent_InfoPanel panel = PrefabLoader.Load<Talent_InfoPanel>(PrefabID.Talent_InfoPanel_Prefab, parent);
        panel.size = size;
        panel.onResetPoint = onResetPoint;
        panel.Setup();
        return panel;
    }

    private void Setup() {
        SetupUIs();
        Refresh();
    }

    public override void OnButtonTap(Button button) {
        if (resetButton == button) {
            // `OnButtonTap` does no check of its own; `Refresh` disables the collider when there
            // is nothing to reset.
            onResetPoint();
        }
    }

    public void Refresh(bool isShowDescription = true) {

        // The text is a translation key with inline values. For example, 3 points left gives
        // `@ui.talent.detail.info.pointLeft#@num#3#`.
        pointLabel.SetText("@ui.talent.detail.info.pointLeft#@num#" + Game.runtimeData.user.userTalentManager.pointsLeft + "#").Commit();
        pointTotalLabel.SetText("@ui.talent.detail.info.pointTotal#@level#"+Game.runtimeData.user.gameLevel.levelString+"#@num#" + Game.runtimeData.user.userTalentManager.pointsTotal + "#").Commit();

        // The assignment both enables the collider and picks the look in one step. With total 10
        // and left 10, nothing is spent. The collider is then off and the button is drawn as a
        // blank hollow box.
        if ((resetButton.boxCollider.enabled = !(Game.runtimeData.user.userTalentManager.pointsTotal == Game.runtimeData.user.userTalentManager.pointsLeft))) {
            resetButton
            .SetText("@ui.talent.detail.info.reset.button", new Color(1, 1, 1, 0.5f), 6)
            .SetBackgroundSprite("ListOption_Transperant", "ListOption_White")
            .SetIcon("RevertIcon", 60, 0.55f)
            .Commit();
        }
        else {
            resetButton.SetText(string.Empty, new Color(1, 1, 1, 0.5f), 6)
            .SetBackgroundSprite("ListOption_Hollow", string.Empty)
            .SetIcon(string.Empty, 0, 1)
            .Commit();
        }

        descriptionContainer_T.gameObject.SetActive(isShowDescription);
    }

    private void SetupUIs() {
        breakLine.dimensions = new Vector2(size.x, breakLine.dimensions.y);

        if (pointLabel == null) {
            pointLabel = Label.Create(pointLabelContainer_T).SetSize(8).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(new Color(1, 1, 1, 0.95f));
        }

        if (pointTotalLabel == null) {
            pointTotalLabel = Label.Create(pointTotalLabelContainer_T).SetSize(6).SetTextAnchor(TextAnchor.MiddleLeft).SetColor(new Color(1, 1, 1, 0.7f));
        }

        if (descriptionLabel == null) {
            descriptionLabel = Label.Create(descriptionLabelContainer_T).SetSize(6).SetTextAnchor(TextAnchor.UpperLeft).SetColor(new Color(1, 1, 1, 0.8f))
                .SetWordWarp(size.x - 40);
            descriptionLabel.SetText("@ui.talent.description").Commit();
        }

        if (resetButton == null) {
            resetButton = GrowButton.Create(resetButtonContainer_T)
                .SetAnchor(AnchorIds.BOTTOM_RIGHT)
                .SetTitleBold(false);
            // For a panel width of 500, the button is 500 − 140 = 360 wide. It is anchored
            // bottom-right at x = 500, so it ends at the panel's right edge.
            resetButton.SetSize(size.x - iconSize.x, 55);
            resetButton.localX = size.x;
        }

        // The description background is centred horizontally on the panel, and its prefab y is
        // kept.
        descriptionBackground_Sprite.transform.localPosition = new Vector3(size.x/2, descriptionBackground_Sprite.transform.localPosition.y, 0);
    }
}
