using UnityEngine;
/// <inheritdoc />
public abstract class ScrollBar : iMono {
	/// <summary>
	/// Raises the update event.
	/// </summary>
	/// <param name="offset">Offset.</param>
	/// <param name="size">Size.</param>
	public abstract void OnUpdate(float offset, float size);
	/// <summary>
	/// Setup the specified canvasSize.
	/// </summary>
	/// <param name="canvasSize">Canvas size.</param>
	public abstract void Setup (float canvasSize);
}
