/*
 * Runs the achievement screen, made of a navigation panel at the bottom left, an achievement list
 * and an asset header at the top left. OnPreLoading creates all three in a coroutine, wires their
 * callbacks back into this view and shows the current-mode list before reporting completion.
 * Claiming a reward checks the local data, sends a claim request and, once it answers, refreshes
 * both panels and shows a reward dialog. Going back walks every panel out and switches to the home
 * view when the navigation panel finishes.
 */
using System;
using UnityEngine;
public class Achievement_View : View
{
    // navigation
    public GameObject navigationPanel_Prefab;
    private Achievement_NavigationPanel navigationPanel;

    // achievement
    public GameObject list_Prefab;
    private Achievement_ListPanel listPanel;

    public Transform leftTopJoint_T;
    public Transform rightTopJoint_T;
    public Transform leftBottomJoint_T;
    public Transform rightBottomJoint_T;

    protected override ViewIndex _GetViewIndex()
    {
        return ViewIndex.ACHIEVEMENT;
    }

    private MyAssetHeader myAssetHeader;
    /// <summary>
    /// The mode last shown in the list; it is re-used to refresh the list after a claim.
    /// </summary>
    private AchievementViewMode currentMode;
    public override void OnPreLoading(Action onComplete)
    {
        StartCoroutine(this._OnPreLoading(onComplete));
    }

    public System.Collections.IEnumerator _OnPreLoading(Action onComplete)
    {
        // The panels must exist before SwitchMode runs below, because SwitchMode refreshes the
        // list panel.
        this.navigationPanel = Common.InstantiateAt<Achievement_NavigationPanel>(this.navigationPanel_Prefab, this.leftBottomJoint_T);
        this.navigationPanel.Setup(
            onBack: () => { this.OnBack(); },
            onSwitchMode: (AchievementViewMode mode) =>
            {
                this.SwitchMode(mode);
            }
        );

        this.listPanel = Common.InstantiateAt<Achievement_ListPanel>(this.list_Prefab, this.leftTopJoint_T);
        this.listPanel.Setup((x) => { OnClaimReward(x); });

        this.myAssetHeader = MyAssetHeader.Create(this.leftTopJoint_T);
        this.myAssetHeader.localX = this.canvasWidth / 2;

        // isForce makes the list refresh even if currentMode already holds CURRENT, so the list is
        // filled on first load.
        this.SwitchMode(AchievementViewMode.CURRENT, true);

        // Waits one frame before calling onComplete.
        yield return null;
        onComplete();
    }

    private void SwitchMode(AchievementViewMode mode, bool isForce = false)
    {
        // Tapping the mode that is already shown does nothing.
        if (this.currentMode == mode && isForce == false)
        {
            return;
        }

        this.currentMode = mode;
        this.listPanel.Refresh(mode);
    }

    private void OnClaimReward(int achievementId)
    {
        // Sends a request only for an id present in the user's data that reports canClaim. Unknown
        // or unclaimable ids are ignored silently.
        if (Game.runtimeData.user.achievementDict.ContainsKey(achievementId) && Game.runtimeData.user.achievementDict[achievementId].canClaim == true)
        {
            API.User.AchievementClaim achievementClaim = new API.User.AchievementClaim(achievementId, delegate
            {
                // Runs in the request's callback, so the panels and dialog reflect the data after
                // the claim and not before.
                this.navigationPanel.Refresh();
                this.listPanel.Refresh(currentMode);
                ShowAchievementClaimedDialog(achievementId);
            });
            achievementClaim.Request(true);
        }
    }

    private void ShowAchievementClaimedDialog(int achievementId)
    {
        // Indexes the dictionary directly, relying on OnClaimReward having confirmed that the id
        // exists.
        Data.Achievement achievement = Game.runtimeData.user.achievementDict[achievementId];

        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@dialog.achievement.claimed.title");
        dialogSetting.SetSubTitle(Translate.T("dialog.achievement.claimed.description", "@achievementName", achievement.name, "@reward", achievement.generalRewardName));
        dialogSetting.SetDialogIcon("FeatureButton_Achievement", 1f, 10.0f);
        dialogSetting.AddButton("@button.ok", null);
        AudioManager.sfx.Play(SfxIds.UI_UNBOX);
        DialogController.Show(dialogSetting);
    }

    private void OnBack()
    {
        this.listPanel.WalkOut(null, 0.2f);
        this.myAssetHeader.WalkOut(null, 0.2f);
        // All three panels walk out over 0.2 seconds, but only the navigation panel's completion
        // switches to the home view.
        this.navigationPanel.WalkOut(() =>
        {
            ViewController.SwitchView(ViewIndex.HOME);
        }, 0.2f);
    }

    public override void OnWalkedIn()
    {
        this.listPanel.WalkIn(null, 0.2f);
        this.navigationPanel.WalkIn(null, 0.2f);
        this.myAssetHeader.WalkIn(null, 0.2f);
        base.OnWalkedIn();
    }

    public override void OnButtonTap(Button button)
    {
        base.OnButtonTap(button);
        // Taps go to the base view, then to the navigation panel and the asset header. The list
        // panel receives raw button events instead.
        this.navigationPanel.OnButtonTap(button);
        this.myAssetHeader.OnButtonTap(button);
    }

    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
    {
        if (this.listPanel != null)
        {
            this.listPanel.OnButtonEvent(button, buttonEventId, touchEvent);
        }
        base.OnButtonEvent(button, buttonEventId, touchEvent);
    }
}
