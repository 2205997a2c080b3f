/*
 * Setup builds every label and button once under mainJoint_T and stores the three callbacks.
 * Refresh fills them from one ItemData and keeps it for taps, so Setup must come first and Refresh
 * must run before any tap. walkInOut turns the column and fades each part, reading
 * upgradeButton.isEnable for its alpha. OnButtonTap sends the upgrade tap to onPowerUp, and sends
 * each reforge tap to a switch or a purchase by the same test Refresh uses to colour that button.
 */
using System;
using UnityEngine;
using Data;

/// <summary>
/// Left-hand panel for the selected item: name and level, its texts, the upgrade button with its
/// price, and one button per reforge (0 is the base item). A tap on a reforge the user holds
/// switches to it; on one not yet held it asks to buy it.
/// </summary>
public class Item_InfoPanel : UIComponent
{
	public Transform mainJoint_T;
	public tk2dSprite iconSprite;

	private Label nameLabel, levelLabel, descriptionLabel, detailLabel, upgradeLabel, priceLabel, reforgeTitleLabel;
	[HideInInspector]
	public GrowButton upgradeButton;
	/// <summary>
	/// Indexed by reforge id, so index 0 is the base item.
	/// </summary>
	private GrowButton[] reforgeButtons = new GrowButton[3];

	private Action<ItemData> onPowerUp;
	private Action<ItemData, int> onReforge;
	private Action<ItemData, int> onSwitchReforge;
	/// <summary>
	/// Null until the first Refresh; OnButtonTap hands it to the callbacks.
	/// </summary>
	private ItemData itemData;

	private float mainWidth = 430f;
	private float titleHeight = 60f;
	private float spacing = 10f;
	private float buttonWidth = 260f;

	private Color titleTextColor = Common.HexToColor("#645645");
	private Color contentTextColor = Common.HexToColor("#836644");

