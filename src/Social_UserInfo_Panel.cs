/*
 * Profile card for one user. It shows the avatar, name, uid, an optional Facebook name and four
 * character buttons. It also shows either a remove-friend control or accept/reject controls,
 * depending on the local friend and request lists. Setup builds all labels and buttons once.
 * Refresh fills them for a user and reports that user's current character through
 * onSwitchCharacter. Taps open confirmation dialogs and send API.Friend requests, which act on
 * currentUser. The OK button of a success dialog calls onFriendListChanging. walkInOut swings the
 * card in by rotation and fades its text.
 */
using UnityEngine;
using Data;

public class Social_UserInfo_Panel : UIComponent
{
    /// <summary>
    /// Called only from the OK button of the remove, accept and reject success dialogs.
    /// </summary>
    private System.Action onFriendListChanging;
    /// <summary>
    /// Gets a character from Refresh and from taps on unlocked character buttons.
    /// </summary>
    private System.Action<Character> onSwitchCharacter;

    public Transform mainJoint_T;
    public Transform headerJoint_T;
    public Transform facebookJoint_T;

    public Transform avatarContainer_T;
    private UserAvatar avatar;

    public Transform nameLabelContainer_T;
    private Label nameLabel;

    public Transform uidLabelContainer_T;
    private Label uidLabel;

    public Transform facebookButtonContainer_T;
    private GrowButton facebookButton;

    public Transform facebookNameLabelContainer_T;
    private Label facebookNameLabel;

    public Transform removeJoint_T;
    public Button removeButton;
    public Transform removeLabelContainer_T;
    private Label removeLabel;

    public Transform requestJoint_T;
    public Button acceptButton;
    public Transform acceptLabelContainer_T;
    private Label acceptLabel;
    public Button rejectButton;
    public Transform rejectLabelContainer_T;
    private Label rejectLabel;

    public Transform characterInfoTitleLabelContainer_T;
    private Label characterInfoTitleLabel;

    public GameObject characterButtonPrefab;
    public Transform characterButtonContainer_T;

    /// <summary>
    /// Set only by Refresh. Unfriend, accept and reject all act on it, so Refresh must run before
    /// those buttons are used.
    /// </summary>
    private BaseUser currentUser;

    private Color mainColor = Common.HexToColor("#645645");
    private Color subColor = Common.HexToColor("#837058");

    /// <summary>
    /// Four fixed slots. Setup fills them and Refresh binds them in the order DESMOND, LIZ, KAPU,
    /// PAGO.
    /// </summary>
    private Character_NavigationPanel_SelectionCharacterButton[] characterButtons = new Character_NavigationPanel_SelectionCharacterButton[4];

    public void Setup(System.Action<Character> onSwitchCharacter, System.Action onFriendListChanging)
    {
        this.onFriendListChanging = onFriendListChanging;
        this.onSwitchCharacter = onSwitchCharacter;

        avatar = UserAvatar.Create(avatarContainer_T, 1.2f);

        nameLabel = Label.Create(nameLabelContainer_T).SetSize(11f).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor);
        uidLabel = Label.Create(uidLabelContainer_T).SetSize(7f).SetTextAnchor(TextAnchor.UpperLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor);

