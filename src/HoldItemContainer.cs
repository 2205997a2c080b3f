using UnityEngine;

/// <summary>
/// Sits in a runner's hand and shows the model of the item the runner currently holds, swapping
/// it when the item changes and removing it when the item is used up.
/// </summary>
public class HoldItemContainer : iMono {
	private PlayerControl playerControl;
	private GameObject holdingPrefab;
	private GameObject model;

	public static HoldItemContainer Create(PlayerControl playerControl, Transform parent) {
		var container = new GameObject("HoldItemContainer").AddComponent<HoldItemContainer>();
		container.transform.parent = parent;
		container.transform.localPosition = Vector3.zero;
		container.transform.localEulerAngles = Vector3.zero;
		container.transform.localScale = Vector3.one;
		container.playerControl = playerControl;
		return container;
	}

	private void Update() {
		if (playerControl == null || playerControl.player == null) return;

		var item = playerControl.player.characterData.currentItem;
		var prefab = (item != null) ? item.holdingItemPrefab : null;
		if (prefab == holdingPrefab) return;

		holdingPrefab = prefab;
		if (model != null) Destroy(model);
		model = (prefab != null) ? Common.InstantiateAt(prefab, transform) : null;
	}
}