	public void Setup(Action<ItemData> onPowerUp, Action<ItemData, int> onReforge, Action<ItemData, int> onSwitchReforge)
	{
		this.onPowerUp = onPowerUp;
		this.onReforge = onReforge;
		this.onSwitchReforge = onSwitchReforge;

		mainJoint_T.localPosition = new Vector3(50, -30, 0);
		// Centres the icon in a titleHeight square at the top-left: (30, -30).
		iconSprite.transform.localPosition = new Vector3(titleHeight / 2, -titleHeight / 2, 0);

		nameLabel = AddLabel(mainJoint_T).SetSize(9).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		nameLabel.localX = titleHeight + spacing;
		// The name sits right of the icon square at x 70, its lower edge 50 below the top.
		nameLabel.localY = -titleHeight + spacing;
		levelLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(contentTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		// Its x waits for Refresh, which places it after the name's measured width.
		levelLabel.localY = -titleHeight + spacing;

		// Three wrapped text rows at fixed depths: -70, -130 and -220.
		descriptionLabel = CreateTextLabel(-titleHeight - spacing);
		detailLabel = CreateTextLabel(-130);
		upgradeLabel = CreateTextLabel(-220);

		upgradeButton = GrowButton.Create(mainJoint_T)
			.SetText("@ui.item.upgrade.action")
			.SetIcon("UI_CoinSmall", 60, 0.8f)
			.SetSize(buttonWidth, 70)
			.SetAnchor(AnchorIds.TOP_LEFT)
			.SetDrawOrder(20, DrawLayerIds.DEFAULT)
			.Commit();
		upgradeButton.localY = -290;
		priceLabel = AddLabel(mainJoint_T).SetSize(8).SetColor(titleTextColor).SetTextAnchor(TextAnchor.MiddleLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		priceLabel.localX = buttonWidth + spacing;
		// The button is 70 high from y -290, so -325 lines the price up with its middle; x 270 is
		// just past its right edge.
		priceLabel.localY = upgradeButton.localY - 35;

		reforgeTitleLabel = AddLabel(mainJoint_T).SetSize(7).SetColor(titleTextColor).SetTextAnchor(TextAnchor.LowerLeft).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		reforgeTitleLabel.localY = -390;
		reforgeTitleLabel.SetText("@ui.item.reforge.title").Commit();
		// Reforge ids run 0 to 2 (tags X, A and B), 145 apart.
		for (int reforgeId = 0; reforgeId < reforgeButtons.Length; reforgeId++) {
			// Not committed here: Refresh picks its sprites and icon and commits it.
			reforgeButtons[reforgeId] = GrowButton.Create(mainJoint_T)
				.SetText("@ui.item.reforge.tag.0" + reforgeId)
				.SetSize(135, 70)
				.SetAnchor(AnchorIds.TOP_LEFT)
				.SetDrawOrder(20, DrawLayerIds.DEFAULT);
			// x 0, 145 and 290; each button is 135 wide, leaving a gap of 10.
			reforgeButtons[reforgeId].localX = reforgeId * 145;
			reforgeButtons[reforgeId].localY = -400;
		}

		// Starts turned away and transparent until the view walks it in.
		walkInOut = 0;
	}

	private Label CreateTextLabel(float y)
	{
		Label label = AddLabel(mainJoint_T).SetSize(6.5f).SetColor(contentTextColor).SetTextAnchor(TextAnchor.UpperLeft).SetWordWarp(mainWidth).SetDrawOrder(10, DrawLayerIds.DEFAULT);
		label.localY = y;
		return label;
	}

	public void Refresh(ItemData itemData)
	{
		this.itemData = itemData;

		iconSprite.SetSprite(itemData.spriteName);
		nameLabel.SetText(itemData.name).Commit();
		levelLabel.SetText("Lv." + itemData.level + "/" + itemData.maxLevel).Commit();
		// Placed after the name: a 120-wide name puts it at 70 + 120 + 10 = 200.
		levelLabel.localX = nameLabel.localX + nameLabel.width + spacing;
		descriptionLabel.SetText(itemData.descriptionText).Commit();
		detailLabel.SetText(itemData.detailsText).Commit();

		// At max level the row shows the current value only; below it, the gain to the next level
		// is added, rounded to two places, e.g. (+0.25).
		if (itemData.isMaxLevel) {
			upgradeLabel.SetText(itemData.upgradeTypeName + " " + itemData.upgradeText).Commit();
			priceLabel.SetText("@ui.item.upgrade.max").Commit();
		} else {
			upgradeLabel.SetText(itemData.upgradeTypeName + " " + itemData.upgradeText + " (+" + Common.Round(itemData.upgradeDifferent, 2) + ")").Commit();
			priceLabel.SetText(Common.NumberText(itemData.upgradePrice)).Commit();
		}
		// The disabled look (40% alpha) comes from walkInOut, not from here.
		upgradeButton.isEnable = !itemData.isMaxLevel;

		// The worn reforge is yellow, held ones white, and ones still to buy hollow with a lock;
		// ids beyond the item's reforge settings are hidden.
		for (int reforgeId = 0; reforgeId < reforgeButtons.Length; reforgeId++) {
			GrowButton reforgeButton = reforgeButtons[reforgeId];
			// Shows ids up to the number of reforge settings: with one setting, ids 0 and 1 show
			// and 2 is hidden.
			reforgeButton.SetActive(reforgeId <= itemData.itemPreset.reforgeSettings.Length);
			// The worn id is tested first, so it is yellow whatever its unlock state.
			if (itemData.reforge == reforgeId) {
				reforgeButton.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover").SetIcon(string.Empty, 0, 1);
			} else if (reforgeId == 0 || itemData.IsReforgeUnlocked(reforgeId)) {
				reforgeButton.SetBackgroundSprite("ListOption_White", "GrowButton_YellowHover").SetIcon(string.Empty, 0, 1);
			} else {
				reforgeButton.SetBackgroundSprite("ListOption_Hollow", "ListOption_White").SetIcon("UI_Icon_Unlock", 45, 0.5f);
			}
			reforgeButton.Commit();
		}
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
			// Left column: turned edge-on (-89°) when hidden, resting at -15° when shown.
			mainJoint_T.localEulerAngles = new Vector3(0, Mathf.Lerp(-89, -15, value), 0);
			iconSprite.color = new Color(1, 1, 1, value);
			// Each label keeps its own colour and only its alpha follows value.
			nameLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			priceLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			reforgeTitleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			levelLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			descriptionLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			detailLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			upgradeLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			// A disabled button is drawn at 40% of the alpha.
			upgradeButton.alpha = upgradeButton.isEnable ? value : value * 0.4f;
			foreach (GrowButton reforgeButton in reforgeButtons) {
				reforgeButton.alpha = value;
			}
		}
	}

	public override void OnButtonTap(Button button)
	{
		if (button == upgradeButton) {
			onPowerUp(itemData);
		}
		// The index of the matching button is the reforge id sent to the callback.
		for (int reforgeId = 0; reforgeId < reforgeButtons.Length; reforgeId++) {
			if (button == reforgeButtons[reforgeId]) {
				// Same test Refresh uses: the base or a held reforge switches, anything else asks
				// to buy.
				if (reforgeId == 0 || itemData.IsReforgeUnlocked(reforgeId)) {
					onSwitchReforge(itemData, reforgeId);
				} else {
					onReforge(itemData, reforgeId);
				}
			}
		}
	}
}
