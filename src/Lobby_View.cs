/*
 * Builds and runs the lobby screen. Preloading leaves any network room, falls back to fairy 0 when
 * the current fairy is not in stock, and starts the lobby music. It then spawns the left, right,
 * matching and navigation panels at corner joints over several frames and gives each one callbacks
 * into this view. The panels report user actions through those callbacks, which switch character
 * or fairy, start random matching or a team create or join request, and finally switch to another
 * view. A shared isBusy flag gates input while any action or transition runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 로비 화면
/// </summary>
public class Lobby_View : DragView
{
    public Transform leftTopJoint_T;
    public Transform rightTopJoint_T;
    public Transform leftBottomJoint_T;
    public Transform rightBottomJoint_T;

    public Transform middleCenterJoint_T;
    public Lobby_PlatformController platformController;

    public GameObject leftPanel_Prefab;
    private Lobby_LeftPanel leftPanel;

    public GameObject rightPanel_Prefab;
    private Lobby_RightPanel rightPanel;

    public GameObject navigationPanel_Prefab;
    private Lobby_NavigationPanel navigationPanel;

    public GameObject friendSelectionPrefab;

    private Matching_NavigationPanel matchingPanel;
    private TeamCreateHandler teamCreateHandler;
    private Lobby_FriendSelection_Panel friendSelection_Panel;
    private TeamJoinHandler teamJoinHandler;

    /// <summary>
    /// Starts true, so taps, button events and drags are ignored until the navigation walk-in in
    /// OnWalkedIn completes. Each action sets it before its async work, and its failure or cancel
    /// paths clear it.
    /// </summary>
    private bool isBusy = true;

    protected override ViewIndex _GetViewIndex()
    {
        return ViewIndex.LOBBY;
    }

    public override void OnPreLoading(System.Action onComplete)
    {
        StartCoroutine(_OnPreLoading(onComplete));
    }

    /// <summary>
    /// Spreads setup across frames. State and audio come first. One frame later the platform and
    /// panels are built, one frame after that they are refreshed, and one more frame passes before
    /// onComplete runs.
    /// </summary>
    public IEnumerator _OnPreLoading(System.Action onComplete)
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        Data.UserFairy _currentFairy = new Data.UserFairy(Game.runtimeData.user, Game.runtimeData.user.currentFairyId);
        // A stored fairy id that is not in stock is replaced with 0 before any panel reads the
        // current fairy.
        if (!_currentFairy.isInStock)
        {
            Game.runtimeData.user.UpdateFairy(0);
        }

        AudioManager.bgm.Play(BgmIds.MATCH_MAKING);

        yield return null;

        platformController.Setup();

        leftPanel = Common.InstantiateAt<Lobby_LeftPanel>(leftPanel_Prefab, leftTopJoint_T);
        leftPanel.localX = 30;
        leftPanel.localY = -30;
        leftPanel.Setup(OnCreateTeamMatch, OnJoinTeamMatch);

        rightPanel = Common.InstantiateAt<Lobby_RightPanel>(rightPanel_Prefab, rightTopJoint_T);
        rightPanel.localX = -30;
        rightPanel.localY = -30;
        rightPanel.Setup(OnSwitchCharacter, OnSwitchFairy);

        // The matching and navigation panels share the bottom-left joint; the matching panel
        // starts hidden and slides in only when a search begins.
        matchingPanel = Matching_NavigationPanel.Create(leftBottomJoint_T);
        matchingPanel.Setup(OnMatchCancel, OnMatchFound);

        navigationPanel = Common.InstantiateAt<Lobby_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
        navigationPanel.Setup(OnBackToHome, OnMatch);

        yield return null;

        leftPanel.Refresh();
        rightPanel.Refresh();
        navigationPanel.Refresh();
        yield return null;

        onComplete();
    }

    /// <summary>
    /// Opens the friend picker; a selection sends a match request, and on success a
    /// TeamCreateHandler creates the room, after which the handler is destroyed and the view
    /// switches to team match with the invitations. Room failure, a rejected request (service-down
    /// dialog) or cancelling the picker each clear isBusy.
    /// </summary>
    private void OnCreateTeamMatch()
    {
        isBusy = true;
        AudioManager.sfx.Play(SfxIds.UI_TAP);
        friendSelection_Panel = this.InstantiateAt<Lobby_FriendSelection_Panel>(friendSelectionPrefab, middleCenterJoint_T);
        friendSelection_Panel.Setup();
        friendSelection_Panel.Show(
            onSelected: (List<Data.GameInvitation> invitations) =>
            {
                new API.Battle.Match(2,
                    onSuccess: () =>
                    {
                        teamCreateHandler = new TeamCreateHandler(invitations,
                            onCreateRoomComplete: () =>
                            {
                                // Reads the field assigned from the constructor, so this relies on
                                // the room-created callback firing after the constructor has
                                // returned.
                                teamCreateHandler.Destroy();
                                ViewController.SwitchView(ViewIndex.TEAMMATCH, "hostInvitations", invitations);
                            }, 
                            onCreateRoomFail: () => 
                            {
                                isBusy = false;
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
                                isBusy = false;
                            });
                        DialogController.Show(setting);
                    }).Request();
            },
            onCancel: () =>
            {
                isBusy = false;
            });
    }

    /// <summary>
    /// Same flow as team creation without the friend picker: the request goes out for the tapped
    /// invitation, and a joined room switches to team match as the client.
    /// </summary>
    private void OnJoinTeamMatch(Data.GameInvitation gameInvitation)
    {
        isBusy = true;
        AudioManager.sfx.Play(SfxIds.UI_MATCH_MAKE);
        new API.Battle.Match(3,
            onSuccess: () =>
            {
                teamJoinHandler = new TeamJoinHandler(gameInvitation, 
                    onJoinedRoom: () =>
                    {
                        teamJoinHandler.Destroy();
                        ViewController.SwitchView(ViewIndex.TEAMMATCH, "clientInvitation", gameInvitation);
                    }, 
                    onJoinFail: () => 
                    {
                        isBusy = false;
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
                        isBusy = false;
                    });
                DialogController.Show(setting);
            }).Request();
    }

    private void OnSwitchCharacter(Data.Character character)
    {
        // Only an unlocked character becomes current, but the panels and platform are refreshed
        // with the tapped character either way.
        if (Game.runtimeData.user.characters[character.characterId].isUnlocked)
        {
            Game.runtimeData.user.SwitchCharacter(character.characterId);
            // Stores 0 when the server already has the current character, otherwise its converted
            // id still waiting to be sent, and persists it at once.
            PPs.baseData.pendingUpdate_CurrentCharacter = Game.runtimeData.user.isCurrentCharacterSyncWithServer ? 0 : Common.CharacterEnum2CharacterId(Game.runtimeData.user.currentCharacter.characterId);
            PPs.SaveBaseData();
        }
        rightPanel.Refresh();
        platformController.Refresh(character, Game.runtimeData.user.currentFairyId);
    }

    private void OnSwitchFairy(int fairyId)
    {
        Game.runtimeData.user.UpdateFairy(fairyId);
        rightPanel.Refresh();
        platformController.Refresh(Game.runtimeData.user.currentCharacter, Game.runtimeData.user.currentFairyId);
    }

    /// <summary>
    /// The navigation bar walks out first and the search starts only once it has left; isBusy stays
    /// set until the matching panel's cancel callback brings the bar back.
    /// </summary>
    private void OnMatch()
    {
        isBusy = true;
        AudioManager.sfx.Play(SfxIds.UI_MATCH_MAKE);
        navigationPanel.WalkOut(() =>
        {
            matchingPanel.Search();
        });
    }

    private void OnMatchFound(Data.Match match)
    {
        WalkOutElements(() =>
        {
            AudioManager.bgm.Play(BgmIds.NONE);
            ViewController.SwitchView(ViewIndex.GAMEPLAY, "match", match);
        });
    }

    /// <summary>
    /// Called after the matching panel has walked out; input reopens only when the navigation bar
    /// finishes walking back in.
    /// </summary>
    private void OnMatchCancel()
    {
        isBusy = true;
        navigationPanel.WalkIn(() =>
        {
            isBusy = false;
        });
    }

    private void OnBackToHome()
    {
        WalkOutElements(() =>
        {
            ViewController.SwitchView(ViewIndex.HOME);
        });
    }

    /// <summary>
    /// Only the navigation walk-out drives onComplete; the side panels start at the same moment
    /// without a callback, so the view switch waits on that one animation.
    /// </summary>
    private void WalkOutElements(System.Action onComplete)
    {
        isBusy = true;
        leftPanel.WalkOut(null);
        rightPanel.WalkOut(null);
        navigationPanel.WalkOut(onComplete);
    }

    public override void OnWalkedIn()
    {
        leftPanel.WalkIn(null);
        rightPanel.WalkIn(null);
        navigationPanel.WalkIn(() =>
        {
            isBusy = false;
            leftPanel.teamMatchPanel.isListen = true;
        });
        platformController.Refresh(Game.runtimeData.user.currentCharacter, Game.runtimeData.user.currentFairyId);

        base.OnWalkedIn();
    }

    /// <summary>
    /// While the friend picker exists it receives every tap and nothing else does. Otherwise the
    /// matching panel is served before the busy check, so its cancel button still works during a
    /// search.
    /// </summary>
    public override void OnButtonTap(Button button)
    {
        if (friendSelection_Panel != null)
        {
            friendSelection_Panel.OnButtonTap(button);
        }
        else
        {
            matchingPanel.OnButtonTap(button);
            if (isBusy) return;
            navigationPanel.OnButtonTap(button);
            leftPanel.OnButtonTap(button);
            rightPanel.OnButtonTap(button);
        }
    }

    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
    {
        if (friendSelection_Panel != null)
        {
            friendSelection_Panel.OnButtonEvent(button, buttonEventId, touchEvent);
        }
        else
        {
            if (isBusy) return;
            rightPanel.OnButtonEvent(button, buttonEventId, touchEvent);
            base.OnButtonEvent(button, buttonEventId, touchEvent);
        }
    }

    public override void OnDragAreaUpdate(float x, float y)
    {
        // Only the horizontal drag distance reaches the platform controller.
        if (isBusy) return;
        platformController.OnDrag(x);
    }
}
