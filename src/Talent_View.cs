/*
 * Talent screen. It builds STA and DEX overview panels in one container, a type selection header,
 * an info panel and a detail panel, and wires their callbacks back into this view. Selecting an
 * icon shows its details. Add, remove and reset go through the user's talent manager, and when it
 * reports success, UpdateTalent refreshes every panel. Switching type cross-fades the two overview
 * panels, and leaving for home saves only when the manager reports differences.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Talent_View : View
{
	public Transform overviewContainer_T;
    public Transform selectionPanelContainer_T;

    public Transform panelsContainer_T;

    Talent_SelectionPanel selectionPanel;

    Talent_OverviewPanel overviewPanelSta;
    Talent_OverviewPanel overviewPanelDex;

    Talent_InfoPanel infoPanel;
    Talent_DetailPanel detailPanel;

    public Button backButton;

    Data.Talent.Type currentTalentType;

    /// <summary>
    /// The header height is reserved above the overview panels for the selection tabs.
    /// </summary>
    float headerHeight = 80;

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.TALENT;
	}

    /// <summary>
    /// Example: a 1000 by 600 canvas gives an overview of 530 by 560 placed at x = -550, and panels
    /// 410 wide and 520 tall to the right at x = 20.
    /// </summary>
    Vector2 overviewContainerSize { get { return new Vector2(canvasWidth * 0.55f - 20, canvasHeight - 40); } }
    public Vector3 overviewContainerPos { get { return new Vector3(-overviewContainerSize.x - 20, -20, 0); } }

    Vector2 panelsContainerSize { get { return new Vector2(canvasWidth - (overviewContainerSize.x + 20) - 20 - 20, canvasHeight - headerHeight); } }
    public Vector3 panelsContainerPos { get { return new Vector3(20, -20, 0); } }

    public override void OnPreLoading(Action onComplete)
    {
        StartCoroutine(SetupAll(onComplete));
    }
    
    /// <summary>
    /// This runs as a coroutine and reports completion to the base one frame after all panels are
    /// created.
    /// </summary>
    public IEnumerator SetupAll(Action onComplete)
    {
        BackgroundController.LoadBackbround(BackgroundId.MAIN_THEME_BRIGHT);
        overviewPanelSta = Talent_OverviewPanel.Create(overviewContainer_T, overviewContainerSize, headerHeight, Data.Talent.Type.STA, SelectedTalent, TalentAddPointFrowOverview);
        overviewPanelDex = Talent_OverviewPanel.Create(overviewContainer_T, overviewContainerSize, headerHeight, Data.Talent.Type.DEX, SelectedTalent, TalentAddPointFrowOverview);
        // The selection panel gets overviewContainerSize, so its tabs span the overview's width.
        selectionPanel = Talent_SelectionPanel.Create(selectionPanelContainer_T, overviewContainerSize, headerHeight, Data.Talent.Type.STA, (talentType) => 
        {
            ShowTalentOverview(talentType);
        });

        infoPanel = Talent_InfoPanel.Create(panelsContainer_T, panelsContainerSize, TalentResetPoint);
        detailPanel = Talent_DetailPanel.Create(panelsContainer_T, panelsContainerSize, TalentAddPoint, TalentRemovePoint);
        detailPanel.localY = -180;
        detailPanel.SetActive(false);

        // Both overview panels start below the header; STA is active at alpha 1, and DEX is
        // inactive at alpha 0.
        overviewPanelSta.localY = -headerHeight;
        overviewPanelDex.localY = -headerHeight;
        overviewPanelSta.OnWalkInOut(1);
        overviewPanelDex.OnWalkInOut(0);
        overviewPanelSta.SetActive(true);
        overviewPanelDex.SetActive(false);

        yield return null;
        base.OnPreLoading(onComplete);
    }

    /// <summary>
    /// An icon that is not maxed gets a point through the same path as the detail panel.
    /// UpdateTalent runs after a reset only when the manager reports success.
    /// </summary>
    public void TalentAddPointFrowOverview(int talentId)
    {
        var talent = Game.runtimeData.user.userTalentManager.GetTalent(talentId);
        if (!talent.isMax)
        {
            TalentAddPoint(talentId);
        }
        else
        {
            //if user already get the max point, then means he wants to reset it.
            if (Game.runtimeData.user.userTalentManager.ResetPointFor(talentId))
                UpdateTalent(talentId);
        }
    }

    /// <summary>
    /// Resetting every talent needs confirmation in a dialog, and cancel does nothing.
    /// </summary>
    void TalentResetPoint()
    {
        var setting = new DialogSetting();
        setting.SetTitle("@dialog.talent.reset.title");
        setting.SetSubTitle("@dialog.talent.reset.description");
        setting.SetCancelButton(() => { });
        setting.AddButton("@dialog.talent.reset.button", () => ConfirmedTalentResetPoint());

        DialogController.Show(setting);
    }

    /// <summary>
    /// UpdateTalent with no id hides the detail panel and passes true to the info panel.
    /// </summary>
    void ConfirmedTalentResetPoint()
    {
        Game.runtimeData.user.userTalentManager.ResetAll();

        UpdateTalent();
    }

    void TalentAddPoint(int talentId)
    {
        if (Game.runtimeData.user.userTalentManager.AddPointTo(talentId))//return to check point exceed or not
            UpdateTalent(talentId);
    }

    void TalentRemovePoint(int talentId)
    {
        if (Game.runtimeData.user.userTalentManager.RemovePointFrom(talentId))
            UpdateTalent(talentId);
    }

    void SelectedTalent(int talentId)
    {
        detailPanel.Refresh(talentId);
        infoPanel.Refresh(false);

        detailPanel.SetActive(true);
    }

    //check if talentId != 0 is because of adding point or updating detail panel
    public void UpdateTalent(int talentId = 0)
    {
        // A nonzero id refreshes the detail panel and shows it, while 0 hides it. Both overview
        // panels refresh whichever type is visible.
        if (talentId != 0) 
        {
            detailPanel.Refresh(talentId);
        }

        infoPanel.Refresh(talentId == 0);
        detailPanel.SetActive(talentId != 0);

        selectionPanel.Refresh(currentTalentType);
        overviewPanelSta.Refresh();
        overviewPanelDex.Refresh();
    }

    /// <summary>
    /// The selection header is refreshed even when the type is unchanged, but the cross-fade runs
    /// only on a real change. The outgoing panel walks out over 0.2 s and is deactivated in its
    /// callback, while the incoming one is activated first and walks in over 0.3 s.
    /// </summary>
    public void ShowTalentOverview(Data.Talent.Type talentType)
    {
        selectionPanel.Refresh(talentType);

        if (currentTalentType != talentType)
        {
            currentTalentType = talentType;
            if (currentTalentType == Data.Talent.Type.STA)
            {
                overviewPanelDex.WalkOut(() => 
                {
                    overviewPanelDex.SetActive(false);
                }, 0.2f);

                overviewPanelSta.SetActive(true);
                overviewPanelSta.WalkIn(() => { }, 0.3f);
            }
            else
            {
                overviewPanelSta.WalkOut(() =>
                {
                    overviewPanelSta.SetActive(false);
                }, 0.2f);

                overviewPanelDex.SetActive(true);
                overviewPanelDex.WalkIn(() => { }, 0.3f); 
            }
        }
    }

    /// <summary>
    /// Events go to both overview panels; each one limits double-tap point adds to its own type.
    /// </summary>
    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
        if (overviewPanelSta != null)
            overviewPanelSta.OnButtonEvent(button, buttonEventId, touchEvent);

        if (overviewPanelDex != null)
            overviewPanelDex.OnButtonEvent(button, buttonEventId, touchEvent);

		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	/// <summary>
	/// Example: at process 0.5 the back button sits at x = -27.5. At process 0 both containers are
	/// deactivated, and the overview eases in from 100 units right of its width.
	/// </summary>
	public override void OnWalkInOut(float process)
	{
		spritesAlpha = process;

        backButton.transform.localPosition = new Vector3(Mathf.Lerp(-140, 85, process), 70, 0);

        overviewContainer_T.gameObject.SetActive(process > 0);
        panelsContainer_T.gameObject.SetActive(process > 0);

        overviewContainer_T.localPosition = new Vector3(Easing.EaseInCubic(overviewContainerPos.x + overviewContainerSize.x + 100, overviewContainerPos.x, process),
                                                        overviewContainerPos.y, overviewContainerPos.z);
        panelsContainer_T.localPosition = new Vector3(Easing.EaseInCubic(panelsContainerPos.x - overviewContainerSize.x, panelsContainerPos.x, process),
                                                      panelsContainerPos.y, panelsContainerPos.z);
        base.OnWalkOut(process);
	}

    public override void OnButtonTap(Button button)
	{
        if (selectionPanel != null)
            selectionPanel.OnButtonTap(button);

        if (detailPanel != null)
            detailPanel.OnButtonTap(button);

        if (infoPanel != null)
            infoPanel.OnButtonTap(button);

        // Other panels see the tap first, and the back button then starts the save flow before
        // switching home.
        if (backButton == button)
        {
            BackToHome();
        }

        base.OnButtonTap(button);
	}

    void BackToHome()
    {
        SaveFlow(() => { ViewController.SwitchView(ViewIndex.HOME); }, () => { ResetBackButton(); });
    }

    void SaveFlow(Action onComplete, Action onCanel)
    {
        // With no differences, onComplete runs at once without saving anything.
        if(!Game.runtimeData.user.userTalentManager.isDifferent)
            onComplete();
        else
        {
            SaveFlowOK(() => onComplete());
        }
    }

    void SaveFlowOK(Action onComplete)
    {
        // A pending copy of the talents string is flagged and written to local base data, then the
        // manager's own Save runs, and only then onComplete.
        PPs.baseData.isPendingUpdate_TalentsVal = true;
        PPs.baseData.pendingUpdate_Talents = Game.runtimeData.user.userTalentManager.ToString();
        PPs.SaveBaseData();

        Game.runtimeData.user.userTalentManager.Save();

        onComplete();
    }
}
