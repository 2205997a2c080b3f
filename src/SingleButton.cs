using UnityEngine;
using System.Collections.Generic;

/// <inheritdoc />
public class SingleButton : Button {
	/// <summary>
	/// Setters only store values and Commit applies them all, so call Commit after any change.
	/// </summary>
	private float width;
	private float height;
	private bool hasShadow = false;
	private DrawLayerIds drawOrderLayer;

	public Transform mainContainer;
	public tk2dSlicedSprite shadowSprite;
	public tk2dSlicedSprite buttonSprite;
	public tk2dSlicedSprite buttonShadowSprite;
	public Transform titleContainer;
	private Label titleLabel;
	private AnchorIds anchorIds;
	private float _alpha = 0f;
	/// <summary>
	/// The three-argument sets leave the shadow bar fully transparent.
	/// </summary>
	private Dictionary<Preset, ColorSet> presets = new Dictionary<Preset, ColorSet>() {
		{Preset.NORMAL, new ColorSet(Common.HexToColor("#5f2d19"), Common.HexToColor("#ffd228"), Common.HexToColor("#ffe664"), Common.HexToColor("#ff8c28"), Common.HexToColor("#ffbe28"))},
		{Preset.HUD_HEADER, new ColorSet(new Color(1f, 1f, 1f, 1f), new Color(0f, 0f, 0f, 0f), new Color(1f, 1f, 1f, 0.05f))},
		{Preset.FACEBOOK, new ColorSet(new Color(1f, 1f, 1f, 1f), Common.HexToColor("#3b569d"), Common.HexToColor("#4765b4"), Common.HexToColor("#2a3f74"), Common.HexToColor("#3353a3"))},
		{Preset.GRAY, new ColorSet(new Color(1f, 1f, 1f, 1f), new Color(0.3f, 0.3f, 0.3f), new Color(0.4f, 0.4f, 0.4f), new Color(0.25f, 0.25f, 0.25f), new Color(0.3f, 0.3f, 0.3f))},
		{Preset.FLAT_WHITE1, new ColorSet(new Color(1f, 1f, 1f, 0.8f), new Color(1f, 1f, 1f, 0.1f), new Color(1f, 1f, 1f, 0.3f))},
		{Preset.ACCEPT, new ColorSet(new Color(1f, 1f, 1f, 1f), Common.HexToColor("#13a3bd"), Common.HexToColor("#47ccfd"), Common.HexToColor("#087b9c"), Common.HexToColor("#087b9c"))},
		{Preset.REJECT, new ColorSet(new Color(1f, 1f, 1f, 1f), Common.HexToColor("#bd1313"), Common.HexToColor("#df3232"), Common.HexToColor("#900b0b"), Common.HexToColor("#900b0b"))},
	};
	private string title = string.Empty;
	private float titleSize = 10f;
	private int drawOrder = 1;
	private ColorSet colorSet = new ColorSet();
	private bool isBold = true;

	/// <summary>
	/// Create the specified parent.
	/// </summary>
	/// <param name="parent">Parent.</param>
	public static SingleButton Create(Transform parent) {
		var result = PrefabLoader.Load<SingleButton>(PrefabID.SingleButton_Prefab, parent);
		result.Init();
		return result;
	}

