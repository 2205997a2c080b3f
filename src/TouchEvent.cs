using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One finger on the screen, from touch-down to release. Positions are in canvas units with the
/// origin at the top left and y growing downward, so drag deltas compare with widget sizes.
/// </summary>
public class TouchEvent {
	public string guid { get; private set; }
	public Vector2 currentPosition;
	/// <summary>
	/// The buttons the touch went down on, topmost first.
	/// </summary>
	public List<Button> buttons = new List<Button>();
	/// <summary>
	/// Set by LeaveButton; a touch that has left its buttons is no tap when released.
	/// </summary>
	public bool isLeft { get; private set; }
	/// <summary>
	/// Topmost button under the finger while it moves, for MOVE_OVER.
	/// </summary>
	public Button overButton;

	public TouchEvent(Vector2 position) {
		guid = System.Guid.NewGuid().ToString();
		currentPosition = position;
	}

	/// <summary>
	/// Lets go of the pressed buttons, e.g. when a drag takes the touch over: they get onLeave and
	/// no tap follows.
	/// </summary>
	public void LeaveButton() {
		if (isLeft) return;
		isLeft = true;
		buttons.ForEach(button => {
			if (button.onLeave != null) button.onLeave();
		});
	}
}
