/*
 * Player card in the lobby with an avatar, name, uid, a level badge with an experience bar, and a
 * Facebook row. Setup builds the labels and the Facebook button, hides everything with walkInOut 0
 * and sets the base draw order. Refresh then fills the elements from Game.runtimeData.user and
 * shows the Facebook row only for a connected account. The walkInOut setter fades every element by
 * scaling color alpha, and the drawOrder setter lifts the badge and uid labels above the sprites.
 * Setup must run before Refresh or either setter, since all of them use the labels it creates.
 */
using UnityEngine;

public class Lobby_UserInfo_Panel : UIComponent
{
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

	public Transform levelLabelContainer_T;

	private Label levelLabel;

	public Transform levelTitleLabelContainer_T;

	private Label levelTitleLabel;

	public Transform levelProgressLabelContainer_T;

	private Label levelProgressLabel;

	public tk2dSlicedSprite progressSprite;

	private Color mainColor = Common.HexToColor("#645645");

	private Color subColor = Common.HexToColor("#837058");

	private Color levelTextColor = Common.HexToColor("#f4ede4");

	public void Setup()
	{
		this.avatar = UserAvatar.Create(this.avatarContainer_T, 1.2f);

		this.nameLabel = Label.Create(this.nameLabelContainer_T)
			.SetSize(11f)
			.SetTextAnchor(TextAnchor.LowerLeft)
			.SetDrawOrder(1, DrawLayerIds.DEFAULT)
			.SetColor(mainColor);
		this.uidLabel = Label.Create(this.uidLabelContainer_T)
			.SetSize(7f)
			.SetTextAnchor(TextAnchor.UpperLeft)
			.SetDrawOrder(1, DrawLayerIds.DEFAULT)
			.SetColor(subColor);

		// The three level badge labels are added through AddLabel rather than Label.Create and are
		// drawn bold with an outline.
		this.levelLabel = AddLabel(this.levelLabelContainer_T)
			.SetColor(levelTextColor)
			.SetSize(12f)
			.SetTextAnchor(TextAnchor.MiddleCenter)
			.SetBorder(true, new Color(0f, 0f, 0f))
			.SetBold(true);
		this.levelTitleLabel =  AddLabel(this.levelTitleLabelContainer_T)
			.SetColor(levelTextColor)
			.SetSize(5f)
			.SetTextAnchor(TextAnchor.MiddleCenter)
			.SetBorder(true, new Color(0f, 0f, 0f))
			.SetBold(true);
		this.levelProgressLabel = AddLabel(this.levelProgressLabelContainer_T)
			.SetColor(levelTextColor)
			.SetSize(6.5f)
			.SetTextAnchor(TextAnchor.MiddleCenter)
			.SetBorder(true, Common.HexToColor("#164575"));
		
		this.facebookNameLabel = Label.Create(this.facebookNameLabelContainer_T)
			.SetSize(6f)
			.SetTextAnchor(TextAnchor.MiddleLeft)
			.SetDrawOrder(1, DrawLayerIds.DEFAULT)
			.SetColor(subColor);

		this.facebookButton = GrowButton.Create(this.facebookButtonContainer_T)
				.SetText(string.Empty, new Color(1f, 1f, 1f))
				.SetBackgroundSprite("GrowButton_FacebookHard", string.Empty)
				.SetIcon("facebookIconSmall", 35f, 0.6f)
				.SetSize(35f, 35f)
				.SetAnchor(AnchorIds.MIDDLE_LEFT);
		// Only the button is committed here; the labels get their first Commit from the walkInOut
		// call below.
		this.facebookButton.Commit();

		this.walkInOut = 0f;
		// With a base of 10, the sprites draw at 10, and the three level labels and the uid label
		// draw at 70.
		this.drawOrder = 10;
	}

	public int drawOrder
	{
		set
		{
			spritesDrawOrder = value;
			// The name and Facebook name labels keep the draw order of 1 set at creation and are
			// not moved by this setter.
			this.levelLabel.drawOrder = value + 60;
			this.levelTitleLabel.drawOrder = value + 60;
			this.levelProgressLabel.drawOrder = value + 60;
			this.uidLabel.drawOrder = value + 60;
		}
	}

	public void Refresh()
	{
		var user = Game.runtimeData.user;

		this.avatar.SetAvatar(user);
		this.nameLabel.SetText(user.name).Commit();
		// The uid shown comes from searchKeyObject.name, passed as the @uid parameter in the
		// #-delimited key string.
		this.uidLabel.SetText("@ui.social.friend.info.uid#@uid#" + user.searchKeyObject.name + "#").Commit();

		this.levelLabel.SetText(Game.runtimeData.user.gameLevel.level.ToString()).Commit();
		this.levelTitleLabel.SetText("@keyword.player.level").Commit();
		this.levelProgressLabel.SetText(Game.runtimeData.user.gameLevel.expPrecentString).Commit();
        // Mathf.Lerp clamps its fraction to 0..1, so the bar width stays between 50 and 310. An
        // expPrecent of 0.5 gives 180, and zero progress still leaves 50 units visible.
        this.progressSprite.dimensions = new Vector2(Mathf.Lerp(50, 310, Game.runtimeData.user.gameLevel.expPrecent), this.progressSprite.dimensions.y);

        // Deactivating facebookJoint_T hides the whole Facebook row when no account is connected;
        // the name label is updated only when the row will be shown.
        if (user.facebook.isFacebookConnected)
		{
			this.facebookNameLabel.SetText(user.facebook.facebookName).Commit();
			this.facebookJoint_T.gameObject.SetActive(true);
		}
		else
		{
			this.facebookJoint_T.gameObject.SetActive(false);
		}
	}

	public float walkInOut
	{
		set
		{
			this.spritesAlpha = value;
			this.avatar.alpha = value;
			var alphaColor = new Color(1f, 1f, 1f, value);

			
			// The Facebook button's alpha never goes above 0.9: at value 1 it is 0.9, and at 0.5
			// it is 0.45.
			this.facebookButton.alpha = value * 0.9f;

			// Multiplying by (1, 1, 1, value) leaves each base color's RGB unchanged and scales
			// only its alpha by the offset.
			this.nameLabel.SetColor(mainColor * alphaColor).Commit();
			this.uidLabel.SetColor(subColor * alphaColor).Commit();
			this.facebookNameLabel.SetColor(mainColor * alphaColor).Commit();

			this.levelLabel.SetColor(levelTextColor * alphaColor).Commit();
			this.levelTitleLabel.SetColor(levelTextColor * alphaColor).Commit();
			this.levelProgressLabel.SetColor(levelTextColor * alphaColor).Commit();
		}
	}
}
