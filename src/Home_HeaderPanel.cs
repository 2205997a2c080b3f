/*
 * Shows the player header: avatar, name, uid, level and exp bar, coin, diamond and egg counts, and
 * the setting and buy buttons. Create loads the panel from the pool. Setup must run before
 * Refresh, drawOrder or walkInOut, because those write to the labels and the avatar that Setup
 * creates. Refresh copies the current user data into the labels on each call, and walkInOut slides
 * and fades everything by one 0 to 1 value.
 */
using UnityEngine;

public class Home_HeaderPanel : UIComponent
{
	/// <summary>
	/// Base text colors, whose RGB values walkInOut reuses with a changing alpha.
	/// </summary>
	UnityEngine.Color usernameTextColor = Common.HexToColor ("#32180e");
	UnityEngine.Color uidTextColor = Common.HexToColor ("#887865");
	UnityEngine.Color assetTextColor = Common.HexToColor ("#f4ede4");
	UnityEngine.Color levelTextColor  = Common.HexToColor ("#f4ede4");

	public Transform mainJoint_T;
	
	UserAvatar userAvatar;

	public Button settingButton;
	public Button buyCoinButton;
	public Button buyDiamondButton;
	public Transform coin_LabelJoint_T;
	Label coin_Label;
	public Transform diamond_LabelJoint_T;
	Label diamond_Label;
	public Transform egg_LabelJoint_T;
	Label egg_Label;
	public Transform qualityEgg_LabelJoint_T;
	Label qualityEgg_Label;
	public Transform levelLabelContainer_T;
	Label levelLabel;
	public Transform levelTitleLabelContainer_T;
	Label levelTitleLabel;
	public Transform usernameLabelContainer_T;
	Label usernameLabel;
	public Transform uidLabelContainer_T;
	Label uidLabel;
	public Transform levelProgressLabelContainer_T;
	Label levelProgressLabel;

	System.Action onSettingButtonClicked;
	public tk2dSlicedSprite progressSprite;

	public static Home_HeaderPanel Create (Transform parentTransform)
	{
		Home_HeaderPanel _HeaderPanel = UIComponentPool.Load<Home_HeaderPanel>(PrefabID.Home_HeaderPanel_Prefab, parentTransform);
	
		return _HeaderPanel;
	}

	public void Setup (System.Action onSettingButtonClicked)
	{
		this.onSettingButtonClicked = onSettingButtonClicked;

		usernameLabel = AddLabel (usernameLabelContainer_T).SetColor (usernameTextColor).SetSize (7f).SetTextAnchor (TextAnchor.MiddleLeft).SetBold (true).SetShadow (AnchorIds.BOTTOM_RIGHT, 180, 170, 160, 255);
		uidLabel = AddLabel (uidLabelContainer_T).SetColor (uidTextColor).SetSize (5.5f).SetTextAnchor (TextAnchor.MiddleRight);
		levelLabel = AddLabel (levelLabelContainer_T).SetColor (levelTextColor).SetSize (12f).SetTextAnchor (TextAnchor.MiddleCenter).SetBorder (true, new Color (0, 0, 0)).SetBold (true);
		levelTitleLabel = AddLabel (levelTitleLabelContainer_T).SetColor (levelTextColor).SetSize (5).SetTextAnchor (TextAnchor.MiddleCenter).SetBorder (true, new Color (0, 0, 0)).SetBold (true);
		levelProgressLabel = AddLabel (levelProgressLabelContainer_T).SetColor (levelTextColor).SetSize (6.5f).SetTextAnchor (TextAnchor.MiddleCenter).SetBorder (true, Common.HexToColor ("#164575"));
		coin_Label = AddLabel (coin_LabelJoint_T).SetColor (assetTextColor).SetSize (6.5f).SetTextAnchor (TextAnchor.MiddleRight).SetBorder (true, new Color (0, 0, 0));
		diamond_Label = AddLabel (diamond_LabelJoint_T).SetColor (assetTextColor).SetSize (6.5f).SetTextAnchor (TextAnchor.MiddleRight).SetBorder (true, new Color (0, 0, 0));
		egg_Label = AddLabel (egg_LabelJoint_T).SetColor (assetTextColor).SetSize (7f).SetTextAnchor (TextAnchor.MiddleRight).SetBorder (true, new Color (0, 0, 0));
		qualityEgg_Label = AddLabel (qualityEgg_LabelJoint_T).SetColor (assetTextColor).SetSize (7f).SetTextAnchor (TextAnchor.MiddleRight).SetBorder (true, new Color (0, 0, 0));

		userAvatar = UserAvatar.Create (mainJoint_T, 1.15f);
		userAvatar.localX = 75f;
		userAvatar.localY = -75f;

		// A draw order of 10 puts the avatar at 60 and the labels at 70.
		this.drawOrder = 10;
		// Starts hidden, with the joint at y 200 and everything transparent.
		this.walkInOut = 0;
	}





