using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Bottom bar with a back button and one button per item, the characters' special items left
/// out, in the presets' sorting order.
/// </summary>
public class Item_NavigationPanel : UIComponent
{
	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;

	public Button backButton;
	public tk2dSprite backButtonSprite;

	public Transform selectionJoint_T;
	private int[] itemIds;
	private NavigationButton[] itemButtons;

	private Action onBack;
	private Action<Data.ItemData, bool> onSelectedItem;

	private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
	private float height = 140f;

	public void Setup(MyAsset myAssetPanel, Action onBack, Action<Data.ItemData, bool> onSelectedItem)
	{
		this.onBack = onBack;
		this.onSelectedItem = onSelectedItem;

		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

		backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		backButton.localX = height / 2;
		backButton.localY = height / 2;

		itemIds = RSProductionData.Get().itemPresets.Where(preset => !preset.isSpecial).OrderBy(preset => preset.sorting).Select(preset => preset.id).ToArray();
		itemButtons = new NavigationButton[itemIds.Length];
		for (int i = 0; i < itemIds.Length; i++) {
			itemButtons[i] = NavigationButton.Create(selectionJoint_T);
			itemButtons[i].localX = i * 150;
		}
		// The row, 150 apart, is centred between the back button and the asset panel on the right.
		selectionJoint_T.localPosition = new Vector3((height + canvasWidth - myAssetPanel.width) / 2 - (itemIds.Length - 1) * 75, 0, 0);

		Refresh();
		walkInOut = 0;
	}

	/// <summary>
	/// Names and icons follow each item's current reforge.
	/// </summary>
	public void Refresh()
	{
		for (int i = 0; i < itemIds.Length; i++) {
			Data.ItemData itemData = Game.runtimeData.user.itemDataDict[itemIds[i]];
			itemButtons[i].Setup(itemData.name, itemData.spriteName);
		}
	}

	public override void OnButtonTap(Button button)
	{
		if (button == backButton) {
			onBack();
		}
		for (int i = 0; i < itemButtons.Length; i++) {
			if (button == itemButtons[i]) {
				onSelectedItem(Game.runtimeData.user.itemDataDict[itemIds[i]], false);
			}
		}
		base.OnButtonTap(button);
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
			// Slides up from 140 below its place at 0 to fully shown at 1.
			mainJoint_T.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
			spritesAlpha = value;
			foreach (NavigationButton itemButton in itemButtons) {
				itemButton.walkInOut = value;
			}
		}
	}
}
