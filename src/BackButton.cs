using System;
using UnityEngine;

/// <summary>
/// The arrow at the left of a view header. It slides in from the left while fading in, and is not
/// tappable until shown.
/// </summary>
public class BackButton : Button {
	public tk2dSprite arrowSprite;
	private Color color = Color.white;

	/// <summary>
	/// The touch area is a 100-unit square centred on the arrow.
	/// </summary>
	public static BackButton Create(Transform parent, Color color, int drawOrder, DrawLayerIds layer) {
		var result = UIComponentPool.Load<BackButton>(PrefabID.BackButton_Prefab, parent);
		result.color = color;
		result.arrowSprite.renderer.sortingLayerID = (int)layer;
		result.arrowSprite.SortingOrder = drawOrder;
		result.boxCollider.size = new Vector3(100f, 100f, 0f);
		result.boxCollider.center = Vector3.zero;
		result.isEnable = false;
		result.ForceOut();
		return result;
	}

	public void Show(Action onShown) {
		WalkIn(() => {
			isEnable = true;
			if (onShown != null) onShown();
		}, 0.3f);
	}

	/// <summary>
	/// Walks out at once untappable; with destroy the object is removed when the walk-out ends,
	/// otherwise it goes back to the pool.
	/// </summary>
	public void Dismiss(bool destroy) {
		isEnable = false;
		iTween.Stop(gameObject);
		WalkOut(() => {
			if (destroy) {
				Destroy(gameObject);
			} else {
				Unset();
			}
		}, 0.2f);
	}

	public override void OnWalkInOut(float offset) {
		arrowSprite.transform.localPosition = new Vector3(Easing.EaseOutCubic(-60f, 0f, offset), 0f, 0f);
		arrowSprite.color = new Color(color.r, color.g, color.b, color.a * offset);
	}
}