	public void Refresh ()
	{
		userAvatar.SetAvatar(Game.runtimeData.user);
		coin_Label.SetText(Game.runtimeData.user.gameCoin.coinString).Commit();
		diamond_Label.SetText(Game.runtimeData.user.gameDiamond.diamondString).Commit();
		egg_Label.SetText(Common.NumberText(Game.runtimeData.user.fairyEggs)).Commit();
		qualityEgg_Label.SetText(Common.NumberText(Game.runtimeData.user.qualityEggs)).Commit();

		levelLabel.SetText (Game.runtimeData.user.gameLevel.level.ToString ()).Commit ();
		levelTitleLabel.SetText ("@keyword.player.level").Commit ();
		levelProgressLabel.SetText (Game.runtimeData.user.gameLevel.expPrecentString).Commit ();
		// The bar width runs from 50 to 220 by exp progress, so 0.5 gives 135. Mathf.Lerp clamps
		// its factor, which keeps the width in that range.
		progressSprite.dimensions = new Vector2 (Mathf.Lerp (50f, 220f, Game.runtimeData.user.gameLevel.expPrecent), progressSprite.dimensions.y);

		usernameLabel.SetText (Game.runtimeData.user.name).Commit ();
		uidLabel.SetText("UID: " + Game.runtimeData.user.searchKeyObject.name).Commit();

		// The setting button is placed again from canvasWidth on each refresh. For example, a
		// width of 1000 puts it at x 925.
		this.settingButton.transform.localPosition = new Vector3 (canvasWidth - 75f, -75f, 0f);
	}

	/// <summary>
	/// Keeps the layers in order: sprites at the value, the avatar 50 above it and the labels 60
	/// above it, so text draws over the avatar.
	/// </summary>
	public int drawOrder {
		set {
			this.spritesDrawOrder = value;
			this.userAvatar.drawOrder = value + 50 ;
			this.coin_Label.drawOrder = value + 60;
			this.diamond_Label.drawOrder = value + 60;
			this.egg_Label.drawOrder = value + 60;
			this.qualityEgg_Label.drawOrder = value + 60;
			this.levelLabel.drawOrder = value + 60;
			this.levelTitleLabel.drawOrder = value + 60;
			this.levelProgressLabel.drawOrder = value + 60;
			this.usernameLabel.drawOrder = value + 60;
			this.uidLabel.drawOrder = value + 60;
		}
	}
	
	public float walkInOut {
		set {
			// A value of 0 puts the joint at y 200 and everything transparent, and 1 puts it at y
			// 0 and opaque. A value of 0.5 gives y 100 at half alpha.
			this.mainJoint_T.localPosition = new Vector3 (0, Mathf.Lerp (200, 0, value), 0);
			this.coin_Label.SetColor (new Color (this.assetTextColor.r, this.assetTextColor.g, this.assetTextColor.b, value)).Commit ();
			this.diamond_Label.SetColor (new Color (this.assetTextColor.r, this.assetTextColor.g, this.assetTextColor.b, value)).Commit ();
			this.egg_Label.SetColor (new Color (this.assetTextColor.r, this.assetTextColor.g, this.assetTextColor.b, value)).Commit ();
			this.qualityEgg_Label.SetColor (new Color (this.assetTextColor.r, this.assetTextColor.g, this.assetTextColor.b, value)).Commit ();
			this.levelLabel.SetColor (new Color (this.levelTextColor.r, this.levelTextColor.g, this.levelTextColor.b, value)).Commit ();
			this.levelTitleLabel.SetColor (new Color (this.levelTextColor.r, this.levelTextColor.g, this.levelTextColor.b, value)).Commit ();
			this.levelProgressLabel.SetColor (new Color (this.levelTextColor.r, this.levelTextColor.g, this.levelTextColor.b, value)).Commit ();
			this.usernameLabel.SetColor (new Color (this.usernameTextColor.r, this.usernameTextColor.g, this.usernameTextColor.b, value)).Commit ();
			this.uidLabel.SetColor (new Color (this.uidTextColor.r, this.uidTextColor.g, this.uidTextColor.b, value)).Commit ();
			this.userAvatar.alpha = value;
			this.spritesAlpha = value;
		}
	}

	/// <summary>
	/// The base handler runs first, then each button is checked on its own. The buy callbacks are
	/// empty, so nothing is refreshed here after a purchase.
	/// </summary>
	public override void OnButtonTap (Button button)
	{
		base.OnButtonTap (button);

		if (button == settingButton) {
			onSettingButtonClicked ();
		}

		if (button == buyCoinButton) {
			BuyAssetController.BuyCoin (() => {
			});
		}
		if (button == buyDiamondButton) {
			BuyAssetController.BuyDiamond (() => {
			});
		}
	}







	void OnUserInfoUpdateBC ()
	{
		Refresh ();
	}
}
