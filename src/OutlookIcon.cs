/*
 * Shows one outlook part as a layered icon: background, part image, status overlay and border. It
 * works either as a plain icon or as a selectable button. Setup looks the part up in the runtime
 * outlook database, then applies sprites, input handling, sort order and status, and finally
 * resets colour, selection and status. Later, the status and selection setters re-run only the
 * affected setup, and only when the value really changes. The status overlay keeps a fixed
 * darkness per status, scaled by whichever colour was applied last.
 */
using UnityEngine;

public class OutlookIcon : Button {
	public enum Type {
		ICON,
		BUTTON
	}

	public enum Status {
		NORMAL,
		USING,
		LOCKED,
		BLOCKED,
		EVENT
	}

	private Status _status;
	private bool _isSelected;
	
	private Type type;
	public OutlookData.PartsData partData;
	private int drawOrder;

	public tk2dSprite backgroundSprite;
	public tk2dSprite iconSprite;
	public tk2dSlicedSprite statusBackgroundSprite;
	public tk2dSprite statusSprite;
	public tk2dSprite borderSprite;

	public static OutlookIcon Create(Transform parent, float scale = 1f) {
		OutlookIcon icon = UIComponentPool.Load<OutlookIcon>(PrefabID.OutlookIcon_Prefab, parent);
		icon.transform.localScale = new Vector3(scale, scale, scale);
		return icon;
	}

	public Status status {
		get {return _status;}
		set {
			if (_status != value) {
				_status = value;
				SetupStatus();
			}
		}
	}

	public bool isSelected {
		get {return _isSelected;}
		set {
			if (_isSelected != value) {
				_isSelected = value;
				SetupIcon();
				SetupButton();
			}
		}
	}

	public Color color {
		set {
			backgroundSprite.color = value;
			iconSprite.color = value;
			statusSprite.color = value;
			// The overlay darkness is multiplied by the given colour, e.g. LOCKED alpha 0.5 times
			// colour alpha 0.6 gives 0.3.
			statusBackgroundSprite.color = statusBackgroundColor*value;
			borderSprite.color = value;
		}
	}

	private Color statusBackgroundColor {
		get {
			switch (status) {
				case Status.BLOCKED: return new Color(0f, 0f, 0f, 0.85f);
				case Status.EVENT: return new Color(0f, 0f, 0f, 0.70f);
				case Status.LOCKED: return new Color(0f, 0f, 0f, 0.50f);
				case Status.USING: return new Color(0f, 0f, 0f, 0.20f);
				default: return new Color(0f, 0f, 0f, 0f);
			}
		}
	}

	public void Setup(Type type, int partId, int drawOrder = 0) {
		this.type = type;

		// An unknown part id leaves partData null, which SetupIcon shows as the empty sprite.
		partData = (Game.runtimeData.outlookDb.ContainsKey(partId)) ? Game.runtimeData.outlookDb[partId] : null;
		this.drawOrder = drawOrder;

		SetupIcon();
		SetupButton();
		SetupDrawOrder();
		SetupStatus();

		// Because the setters skip unchanged values, these resets redraw only when a pooled icon
		// still held a different selection or status from earlier use.
		color = new Color(1f, 1f, 1f, 1f);
		isSelected = false;
		status = Status.NORMAL;
	}

	private void SetupStatus() {
		// For NORMAL only the overlay image is hidden; its background stays but has zero alpha.
		statusSprite.renderer.enabled = (status != Status.NORMAL);
		// Re-applies the colour last given (held by the background), so the overlay takes the new status's tint.
		color = backgroundSprite.color;

		switch (status) {
			case Status.USING: statusSprite.SetSprite("outlookIconUsed");break;
			case Status.LOCKED: statusSprite.SetSprite("outlookIconLocked"); break;
			case Status.BLOCKED: statusSprite.SetSprite("outlookIconBlocked"); break;
			case Status.EVENT: statusSprite.SetSprite("outlookIconEvent"); break;
		}
	}

	private void SetupDrawOrder() {
		// Each layer sits one above the one before, so nearby icons need base draw orders at least
		// 5 apart to keep their layers from interleaving.
		backgroundSprite.SortingOrder = drawOrder + 1;
		iconSprite.SortingOrder = drawOrder + 2;
		statusBackgroundSprite.SortingOrder = drawOrder + 3;
		statusSprite.SortingOrder = drawOrder + 4;
		borderSprite.SortingOrder = drawOrder + 5;
	}

	private void SetupIcon() {
		if (partData != null) {
			iconSprite.SetSprite(partData.spriteName);
		} else {
			iconSprite.SetSprite("outlookEmpty");
		}

		// Plain icons always show the normal border; only button icons reflect selection.
		if (type == Type.ICON) {
			borderSprite.SetSprite("outlookBorder");
		} else {
			borderSprite.SetSprite((_isSelected) ? "outlookBorderSelected" : "outlookBorder");
		}
	}

	private void SetupButton() {
		// Plain icons are disabled and get empty hover handlers, which replace any left over from
		// earlier use as a button.
		if (type == Type.ICON) {
			isEnable = false;
			onHover = () => {};
			onLeave = () => {};
		} else {
			isEnable = true;
			onHover = () => {
				if (!isSelected) {
					borderSprite.SetSprite("outlookBorderHover");
				}
			};
			onLeave = () => {
				borderSprite.SetSprite((isSelected) ? "outlookBorderSelected" : "outlookBorder");
			};
		}
	}
}
