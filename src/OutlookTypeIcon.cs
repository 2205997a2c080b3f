/*
 * Selectable icon for one outlook slot type, layered as background, type image and border. Setup
 * stores the slot type and selection directly, then draws the sprites, installs the hover handlers
 * and sets the sort order. Later changes go through isSelected, which redraws only when the value
 * differs. Hovering swaps the border to a highlight unless the icon is selected, and leaving
 * restores the selected or normal border.
 */
using UnityEngine;

public class OutlookTypeIcon : Button {
	private OutlookPosition position;
	private bool _isSelected;

	private int drawOrder;

	public tk2dSprite backgroundSprite;
	public tk2dSprite iconSprite;
	public tk2dSprite borderSprite;

	public static OutlookTypeIcon Create(Transform parent, float scale = 1f) {
		OutlookTypeIcon icon = UIComponentPool.Load<OutlookTypeIcon>(PrefabID.OutlookTypeIcon_Prefab, parent);
		icon.transform.localScale = new Vector3(scale, scale, scale);
		return icon;
	}

	public bool isSelected {
		get {return _isSelected;}
		set {
			if (value != _isSelected) {
				_isSelected = value;
				SetupSprites();
				SetupButton();
			}
		}
	}

	public Color color {
		set {
			backgroundSprite.color = value;
			iconSprite.color = value;
			borderSprite.color = value;
		}
	}

	public void Setup(OutlookPosition position, bool isSelected, int drawOrder = 0) {
		this.position = position;
		// This assigns the field rather than the property, because Setup redraws everything itself
		// right after.
		this._isSelected = isSelected;

		this.drawOrder = drawOrder;

		SetupSprites();
		SetupButton();
		SetupDrawOrder();

		color = new Color(1f, 1f, 1f, 1f);
	}

	private void SetupSprites() {
		borderSprite.SetSprite((isSelected) ? "outlookTypeBorderSelected" : "outlookTypeBorder");
		// A position with no case here keeps whatever type image was shown before.
		switch (position) {
			case OutlookPosition.NONE: iconSprite.SetSprite("outlookTypeNone"); break;
			case OutlookPosition.UPPER: iconSprite.SetSprite("outlookTypeUpper"); break;
			case OutlookPosition.LOWER: iconSprite.SetSprite("outlookTypeLower"); break;
			case OutlookPosition.ACCESSORIE: iconSprite.SetSprite("outlookTypeAccessorie"); break;
			case OutlookPosition.EFFECT: iconSprite.SetSprite("outlookTypeEffect"); break;
		}
	}

	/// <summary>
	/// Three layers, stacked one above another, on top of the given base order.
	/// </summary>
	private void SetupDrawOrder() {
		backgroundSprite.SortingOrder = drawOrder + 1;
		iconSprite.SortingOrder = drawOrder + 2;
		borderSprite.SortingOrder = drawOrder + 3;
	}

	private void SetupButton() {
		onHover = () => {
			if (!isSelected) {
				borderSprite.SetSprite("outlookTypeBorderHover");
			}
		};
		onLeave = () => {
			borderSprite.SetSprite((isSelected) ? "outlookTypeBorderSelected" : "outlookTypeBorder");
		};
	}
}
