using UnityEngine;

/// <summary>
/// An item box. It breaks when the local runner takes an item from it and is back respawnTime
/// seconds later.
/// </summary>
public class StageColliderObject_TheBox : StageColliderObject {
	public float respawnTime = 3f;

	public void Collided() {
		GameEffects.LoadEffect(GameEffects.instance.itemBox_Collided, transform.parent).transform.localPosition = transform.localPosition;
		gameObject.SetActive(false);
		Common.RunDelayAction(() => {
			if (gameObject == null) {
				return;
			}
			gameObject.SetActive(true);
		}, respawnTime);
	}
}
