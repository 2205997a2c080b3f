/*
 * Runs the team matching screen. It builds a header, a navigation panel, an emotion panel and four
 * player slots, then polls the matching handler about once a second to refresh them. A
 * TeamMatchingHandler does the matching and calls back to open gameplay when a match is found, to
 * return to the lobby, or to show a received emotion. Slot 0 always shows the local player, and
 * slots 1 to 3 show MultiplayController.roommates in order for both refreshes and emotion bubbles.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Data;
using ApiJson;

public class TeamMatch_View : View
{
    private TeamMatch_UserInfoPanel[] userInfoPanels = new TeamMatch_UserInfoPanel[4];

    public GameObject navigationPanel_Prefab;
    public Transform userInfoPanelJoint;
    public GameObject teamMatch_UserInfo_Prefab;
    public Transform middleCenter_T;
    public Transform leftBottomJoint_T;
    public GameObject header_Prefab;

    private TeamMatch_NavigationPanel navigationPanel;
    private TeamMatchingHandler matchingHandler;
    private TeamMatch_HeaderPanel headerPanel;
    private Gameplay_Interface_EmotionPanel emotionPanel;

    protected override ViewIndex _GetViewIndex() { return ViewIndex.TEAMMATCH; }

    public override void OnPreLoading(Action onComplete)
    {
        StartCoroutine(_OnPreLoading(onComplete));
    }

    /// <summary>
    /// Preloading is spread over frames by yielding, and onComplete runs only once every panel
    /// exists, which FixedUpdate and OnWalkedIn depend on.
    /// </summary>
    public IEnumerator _OnPreLoading(Action onComplete)
    {
        var clientInvitation = _viewData.GetParam<GameInvitation>("clientInvitation");
        var hostInvitations = _viewData.GetParam<List<GameInvitation>>("hostInvitations");

        emotionPanel = Gameplay_Interface_EmotionPanel.Create(leftBottomJoint_T, OnEmotionClicked);
        // Places the emotion panel 140 units above the left-bottom joint and starts it hidden.
        emotionPanel.localY = 140;
        emotionPanel.OnWalkInOut(0);

        // The first argument is true when the view data carries no client invitation.
        matchingHandler = new TeamMatchingHandler(
            clientInvitation == null,
            (match) =>
            {
                // Hands the found match to the gameplay view under the "match" parameter.
                ViewController.SwitchView(ViewIndex.GAMEPLAY, "match", match);
            },
            () =>
            {
                ViewController.SwitchView(ViewIndex.LOBBY);
            },
            OnEmotionRecieved
        );

        AudioManager.bgm.Play(BgmIds.MATCH_MAKING, 0);

        // Waits one frame between creating the handler and building the remaining panels.
        yield return null;

        navigationPanel = Common.InstantiateAt<TeamMatch_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
        navigationPanel.Setup(clientInvitation == null, OnBackToLobby, OnStartSearch);

        headerPanel = Common.InstantiateAt<TeamMatch_HeaderPanel>(header_Prefab, middleCenter_T);
        headerPanel.Setup(clientInvitation, hostInvitations);
        headerPanel.localY = 350;

        userInfoPanels[0] = Common.InstantiateAt<TeamMatch_UserInfoPanel>(teamMatch_UserInfo_Prefab, userInfoPanelJoint);
        userInfoPanels[1] = Common.InstantiateAt<TeamMatch_UserInfoPanel>(teamMatch_UserInfo_Prefab, userInfoPanelJoint);
        userInfoPanels[2] = Common.InstantiateAt<TeamMatch_UserInfoPanel>(teamMatch_UserInfo_Prefab, userInfoPanelJoint);
        userInfoPanels[3] = Common.InstantiateAt<TeamMatch_UserInfoPanel>(teamMatch_UserInfo_Prefab, userInfoPanelJoint);

        userInfoPanels[0].Setup();
        userInfoPanels[1].Setup();
        userInfoPanels[2].Setup();
        userInfoPanels[3].Setup();

        // The slots are 300 units apart, at x -450, -150, 150 and 450.
        userInfoPanels[0].localX = -450;
        userInfoPanels[1].localX = -450 + 300;
        userInfoPanels[2].localX = -450 + 600;
        userInfoPanels[3].localX = -450 + 900;

        userInfoPanels[0].localY = 50;
        userInfoPanels[1].localY = 50;
        userInfoPanels[2].localY = 50;
        userInfoPanels[3].localY = 50;

        // Slot 0's host flag comes from the local client, while slots 1 to 3 read roommates 0 to 2
        // and fall back to false when that roommate is absent.
        userInfoPanels[0].Refresh(matchingHandler.GetUserUserSummary(0), PhotonNetwork.isMasterClient);
        userInfoPanels[1].Refresh(matchingHandler.GetUserUserSummary(1), MultiplayController.roommates.Length > 0 ? MultiplayController.roommates[0].isMasterClient : false);
        userInfoPanels[2].Refresh(matchingHandler.GetUserUserSummary(2), MultiplayController.roommates.Length > 1 ? MultiplayController.roommates[1].isMasterClient : false);
        userInfoPanels[3].Refresh(matchingHandler.GetUserUserSummary(3), MultiplayController.roommates.Length > 2 ? MultiplayController.roommates[2].isMasterClient : false);

        yield return null;

        onComplete();
    }

    /// <summary>
    /// Counts the seconds since the last refresh and is reset after each one.
    /// </summary>
    float updateInterval = 0;
    public void FixedUpdate()
    {
        // Skips updates until preloading has created both the navigation panel and the handler.
        if(navigationPanel == null || matchingHandler == null)
        {
            return;
        }

        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so this
        // accumulates physics-step time.
        updateInterval += Time.deltaTime;
        // A refresh runs on the first step after more than 1 second has built up, and the leftover
        // time is dropped.
        if (updateInterval > 1f)
        {
            updateInterval = 0;

            navigationPanel.Refresh(matchingHandler);

            userInfoPanels[0].Refresh(matchingHandler.GetUserUserSummary(0), PhotonNetwork.isMasterClient);
            userInfoPanels[1].Refresh(matchingHandler.GetUserUserSummary(1), MultiplayController.roommates.Length > 0 ? MultiplayController.roommates[0].isMasterClient : false);
            userInfoPanels[2].Refresh(matchingHandler.GetUserUserSummary(2), MultiplayController.roommates.Length > 1 ? MultiplayController.roommates[1].isMasterClient : false);
            userInfoPanels[3].Refresh(matchingHandler.GetUserUserSummary(3), MultiplayController.roommates.Length > 2 ? MultiplayController.roommates[2].isMasterClient : false);
        }
    }

    /// <summary>
    /// Once set, taps stop reaching the navigation panel and the base view, and only the emotion
    /// panel keeps getting them.
    /// </summary>
    bool isBusy = false;

    private void OnStartSearch()
    {
        isBusy = true;

        matchingHandler.PublicRoom();        
    }

    private void OnEmotionClicked(int emotionId)
    {
        // Emotion taps are ignored until the handler exists.
        if (matchingHandler != null)
        {
            matchingHandler.SendEmotion( emotionId);
        }
    }

    private void OnEmotionRecieved(int senderId, int emotionId)
    {
        // Emotions from the local player go to slot 0, and any other sender's emotion goes to the
        // slot at its roommate index + 1, matching the layout used for refreshes.
        if(senderId == PhotonNetwork.player.ID)
        {
            userInfoPanels[0].PopUpEmotion(emotionId);
        }
        else
        {
            for(var i = 0; i < MultiplayController.roommates.Length; ++i)
            {
                if(MultiplayController.roommates[i].ID == senderId)
                {
                    userInfoPanels[i + 1].PopUpEmotion(emotionId);
                }
            }
        }
    }

    private void OnBackToLobby()
    {
        // Leaving the screen goes through the handler's cancel call rather than switching views
        // here.
        matchingHandler.CancelAndQuit(TeamMatchingHandler.FailType.TIMEOUT, true);
    }

    public override void OnButtonTap(Button button)
    {
        // This runs before the busy check, so emotions remain usable during a search.
        emotionPanel.OnTouchDown(button);

        if (isBusy)
        {
            return;
        }
        
        navigationPanel.OnButtonTap(button);
        base.OnButtonTap(button);
    }

    public override void OnWalkedIn()
    {
        navigationPanel.WalkIn(() => { }, 0.2f);

        headerPanel.WalkIn(() => { }, 0.2f);
        
        // Tweens an offset over 0.2 seconds into all four slots, and the emotion panel walks in
        // only after the slots finish.
        Common.iTweenChange(gameObject, 0.2f, (offset) =>
        {
            userInfoPanels[0].walkInOut = offset;
            userInfoPanels[1].walkInOut = offset;
            userInfoPanels[2].walkInOut = offset;
            userInfoPanels[3].walkInOut = offset;
        }, () =>
        {
            emotionPanel.WalkIn(()=>{}, 0.4f);
        });
        base.OnWalkedIn();
    }
}
