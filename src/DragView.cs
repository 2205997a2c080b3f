/*
 * Base for views that scroll by dragging. On walk-in it creates a ScrollLoopArea sized to the
 * camera resolution, forwards button events to it and passes each drag update to the subclass's
 * OnDragAreaUpdate.
 */
using UnityEngine;

public enum ScrollLoopAreaArrangeMethod {
	BOTH_SIDE,
	LEFT_SIDE,
	RIGHT_SIDE
}

public abstract class DragView : View {
	protected ScrollLoopArea dragArea;
	public Transform dragArea_T;
	public bool dragX;
	public bool dragY;

	/// <summary>
	/// Returns false until OnWalkedIn has created the drag area.
	/// </summary>
	public bool isDragging {
		get {
			if(dragArea == null) {
				return false;
			}

			return dragArea.isDragging;
		}
	}

	public override void OnWalkedIn()
	{
		dragArea = ScrollLoopArea.Create(dragArea_T, Game.GetActivityCamera().calculatedResoultion,
			delegate(Vector2 vect2) {
				OnDragAreaUpdate(vect2.x, vect2.y);
			}
		);

		dragArea.scrollX = dragX;
		dragArea.scrollY = dragY;

		base.OnWalkedIn ();
	}

	public override void OnButtonEvent(Button button, ButtonEventId buttonEventId, TouchEvent touchEvent)
	{
		if(dragArea != null) {
			dragArea.OnButtonEvent(button, buttonEventId, touchEvent);
		}

		base.OnButtonEvent(button, buttonEventId, touchEvent);
	}

	public abstract void OnDragAreaUpdate(float x, float y);
	
	/// <summary>
	/// Sets both the last and current offsets to the same vector. Before OnWalkedIn there is no
	/// area, and the call does nothing.
	/// </summary>
	protected void SetDragOffset(float x, float y)
	{
		if(dragArea == null) {
			return;
		}

		dragArea.lastOffset = new Vector2(x, y);
		dragArea.currentOffset = new Vector2(x, y);
	}
}
