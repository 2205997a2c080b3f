/*
 * Full-screen level-up popup that is itself the tap target. Setup sizes a dim mask past the canvas
 * edges and hides the popup. Show picks a description by the new level and animates in, and a tap
 * animates out before calling onComplete and destroying the object. When no level was gained, Show
 * skips the popup and finishes at once.
 */
using UnityEngine;

public class Result_LevelUpPanel : Button
{
    public Transform mainJoint_T;
    public tk2dSlicedSprite maskBackgroundSprite;
    public Transform titleLabelJoint_T;
    private Label _titleLabel;
    /// <summary>
    /// Labels are created on first access, so Setup and the walk setter can use them in any order.
    /// </summary>
    private Label titleLabel
    {
        get
        {
            if (_titleLabel == null)
            {
                _titleLabel = AddLabel(titleLabelJoint_T)
                    .SetDrawOrder(120, DrawLayerIds.DEFAULT)
                    .SetTextAnchor(TextAnchor.MiddleCenter)
                    .SetColor(mainColor)
                    .SetSize(9);
            }
            return _titleLabel;
        }
    }
    public Transform descriptionLabelJoint_T;
    private Label _descriptionLabel;
    private Label descriptionLabel
    {
        get
        {
            if (_descriptionLabel == null)
            {
                _descriptionLabel = AddLabel(descriptionLabelJoint_T)
                    .SetDrawOrder(120, DrawLayerIds.DEFAULT)
                    .SetTextAnchor(TextAnchor.UpperLeft)
                    .SetColor(subColor)
                    .SetSize(6.8f)
                    .SetWordWarp(320);
            }
            return _descriptionLabel;
        }
    }

    private System.Action onComplete;

    private Color mainColor = Common.HexToColor("#ffffff00");
    private Color subColor = Common.HexToColor("#837058");

    public void Setup()
    {
        // Scaled to 110% of the canvas so the mask still covers the edges.
        maskBackgroundSprite.dimensions = new Vector2(canvasWidth * 1.1f, canvasHeight * 1.1f);
        titleLabel.SetText("@ui.levelup.title").Commit();
        descriptionLabel.SetText(string.Empty).Commit();

        spritesDrawOrder = 100;
        walkInOut = 0;
    }

    public void Show(int levelFrom, int levelTo, System.Action onComplete)
    {
        this.onComplete = onComplete;

        // The description key depends on the new level: 9 to 10 uses description01, 10 to 11
        // description02, and 11 to 13 description03.
        if (levelFrom < levelTo)
        {
            if (levelTo < 11)
            {
                descriptionLabel.SetText("@ui.levelup.description01#@level#" + levelTo + "#").Commit();
            }
            else if (levelTo == 11)
            {
                descriptionLabel.SetText("@ui.levelup.description02#@level#" + levelTo + "#").Commit();
            }
            else
            {
                descriptionLabel.SetText("@ui.levelup.description03#@level#" + levelTo + "#").Commit();
            }
            AudioManager.sfx.Play(SfxIds.UI_LEVEL_UP);

            // The event value is the user's current level read from runtime data, not levelTo.
            Game.GetActivity().SetGAEvent(GoogleAnalyticsEventCategory.UserEvent, "LevelUp", "Level", Game.runtimeData.user.gameLevel.level);

            WalkIn(() => {}, 0.35f);
        }
        else
        {
            onComplete();
            Object.DestroyObject(gameObject);
        }
    }

    public override void OnButtonTap(Button button)
    {
        if (button == this)
        {
            // Disabling first keeps a second tap during the 0.2 s walk-out from calling onComplete
            // twice.
            isEnable = false;
            AudioManager.sfx.Play(SfxIds.UI_TAP);
            WalkOut(() => {
                onComplete();
                Object.DestroyObject(gameObject);
            }, 0.2f);
        }

        base.OnButtonTap(button);
    }

    public override void OnWalkInOut(float offset)
    {
        base.OnWalkInOut(offset);
        walkInOut = offset;
    }

    public float walkInOut
    {
        set
        {
            // EaseOutBack gives a scale that passes 1 before settling, while the mask darkens up
            // to alpha 0.6 at value 1.
            var value2 = Easing.EaseOutBack(0f, 1f, value);
            mainJoint_T.localScale = new Vector3(value2, value2, value2);
            titleLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
            descriptionLabel.SetColor(new Color(subColor.r, subColor.g, subColor.b, value)).Commit();

            maskBackgroundSprite.color = new Color(0, 0, 0, value * 0.6f);

            spritesAlpha = value;
        }
    }
}
