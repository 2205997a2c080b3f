using UnityEngine;

/// <summary>
/// Perspective camera of the race. Its field of view is set for a 16:9 screen and widened on
/// narrower screens, so the same stretch of track fits across any screen.
/// </summary>
[RequireComponent(typeof(Camera))]
public class StageCamera : iMono {
	public float designFieldOfView = 40f;

	/// <summary>
	/// Keeps the horizontal view of designFieldOfView at 16:9: tan(v/2) scales by 16:9 over the
	/// screen's aspect, e.g. 40 degrees becomes about 51.7 on 4:3. Wider screens keep 40.
	/// </summary>
	public void Setup() {
		float designAspect = ActivityCamera.designResolution.x / ActivityCamera.designResolution.y;
		float aspect = (float)Screen.width / Screen.height;
		float halfTan = Mathf.Tan(designFieldOfView * Mathf.Deg2Rad / 2f) * Mathf.Max(1f, designAspect / aspect);
		camera.fieldOfView = Mathf.Atan(halfTan) * Mathf.Rad2Deg * 2f;
	}
}
