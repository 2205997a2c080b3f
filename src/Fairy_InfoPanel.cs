/*
 * Setup builds every label at a fixed spot under mainJoint_T and leaves the panel hidden, so it
 * must run before Refresh or walkInOut. Refresh fills the labels from the fairy's data and the
 * user's stock, passes the fairy on to the platform controller and rebuilds the icon row. Taps on
 * an icon come back through OnButtonTap into Refresh. The walk-in and walk-out turn the column
 * about its vertical axis and fade all text and icons together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Left-hand panel for one fairy: name, rank, how many the user holds, its effect and story, and a
/// row with every fairy the user holds; tapping one shows it here and on the platform.
/// </summary>
public class Fairy_InfoPanel : UIComponent {
	public Transform mainJoint_T;
	public Transform fairyListJoint_T;

	/// <summary>
	/// Created in Setup; until then Refresh and the walkInOut setter have no labels to write to.
	/// </summary>
	private Label nameLabel, rankLabel, countLabel, detailLabel, descriptionLabel, ownedTitleLabel;

	private Fairy_FairyPlatformController platformController;
	private List<FairyIcon> fairyIcons = new List<FairyIcon>();
	/// <summary>
	/// Kept index-aligned with fairyIcons, so the tapped icon's position in that list gives its
	/// fairy id here.
	/// </summary>
	private List<int> fairyIds = new List<int>();

	/// <summary>
	/// The count label is right-aligned at this x, and the detail and description texts wrap to
	/// this width.
	/// </summary>
	private float mainWidth = 430f;
	/// <summary>
	/// Name, rank and count share a bottom edge at -60 + 10 = -50; the detail text hangs from -70.
	/// </summary>
	private float titleHeight = 60f;
	private float spacing = 10f;
	/// <summary>
	/// Distance between icon centres in the held-fairies row.
	/// </summary>
	private float iconSpacing = 110f;

	private Color titleTextColor = Common.HexToColor("#645645");
	private Color contentTextColor = Common.HexToColor("#836644");

	public void Setup(Fairy_FairyPlatformController platformController) {
		this.platformController = platformController;

		mainJoint_T.localPosition = new Vector3(50, -30, 0);

		nameLabel = AddLabel(mainJoint_T).SetSize(9).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		nameLabel.localY = -titleHeight + spacing;
		rankLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(contentTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		rankLabel.localY = -titleHeight + spacing;
		countLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(contentTextColor).SetTextAnchor(TextAnchor.LowerRight).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		countLabel.localX = mainWidth;
		countLabel.localY = -titleHeight + spacing;

		detailLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(titleTextColor).SetTextAnchor(TextAnchor.UpperLeft).SetWordWarp(mainWidth).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		detailLabel.localY = -titleHeight - spacing;
		descriptionLabel = AddLabel(mainJoint_T).SetSize(6.5f).SetColor(contentTextColor).SetTextAnchor(TextAnchor.UpperLeft).SetWordWarp(mainWidth).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		descriptionLabel.localY = -130;

		ownedTitleLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		ownedTitleLabel.localY = -290;
		ownedTitleLabel.SetText("@ui.fairy.info.owned").Commit();
		// Icons are centred on their joint, so the row starts half an icon in, below the title.
		fairyListJoint_T.localPosition = new Vector3(50 + iconSpacing / 2, -30 - 350, 0);

		// Starts edge-on and transparent until the walk-in.
		walkInOut = 0;
	}

	/// <summary>
	/// Also rebuilds the row of held fairies, so a fairy just drawn is in it.
	/// </summary>
	public void Refresh(Data.Fairy fairyData) {
		// Pairs the user with the fairy to get how many of it the user holds.
		Data.UserFairy userFairy = new Data.UserFairy(Game.runtimeData.user, fairyData);
		nameLabel.SetText(fairyData.name).Commit();
		rankLabel.SetText("@ui.fairy.info.rank#@rank#" + fairyData.rankName + "#").Commit();
		// Read after the name is committed, so the rank sits 10 to the right of the new name.
		rankLabel.localX = nameLabel.width + spacing;
		// The count is shown with thousands separators, e.g. 1234 as "1,234".
		countLabel.SetText("@ui.fairy.info.count#@num#" + Common.NumberText(userFairy.stockCount) + "#").Commit();
		detailLabel.SetText(fairyData.detailText).Commit();
		descriptionLabel.SetText(fairyData.descriptionText).Commit();
		platformController.Refresh(fairyData);

		// Old icons are handed back and both lists are cleared together so their indexes stay
		// matched.
		fairyIcons.ForEach(icon => icon.Unset());
		fairyIcons.Clear();
		fairyIds.Clear();
		// Only fairies with a count above 0 get an icon; the third one added sits at x = 2 × 110 =
		// 220.
		foreach (KeyValuePair<int, int> pair in Game.runtimeData.user.fairyDict) {
			if (pair.Value > 0) {
				FairyIcon icon = FairyIcon.Create(fairyListJoint_T);
				// Draw order 20 puts the picture, border and tag at 20 to 22, above the labels at
				// 10.
				icon.Setup(new Data.Fairy(pair.Key), 20, true);
				icon.localX = fairyIcons.Count * iconSpacing;
				fairyIcons.Add(icon);
				fairyIds.Add(pair.Key);
			}
		}
	}

	public override void OnButtonTap(Button button) {
		// Buttons that are not fairy icons give null here and so an index of -1, and are ignored.
		int index = fairyIcons.IndexOf(button as FairyIcon);
		if (index >= 0) {
			AudioManager.sfx.Play(SfxIds.UI_TAP_LIGHT);
			// Refresh rebuilds the whole row, the tapped icon included.
			Refresh(new Data.Fairy(fairyIds[index]));
		}
		base.OnButtonTap(button);
	}

	public override void OnWalkInOut(float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut {
		set {
			// Left column: turned edge-on (-89°) when hidden, resting at -15° when shown.
			mainJoint_T.localEulerAngles = new Vector3(0, Mathf.Lerp(-89, -15, value), 0);
			// Each label keeps its own colour and only takes the offset as its alpha.
			nameLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			detailLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			ownedTitleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			rankLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			countLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			descriptionLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			// Icons made by a later Refresh start at full alpha from FairyIcon.Setup until the
			// next walkInOut.
			fairyIcons.ForEach(icon => icon.alpha = value);
		}
	}
}
