/*
 * Friend search screen. OnPreLoading reads the view parameter and creates the input panel one
 * canvas width to the left, plus the navigation bar. OnWalkedIn slides the input panel in and
 * walks the bar in. Confirming in the input panel calls TriggerSearch. An invalid key only plays a
 * blocked sound. Otherwise a search request runs: a match leads to a confirm dialog and then a
 * friend request, while no match or the user's own key shows an error dialog. Back slides both
 * panels out and then switches to the SOCIAL view.
 */
using UnityEngine;

public class Social_Search_View : View
{
    protected override ViewIndex _GetViewIndex()
    {
        return ViewIndex.SOCIAL_SEARCH;
    }

    public GameObject navigationPanel_Prefab;
    private Social_Search_NavigationPanel navigationPanel;

    public GameObject inputPanel_Prefab;
    private Social_Search_InputPanel inputPanel;

    public Transform setNamePanelContainer_T;
    public Transform leftTopJoint_T;



    private Data.RegisterData regData;

    public override void OnWalkOut(float process)
    {
        // During the view's walk-out the input panel is eased from x = 0 to x = 2000.
        inputPanel.localX = Easing.EaseInCubic(0, 2000, process);
        base.OnWalkOut(process);
    }

    public override void OnPreLoading(System.Action onComplete)
    {
        regData = _viewData.GetParam<Data.RegisterData>("data");

        inputPanel = Common.InstantiateAt<Social_Search_InputPanel>(inputPanel_Prefab, setNamePanelContainer_T);
        // Placed off-screen to the left. OnWalkedIn slides it to 0.
        inputPanel.localX = -canvasWidth;
        // The panel's confirm button and submitted input both end up here.
        inputPanel.Setup((gameSearchKey) => { TriggerSearch(gameSearchKey); });

        navigationPanel = Common.InstantiateAt<Social_Search_NavigationPanel>(navigationPanel_Prefab, leftTopJoint_T);
        // Back: the elements leave first, and the view switch happens in the completion callback.
        navigationPanel.Setup(() =>
            {
                WalkOutElement(() =>
                {
                    ViewController.SwitchView(ViewIndex.SOCIAL);
                });
            });
        // The base preload runs only after both panels exist.
        base.OnPreLoading(onComplete);
    }

    public override void OnWalkedIn()
    {
        base.OnWalkedIn();

        Common.iTweenChange(
            gameObject,
            0.3f,
            (offset) =>
            {
                // Eases in from -canvasWidth to 0 over 0.3 seconds.
                inputPanel.localX = Easing.EaseOutCubic(-canvasWidth, 0, offset);
            });

        navigationPanel.WalkIn();
    }

    public void WalkOutElement(System.Action onComplete)
    {
        Common.iTweenChange(
            gameObject,
            0.3f,
            (offset) =>
            {
                // Leaves to the right, from 0 to canvasWidth, at the same time as the bar's
                // walk-out.
                inputPanel.localX = Easing.EaseOutCubic(0, canvasWidth, offset);
            });

        // Completion follows the navigation bar's WalkOut, not the input panel's tween.
        navigationPanel.WalkOut(() =>
        {
            onComplete();
        });
    }

    private void TriggerSearch(GameSearchKey searchKey)
    {
        // An invalid key gives audio feedback and sends no request.
        if (!searchKey.isValid)
        {
            AudioManager.sfx.Play(SfxIds.UI_TAP_BLOCK);
            return;
        }

        // Callbacks in order: a match found, no result, and the user's own key (the "add myself"
        // error).
        new API.Friend.Search(
            searchKey,
            (friend) =>
            {
                SendFriendRequest(friend);
            },
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@error.social.friend.search.noresult.title");
                dialogSetting.SetSubTitle("@error.social.friend.search.noresult.description");
                dialogSetting.SetDialogIcon("FeatureButton_Social_Search", 1.0f, 10.0f);
                dialogSetting.AddButton("@button.ok", null);
                DialogController.Show(dialogSetting);
            },
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@error.social.friend.add.title");
                dialogSetting.SetSubTitle("@error.social.friend.add.addmyself.description");
                dialogSetting.SetDialogIcon("FeatureButton_Social_Search", 1.0f, 10.0f);
                dialogSetting.AddButton("@button.ok", null);
                DialogController.Show(dialogSetting);
            }).Request();
    }

    private void SendFriendRequest(Data.Friend friend)
    {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@dialog.social.friendrequest.add.title");
        // The friend's name fills the {0} placeholder of the subtitle key.
        dialogSetting.SetSubTitle("@dialog.social.friendrequest.add.description#@name#{0}#", friend.name);
        dialogSetting.SetCancelButton(null);
        dialogSetting.SetDialogIcon("FeatureButton_Social_Invitation", 1.0f, 10.0f);
        // Only this confirm button sends the request. The cancel button set above does nothing
        // more.
        dialogSetting.AddButton("@dialog.social.friendrequest.add.confirm",()=>{ConfirmedSendFriendRequest(friend);});
        DialogController.Show(dialogSetting);
    }

    private void ConfirmedSendFriendRequest(Data.Friend friend)
    {
        // Callbacks: the request was sent, or the friend was already added.
        new API.Friend.RequestSend
            (friend,
                () =>
                {
                    DialogSetting dialogSetting = new DialogSetting();
                    dialogSetting.SetTitle("@dialog.social.friendrequest.add.title");
                    dialogSetting.SetSubTitle("@dialog.social.friendrequest.add.description.ok#@name#{0}#", friend.name);
                    dialogSetting.AddButton("@button.ok", null);
                    dialogSetting.SetDialogIcon("FeatureButton_Social_Invitation", 1.0f, 10.0f);
                    DialogController.Show(dialogSetting);
                },
                () =>
                {
                    DialogSetting dialogSetting = new DialogSetting();
                    dialogSetting.SetDialogIcon("FeatureButton_Social_Search", 1.0f, 10.0f);
                    dialogSetting.SetTitle("@error.social.friendrequest.alreadyadd.title");
                    dialogSetting.SetSubTitle("@error.social.friendrequest.alreadyadd.description#@name#{0}#", friend.name);
                    dialogSetting.AddButton("@button.ok", null);
                    DialogController.Show(dialogSetting);
                }).Request();

       
    }

    public override void OnButtonTap(Button button)
    {
        // Taps go to both panels, and each one checks the button against its own buttons. Only
        // inputPanel is null-checked.
        if (inputPanel != null)
        {
            inputPanel.OnButtonTap(button);
        }
        navigationPanel.OnButtonTap(button);
        base.OnButtonTap(button);
    }
}
