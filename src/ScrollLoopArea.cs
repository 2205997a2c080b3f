/*
 * Turns drags into an unbounded, looping offset measured in canvas lengths and passes it to a
 * callback. A DOWN on the area captures the touch and saves the current offset as the base. Each
 * MOVE or POTENIAL_MOVE from that touch adds the wrapped drag fraction to the base and reports it.
 * UP releases the capture.
 */
using UnityEngine;
using System;
/// <inheritdoc />
public class ScrollLoopArea : UIComponent {
	public Button scrollArea_Button;
	public BoxCollider scrollArea_BoxCollider;

	public bool scrollX = false;
	public bool scrollY = false;
	private Action<Vector2> onUpdate;
	/// <summary>
	/// Equals the canvas size given to `Create` and is the divisor that turns pixels into
	/// fractions.
	/// </summary>
	private Vector2 contentSize = Vector2.zero;
		
	public string capturingTouchEvent = string.Empty;
	
	private Vector2 startPosition = Vector2.zero;
	/// <summary>
	/// `currentOffset` is the latest computed offset; `lastOffset` is its value at touch-down, the
	/// base for the current drag.
	/// </summary>
	public Vector2 currentOffset = Vector2.zero;
	public Vector2 lastOffset = Vector2.zero;
	private Vector2 lastContentPosition = Vector2.zero;
	/// <summary>
	/// True from a DOWN on the area until the UP of the same touch.
	/// </summary>
	public bool isDragging {
		get {
			return !string.IsNullOrEmpty(capturingTouchEvent);
		}
	}

	/// <summary>
	/// Create the specified parent, canvasSize and onUpdate.
	/// </summary>
	/// <param name="parent">Parent.</param>
	/// <param name="canvasSize">Canvas size.</param>
	/// <param name="onUpdate">On update.</param>
	public static ScrollLoopArea Create(Transform parent, Vector2 canvasSize, Action<Vector2> onUpdate) {
		var result = PrefabLoader.Load<ScrollLoopArea>(PrefabID.ScrollLoopArea_Prefab, parent);
		result.Setup(canvasSize, onUpdate);
		return result;
	}
	
	//for initialization
	private void Setup(Vector2 size, Action<Vector2> onUpdate) {
		this.onUpdate = onUpdate;
		contentSize = size;
		scrollArea_BoxCollider.size = new Vector3(size.x, size.y, 0);
		scrollArea_BoxCollider.center = new Vector3(size.x / 2, -size.y / 2, 0);
		UpdatePosition(startPosition);
	}
	
	/// <summary>
	/// Raises the button event event.
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="buttonEventId">Button event identifier.</param>
	/// <param name="touchEvent">Touch event.</param>
	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent) {
		switch (buttonEventId) {
		case ButtonEventId.DOWN:
			if (button.guid == scrollArea_Button.guid) {
				// Freezes the base so the new drag adds to where the last one ended.
				lastOffset = currentOffset;
				capturingTouchEvent = touchEvent.guid;
				startPosition = touchEvent.currentPosition;
			}
			break;
		case ButtonEventId.MOVE:
			if (touchEvent.guid == capturingTouchEvent) {
				OnPositionMove(touchEvent);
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
				// Clearing the GUID ends the drag and makes `isDragging` false.
				capturingTouchEvent = string.Empty;
			}
			break;
		}
	}
	
	private void OnPositionMove(TouchEvent touchEvent) {
		lastContentPosition = GetNormalizedOffset(touchEvent);
		UpdatePosition(lastContentPosition);
	}
	
	private void OnPositionPotenialMove(TouchEvent touchEvent) {
		lastContentPosition = GetNormalizedOffset(touchEvent);
		UpdatePosition(lastContentPosition);
	}
	
	private void OnTouchUp(TouchEvent touchEvent) {
		var currentPosition = GetNormalizedOffset(touchEvent);
		var currentPositionY = currentPosition.y;
		var currentPositionX = currentPosition.x;
	}
	
	private Vector2 GetNormalizedOffset(TouchEvent touchEvent) {
		var currentOffsetX = scrollX ? (touchEvent.currentPosition.x - startPosition.x) : 0;
		var currentOffsetY = scrollY ? (touchEvent.currentPosition.y - startPosition.y) : 0;
		// Takes the remainder, then divides, keeping each drag's contribution within (-1, 1). For
		// example, with width 400, a 500 drag gives 100 / 400 = 0.25 and -500 gives -0.25, while a
		// drag of exactly 400 adds 0. A zero size yields NaN.
		currentOffsetX = currentOffsetX % contentSize.x / contentSize.x;
		currentOffsetY = currentOffsetY % contentSize.y / contentSize.y;
		// The sum is not wrapped, so the offset can exceed 1 over several drags.
		currentOffset = new Vector2(lastOffset.x + currentOffsetX, lastOffset.y + currentOffsetY);

		return currentOffset;
	}
	
	private void UpdatePosition(Vector2 offset) {
		// An infinite offset is not reported; NaN, such as from a zero-size axis, is reported as
		// 0.
		if (float.IsInfinity(offset.x) || float.IsInfinity(offset.y)) return;
		offset = new Vector2(float.IsNaN(offset.x) ? 0 : offset.x, float.IsNaN(offset.y) ? 0 : offset.y);
		if (onUpdate != null) onUpdate(offset);
	}
}
