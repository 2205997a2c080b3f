/*
 * Drives the social screen as a draggable view: preloading waits one frame, requests the friend
 * list, and only in that request's callback builds the platform and five panels before signalling
 * completion. The navigation and user-info panels stay up for the whole screen. The friends,
 * friend-request and Facebook panels share the right-top joint, and only the one for `currentMode`
 * is active. `SwitchMode` walks the current right panel out, waits 0.22 s, then either walks the
 * target panel in or leaves for another view. `isBusy` drops taps, button events and drags until a
 * panel finishes walking in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Social_View : DragView {
    public Transform leftTopJoint_T;
    public Transform rightTopJoint_T;
    public Transform leftBottomJoint_T;
    public Transform rightBottomJoint_T;
    public Social_PlatformController platformController;
    public GameObject navigationPanel_Prefab;
    private Social_NavigationPanel navigationPanel;
    public GameObject friendsPanel_Prefab;
    private Social_FriendsPanel friendsPanel;
    public GameObject friendRequestsPanel_Prefab;
    private Social_FriendRequestsPanel friendRequestsPanel;
    public GameObject facebookPanel_Prefab;
    private Social_FacebookPanel facebookPanel;
    public GameObject userInfoPanel_Prefab;
    private Social_UserInfo_Panel userInfoPanel;

    private SocialViewMode currentMode;
    /// <summary>
    /// Starts true so no input gets through during preloading and the first walk-in. It is cleared
    /// only in the `WalkIn` completion callbacks of the three right-side panels.
    /// </summary>
    private bool isBusy = true;

    protected override ViewIndex _GetViewIndex() {
        return ViewIndex.SOCIAL;
    }

    public override void OnPreLoading(System.Action onComplete) {
        StartCoroutine(_OnPreLoading(onComplete));
    }

    /// <summary>
    /// The `yield return null` defers the work by one frame. The `onComplete` call sits inside the
    /// friend-list callback, so the caller only hears back once every panel field has been
    /// assigned.
    /// </summary>
    public IEnumerator _OnPreLoading(System.Action onComplete) {
        yield return null;

        new API.Friend.List (delegate() {
            platformController.Setup();

            navigationPanel = Common.InstantiateAt<Social_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
            navigationPanel.Setup(SwitchMode);

            userInfoPanel = Common.InstantiateAt<Social_UserInfo_Panel>(userInfoPanel_Prefab, leftTopJoint_T);
            // Offsets of 30 units push each panel inward from its corner joint, so the right-top
            // panels use a negative x.
            userInfoPanel.localX = 30;
            userInfoPanel.localY = -30;
            userInfoPanel.Setup(OnSwitchCharacter, OnAfterRemoveFriend);

            friendsPanel = Common.InstantiateAt<Social_FriendsPanel>(friendsPanel_Prefab, rightTopJoint_T);
            friendsPanel.localX = -30;
            friendsPanel.localY = -30;
            friendsPanel.Setup(OnSwitchUser);
            // The right-side panels start inactive, and only the `SwitchTo*` methods activate
            // them. This keeps the three overlapping panels from stacking on the same joint.
            friendsPanel.SetActive(false);

            friendRequestsPanel = Common.InstantiateAt<Social_FriendRequestsPanel>(friendRequestsPanel_Prefab, rightTopJoint_T);
            friendRequestsPanel.localX = -30;
            friendRequestsPanel.localY = -30;
            friendRequestsPanel.Setup(OnSwitchUser);
            friendRequestsPanel.SetActive(false);

            facebookPanel = Common.InstantiateAt<Social_FacebookPanel>(facebookPanel_Prefab, rightTopJoint_T);
            facebookPanel.localX = -30;
            facebookPanel.localY = -30;
            facebookPanel.Setup(OnFacebookBinded);
            facebookPanel.SetActive(false);

            onComplete();
        }).Request(true);
    }

    /// <summary>
    /// Runs after a Facebook account is bound: it shows the updated own user, then fetches every
    /// page of Facebook friends. On success it refreshes the Facebook panel; on failure it falls
    /// back to FRIENDS mode.
    /// </summary>
    private void OnFacebookBinded() {
        userInfoPanel.Refresh(Game.runtimeData.user);
        CallingFacebookGetListApi(facebookPanel.Refresh, delegate() { SwitchMode(SocialViewMode.FRIENDS); });
    }

    private void OnSwitchUser(Data.BaseUser baseUser) {
        userInfoPanel.Refresh(baseUser);
    }

    private void OnSwitchCharacter(Data.Character character) {
        platformController.Refresh(character);
    }

    /// <summary>
    /// After a friend is removed, every list and the navigation counts are refreshed. The user-info
    /// panel then shows the own user in FRIENDS mode, or in FRIEND_REQUEST mode the first entry of
    /// the request dictionary's `Values`. If no requests remain, it returns to FRIENDS mode.
    /// </summary>
    private void OnAfterRemoveFriend() {
        friendsPanel.Refresh();
        friendRequestsPanel.Refresh();
        navigationPanel.Refresh();

        if (currentMode == SocialViewMode.FRIENDS) {
            userInfoPanel.Refresh(Game.runtimeData.user);
        }
        else if (currentMode == SocialViewMode.FRIEND_REQUEST) {
            if (Game.runtimeData.friendRequests.Count > 0) {
                List<Data.Friend> friendList = Game.runtimeData.friendRequests.Values.ToList<Data.Friend>();
                userInfoPanel.Refresh(friendList[0]);
            }
            else {
                SwitchMode(SocialViewMode.FRIENDS);
            }
        }
    }

    /// <summary>
    /// The navigation and user-info panels walk in here, once per entry. `SwitchMode` only handles
    /// the right-side panel.
    /// </summary>
    public override void OnWalkedIn() {
        navigationPanel.WalkIn(null, 0.2f);

        userInfoPanel.Refresh(Game.runtimeData.user);
        userInfoPanel.WalkIn(null, 0.2f);

        SwitchMode(SocialViewMode.FRIENDS);
        base.OnWalkedIn();
    }

    /// <summary>
    /// The early return stops a repeated tap from replaying the same walk-out and walk-in. Inside
    /// the callback, `currentMode` still holds the old mode, because only the `SwitchTo*` methods
    /// overwrite it. That is why it is passed on as `fromMode`. The NONE and SEARCH_FRIEND cases
    /// leave `currentMode` unchanged and `isBusy` true, since this view is being left.
    /// </summary>
    public void SwitchMode(SocialViewMode mode) {
        if (mode == currentMode) { return; }

        isBusy = true;

        WalkOutCurrent(mode, delegate() {
            switch(mode) {
                case SocialViewMode.NONE:
                    ViewController.SwitchView(ViewIndex.HOME);
                    break;
                case SocialViewMode.FRIENDS:
                    SwitchToFriendMode(currentMode);
                    break;
                case SocialViewMode.FACEBOOK_FRIENDS:
                    SwitchToFacebookMode(currentMode);
                    break;
                case SocialViewMode.SEARCH_FRIEND:
                    ViewController.SwitchView(ViewIndex.SOCIAL_SEARCH);
                    break;
                case SocialViewMode.FRIEND_REQUEST:
                    SwitchToFriendRequestsMode(currentMode);
                    break;
            }
        });
    }

    /// <summary>
    /// Navigation and user info walk out only when leaving the social screen entirely. Each right
    /// panel is deactivated once its 0.2 s walk-out ends.
    /// </summary>
    private void WalkOutCurrent(SocialViewMode toMode, System.Action onComplete) {
        if (toMode == SocialViewMode.NONE || toMode == SocialViewMode.SEARCH_FRIEND) {
            navigationPanel.WalkOut(null, 0.2f);
            userInfoPanel.WalkOut(null, 0.2f);
        }

        if (currentMode == SocialViewMode.FRIENDS) {
            friendsPanel.WalkOut(delegate() {
                friendsPanel.SetActive(false);
            }, 0.2f);
        }

        if (currentMode == SocialViewMode.FRIEND_REQUEST) {
            friendRequestsPanel.WalkOut(delegate() {
                friendRequestsPanel.SetActive(false);
            }, 0.2f);
        }

        if (currentMode == SocialViewMode.FACEBOOK_FRIENDS) {
            facebookPanel.WalkOut(delegate() {
                facebookPanel.SetActive(false);
            }, 0.2f);
        }

        // The 0.22 s delay is just longer than the 0.2 s walk-out, so the old panel is hidden
        // before the next one walks in. With no current mode there is nothing to animate, so
        // `onComplete` runs at once.
        if (currentMode != SocialViewMode.NONE) {
            Common.RunDelayAction(onComplete, 0.22f);
        }
        else {
            onComplete();
        }
    }

    private void SwitchToFriendMode(SocialViewMode fromMode) {
        // Coming from NONE means `OnWalkedIn` has just shown the own user, so the refresh is
        // skipped.
        if (fromMode != SocialViewMode.NONE) {
            userInfoPanel.Refresh(Game.runtimeData.user);
        }

        currentMode = SocialViewMode.FRIENDS;
        friendsPanel.Refresh();
        friendsPanel.WalkIn(delegate() {
            isBusy = false;
        }, 0.2f);

        friendsPanel.SetActive(true);
    }

    /// <summary>
    /// Cached Facebook friends are shown immediately. An empty cache triggers a fetch first, and a
    /// failed fetch redirects to FRIENDS mode. `currentMode` is set before the fetch, so that
    /// redirect walks out the Facebook panel.
    /// </summary>
    private void SwitchToFacebookMode(SocialViewMode fromMode) {
        currentMode = SocialViewMode.FACEBOOK_FRIENDS;

        if (Game.runtimeData.facebookFriends.Count > 0) {
            facebookPanel.Refresh();
            facebookPanel.WalkIn(delegate() {
                isBusy = false;
            }, 0.2f);
            facebookPanel.SetActive(true);
        }
        else {
            CallingFacebookGetListApi(delegate() {
                facebookPanel.Refresh();
                facebookPanel.WalkIn(delegate() {
                    isBusy = false;
                }, 0.2f);
                facebookPanel.SetActive(true);
            }, delegate() {
                SwitchMode(SocialViewMode.FRIENDS);
            });
        }
    }

    /// <summary>
    /// Not connected to Facebook: `onDone` runs at once. Connected: it requests a page, calls
    /// itself again while `haveNext` is true, and calls `onDone` after the last page. If the list
    /// request fails, it logs in to Facebook, renews the server token with the new access token,
    /// and restarts the whole listing. A failed login or renewal shows an error dialog instead.
    /// `onFail` runs only when that dialog's OK button is pressed.
    /// </summary>
    private void CallingFacebookGetListApi(System.Action onDone, System.Action onFail) {
        if (Game.runtimeData.user.facebook.isFacebookConnected) {
            new API.Facebook.Friend.List(false, delegate(bool haveNext) {
                if (haveNext) {
                    CallingFacebookGetListApi(onDone, onFail);
                }
                else {
                    onDone();
                }
            }, delegate() {
                FacebookController.FacebookLogin(delegate() {
                    new API.Facebook.Renew(FB.AccessToken, delegate() {
                        CallingFacebookGetListApi(onDone, onFail);
                    }, delegate() {
                        FacebookController.Clear();

                        DialogSetting dialogSetting = new DialogSetting();
                        dialogSetting.SetTitle("@error.social.facebook.renew.title");
                        dialogSetting.SetSubTitle("@error.social.facebook.renew.notsame.description");
                        dialogSetting.SetDialogIcon("UI_Icon_Facebook", 1f, 35f);
                        dialogSetting.AddButton("@button.ok", onFail);

                        DialogController.Show(dialogSetting);
                    }, delegate() {
                        DialogSetting dialogSetting = new DialogSetting();
                        dialogSetting.SetTitle("@error.facebooklogin.title");
                        dialogSetting.SetSubTitle("@error.facebooklogin.message");
                        dialogSetting.SetDialogIcon("UI_Icon_Facebook", 1f, 35f);
                        dialogSetting.AddButton("@button.ok", onFail);

                        DialogController.Show(dialogSetting);
                    }).Request(true);
                }, delegate() {
                    DialogSetting dialogSetting = new DialogSetting();
                    dialogSetting.SetTitle("@error.facebooklogin.title");
                    dialogSetting.SetSubTitle("@error.facebooklogin.message");
                    dialogSetting.SetDialogIcon("UI_Icon_Facebook", 1f, 35f);
                    dialogSetting.AddButton("@button.ok", onFail);

                    DialogController.Show(dialogSetting);
                });
            }).Request(true);
        }
        else {
            onDone();
        }
    }

    /// <summary>
    /// The first pending request is shown in the user-info panel. With no pending requests it
    /// redirects to FRIENDS mode. Because `currentMode` is already FRIEND_REQUEST, that redirect
    /// walks out the never-shown request panel and waits another 0.22 s.
    /// </summary>
    private void SwitchToFriendRequestsMode(SocialViewMode fromMode) {
        currentMode = SocialViewMode.FRIEND_REQUEST;

        if (Game.runtimeData.friendRequests.Count > 0) {
            List<Data.Friend> friendList = Game.runtimeData.friendRequests.Values.ToList<Data.Friend>();
            userInfoPanel.Refresh(friendList[0]);

            friendRequestsPanel.Refresh();
            friendRequestsPanel.WalkIn(delegate() {
                isBusy = false;
            }, 0.2f);

            friendRequestsPanel.SetActive(true);
        }
        else {
            SwitchMode(SocialViewMode.FRIENDS);
        }
    }

    /// <summary>
    /// Every panel receives every tap, and each one compares the button against its own. Hidden
    /// panels are included.
    /// </summary>
    public override void OnButtonTap(Button button) {
        if (isBusy) { return; }

        navigationPanel.OnButtonTap(button);
        userInfoPanel.OnButtonTap(button);
        friendsPanel.OnButtonTap(button);
        facebookPanel.OnButtonTap(button);
        friendRequestsPanel.OnButtonTap(button);
    }

    /// <summary>
    /// Unlike taps, button events also go to the base view. They are forwarded only to the three
    /// right-side panels, not to navigation or user info.
    /// </summary>
    public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
        if (isBusy) { return; }

        base.OnButtonEvent(button, buttonEventId, touchEvent);

        friendsPanel.OnButtonEvent(button, buttonEventId, touchEvent);
        facebookPanel.OnButtonEvent(button, buttonEventId, touchEvent);
        friendRequestsPanel.OnButtonEvent(button, buttonEventId, touchEvent);
    }

    public override void OnDragAreaUpdate(float x, float y) {
        if (isBusy) { return; }
        // Only the horizontal drag reaches the platform; `y` is ignored.
        platformController.OnDrag(x);
    }
}
