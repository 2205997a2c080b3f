/*
 * Header with two tabs, STA and DEX, showing which talent type is active and how many points each
 * type has used. Create loads the prefab, stores the callback and sizes, builds the buttons in
 * Setup, then applies the starting type through Refresh. Tapping the inactive tab only calls
 * onSwitchType. The panel changes its look when Refresh is called with the new type, which
 * Talent_View does in ShowTalentOverview.
 */
using UnityEngine;
using System;

public class Talent_SelectionPanel : UIComponent
{
    Data.Talent.Type currentType;

    Action<Data.Talent.Type> onSwitchType;

    public Transform mainJoint_T;
    public Transform staButtonContainer_T;
    public Transform dexButtonContainer_T;

    GrowButton staButton;
    GrowButton dexButton;

    public tk2dSlicedSprite indicatorSprite;
    public tk2dSprite indicatorArrowSprite;
    public tk2dSlicedSprite backgroundSprite;
    public tk2dSlicedSprite innerBackgroundSprite;

    Vector2 size;
    float headerHeight;

	public static Talent_SelectionPanel Create(Transform parentTransform, Vector2 size, float headerHeight, Data.Talent.Type currentType, Action<Data.Talent.Type> onSwitchType)
    {
        Talent_SelectionPanel panel = PrefabLoader.Load<Talent_SelectionPanel>(PrefabID.Talent_SelectionPanel_Prefab, parentTransform);
        panel.onSwitchType = onSwitchType;
        panel.size = size;
        panel.headerHeight = headerHeight;
        panel.Setup();
        panel.Refresh(currentType);

        return panel;
    }

    void Setup()
    {
        UpdateUIs();
    }

    public override void OnButtonTap(Button button)
    {
        // Tapping the tab already active does nothing beyond the base handling.
        if (button == staButton)
        {
            if (currentType != Data.Talent.Type.STA)
            {
                onSwitchType(Data.Talent.Type.STA);
            }
        }
        else if (button == dexButton)
        {
            if (currentType != Data.Talent.Type.DEX)
            {
                onSwitchType(Data.Talent.Type.DEX);
            }
        }

        base.OnButtonTap(button);
    }

    void UpdateUIs()
    {
        // Buttons are created only while missing, so a repeat call just re-applies positions and
        // sizes.
        if (staButton == null)
        {
            staButton = GrowButton.Create(staButtonContainer_T);
            // Each tab is half the width minus 5 and as tall as the header, so size.x 500 gives
            // 245-wide tabs. STA anchors bottom-left, and DEX anchors bottom-right from a
            // container at x = size.x.
            staButton.SetText(string.Empty, new Color(1, 1, 1), 7.5f).SetIcon("TalentStaIcon", 70, 0.6f).SetSize(size.x / 2 - 5, headerHeight).SetAnchor(AnchorIds.BOTTOM_LEFT);
        }

        if (dexButton == null)
        {
            dexButton = GrowButton.Create(dexButtonContainer_T);
            dexButton.SetText(string.Empty, new Color(1, 1, 1), 7.5f).SetIcon("TalentDexIcon", 70,0.6f).SetSize(size.x / 2 - 5, headerHeight).SetAnchor(AnchorIds.BOTTOM_RIGHT);
        }

        // The body sits below the header. Example: size (500, 600) with header 80 gives a 500 by
        // 520 background and a 480 by 500 inner background.
        mainJoint_T.transform.localPosition = new Vector3(0, -headerHeight, 0);
        dexButtonContainer_T.transform.localPosition = new Vector3(size.x, 0, 0);

        indicatorSprite.dimensions = new Vector2(size.x, indicatorSprite.dimensions.y);
        backgroundSprite.dimensions = new Vector2(size.x, size.y - headerHeight);
        innerBackgroundSprite.dimensions = new Vector2(backgroundSprite.dimensions.x - 20, backgroundSprite.dimensions.y - 20);
    }

    /// <summary>
    /// The active tab gets an empty hover sprite and the other tab a hover sprite, so only the
    /// inactive one shows hover feedback. The arrow moves to the middle of the active half, at one
    /// quarter or three quarters of the width.
    /// </summary>
    public void Refresh(Data.Talent.Type currentType)
    {
        this.currentType = currentType;

        if (currentType == Data.Talent.Type.STA)
        {
            indicatorSprite.color = Common.HexToColor("#b00000");
            indicatorArrowSprite.transform.localPosition = new Vector3(size.x / 4 * 1, 0, 0);
            staButton.SetBackgroundSprite("GrowButton_TalentSta", string.Empty);
            dexButton.SetBackgroundSprite("GrowButton_TalentDex", "GrowButton_TalentDexHover");
        }
        else
        {
            indicatorSprite.color = Common.HexToColor("#00b0aa");
            indicatorArrowSprite.transform.localPosition = new Vector3(size.x / 4 * 3, 0, 0);
            staButton.SetBackgroundSprite("GrowButton_TalentSta", "GrowButton_TalentStaHover");
            dexButton.SetBackgroundSprite("GrowButton_TalentDex", string.Empty);
        }

        // The arrow takes whichever color the indicator just received.
        indicatorArrowSprite.color = indicatorSprite.color;

        // Both labels use one translation key, filling @talentType and @num with the type name and
        // the points used for that type. They are rebuilt on every Refresh, so the counts follow
        // point changes.
        var staText = Translate.T("ui.talent.selection.title", new object[]
        {
            "@talentType", Common.TalentType2Name(Data.Talent.Type.STA),
            "@num", Game.runtimeData.user.userTalentManager.GetTypeUsedPoints(Data.Talent.Type.STA)
        });

        var dexText = Translate.T("ui.talent.selection.title", new object[]
        {
            "@talentType", Common.TalentType2Name(Data.Talent.Type.DEX),
            "@num", Game.runtimeData.user.userTalentManager.GetTypeUsedPoints(Data.Talent.Type.DEX)
        });

        staButton.SetText(staText).Commit();
        dexButton.SetText(dexText).Commit();
    }
}
