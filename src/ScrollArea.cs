/*
 * Drag-scrolls content inside a fixed canvas and reports a normalized offset per axis. The valid
 * range runs from 0 down to `-maxHeight`/`-maxWidth`, with values outside it counting as
 * overscroll. A DOWN on the area captures the touch and records the base offset. MOVE past 10
 * units and POTENIAL_MOVE then update `lastContentPosition`, and UP flags any axis left out of
 * range. `FixedUpdate` pulls flagged axes back toward the range, and every change goes through
 * `UpdatePosition`, which calls the callback and the optional scroll bars.
 */
using UnityEngine;
using System;
/// <inheritdoc />
public class ScrollArea : UIComponent {
	public Button scrollArea_Button;
	public Button scrollArea_Block;
	public bool scrollX = false;
	public bool scrollY = false;
	public Vector2 contentSize;
	
	/// <summary>
	/// GUID of the touch that owns the current drag; MOVE, POTENIAL_MOVE and UP events from other
	/// touches are ignored.
	/// </summary>
	public string capturingTouchEvent = string.Empty;
	
	/// <summary>
	/// Holds the restored offset after `Setup`, then the screen position at touch-down once a drag
	/// begins.
	/// </summary>
	private Vector2 startPosition = Vector2.zero;
	/// <summary>
	/// Offset at touch-down; the drag delta is added to this base.
	/// </summary>
	private Vector2 contentPosition = Vector2.zero;
	/// <summary>
	/// Current offset, shared by the drag handlers and `FixedUpdate`.
	/// </summary>
	private Vector2 lastContentPosition = Vector2.zero;
	
	private Action<Vector2> onUpdate;
	private float maxHeight;
	private float maxWidth;
	private ScrollBar scrollBarX;
	private ScrollBar scrollBarY;

	private Vector2 canvasSize;
	
	/// <summary>
	/// Fraction of the overshoot removed per `FixedUpdate`. For example, an overshoot of 0.1
	/// becomes 0.08, then 0.064, shrinking geometrically toward the edge.
	/// </summary>
	private static float BOUNCING = 0.2f;
	/// <summary>
	/// When set, `FixedUpdate` pulls that axis back into range; a touch DOWN clears both flags.
	/// </summary>
	public bool backToEdageY = false;
	public bool backToEdageX = false;

	/// <summary>
	/// Create the specified parent, canvasSize, contentSize, onUpdate, scrollBarX, scrollBarY, restoredX and restoredY.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="canvasSize">Canvas size.</param>
	/// <param name="contentSize">Content size.</param>
	/// <param name="onUpdate">On update.</param>
	/// <param name="scrollBarX">Scroll bar x.</param>
	/// <param name="scrollBarY">Scroll bar y.</param>
	/// <param name="restoredX">Restored x.</param>
	/// <param name="restoredY">Restored y.</param>
	public static ScrollArea Create(Transform parent, Vector2 canvasSize, Vector2 contentSize, Action<Vector2> onUpdate, ScrollBar scrollBarX = null, ScrollBar scrollBarY = null, float restoredX = 0f, float restoredY = 0f) {
		var result = PrefabLoader.Load<ScrollArea>(PrefabID.ScrollArea_Prefab, parent);
		result.Setup(canvasSize, contentSize, new Vector2(restoredX, restoredY), onUpdate, scrollBarX, scrollBarY);
		return result;
	}
	
