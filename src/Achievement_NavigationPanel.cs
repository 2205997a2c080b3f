/*
 * Builds the bottom navigation bar of the achievement screen: a back button, two mode buttons for
 * current and completed achievements, and an overview of how many achievements have been claimed.
 * Setup stores the two callbacks, lays out the bar and its labels, calls Refresh, then hides the
 * bar by setting walkInOut to 0. OnButtonTap turns taps into onBack or onSwitchMode calls. The
 * walkInOut setter slides the bar up from below and fades it in. Refresh re-reads the user's
 * achievement data whenever it changes, for example after a reward is claimed.
 */
using System;
using System.Linq;
using UnityEngine;
public class Achievement_NavigationPanel : UIComponent
{
    public Transform mainJoint_T;
    public tk2dSlicedSprite backgroundSprite;

    public Button backButton;
    public tk2dSprite backButtonSprite;

    /// <summary>
    /// Set in Setup and called from OnButtonTap, so Setup must run before any tap reaches this
    /// panel.
    /// </summary>
    private Action onBack;
    private Action<AchievementViewMode> onSwitchMode;
    /// <summary>
    /// Bar height in canvas units; it sets the background height, centres the back button and sets
    /// how far the bar slides while walking in.
    /// </summary>
    private float height = 140f;
    private Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);
    private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);

    public GameObject selectionButtonPrefab;
    public Transform selectionJoint_T;
    private NavigationButton currentAchievementButton;
    private NavigationButton completedAchievementButton;

    public Transform overviewJoint_T;
    public Transform overviewTitleJoint_T;
    public Transform overviewDetailJoint_T;

    private Label overviewTitle_Label;
    private Label overviewDetail_Label;
    private Label overviewDetailCurrent_Label;

    public void Setup(Action onBack, Action<AchievementViewMode> onSwitchMode)
    {
        this.onBack = onBack;
        this.onSwitchMode = onSwitchMode;
        // The background spans the full canvas width at 140 tall and is anchored lower-left, so it
        // grows up and to the right from the joint.
        this.backgroundSprite.dimensions = new Vector2(this.canvasWidth, this.height);
        this.backgroundSprite.color = this.backgroundColor;
        this.backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

        this.backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        // Centres the back button in a 140 by 140 square at the left end of the bar, at (70, 70).
        this.backButton.localX = this.height / 2;
        this.backButton.localY = this.height / 2;

        this.currentAchievementButton = NavigationButton.Create(this.selectionJoint_T);
        this.completedAchievementButton = NavigationButton.Create(this.selectionJoint_T);
        // The completed button sits 150 to the right of the current button, and the next line
        // shifts their joint 150 left of the canvas centre.
        this.completedAchievementButton.localX = 150f;

        this.selectionJoint_T.localPosition = new Vector3(this.canvasWidth / 2 - 150f, 0f, 0f);

        // The overview sits at the right edge, and its labels are right-anchored so their text
        // grows leftward.
        this.overviewJoint_T.localPosition = new Vector3(this.canvasWidth, 0f, 0f);
        this.overviewTitle_Label = this.AddLabel(overviewTitleJoint_T)
            .SetDrawOrder(110, DrawLayerIds.DEFAULT)
            .SetTextAnchor(TextAnchor.MiddleRight)
            .SetColor(Common.HexToColor("#32281e"))
            .SetSize(6);
        this.overviewTitle_Label.SetText("@ui.achievement.overview.title").Commit();

        this.overviewDetail_Label = this.AddLabel(overviewDetailJoint_T)
            .SetDrawOrder(110, DrawLayerIds.DEFAULT)
            .SetTextAnchor(TextAnchor.LowerRight)
            .SetColor(Common.HexToColor("#32281e"))
            .SetSize(7);
        // The claimed count gets its own larger label (size 13 against 7) so the number stands out
        // beside the detail text.
        this.overviewDetailCurrent_Label = this.AddLabel(overviewDetailJoint_T)
            .SetDrawOrder(110, DrawLayerIds.DEFAULT)
            .SetTextAnchor(TextAnchor.LowerRight)
            .SetColor(Common.HexToColor("#32281e"))
            .SetSize(13);

        // Refresh writes to the buttons and labels, so it has to follow their creation. Setting
        // walkInOut to 0 then parks the bar hidden below until a walk-in.
        this.Refresh();
        this.walkInOut = 0f;
    }

    public override void OnButtonTap(Button button)
    {
        if (button == this.backButton)
        {
            this.onBack();
        }

        // Each check is independent, so one tap fires at most the callbacks whose button it
        // matches and always reaches the base handler.
        if (button == this.currentAchievementButton)
        {
            this.onSwitchMode(AchievementViewMode.CURRENT);
        }
        if (button == this.completedAchievementButton)
        {
            this.onSwitchMode(AchievementViewMode.COMPLETED);
        }

        base.OnButtonTap(button);
    }

    public override void OnWalkInOut(float offset)
    {
        this.walkInOut = offset;
        base.OnWalkInOut(offset);
    }

    public float walkInOut
    {
        set
        {
            // Lerps from -140 to 0: offset 0 puts the bar 140 below its joint, 0.5 gives -70 and 1
            // is fully in place. The same offset also drives sprite alpha and both mode buttons.
            mainJoint_T.localPosition = new Vector3(0f, Mathf.Lerp(-this.height, 0f, value), 0f);
            this.spritesAlpha = value;
            this.currentAchievementButton.walkInOut = value;
            this.completedAchievementButton.walkInOut = value;
            // Keeps the large count label just left of the detail label's text while the walk
            // animation runs.
            this.overviewDetailCurrent_Label.localX = this.overviewDetail_Label.localX - this.overviewDetail_Label.width;
        }
    }

    public void Refresh()
    {
        // The current-mode button receives the user's unclaimedAchievement value, and the
        // completed-mode button receives a fixed 0.
        this.currentAchievementButton.Setup("@ui.achievement.mode.current", "FeatureButton_Achievement_Current", Game.runtimeData.user.unclaimedAchievement);
        this.completedAchievementButton.Setup("@ui.achievement.mode.completed", "FeatureButton_Achievement_Done", 0);
        // "@current" is replaced with an empty string because the count is drawn separately in the
        // larger label. "@max" becomes the total number of entries in achievementDict.
        this.overviewDetail_Label.SetText(Translate.T("ui.achievement.overview.detail", "@current", "", "@max", Game.runtimeData.user.achievementDict.Count)).Commit();
        // Counts only achievements that are both completed and claimed. With 12 achievements of
        // which 5 are claimed, the label shows "5".
        this.overviewDetailCurrent_Label.SetText(string.Concat(Game.runtimeData.user.achievementDict.Values.ToList().Where((Data.UserAchievement x) => { return x.isCompleted == true && x.isClaimed == true; }).Count(), "")).Commit();
        this.overviewDetailCurrent_Label.localX = overviewDetail_Label.localX - overviewDetail_Label.width;
        // The completed tab is enabled only when at least one achievement is claimed. It is then
        // set fully walked in so that it shows regardless of the bar's current offset.
        this.completedAchievementButton.isEnable = Game.runtimeData.user.achievementDict.Values.ToList().Where((Data.UserAchievement x) => { return x.isClaimed == true; }).Count() > 0 ? true : false;
        this.completedAchievementButton.walkInOut = 1f;
    }
}
