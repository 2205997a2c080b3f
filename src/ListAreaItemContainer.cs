/*
 * Holds at most one pooled view for a list slot; Load links view and data both ways only when
 * empty, and Unload clears both links.
 */
using UnityEngine;

public class ListAreaItemContainer : iMono {
	public BoxCollider boxCollider;
	public ListAreaItemObject listObject;

	public void Load(PrefabID prefabId, ListAreaItemData listData) {
		if (listObject == null) {
			listObject = UIComponentPool.Load<ListAreaItemObject>(prefabId, transform);
			listObject.listData = listData;
			listData.listObject = listObject;
			listObject.Reset();
		}
	}

	public void Unload() {
		if (listObject != null) {
			listObject.Unset();
			listObject.listData.listObject = null;
			listObject.listData = null;
			listObject = null;
		}
	}
}
