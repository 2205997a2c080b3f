using UnityEngine;

/// <summary>
/// Orthographic camera for a UI layer. The UI is laid out on a canvas of at least 1280x720 units
/// that covers the screen: a screen taller than 16:9 gets extra height, a wider one extra width.
/// Layers under the camera are scaled by ratio, the screen pixels per canvas unit.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ActivityCamera : iMono {
	public static readonly Vector2 designResolution = new Vector2(1280f, 720f);

	public float ratio { get; private set; }
	/// <summary>
	/// The screen in canvas units, e.g. 1280x960 for a 4:3 screen of any pixel size.
	/// </summary>
	public Vector2 calculatedResoultion { get; private set; }
	/// <summary>
	/// calculatedResoultion rounded up to whole units, so full-screen parts leave no gap.
	/// </summary>
	public Vector2 canvasResolution { get; private set; }

	/// <summary>
	/// Height beyond the design's 720, e.g. 240 on a 4:3 screen and 0 on 16:9 or wider.
	/// </summary>
	public float extendedHeight {
		get { return canvasResolution.y - designResolution.y; }
	}

	/// <summary>
	/// A 1920x1080 screen gives ratio 1.5 and a 1280x720 canvas; 1024x768 gives 0.8 and 1280x960.
	/// </summary>
	public void Setup() {
		ratio = Mathf.Min(Screen.width / designResolution.x, Screen.height / designResolution.y);
		calculatedResoultion = new Vector2(Screen.width / ratio, Screen.height / ratio);
		canvasResolution = new Vector2(Mathf.Ceil(calculatedResoultion.x), Mathf.Ceil(calculatedResoultion.y));

		// One world unit per screen pixel, so a layer scaled by ratio shows the canvas 1:1.
		camera.orthographic = true;
		camera.orthographicSize = Screen.height / 2f;
	}
}