	//for initialization
	private void Setup(Vector2 size, Vector2 contentSize, Vector2 restoredPosition, Action<Vector2> onUpdate, ScrollBar scrollBarX, ScrollBar scrollBarY) {
		canvasSize = size;
		startPosition = restoredPosition;
		lastContentPosition = restoredPosition;
		this.contentSize = contentSize;
		this.onUpdate = onUpdate;
		this.scrollBarX = scrollBarX;
		this.scrollBarY = scrollBarY;
		// Fraction of the content that is not visible. For example, canvas 300 and content 1200
		// give 0.75, so y offsets run from -0.75 to 0. Content smaller than the canvas gives a
		// negative value.
		maxHeight = 1f - (size.y / contentSize.y);
		maxWidth = 1f - (size.x / contentSize.x);
		// Both colliders cover the canvas, with the centre at (w/2, -h/2) so they extend right and
		// down from the origin.
		scrollArea_Button.boxCollider.size = new Vector3(size.x, size.y, 0);
		scrollArea_Block.boxCollider.size = new Vector3(size.x, size.y, 0);
		var posX = size.x / 2;
		var posY = size.y / 2;
		scrollArea_Button.boxCollider.center = new Vector3(posX, -posY, 0);
		scrollArea_Block.boxCollider.center = new Vector3(posX, -posY, 0);
		// Reports the restored position to the callback and bars straight away.
		UpdatePosition(startPosition);
	}

