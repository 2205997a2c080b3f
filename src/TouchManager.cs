using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns the engine's touches into button events. Each finger becomes a TouchEvent; the buttons
/// under it are found by raycasting through the enabled UI cameras, front camera first, and every
/// event goes to Activity.OnButtonEventListener.
/// </summary>
public class TouchManager : iMono {
	/// <summary>
	/// Two taps on one button within this many seconds also send DOUBLE_TAP.
	/// </summary>
	private const float DOUBLE_TAP_TIME = 0.3f;

	private static TouchManager instance;
	private ActivityCamera[] cameras = new ActivityCamera[0];
	private Dictionary<int, TouchEvent> touchEvents = new Dictionary<int, TouchEvent>();
	private Button lastTapButton;
	private float lastTapTime = -1f;

	/// <summary>
	/// Runs after the activity's cameras are set up; dialog, shop and activity cameras are searched
	/// in that order, matching their draw depth.
	/// </summary>
	public void Setup() {
		instance = this;
		var activity = Game.GetActivity();
		cameras = new ActivityCamera[] { activity.dialogCamera, activity.buyAssetCamera, activity.activityCamera };
	}

	/// <summary>
	/// Delivers a tap on the given button through the same path as a finger: DOWN, UP, then the
	/// tap events (a disabled button gets none). For a host that has no screen to touch; the touch
	/// stays at one point, so drag areas see no movement.
	/// </summary>
	public static void Tap(Button button) {
		var touchEvent = new TouchEvent(Vector2.zero);
		// As in FindButtons: disabled buttons are skipped, and a penetrable one lets the touch on
		// to the buttons beneath it, here the ones it sits in.
		for (var t = button.transform; t != null; t = t.parent) {
			var under = t.GetComponent<Button>();
			if (under == null || !under.isEnable) continue;
			touchEvent.buttons.Add(under);
			if (!under.isPenetrable) break;
		}
		instance.OnTouchDown(touchEvent);
		instance.OnTouchUp(touchEvent);
	}

	/// <summary>
	/// Whether a finger could reach the button: the camera of the container it is in is on, as
	/// FindButtons skips cameras that are off.
	/// </summary>
	public static bool IsReachable(Button button) {
		return instance.cameras.All(c => c == null || c.camera.enabled || !button.transform.IsChildOf(c.transform.parent));
	}

	private void Update() {
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			Vector2 position = ToCanvas(touch.position);

			switch (touch.phase) {
			case TouchPhase.Began:
				var touchEvent = new TouchEvent(position);
				touchEvent.buttons = FindButtons(touch.position);
				touchEvents[touch.fingerId] = touchEvent;
				OnTouchDown(touchEvent);
				break;
			case TouchPhase.Moved:
				if (touchEvents.ContainsKey(touch.fingerId)) {
					touchEvents[touch.fingerId].currentPosition = position;
					OnTouchMove(touchEvents[touch.fingerId], FindButtons(touch.position));
				}
				break;
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				if (touchEvents.ContainsKey(touch.fingerId)) {
					touchEvents[touch.fingerId].currentPosition = position;
					OnTouchUp(touchEvents[touch.fingerId]);
					touchEvents.Remove(touch.fingerId);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Screen pixels (origin bottom left) to canvas units (origin top left, y down).
	/// </summary>
	private Vector2 ToCanvas(Vector2 screenPosition) {
		float ratio = Game.GetActivityCamera().ratio;
		return new Vector2(screenPosition.x / ratio, (Screen.height - screenPosition.y) / ratio);
	}

	/// <summary>
	/// Buttons under a screen point, front camera first, then higher order, then nearer. Disabled
	/// buttons are skipped; the list stops after the first button that is not penetrable.
	/// </summary>
	private List<Button> FindButtons(Vector2 screenPosition) {
		var result = new List<Button>();
		foreach (var activityCamera in cameras) {
			if (activityCamera == null || !activityCamera.camera.enabled) continue;

			var hits = Physics.RaycastAll(activityCamera.camera.ScreenPointToRay(screenPosition));
			var buttons = hits.OrderBy(hit => hit.distance)
				.Select(hit => hit.collider.GetComponent<Button>())
				.Where(button => button != null && button.isEnable)
				.OrderByDescending(button => button.order);
			foreach (var button in buttons) {
				result.Add(button);
				if (!button.isPenetrable) return result;
			}
		}
		return result;
	}

	private void OnTouchDown(TouchEvent touchEvent) {
		touchEvent.buttons.ForEach(button => {
			if (button.onHover != null) button.onHover();
			Send(ButtonEventId.DOWN, touchEvent, button);
		});
		touchEvent.overButton = touchEvent.buttons.FirstOrDefault();
	}

	/// <summary>
	/// MOVE goes to the pressed buttons while the touch holds them, POTENIAL_MOVE once it has left
	/// them (a drag); MOVE_OVER goes to a button when the finger slides onto it.
	/// </summary>
	private void OnTouchMove(TouchEvent touchEvent, List<Button> buttonsUnder) {
		touchEvent.buttons.ForEach(button => Send(touchEvent.isLeft ? ButtonEventId.POTENIAL_MOVE : ButtonEventId.MOVE, touchEvent, button));

		var over = buttonsUnder.FirstOrDefault();
		if (over != null && over != touchEvent.overButton) {
			Send(ButtonEventId.MOVE_OVER, touchEvent, over);
		}
		touchEvent.overButton = over;
	}

	/// <summary>
	/// Release sends UP; if the touch has not left its buttons, each also gets the tap events: TAP
	/// (views), ON_TAP (dialogs) and BUTTON_TAP (the shop), and DOUBLE_TAP on a quick second tap.
	/// </summary>
	private void OnTouchUp(TouchEvent touchEvent) {
		bool isTap = !touchEvent.isLeft;
		touchEvent.LeaveButton();
		touchEvent.buttons.ForEach(button => Send(ButtonEventId.UP, touchEvent, button));
		if (!isTap) return;

		touchEvent.buttons.ForEach(button => {
			Send(ButtonEventId.TAP, touchEvent, button);
			Send(ButtonEventId.ON_TAP, touchEvent, button);
			Send(ButtonEventId.BUTTON_TAP, touchEvent, button);
		});

		var tapped = touchEvent.buttons.FirstOrDefault();
		if (tapped != null && tapped == lastTapButton && Time.time - lastTapTime <= DOUBLE_TAP_TIME) {
			Send(ButtonEventId.DOUBLE_TAP, touchEvent, tapped);
			tapped = null;
		}
		lastTapButton = tapped;
		lastTapTime = Time.time;
	}

	private void Send(ButtonEventId buttonEventId, TouchEvent touchEvent, Button button) {
		Game.GetActivity().OnButtonEventListener(buttonEventId, touchEvent, button);
	}
}
