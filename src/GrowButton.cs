using UnityEngine;

/// <summary>
/// Button on a stretchable background with an optional icon on its left and a title. Setters only
/// store values and Commit applies them, so call Commit after any change.
/// </summary>
public class GrowButton : Button {
	public tk2dSlicedSprite backgroundSprite;
	public tk2dSprite iconSprite;
	private Label _titleLabel;

	private string title = string.Empty;
	private Color titleColor = new Color(0.3f, 0.2f, 0f);
	private float titleSize = 7f;
	private bool isTitleBold = true;
	private bool isWarpWidth = false;
	private string normalSpriteName = "GrowButton_Yellow";
	private string hoverSpriteName = "GrowButton_YellowHover";
	private string iconSpriteName = string.Empty;
	private float iconWidth = 0f;
	private float iconScale = 1f;
	private bool isCenterIgnoreIcon = false;
	private float width;
	private float height;
	private AnchorIds anchorIds = AnchorIds.TOP_LEFT;
	private int drawOrder = 1;
	private DrawLayerIds drawOrderLayer = DrawLayerIds.DEFAULT;
	private float _alpha = 1f;

	public static GrowButton Create(Transform parent) {
		var result = UIComponentPool.Load<GrowButton>(PrefabID.GrowButton_Prefab, parent);
		result.onHover = result.OnButtonHover;
		result.onLeave = result.OnButtonLeave;
		return result;
	}

	/// <summary>
	/// Made on first use and then reconfigured by each Commit.
	/// </summary>
	private Label titleLabel {
		get {
			if (_titleLabel == null) _titleLabel = Label.Create(transform).SetTextAnchor(TextAnchor.MiddleCenter);
			return _titleLabel;
		}
	}

	public GrowButton SetText(string title) {
		this.title = title;
		return this;
	}

	public GrowButton SetText(string title, Color color) {
		this.title = title;
		return SetTextColor(color);
	}

	public GrowButton SetText(string title, Color color, float size) {
		this.title = title;
		titleColor = color;
		return SetTextSize(size);
	}

	public GrowButton SetTextColor(Color color) {
		titleColor = color;
		return this;
	}

	public GrowButton SetTextSize(float size) {
		titleSize = size;
		return this;
	}

	public GrowButton SetTitleBold(bool isBold) {
		isTitleBold = isBold;
		return this;
	}

	/// <summary>
	/// The button widens to fit its title, keeping half the height free at each end; the size set
	/// is the minimum.
	/// </summary>
	public GrowButton SetWarpWidth(bool isWarpWidth) {
		this.isWarpWidth = isWarpWidth;
		return this;
	}

	/// <summary>
	/// An empty hover name keeps the normal sprite while pressed.
	/// </summary>
	public GrowButton SetBackgroundSprite(string normalSpriteName, string hoverSpriteName) {
		this.normalSpriteName = normalSpriteName;
		this.hoverSpriteName = hoverSpriteName;
		return this;
	}

	/// <summary>
	/// The icon is centred in a strip of iconWidth at the left and the title in the rest; an empty
	/// name shows no icon.
	/// </summary>
	public GrowButton SetIcon(string spriteName, float iconWidth, float scale) {
		iconSpriteName = spriteName;
		this.iconWidth = iconWidth;
		iconScale = scale;
		return this;
	}

	/// <summary>
	/// Centres the title on the whole button even when there is an icon.
	/// </summary>
	public GrowButton SetCenterIgnoreIcon(bool isCenterIgnoreIcon) {
		this.isCenterIgnoreIcon = isCenterIgnoreIcon;
		return this;
	}

	public GrowButton SetSize(float width, float height) {
		this.width = width;
		this.height = height;
		return this;
	}

	public GrowButton SetAnchor(AnchorIds anchorIds) {
		this.anchorIds = anchorIds;
		return this;
	}

	/// <summary>
	/// Background at drawOrder, icon +1, title +2.
	/// </summary>
	public GrowButton SetDrawOrder(int drawOrder, DrawLayerIds layer = DrawLayerIds.DEFAULT) {
		this.drawOrder = drawOrder;
		drawOrderLayer = layer;
		return this;
	}

	public GrowButton Commit() {
		bool hasIcon = !string.IsNullOrEmpty(iconSpriteName);
		titleLabel.SetText(title).SetSize(titleSize).SetColor(titleColor).SetBold(isTitleBold)
			.SetDrawOrder(drawOrder + 2, drawOrderLayer).Commit();
		float buttonWidth = isWarpWidth ? Mathf.Max(width, titleLabel.width + height) : width;

		// Like SingleButton, the parts grow right and down from the top-left corner, which the
		// anchor moves onto this transform's origin: MIDDLE_CENTER at 200x60 puts it at (-100, 30).
		float left = 0f;
		float top = 0f;
		switch (anchorIds) {
		case AnchorIds.TOP_CENTER: case AnchorIds.MIDDLE_CENTER: case AnchorIds.BOTTOM_CENTER: left = -buttonWidth / 2; break;
		case AnchorIds.TOP_RIGHT: case AnchorIds.MIDDLE_RIGHT: case AnchorIds.BOTTOM_RIGHT: left = -buttonWidth; break;
		}
		switch (anchorIds) {
		case AnchorIds.MIDDLE_LEFT: case AnchorIds.MIDDLE_CENTER: case AnchorIds.MIDDLE_RIGHT: top = height / 2; break;
		case AnchorIds.BOTTOM_LEFT: case AnchorIds.BOTTOM_CENTER: case AnchorIds.BOTTOM_RIGHT: top = height; break;
		}

		backgroundSprite.SetSprite(normalSpriteName);
		backgroundSprite.dimensions = new Vector2(buttonWidth, height);
		backgroundSprite.transform.localPosition = new Vector3(left, top, 0);
		backgroundSprite.renderer.sortingLayerID = (int)drawOrderLayer;
		backgroundSprite.SortingOrder = drawOrder;

		iconSprite.gameObject.SetActive(hasIcon);
		if (hasIcon) {
			iconSprite.SetSprite(iconSpriteName);
			iconSprite.scale = new Vector3(iconScale, iconScale, 1f);
			iconSprite.transform.localPosition = new Vector3(left + iconWidth / 2, top - height / 2, 0);
			iconSprite.renderer.sortingLayerID = (int)drawOrderLayer;
			iconSprite.SortingOrder = drawOrder + 1;
		}

		float titleX = (hasIcon && !isCenterIgnoreIcon) ? iconWidth + (buttonWidth - iconWidth) / 2 : buttonWidth / 2;
		titleLabel.transform.localPosition = new Vector3(left + titleX, top - height / 2, 0);

		boxCollider.size = new Vector3(buttonWidth, height, 0);
		boxCollider.center = new Vector3(left + buttonWidth / 2, top - height / 2, 0);

		alpha = _alpha;
		return this;
	}

	/// <summary>
	/// Fades background, icon and title together.
	/// </summary>
	public float alpha {
		get {
			return _alpha;
		}
		set {
			_alpha = value;
			backgroundSprite.color = new Color(1f, 1f, 1f, value);
			iconSprite.color = new Color(1f, 1f, 1f, value);
			titleLabel.alpha = value;
		}
	}

	private void OnButtonHover() {
		if (!string.IsNullOrEmpty(hoverSpriteName)) backgroundSprite.SetSprite(hoverSpriteName);
	}

	private void OnButtonLeave() {
		backgroundSprite.SetSprite(normalSpriteName);
	}
}
