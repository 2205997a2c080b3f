/*
 * When woken, places this object's `RectTransform` relative to the centre of its parent. It uses
 * the activity camera's canvas resolution, an anchor choice and a fractional offset, and adds a
 * `Canvas` component if none exists. The position is computed once, so later changes to `anchor`
 * or `offset` have no effect.
 */
using UnityEngine;
/// <summary>
/// Smart canvas.
/// </summary>
public class SmartCanvas : UIComponent {

	private Canvas canvas;
	private RectTransform rectTransform;
	public AnchorIds anchor = AnchorIds.MIDDLE_CENTER;
	public Vector2 offset = Vector2.zero;
	private void Awake() {
		rectTransform = this.gameObject.GetComponent<RectTransform>();
		// Anchors sit at the centre and the pivot at the lower-left corner, so `localPosition`
		// places that corner.
		rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
		rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
		rectTransform.pivot = Vector2.zero;
		canvas = this.gameObject.GetComponent<Canvas>();
		if (canvas == null) {
			canvas = this.gameObject.AddComponent<Canvas>();
		}
		// `canvasResolution.x` (held in `screenHeight`) sets horizontal placement, and `.y` (held
		// in `screenWidth`) sets vertical placement.
		var screenHeight = Game.GetActivityCamera().canvasResolution.x;
		var screenWidth = Game.GetActivityCamera().canvasResolution.y;
		var posX = 0f;
		var posY = 0f;
		switch (anchor) {
		case AnchorIds.TOP_LEFT:
		case AnchorIds.TOP_CENTER:
		case AnchorIds.TOP_RIGHT:
			posY = screenWidth / 2;
			break;
		case AnchorIds.MIDDLE_LEFT:
		case AnchorIds.MIDDLE_CENTER:
		case AnchorIds.MIDDLE_RIGHT:
			posY = 0;
			break;
		case AnchorIds.BOTTOM_LEFT:
		case AnchorIds.BOTTOM_CENTER:
		case AnchorIds.BOTTOM_RIGHT:
			posY = -screenWidth / 2;
			break;
		}
		switch (anchor) {
		case AnchorIds.TOP_LEFT:
		case AnchorIds.MIDDLE_LEFT:
		case AnchorIds.BOTTOM_LEFT:
			posX = -screenHeight / 2;
			break;
		case AnchorIds.TOP_CENTER:
		case AnchorIds.MIDDLE_CENTER:
		case AnchorIds.BOTTOM_CENTER:
			posX = 0;
			break;
		case AnchorIds.TOP_RIGHT:
		case AnchorIds.MIDDLE_RIGHT:
		case AnchorIds.BOTTOM_RIGHT:
			posX = screenHeight / 2;
			break;
		}
		// The offset is a fraction of the resolution. For example, (0.1, 0.1) with resolution
		// (1000, 600) moves 100 right and 60 down, since y is subtracted.
		var offset = new Vector2(this.offset.x * screenHeight, this.offset.y * screenWidth);
		rectTransform.localPosition = new Vector3(posX + offset.x, posY - offset.y, rectTransform.localPosition.z);
	}
}