        characterInfoTitleLabel = Label.Create(characterInfoTitleLabelContainer_T).SetSize(7f).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor).SetText("@ui.social.friend.info.characterInfo");
        characterInfoTitleLabel.Commit();

        // The remove, accept and reject labels use draw order 11, while the other labels use 1.
        removeLabel = Label.Create(removeLabelContainer_T).SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(11,DrawLayerIds.DEFAULT).SetColor(new Color(1.0f,1.0f,1.0f)).SetText("@dialog.social.friend.remove.title");
        removeLabel.Commit();

        acceptLabel = Label.Create(acceptLabelContainer_T).SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(11, DrawLayerIds.DEFAULT).SetColor(new Color(1.0f, 1.0f, 1.0f)).SetText("@ui.social.friendrequest.accept");
        acceptLabel.Commit();

        rejectLabel = Label.Create(rejectLabelContainer_T).SetSize(5.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(11, DrawLayerIds.DEFAULT).SetColor(new Color(1.0f, 1.0f, 1.0f)).SetText("@ui.social.friendrequest.reject");
        rejectLabel.Commit();

        facebookNameLabel = Label.Create(facebookNameLabelContainer_T).SetSize(6.0f).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor);
        // Icon-only button: empty text and a 35 × 35 size.
        facebookButton = GrowButton
            .Create(facebookButtonContainer_T)
            .SetText("", new Color(1.0f, 1.0f, 1.0f))
            .SetBackgroundSprite("GrowButton_FacebookHard", "")
            .SetIcon("facebookIconSmall", 35.0f,0.6f)
            .SetSize(35.0f, 35f)
            .SetAnchor(AnchorIds.MIDDLE_LEFT);

        facebookButton.Commit();

        characterButtons[0] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
        characterButtons[1] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
        characterButtons[2] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
        characterButtons[3] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
        // Slots are spaced 130 units apart: 0, 130, 260, 390.
        characterButtons[0].localX = 000.0f;
        characterButtons[1].localX = 130.0f;
        characterButtons[2].localX = 260.0f;
        characterButtons[3].localX = 390.0f;

        // Starts hidden (yaw -89, alpha 0). This must follow every label and button creation,
        // because the setter touches them.
        walkInOut = 0.0f;
    }

    public void Refresh(BaseUser baseUser)
    {
        // Returns early when the same search key is passed again. In that case every field,
        // including the friend and request controls, keeps its last state.
        if (currentUser != null && currentUser.searchKey == baseUser.searchKey)
            return;

        currentUser = baseUser;
        avatar.SetAvatar(currentUser);
        nameLabel.SetText(currentUser.name).Commit();

        // The user's uid name is embedded as the @uid parameter of the text key.
        uidLabel.SetText("@ui.social.friend.info.uid#@uid#"+currentUser.searchKeyObject.name+"#").Commit();

        // The Facebook row is shown only for connected users.
        if (currentUser.facebook.isFacebookConnected)
        {

            facebookNameLabel.SetText(currentUser.facebook.facebookName).Commit();
            facebookJoint_T.gameObject.SetActive(true);
        }
        else
        {
            facebookJoint_T.gameObject.SetActive(false);
        }

        // Owned friends are checked first. A key found in both lists shows the remove control. A
        // key in neither list hides both controls.
        if (Game.runtimeData.ownedFriends.ContainsKey(currentUser.searchKey))
        {
            removeJoint_T.gameObject.SetActive(true);
            requestJoint_T.gameObject.SetActive(false);
        }
        else if (Game.runtimeData.friendRequests.ContainsKey(currentUser.searchKey))
        {
            removeJoint_T.gameObject.SetActive(false);
            requestJoint_T.gameObject.SetActive(true);
        }
        else
        {
            removeJoint_T.gameObject.SetActive(false);
            requestJoint_T.gameObject.SetActive(false);
        }

        // Each slot is bound to a fixed character id from the user's characters collection.
        characterButtons[0].Refresh(baseUser.characters[CharacterId.DESMOND]);
        characterButtons[1].Refresh(baseUser.characters[CharacterId.LIZ]);
        characterButtons[2].Refresh(baseUser.characters[CharacterId.KAPU]);
        characterButtons[3].Refresh(baseUser.characters[CharacterId.PAGO]);
        // Reports the user's current character, so the owner can show it.
        onSwitchCharacter(currentUser.currentCharacter);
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
            // Yaw goes from -89 degrees at 0 to -15 at 1. At 0.5 it is -52.
            mainJoint_T.localEulerAngles = new Vector3(0, Mathf.Lerp(-89.0f, -15, value), 0);
            avatar.alpha = value;
            // Multiplying a colour by (1, 1, 1, value) keeps its RGB and scales its alpha by
            // value.
            Color textZAlpha = new Color(1f, 1f, 1f, value);
            // The Facebook button reaches only 90% of value.
            facebookButton.alpha = value * 0.9f;

            nameLabel
                .SetColor(mainColor * textZAlpha)
                .Commit();
            uidLabel
                .SetColor(subColor * textZAlpha)
                .Commit();

            facebookNameLabel
                .SetColor((mainColor) * textZAlpha)
                .Commit();

            removeLabel.SetColor(new Color(1.0f, 1.0f, 1.0f) * textZAlpha).Commit();
            acceptLabel.SetColor(new Color(1.0f, 1.0f, 1.0f) * textZAlpha).Commit();
            rejectLabel.SetColor(new Color(1.0f, 1.0f, 1.0f) * textZAlpha).Commit();
        }
    }

    public override void OnButtonTap(Button button)
    {
        // Separate checks: a tap matches at most one of these buttons.
        if (button == removeButton) { Unfriend(); }
        if (button == acceptButton) { AcceptFriendRequest(); }
        if (button == rejectButton) { RejectFriendRequest(); }

        // Every tapped button is checked for a character-button component. Locked characters are
        // ignored.
        var charBtn = button.GetComponent<Character_NavigationPanel_SelectionCharacterButton>();
        if (charBtn != null && charBtn.characterData.isUnlocked)
            onSwitchCharacter(charBtn.characterData);


        base.OnButtonTap(button);
    }


    /// <summary>
    /// Asks for confirmation first. Only the confirm button calls ConfirmedUnfriend.
    /// </summary>
    private void Unfriend()
    {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@dialog.social.friend.remove.title");
        dialogSetting.SetSubTitle("@dialog.social.friend.remove.description#@name#{0}#", currentUser.name);
        dialogSetting.SetCancelButton(null);
        dialogSetting.AddButton(
            "@dialog.social.friend.remove.confirm",
            () =>
            {
                ConfirmedUnfriend();
            });
        DialogController.Show(dialogSetting);
    }

    private void ConfirmedUnfriend()
    {
        // Only a success callback is given. The friend-list notification waits until OK is tapped
        // on the result dialog.
        new API.Friend.Remove(currentUser,
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@dialog.social.friend.remove.title");
                dialogSetting.SetSubTitle("@dialog.social.friend.remove.description.ok#@name#{0}#", currentUser.name);
                dialogSetting.AddButton("@button.ok",()=> {onFriendListChanging(); });
                DialogController.Show(dialogSetting);
            }).Request();
    }

    private void AcceptFriendRequest()
    {
        // Callbacks, going by their text keys: success with the new friend, the user's own friend
        // list is full, and the target's friend list is full.
        new API.Friend.RequestAccept(currentUser,
            (friend) =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@dialog.social.friendrequest.accept.title");
                dialogSetting.SetSubTitle("@dialog.social.friendrequest.accept.description.ok#@name#{0}#", friend.name);
                dialogSetting.SetDialogIcon("UI_Icon_FriendRequest_Accept", 1.0f, 35f);
                // As with remove and reject, the owner hears of the change only when OK is tapped.
                dialogSetting.AddButton("@button.ok", () => { onFriendListChanging(); });
                DialogController.Show(dialogSetting);
            },
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@error.social.friendmax.title");
                dialogSetting.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1.0f, 35f);
                dialogSetting.SetSubTitle(string.Format("@error.social.friendmax.description#@count#{0}#", 0));
                dialogSetting.AddButton("@button.ok", null );
                DialogController.Show(dialogSetting);
            },
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@error.social.friend.add.title");
                dialogSetting.SetDialogIcon("UI_Icon_FriendRequest_Warning", 1.0f, 35f);
                dialogSetting.SetSubTitle("@error.social.friend.add.targetfriendmax.description");
                dialogSetting.AddButton("@button.ok", null);
                DialogController.Show(dialogSetting);
            }).Request();
    }

    /// <summary>
    /// Asks for confirmation first. The actual reject request is sent from
    /// ConfirmedRejectFriendRequest.
    /// </summary>
    private void RejectFriendRequest()
    {
        DialogSetting dialogSetting = new DialogSetting();
        dialogSetting.SetTitle("@dialog.social.friendrequest.reject.title");
        dialogSetting.SetSubTitle("@dialog.social.friendrequest.reject.description#@name#{0}#", currentUser.name);
        dialogSetting.SetCancelButton(null);
        dialogSetting.SetDialogIcon("UI_Icon_FriendRequest_Reject", 1.0f, 35f);
        dialogSetting.AddButton(
            "@ui.social.friendrequest.reject",
            () =>
            {
                ConfirmedRejectFriendRequest();
            });
        DialogController.Show(dialogSetting);
    }

    private void ConfirmedRejectFriendRequest()
    {
        // The success dialog's OK calls onFriendListChanging. No failure callback is given.
        new API.Friend.RequestReject(currentUser,
            () =>
            {
                DialogSetting dialogSetting = new DialogSetting();
                dialogSetting.SetTitle("@dialog.social.friendrequest.reject.title");
                dialogSetting.SetSubTitle("@dialog.social.friendrequest.reject.description.ok#@name#{0}#", currentUser.name);
                dialogSetting.SetDialogIcon("UI_Icon_FriendRequest_Reject", 1.0f, 35f);
                dialogSetting.AddButton("@button.ok", () => { onFriendListChanging(); });
                DialogController.Show(dialogSetting);
            }).Request();
    }
}
