/*
 * Bottom bar that runs a random match search. Search slides it in and sends a match request; once
 * accepted, it creates a MatchingHandler whose found or cancelled callbacks either switch to
 * gameplay or show a timeout dialog. Every exit from a search ends in OnAfterCancelMatching, which
 * slides the bar away and only then calls the owner's cancel callback. While a search runs,
 * FixedUpdate rewrites the status text with the elapsed seconds every half second.
 */
using UnityEngine;

public class Matching_NavigationPanel : UIComponent
{
    public Transform mainJoint_T;
    public tk2dSlicedSprite backgroundSprite;
    public Button cancelButton;
    private GrowButton statusButton;

    private System.Action onAfterCancelMatching;
    private System.Action<Data.Match> onMatchFound;

    private MatchingHandler matchHandler;
    private float loadingProgress;
    private bool isMatchCanceled;

    private Color statusColor = Common.HexToColor("#a19688");
    private Color textColor = new Color(0.2f, 0.15f, 0.11f, 0.9f);
    private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
    private float height = 140;

    private const float UPDATE_INTERVAL = 0.5f;
    /// <summary>
    /// A negative value disables the elapsed-time updates; it stays -1 until an accepted request
    /// sets it to 0.
    /// </summary>
    private float updateInterval = -1;

    public static Matching_NavigationPanel Create(Transform parent)
    {
        var matching_Panel
             = PrefabLoader.Load<Matching_NavigationPanel>(
                PrefabID.Matching_NavigationPanel_Prefab, 
                parent);
        return matching_Panel;
    }

    public void Setup(System.Action onAfterCancelMatching, System.Action<Data.Match> onMatchFound)
    {
        this.onAfterCancelMatching = onAfterCancelMatching;
        this.onMatchFound = onMatchFound;

        // The background spans the canvas width at bar height, anchored lower-left so it extends
        // up and right from the joint.
        backgroundSprite.dimensions = new Vector2(canvasWidth, height);
        backgroundSprite.color = backgroundColor;
        backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

        statusButton 
            = GrowButton.Create(mainJoint_T)
            .SetText("@ui.matchMaking.waiting", statusColor, 8.5f)
            .SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown")
            .SetSize(400, 80)
            .SetAnchor(AnchorIds.MIDDLE_CENTER)
            .SetDrawOrder(20, DrawLayerIds.DEFAULT);
        statusButton.Commit();
        statusButton.isEnable = false;
        statusButton.localX = canvasWidth / 2;
        statusButton.localY = height / 2;

        cancelButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
        cancelButton.localX = height / 2;
        cancelButton.localY = height / 2;

        // Must follow the status button's creation because the setter writes its alpha; 0 leaves
        // the bar hidden below its joint.
        walkInOut = 0;
    }

    public void Search()
    {
        // Cleared on each search so a cancel from an earlier search does not block this one.
        isMatchCanceled = false;
        statusButton.SetText("@ui.matchMaking.waiting").Commit();
        WalkIn(() =>
        {
            new API.Battle.Match(1,
                onSuccess: () =>
                {
                    // A cancel pressed before the request answered has already walked the bar out,
                    // so a late success is dropped.
                    if (isMatchCanceled) return;
                    updateInterval = 0;
                    loadingProgress = 0;

                    matchHandler = new MatchingHandler(
                        (Data.Match match) =>
                        {
                            // An invalid match gets the same timeout dialog and walk-out as a
                            // timed-out search.
                            if (match.isValidMatch)
                            {
                                AudioManager.bgm.Play(BgmIds.NONE);
                                ViewController.SwitchView(ViewIndex.GAMEPLAY, "match", match);
                            }
                            else
                            {
                                DialogSetting setting = new DialogSetting();
                                setting.SetTitle("@ui.matchMaking.timeout.title2");
                                setting.SetSubTitle("@ui.matchMaking.timeout.description");
                                setting.AddButton("@button.ok",
                                    action: () =>
                                    {
                                        OnAfterCancelMatching();
                                    });
                                DialogController.Show(setting);
                            }
                        },
                        (bool isForceCancel) =>
                        {
                            // A forced cancel skips the timeout dialog and walks out at once.
                            if (!isForceCancel)
                            {
                                DialogSetting setting = new DialogSetting();
                                setting.SetTitle("@ui.matchMaking.timeout.title2");
                                setting.SetSubTitle("@ui.matchMaking.timeout.description");
                                setting.AddButton("@button.ok",
                                    action: () =>
                                    {
                                        OnAfterCancelMatching();
                                    });
                                DialogController.Show(setting);
                            }
                            else
                            {
                                OnAfterCancelMatching();
                            }
                        });
                },
                onRejected: () =>
                {
                    DialogSetting setting = new DialogSetting();
                    setting.SetTitle("@ui.match.service.down.title");
                    setting.SetSubTitle("@ui.match.service.down.description");
                    setting.AddButton("@button.ok",
                        action: () =>
                        {
                            OnAfterCancelMatching();
                        });
                    DialogController.Show(setting);
                }).Request();
        }, 0.2f);
    }

    /// <summary>
    /// Time.deltaTime inside FixedUpdate returns the fixed step. With the 0.5 limit the text
    /// changes about twice a second; after 2.3 s of searching, CeilToInt shows 3 seconds.
    /// </summary>
    private void FixedUpdate()
    {
        if (updateInterval < 0) return;
        updateInterval += Time.deltaTime;
        loadingProgress += Time.deltaTime;
        if (updateInterval >= UPDATE_INTERVAL)
        {
            updateInterval = 0;
            statusButton.SetText("@ui.matchMaking.searching#@seconds#" + Mathf.CeilToInt(loadingProgress) + "#").Commit();
        }
    }

    /// <summary>
    /// With no handler yet, the request has not succeeded, so the flag marks the search cancelled
    /// and the bar walks out directly; otherwise cancellation is handed to the handler.
    /// </summary>
    private void CancelMatch()
    {
        if (matchHandler != null)
        {
            matchHandler.CancelAndQuit(true);
        }
        else
        {
            isMatchCanceled = true;
            OnAfterCancelMatching();
        }
    }

    private void OnAfterCancelMatching()
    {
        WalkOut(() =>
        {
            onAfterCancelMatching();
        });
    }

    public override void OnWalkInOut(float offset)
    {
        walkInOut = offset;
        base.OnWalkInOut(offset);
    }

    public float walkInOut
    {
        set
        {
            // Value 0 puts the content a full bar height below the joint (y = -140) and 1 at the
            // joint, while the status button and sprites fade with the same value.
            mainJoint_T.transform.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
            statusButton.alpha = value;
            spritesAlpha = value;
        }
    }

    public override void OnButtonTap(Button button)
    {
        if (button == cancelButton)
        {
            CancelMatch();
        }

        base.OnButtonTap(button);
    }
}
