using System;
using UnityEngine;

/// <summary>
/// A widget that takes touches. TouchManager finds it under the finger through its box collider
/// and hands its events to Activity.OnButtonEventListener.
/// </summary>
public class Button : UIComponent {
	/// <summary>
	/// A disabled button is skipped by touches as if it were not there.
	/// </summary>
	public bool isEnable = true;
	/// <summary>
	/// A penetrable button lets the touch go on to the buttons beneath it as well.
	/// </summary>
	public bool isPenetrable = false;
	/// <summary>
	/// Among overlapping buttons the higher order is touched first.
	/// </summary>
	public int order = 0;

	public Action onHover;
	public Action onLeave;

	private BoxCollider _boxCollider;
	public BoxCollider boxCollider {
		get {
			if (_boxCollider == null) {
				_boxCollider = GetComponent<BoxCollider>();
				if (_boxCollider == null) _boxCollider = gameObject.AddComponent<BoxCollider>();
			}
			return _boxCollider;
		}
	}
}