	/// <summary>
	/// Raises the button event event.
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="buttonEventId">Button event identifier.</param>
	/// <param name="touchEvent">Touch event.</param>
	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
		// Events are ignored unless an enabled axis has content larger than the canvas.
		if((scrollY && contentSize.y > canvasSize.y) || (scrollX && contentSize.x > canvasSize.x)) {
			switch (buttonEventId) {
			case ButtonEventId.DOWN:
				if (button.guid == scrollArea_Button.guid) {
					capturingTouchEvent = touchEvent.guid;
					startPosition = touchEvent.currentPosition;
					contentPosition = lastContentPosition;
					backToEdageY = false;
					backToEdageX = false;
				}
				break;
			case ButtonEventId.MOVE:
				if (touchEvent.guid == capturingTouchEvent) {
					// The offset changes on MOVE only once the touch is more than 10 units from
					// where it went down.
					if ((startPosition - touchEvent.currentPosition).magnitude > 10) {
						touchEvent.LeaveButton();
						OnPositionMove(touchEvent);
					}
				}
				break;
			case ButtonEventId.POTENIAL_MOVE:
				if (touchEvent.guid == capturingTouchEvent) {
					OnPositionPotenialMove(touchEvent);
				}
				break;
			case ButtonEventId.UP:
				if (touchEvent.guid == capturingTouchEvent) {
					OnTouchUp(touchEvent);
				}
				break;
			}
		}
	}

	private void OnPositionMove(TouchEvent touchEvent) {
		lastContentPosition = GetNormalizedOffset(touchEvent);
		UpdatePosition(lastContentPosition);
	}

	private void OnPositionPotenialMove(TouchEvent touchEvent) {
		var currentPosition = GetNormalizedOffset(touchEvent);
		var resultX = currentPosition.x;
		var resultY = currentPosition.y;
		// Once the last offset lies outside the range on an axis, that axis is flagged. Later
		// potential moves then hold it at the last offset so `FixedUpdate` can pull it back.
		if (backToEdageY == false) {
			if (lastContentPosition.y > 0 || lastContentPosition.y < -maxHeight) {
				backToEdageY = true;
			}
		} else {
			resultY = lastContentPosition.y;
		}
		if (backToEdageX == false) {
			if (lastContentPosition.x > 0 || lastContentPosition.x < -maxWidth) {
				backToEdageX = true;
			}
		} else {
			resultX = lastContentPosition.x;
		}
		lastContentPosition = new Vector2(resultX, resultY);
		UpdatePosition(lastContentPosition);
	}

	private void OnTouchUp(TouchEvent touchEvent) {
		var currentPosition = GetNormalizedOffset(touchEvent);
		var currentPositionX = currentPosition.x;
		var currentPositionY = currentPosition.y;
		// A value differs from its clamp only when it is outside the range. An in-range value
		// leaves the flag as it was.
		if (currentPositionY != Mathf.Clamp(currentPositionY, -maxHeight, 0)) {
			backToEdageY = true;
		}
		if (currentPositionX != Mathf.Clamp(currentPositionX, -maxWidth, 0)) {
			backToEdageX = true;
		}
	}

	//Bouncing effect
	private void FixedUpdate() {
		if (backToEdageY) {
			var moveY = 0f;
			// For example, y = -0.85 with `maxHeight` 0.75 gives `moveY` = -(-0.1 × 0.2) = 0.02,
			// so y becomes -0.83.
			if (lastContentPosition.y > 0) {
				moveY = lastContentPosition.y;
				moveY = -(moveY * BOUNCING);
			} else if (lastContentPosition.y < -maxHeight){
				moveY = lastContentPosition.y - (-maxHeight);
				moveY = -(moveY * BOUNCING);
			}
			lastContentPosition = new Vector2(lastContentPosition.x, lastContentPosition.y + moveY);
		}
		if (backToEdageX) {
			var moveX = 0f;
			if (lastContentPosition.x > 0) {
				moveX = lastContentPosition.x;
				moveX = -moveX * BOUNCING;
			} else if (lastContentPosition.x < -maxWidth){
				moveX = lastContentPosition.x - (-maxWidth);
				moveX = -(moveX * BOUNCING);
			}
			lastContentPosition = new Vector2(lastContentPosition.x + moveX, lastContentPosition.y);
		}
		// Flags stay set after the axis is back in range, so this keeps reporting the same offset
		// each step until the next DOWN.
		if (backToEdageY || backToEdageX) {
			UpdatePosition(lastContentPosition);
		}
	}
	
	private Vector2 GetNormalizedOffset(TouchEvent touchEvent) {
		// A disabled axis yields 0. For example, content height 1200 dragged 120 from
		// `contentPosition.y` -0.2 gives -0.2 + 0.1 = -0.1.
		var currentOffsetX = scrollX ? (touchEvent.currentPosition.x - startPosition.x) : 0;
		var currentOffsetY = scrollY ? (touchEvent.currentPosition.y - startPosition.y) : 0;
		var normalizedPositionX = scrollX ? (contentPosition.x + (currentOffsetX / contentSize.x)) : 0;
		var normalizedPositionY = scrollY ? (contentPosition.y + (currentOffsetY / contentSize.y)) : 0;

		return new Vector2(normalizedPositionX, normalizedPositionY);
	}
	
	private void UpdatePosition(Vector2 offset) {
		// An infinite offset, as a zero content size can produce, is dropped without reporting;
		// NaN is reported as 0.
		if (float.IsInfinity(offset.x) || float.IsInfinity(offset.y)) return;
		offset = new Vector2(float.IsNaN(offset.x) ? 0 : offset.x, float.IsNaN(offset.y) ? 0 : offset.y);
		// An axis whose content fits the canvas is pinned at 0.
		if (contentSize.y <= canvasSize.y) {
			offset = new Vector2(offset.x, 0);
		}
		if (contentSize.x <= canvasSize.x) {
			offset = new Vector2(0, offset.y);
		}
		if (onUpdate != null) onUpdate(offset);
		if (scrollBarY != null) {
			// Bar size is the visible fraction, for example 300 / 1200 = 0.25.
			UpdateScrollBar(scrollBarY, offset.y, scrollArea_Button.boxCollider.size.y / contentSize.y, maxHeight);
		}
		if (scrollBarX != null) {
			UpdateScrollBar(scrollBarX, offset.x, scrollArea_Button.boxCollider.size.x / contentSize.x, maxWidth);
		}
	}

	/// <summary>
	/// One axis's bar. Bar length is the visible fraction shortened by overscroll, e.g. 0.4 with
	/// 0.1 overshoot gives 0.3, floored at 0.
	/// </summary>
	private void UpdateScrollBar(ScrollBar scrollBar, float offset, float size, float max) {
		var sizeOffset = 0f;
		if (offset > 0) {
			sizeOffset = offset;
			size -= sizeOffset;
		} else if(offset < -max){
			sizeOffset = offset - (-max);
			size -= Mathf.Abs(sizeOffset);
		}
		// The bar offset is the magnitude clamped to 0 to 1: -0.3 becomes 0.3, and any positive
		// overscroll becomes 0.
		scrollBar.OnUpdate(Mathf.Abs(Mathf.Clamp(offset, -1, 0)), Mathf.Max(size, 0));
	}
}
