/*
 * Shows one player's profile card on the results screen: avatar, name, id, an optional linked
 * Facebook name, the local user's level and experience, and an add-friend button. Setup must run
 * first, because it creates every label and button that Refresh, walkInOut and drawOrder later
 * write to. Refresh fills the card for a given player, decides which sections are visible, and
 * remembers that player so a tap on the add-friend button can pass it to the callback given to
 * Setup. The owning view appends to sentFriendRequest, so players already asked stay without the
 * add-friend section on later refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Result_PlayerInfo_Panel : UIComponent
{
	private System.Action onFriendListChanging;
	private System.Action<Data.Character> onSwitchCharacter;
	public Transform mainJoint_T;
	public Transform headerJoint_T;
	public Transform facebookJoint_T;
	public Transform avatarContainer_T; private UserAvatar avatar;
	public Transform nameLabelContainer_T; private Label nameLabel;
	public Transform uidLabelContainer_T; private Label uidLabel;
	public Transform facebookButtonContainer_T; private GrowButton facebookButton;
	public Transform facebookNameLabelContainer_T; private Label facebookNameLabel;

	public Transform levelJoint_T;
	public Transform levelLabelContainer_T; private Label levelLabel;
	public Transform levelTitleLabelContainer_T; private Label levelTitleLabel;
	public Transform levelProgressLabelContainer_T; private Label levelProgressLabel;
	public tk2dSlicedSprite progressSprite;

	public Transform addFriendSectionJoint_T;
	public Transform addFriendTitleLabelContainer_T; private Label addFriendTitleLabel;
	/// <summary>
	/// Search keys of players a request has been sent to; Refresh hides the add-friend section for
	/// any key listed here, and nothing in this class removes entries.
	/// </summary>
	[HideInInspector] public List<int> sentFriendRequest = new List<int>();
	private System.Action<Data.Player> onAddFriendClicked;
	public Transform addFriendButtonContainer_T; private GrowButton addFriendButton;

	private Color mainColor = Common.HexToColor("#645645");
	private Color subColor = Common.HexToColor("#837058");
	private Color levelTextColor = Common.HexToColor("#f4ede4");

	/// <summary>
	/// Sprites take the value itself, while the three level labels sit 30 above it so they draw
	/// over this panel's sprites; Setup ends by setting 50, which puts those labels at 80. The
	/// other labels keep the draw order of 1 given in Setup.
	/// </summary>
	public int drawOrder
	{
		set
		{
			spritesDrawOrder = value;
			levelLabel.drawOrder = value + 30;
			levelTitleLabel.drawOrder = value + 30;
			levelProgressLabel.drawOrder = value + 30;
		}
	}

	public void Setup(System.Action<Data.Player> onAddFriendClicked)
	{
		this.onAddFriendClicked = onAddFriendClicked;
		this.onSwitchCharacter = onSwitchCharacter;
		// HEADER
		avatar = UserAvatar.Create(avatarContainer_T, 1.2f);
		nameLabel = Label.Create(nameLabelContainer_T).SetSize(11).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor);
		uidLabel = Label.Create(uidLabelContainer_T).SetSize(7).SetTextAnchor(TextAnchor.UpperLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor);
		addFriendTitleLabel = Label.Create(addFriendTitleLabelContainer_T).SetSize(7).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor).SetText("@ui.social.friend.info.characterInfo");
		// The title text never changes, so it is committed once here rather than in Refresh.
		addFriendTitleLabel.Commit();
		// FACEBOOK
		facebookNameLabel = Label.Create(facebookNameLabelContainer_T).SetSize(6).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(subColor);
		facebookButton = GrowButton.Create(facebookButtonContainer_T).SetText(string.Empty, new Color(1f, 1f, 1f)).SetBackgroundSprite("GrowButton_FacebookHard", string.Empty).SetIcon("facebookIconSmall", 35f, 0.6f).SetSize(35f, 35f).SetAnchor(AnchorIds.MIDDLE_LEFT);
		facebookButton.Commit();

		// LEVEL
		levelLabel = AddLabel(levelLabelContainer_T).SetColor(levelTextColor).SetSize(12f).SetTextAnchor(TextAnchor.MiddleCenter).SetBorder(true, new Color(0f,0f,0f)).SetBold(true);
		levelTitleLabel = AddLabel(levelTitleLabelContainer_T).SetColor(levelTextColor).SetSize(5f).SetTextAnchor(TextAnchor.MiddleCenter).SetBorder(true, new Color(0, 0, 0)).SetBold(true);
		levelProgressLabel = AddLabel(levelProgressLabelContainer_T).SetColor(levelTextColor).SetSize(6.5f).SetTextAnchor(TextAnchor.MiddleCenter).SetBorder(true, Common.HexToColor("#164575"));

		// SUBJECT
		addFriendButton = GrowButton.Create(addFriendButtonContainer_T).SetText("@ui.social.friendrequest.add.full", new Color(0.3f, 0.2f, 0f), 7.5f).SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetSize(300, 70f).SetAnchor(AnchorIds.MIDDLE_CENTER).SetDrawOrder(20, DrawLayerIds.DEFAULT);
		addFriendButton.Commit();

		// FRIEND
		addFriendSectionJoint_T.gameObject.SetActive(false);

		// REST
		walkInOut = 0;
		drawOrder = 50;
	}

	public void Refresh(Data.Player player)
	{
		currentPlayer = player;

		avatar.SetAvatar(player);
		nameLabel.SetText(player.name).Commit();
		// The id is passed as a translation key with an @uid parameter, filled from the player's
		// search key object name.
		uidLabel.SetText("@ui.social.friend.info.uid#@uid#" + player.searchKeyObject.name + "#").Commit();

		// Level, title and experience text are only filled for the local user; for anyone else the
		// whole level section is hidden.
		if (player.isMe)
		{
			levelJoint_T.gameObject.SetActive(true);
			levelLabel.SetText(Game.runtimeData.user.gameLevel.level.ToString()).Commit();
			levelTitleLabel.SetText("@keyword.player.level").Commit();
			levelProgressLabel.SetText(Game.runtimeData.user.gameLevel.expPrecentString).Commit();
		}
		else
		{
			levelJoint_T.gameObject.SetActive(false);
		}
		// The width comes from the local user's experience whichever player is shown, interpolated
		// from 50 to 310; for example 0.5 gives 180. Mathf.Lerp clamps the fraction to 0..1, so
		// the width stays in that range.
		progressSprite.dimensions = new Vector2(Mathf.Lerp(50, 310, Game.runtimeData.user.gameLevel.expPrecent), progressSprite.dimensions.y);

		// FACEBOOK
		if (player.facebook.isFacebookConnected)
		{
			facebookNameLabel.SetText(player.facebook.facebookName).Commit();
			facebookJoint_T.gameObject.SetActive(true);
		}
		else
		{
			facebookJoint_T.gameObject.SetActive(false);
		}

		// FRIEND
		addFriendSectionJoint_T.gameObject.SetActive(!player.isMe && !player.isFriend && !sentFriendRequest.Contains(player.searchKey));
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	/// <summary>
	/// Turns the card from -89 degrees at 0 to -15 at 1 (0.5 gives -52) and fades every element
	/// with it. Multiplying by a white colour whose alpha is value scales only each label colour's
	/// alpha. The Facebook button tops out at 0.9 alpha.
	/// </summary>
	public float walkInOut
	{
		set
		{
			mainJoint_T.localEulerAngles = new Vector3(0f, Mathf.Lerp(-89f, -15f, value), 0f);
			avatar.alpha = value;
			var alphaColor = new Color(1f, 1f, 1f, value);

			facebookButton.alpha = value * 0.9f;
			addFriendButton.alpha = value;

			nameLabel.SetColor(mainColor * alphaColor).Commit();
			uidLabel.SetColor(subColor * alphaColor).Commit();
			facebookNameLabel.SetColor(mainColor * alphaColor).Commit();
			levelLabel.SetColor(levelTextColor * alphaColor).Commit();
			levelTitleLabel.SetColor(levelTextColor * alphaColor).Commit();
			levelProgressLabel.SetColor(levelTextColor * alphaColor).Commit();
		}
	}

	private Data.Player currentPlayer;

	public override void OnButtonTap(Button button)
	{
		// currentPlayer is whatever the last Refresh stored; before any Refresh it is null.
		if (button == addFriendButton) onAddFriendClicked.Invoke(currentPlayer);
	}

}