	private void Init() {
		// The label is created once; Commit reconfigures it each time.
		titleLabel = Label.Create(titleContainer).SetSize(titleSize).SetTextAnchor(TextAnchor.MiddleCenter).SetBold(true);
		onHover = OnButtonHover;
		onLeave = OnButtonLeave;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="title">Title.</param>
	public SingleButton SetText(string title) {
		this.title = title;
		return this;
	}

	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="title">Title.</param>
	/// <param name="size">Size.</param>
	public SingleButton SetText(string title, float size) {
		this.title = title;
		return SetTextSize(size);
	}

	/// <summary>
	/// Textsize the specified size.
	/// </summary>
	/// <returns>The text size.</returns>
	/// <param name="size">Size.</param>
	public SingleButton SetTextSize(float size) {
		titleSize = size;
		return this;
	}

	/// <summary>
	/// Sets the size.
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public SingleButton SetSize(float x, float y) {
		return SetSize(new Vector2(x, y));
	}

	/// <summary>
	/// Sets the size.
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="size">Size.</param>
	public SingleButton SetSize(Vector2 size) {
		width = size.x;
		height = size.y;
		return this;
	}

	/// <summary>
	/// Sets the shadow.
	/// </summary>
	/// <returns>The shadow.</returns>
	/// <param name="hasShadow">If set to <c>true</c> has shadow.</param>
	public SingleButton SetShadow(bool hasShadow) {
		this.hasShadow = hasShadow;
		return this;
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="preset">Preset.</param>
	public SingleButton SetColor(Preset preset) {
		// An unlisted preset throws KeyNotFoundException. The stored set is the dictionary's own
		// object, not a copy.
		return SetColor(presets[preset]);
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="colorSet">Color set.</param>
	public SingleButton SetColor(ColorSet colorSet) {
		this.colorSet = colorSet;
		return this;
	}

	/// <summary>
	/// Sets the draw order.
	/// </summary>
	/// <returns>The draw order.</returns>
	/// <param name="drawOrder">Draw order.</param>
	public SingleButton SetDrawOrder(int drawOrder, DrawLayerIds layer = DrawLayerIds.DEFAULT) {
		this.drawOrder = drawOrder;
		drawOrderLayer = layer;
		return this;
	}
	
	/// <summary>
	/// Sets the anchor.
	/// </summary>
	/// <returns>The anchor.</returns>
	/// <param name="anchorIds">Anchor identifiers.</param>
	public SingleButton SetAnchor(AnchorIds anchorIds) {
		this.anchorIds = anchorIds;
		return this;
	}

	/// <summary>
	/// Sets the bold.
	/// </summary>
	/// <returns>The bold.</returns>
	/// <param name="isBold">If set to <c>true</c> is bold.</param>
	public SingleButton SetBold(bool isBold) {
		this.isBold = isBold;
		return this;
	}

	/// <summary>
	/// Commit this instance.
	/// </summary>
	public void Commit() {
		buttonSprite.color = colorSet.mainColorNormal;
		buttonShadowSprite.color = colorSet.shadowColorNormal;
		shadowSprite.renderer.enabled = hasShadow;
		// The drop shadow extends 100 units past the button in each dimension, e.g. 200x60 gives
		// 300x160.
		if (hasShadow) shadowSprite.dimensions = new Vector2(width + 100, height + 100);
		buttonSprite.dimensions = new Vector2(width, height);
		// A 5-unit bar sits directly under the button at y = -height.
		buttonShadowSprite.dimensions = new Vector2(width, 5);
		buttonShadowSprite.transform.localPosition = new Vector3(0, -height, 0);
		// Stacking within the layer: shadow at drawOrder, button +1, bar +2, label +3.
		titleLabel.SetText(title).SetDrawOrder(drawOrder + 3, drawOrderLayer).SetColor(colorSet.textColor).SetBold(isBold).SetSize(titleSize).Commit();
		titleLabel.transform.localPosition = new Vector3(width / 2, -height / 2, 0);
		boxCollider.size = new Vector3(width, height, 0);
		// The enum value is cast straight to a sorting layer ID, so DrawLayerIds values must match
		// real layer IDs.
		shadowSprite.renderer.sortingLayerID = (int)drawOrderLayer;
		buttonSprite.renderer.sortingLayerID = (int)drawOrderLayer;
		buttonShadowSprite.renderer.sortingLayerID = (int)drawOrderLayer;
		shadowSprite.SortingOrder = drawOrder;
		buttonSprite.SortingOrder = drawOrder + 1;
		buttonShadowSprite.SortingOrder = drawOrder + 2;
		// Sprites grow right and down from mainContainer's origin. Each anchor shifts the
		// container so that point lands on this transform's origin and moves the collider to
		// match, e.g. MIDDLE_CENTER at 200x60 gives container (-100, 30) and collider centre 0.
		switch (anchorIds) {
		case AnchorIds.TOP_LEFT:
			mainContainer.localPosition = new Vector3(0, 0, 0);
			boxCollider.center = new Vector3(width / 2, -height / 2, 0);
			break;
		case AnchorIds.TOP_CENTER:
			mainContainer.localPosition = new Vector3(-width / 2, 0, 0);
			boxCollider.center = new Vector3(0, -height / 2, 0);
			break;
		case AnchorIds.TOP_RIGHT:
			mainContainer.localPosition = new Vector3(-width, 0, 0);
			boxCollider.center = new Vector3(-width / 2, -height / 2, 0);
			break;
		case AnchorIds.MIDDLE_LEFT:
			mainContainer.localPosition = new Vector3(0, height / 2, 0);
			boxCollider.center = new Vector3(width / 2, 0, 0);
			break;
		case AnchorIds.MIDDLE_CENTER:
			mainContainer.localPosition = new Vector3(-width / 2, height / 2, 0);
			boxCollider.center = new Vector3(0, 0, 0);
			break;
		case AnchorIds.MIDDLE_RIGHT:
			mainContainer.localPosition = new Vector3(-width, height / 2, 0);
			boxCollider.center = new Vector3(-width / 2, 0, 0);
			break;
		case AnchorIds.BOTTOM_LEFT:
			mainContainer.localPosition = new Vector3(0, height, 0);
			boxCollider.center = new Vector3(width / 2, height / 2, 0);
			break;
		case AnchorIds.BOTTOM_CENTER:
			mainContainer.localPosition = new Vector3(-width / 2, height, 0);
			boxCollider.center = new Vector3(0, height / 2, 0);
			break;
		case AnchorIds.BOTTOM_RIGHT:
			mainContainer.localPosition = new Vector3(-width, height, 0);
			boxCollider.center = new Vector3(-width / 2, height / 2, 0);
			break;
		}
	}

	private void OnButtonHover() {
		// Hover fades in faster than leave fades out, 0.05 and 0.1 against 0.2.
		Common.SpriteColorChange(buttonSprite, GetCurrentColorSet().mainColorHover, 0.05f);
		Common.SpriteColorChange(buttonShadowSprite, GetCurrentColorSet().shadowColorHover, 0.1f);
	}

	private void OnButtonLeave() {
		Common.SpriteColorChange(buttonSprite, GetCurrentColorSet().mainColorNormal, 0.2f);
		Common.SpriteColorChange(buttonShadowSprite, GetCurrentColorSet().shadowColorNormal, 0.2f);
	}

	private ColorSet GetCurrentColorSet() {
		return colorSet;
	}

	/// <summary>
	/// Alpha
	/// </summary>
	/// <value>alpha</value>
	public float alpha {
		get {
			return _alpha;
		}
		set {
			_alpha = value;
			shadowSprite.color = new Color(shadowSprite.color.r, shadowSprite.color.g, shadowSprite.color.b, value);
			// The button and bar scale the colour set's own alpha, e.g. FLAT_WHITE1 main 0.1 at
			// 0.5 gives 0.05. The drop shadow takes value directly.
			buttonSprite.color = new Color(buttonSprite.color.r, buttonSprite.color.g, buttonSprite.color.b, colorSet.mainColorNormal.a * value);
			buttonShadowSprite.color = new Color(buttonShadowSprite.color.r, buttonShadowSprite.color.g, buttonShadowSprite.color.b, colorSet.shadowColorNormal.a * value);
			if (titleLabel != null) titleLabel.alpha = value;
		}
	}

	public enum Preset {
		NORMAL,
		HUD_HEADER,
		FACEBOOK,
		GRAY,
		FLAT_WHITE1,
		ACCEPT,
		REJECT
	}

	public class ColorSet {
		public Color textColor;
		public Color mainColorNormal;
		public Color mainColorHover;
		public Color shadowColorNormal;
		public Color shadowColorHover;

		/// <summary>
		/// By default the button is transparent with dark grey text.
		/// </summary>
		public ColorSet() {
			textColor = new Color(0.2f, 0.2f, 0.2f);
			mainColorNormal = new Color(0f, 0f, 0f, 0f);
			mainColorHover = new Color(0f, 0f, 0f, 0f);
			shadowColorNormal = new Color(0f, 0f, 0f, 0f);
			shadowColorHover = new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleButton+ColorSet"/> class.
		/// </summary>
		/// <param name="textColor">Text color.</param>
		/// <param name="mainColorNormal">Main color normal.</param>
		/// <param name="mainColorHover">Main color hover.</param>
		public ColorSet(Color textColor, Color mainColorNormal, Color mainColorHover) {
			this.textColor = textColor;
			this.mainColorNormal = mainColorNormal;
			this.mainColorHover = mainColorHover;
			shadowColorNormal = new Color(0f, 0f, 0f, 0f);
			shadowColorHover = new Color(0f, 0f, 0f, 0f);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleButton+ColorSet"/> class.
		/// </summary>
		/// <param name="textColor">Text color.</param>
		/// <param name="mainColorNormal">Main color normal.</param>
		/// <param name="mainColorHover">Main color hover.</param>
		/// <param name="shadowColorNormal">Shadow color normal.</param>
		/// <param name="shadowColorHover">Shadow color hover.</param>
		public ColorSet(Color textColor, Color mainColorNormal, Color mainColorHover, Color shadowColorNormal, Color shadowColorHover) {
			this.textColor = textColor;
			this.mainColorNormal = mainColorNormal;
			this.mainColorHover = mainColorHover;
			this.shadowColorNormal = shadowColorNormal;
			this.shadowColorHover = shadowColorHover;
		}
	}
}
