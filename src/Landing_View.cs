/*
 * Runs the landing screen. On pre-loading it creates a Landing_FlowController bound to this view,
 * starts the music and the background, and builds a Facebook login button and a guest button in a
 * coroutine. Only after that does it hand control to the base pre-loading. The buttons start
 * hidden and are faded in or out by ShowGrowButton and DismissGrowButton. Taps are passed to the
 * flow controller, and its GameInitFlow starts once the view has walked in.
 */
using UnityEngine;
using Data;
using System.Collections;
using System.Collections.Generic;
using System;

public class Landing_View : View
{
    override protected ViewIndex _GetViewIndex()
    {
        return ViewIndex.LANDING;
    }

    public tk2dSprite logoSprite;
    public tk2dSprite splashSprite;

    public Transform buttonsPanel_T;
    [HideInInspector]
    public GrowButton facebookButton;
    [HideInInspector]
    public GrowButton guestButton;

    public Landing_ProgressPanel progressPanel;

    private Landing_FlowController flowController;

    public override void OnPreLoading(Action onComplete)
    {
        // Created first because OnButtonTap and OnWalkedIn both dereference flowController.
        flowController = new Landing_FlowController(this);

        AudioManager.bgm.Play(BgmIds.SHOPPING);
        BackgroundController.LoadBackbround(BackgroundId.LANDING);
        // base.OnPreLoading, and with it onComplete, runs only after BuildUI finishes, so the view
        // is not reported as loaded before its buttons exist.
        StartCoroutine(this.BuildUI(() =>
        {
            base.OnPreLoading(onComplete);
        }));
    }

    public IEnumerator BuildUI(Action onComplete)
    {
        progressPanel.Setup();

        // Both buttons are anchored bottom-centre at full canvas width. The Facebook button is 140
        // high at localY 90 and the guest button is 90 high at localY 0, so the guest button sits
        // beneath it. Both are built hidden.
        facebookButton = GrowButton.Create(buttonsPanel_T);
        facebookButton.SetText("@ui.landing.facebooklogin", new Color(1f, 1f, 1f), 9.5f)
            .SetBackgroundSprite("GrowButton_Facebook_Sharp", "GrowButton_FacebookHover_Sharp")
            .SetIcon("facebookIcon", 140f, 1f)
            .SetSize(this.canvasWidth, 140f)
            .SetAnchor(AnchorIds.BOTTOM_CENTER)
            .SetCenterIgnoreIcon(true)
            .Commit();
        facebookButton.localY = 90f;
        facebookButton.SetActive(false);


        guestButton = GrowButton.Create(buttonsPanel_T);
        guestButton.SetText("@ui.landing.guestlogin", new Color(0.5f, 0.5f, 0.5f), 7f)
            .SetBackgroundSprite("Grow_Gray_Sharp", "Grow_GrayHover_Sharp")
            .SetIcon("nosaveIcon", 140f, 0.6f)
                .SetSize(this.canvasWidth, 90f)
                .SetAnchor(AnchorIds.BOTTOM_CENTER)
            .SetCenterIgnoreIcon(true)
            .Commit();
        guestButton.localY = 0f;
        guestButton.SetActive(false);

        // Yields one frame, so completion is reported on the next frame rather than inside the
        // same call.
        yield return null;

        onComplete();
    }

    public override void OnButtonTap(Button button)
    {
        base.OnButtonTap(button);

        // base.OnButtonTap still runs for every tap; canInteraction gates only the flow actions.
        if (flowController.canInteraction == false) return;

        if (button == guestButton)
        {
            flowController.GuestStartFlow();
        }

        if (button == facebookButton)
        {
            flowController.FacebookStartFlow();
        }
    }

    public override void OnWalkInOut(float process)
    {
        // The logo and splash fade with the walk progress, and their RGB stays white.
        logoSprite.color = new Color(1f, 1f, 1f, process);
        splashSprite.color = new Color(1f, 1f, 1f, process);

        base.OnWalkInOut(process);
    }

    public override void OnWalkedIn()
    {
        base.OnWalkedIn();
        flowController.GameInitFlow();
    }

    public void ShowGrowButton(GrowButton growButton, Action onComplete = null)
    {
        // Alpha is zeroed before activation so the button never appears at full opacity; the tween
        // then raises alpha along with its offset.
        growButton.alpha = 0f;
        growButton.SetActive(true);

        Common.iTweenChange(
            gameObject, 0.5f,
            (Action<float>)((offset) =>
            {
                growButton.alpha = offset;
            }),
            onComplete);
    }

    public void DismissGrowButton(GrowButton growButton, Action onComplete = null)
    {
        Common.iTweenChange(
            gameObject, 0.5f,
            (Action<float>)((offset) =>
            {
                growButton.alpha = 1f - offset;
            }),
            (Action)(() =>
            {
                // The button is deactivated only after the fade, and then the optional callback
                // runs.
                growButton.SetActive(false);
                if (onComplete != null) onComplete();
            }));
    }
}
