using UnityEngine;

/// <summary>
/// The camera behind every layer, drawing the backgrounds whose canvases BackgroundController puts
/// 2900 and 2950 units in front of it.
/// </summary>
public class BaseCamera : iMono {
	private Camera _camera;
	public new Camera camera {
		get {
			if (_camera == null) {
				_camera = GetComponent<Camera>();
				if (_camera == null) _camera = gameObject.AddComponent<Camera>();
			}
			return _camera;
		}
	}

	/// <summary>
	/// Reaches past the farther background canvas.
	/// </summary>
	public void Setup() {
		camera.farClipPlane = 3000f;
	}
}
