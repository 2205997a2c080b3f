/*
 * Panel for one pending team invitation, showing the owner's avatar and name with accept and
 * reject buttons. Setup stores the invitation and callback and builds every element at alpha 0.
 * WalkIn and WalkOut run a tween whose offset goes to OnWalkInOut, which applies the same alpha to
 * sprites, labels, buttons and avatar. Accepting hands the invitation to the callback. Rejecting
 * only records its hash in Game.runtimeData.rejectedInvitationHashs; TeamMatchPanel.Refresh walks
 * the panel out once that hash is no longer in unrejectedInvitations.
 */
using System;
using UnityEngine;

public class Lobby_TeamMatch_JoinPanel : UIComponent
{
	public Transform mainJoint_T;

	private Label titleLabel;

	private Label invitationLabel;

	private GrowButton acceptButton;

	private GrowButton rejectButton;

	[HideInInspector]
	public bool isListen;

	private Action<Data.GameInvitation> onAcceptMatch;

	private Data.GameInvitation invitation;

	private UserAvatar ownerAvatar;

	private Color mainColor = Common.HexToColor("#645645");

	private Color subColor = Common.HexToColor("#837058");

	public void Setup(Data.GameInvitation invitation, Action<Data.GameInvitation> onAcceptMatch)
	{
		this.invitation = invitation;
		this.onAcceptMatch = onAcceptMatch;

		this.ownerAvatar = UserAvatar.Create(this.mainJoint_T, 0.9f);
		this.ownerAvatar.SetAvatar(invitation.owner);
		// The avatar at (60, -90) and the invitation label at x = 120 on the same y form one row,
		// with the name to the right of the picture.
		this.ownerAvatar.localX = 60f;
		this.ownerAvatar.localY = -90f;
		this.ownerAvatar.alpha = 0f;

		this.titleLabel = Label.Create(mainJoint_T).SetText("@ui.teamMatch.invitation.description").SetSize(6f).SetTextAnchor(TextAnchor.UpperLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor * new Color(1f, 1f, 1f, 0f)).SetWordWarp(360f);
		titleLabel.localX = 10f;
		titleLabel.localY = -5f;
		titleLabel.Commit();

		// The owner's name is passed as the @name parameter inside the #-delimited key string, the
		// same form the user info panel uses for the uid.
		invitationLabel = Label.Create(mainJoint_T).SetText("@ui.teamMatch.room.name#@name#" + invitation.owner.name + "#").SetSize(7.5f).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor * new Color(1f, 1f, 1f, 0f));
		invitationLabel.localX = 120f;
		invitationLabel.localY = -90f;
		invitationLabel.Commit();

		this.acceptButton = GrowButton.Create(mainJoint_T)
			.SetText("@ui.teamMatch.joinRoom.Accept", new Color(1f, 1f, 1f), 6.5f)
			.SetBackgroundSprite("GrowButton_Accept", "GrowButton_AcceptHover")
				.SetSize(210f, 60f)
				.SetAnchor(AnchorIds.MIDDLE_LEFT)
				.SetDrawOrder(20, DrawLayerIds.DEFAULT);
		// Accept is anchored by its left edge at x = 10 and is 210 wide, so it ends at 220. Reject
		// is anchored by its right edge at x = 370 and is 130 wide, so it starts at 240, leaving a
		// 20-unit gap on the same row.
		acceptButton.localX = 10f;
		acceptButton.localY = -180f;
		acceptButton.Commit();
		this.acceptButton.alpha = 0f;

		this.rejectButton = GrowButton.Create(mainJoint_T)
			.SetText("@ui.teamMatch.joinRoom.Reject", new Color(1f, 1f, 1f), 6.5f)
			.SetBackgroundSprite("GrowButton_Reject", "GrowButton_RejectHover")
				.SetSize(130f, 60f)
				.SetAnchor(AnchorIds.MIDDLE_RIGHT)
				.SetDrawOrder(20, DrawLayerIds.DEFAULT);
		rejectButton.localX = 370f;
		rejectButton.localY = -180f;
		rejectButton.Commit();
		this.rejectButton.alpha = 0f;

		this.spritesAlpha = 0f;
	}
    
	public override void OnButtonTap(Button button)
	{
		if (this.acceptButton == button)
		{
			this.onAcceptMatch(invitation);
		}
		if (this.rejectButton == button)
		{
			Game.runtimeData.rejectedInvitationHashs.Add(this.invitation.invitationHash);
		}
	}
    
	public override void OnWalkInOut(float offset)
	{
		base.OnWalkInOut(offset);
		this.spritesAlpha = offset;

		var alphaColor = new Color(1f, 1f, 1f, offset);
		this.titleLabel.SetColor(this.subColor * alphaColor).Commit();
		this.invitationLabel.SetColor(this.mainColor * alphaColor).Commit();
		this.acceptButton.alpha = offset;
		this.rejectButton.alpha = offset;
		this.ownerAvatar.alpha = offset;
	}

	public override void WalkIn(Action onComplete = null, float time = 0.3F)
	{
		Common.iTweenChange(this.gameObject, time, delegate (float offset)
		{
			// Same slide as the create panel: from x = -150 at offset 0 to x = 0 at offset 1,
			// fading in along the way.
			this.mainJoint_T.localPosition = new Vector3(Mathf.Lerp(-150f, 0f, offset), 0f, 0f);
			this.OnWalkInOut(offset);
		}, onComplete);
	}

	public override void WalkOut(Action onComplete = null, float time = 0.3F)
	{
		Common.iTweenChange(this.gameObject, time, delegate (float offset)
		{
			// Fades out through 1 - offset without moving the joint.
			this.OnWalkInOut(1f - offset);
		}, onComplete);
	}
}
