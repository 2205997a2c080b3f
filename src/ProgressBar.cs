/*
 * Draws a fill bar whose width is a 0–1 fraction of the maximum width, never narrower than the
 * minimum width. The bar's sprite is hidden for values up to 0.009.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	public tk2dSlicedSprite sprite;

	public float maxSize = 100;
	public float minSize;
	public float height;

	private float _current;
	
	public float _minSize {
		get {return Mathf.Max(minSize, 0);}
	}

	public float _maxSize {
		get {return Mathf.Max(_minSize, maxSize);}
	}

	public float _height {
		get {return Mathf.Abs(height);}
	}

	/// <summary>
	/// E.g. max 100 and min 10: 0.05 gives 10, 0.5 gives 50, and 1.5 is clamped to 100.
	/// </summary>
	public float _width {
		get {
			float current = Mathf.Clamp(_current, 0f, 1f);
			float width = _maxSize * current;
			if (width <= _minSize) width = _minSize;
			return width;
		}
	}

	private void Awake() {
		Refresh(0f);
	}

	public void Refresh(float current) {
		_current = current;
		
		// Very small values hide the bar instead of drawing it at the minimum width.
		if (_current <= 0.009f) {
			sprite.gameObject.SetActive(false);
		} else {
			sprite.gameObject.SetActive(true);
			sprite.dimensions = new Vector2(_width, _height);
		}
	}
}
