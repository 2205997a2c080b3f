using UnityEngine;

/// <summary>
/// The camera behind every layer, drawing the backgrounds whose canvases BackgroundController puts
/// 2900 and 2950 units in front of it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class BaseCamera : iMono {
	/// <summary>
	/// Reaches past the farther background canvas.
	/// </summary>
	public void Setup() {
		camera.farClipPlane = 3000f;
	}
}
