using UnityEngine;

/// <summary>
/// A gem on the track. Only the local runner picks gems up, so once taken it is gone for this
/// client.
/// </summary>
public class StageColliderObject_Gem : StageColliderObject {
	public void Collided() {
		GameEffects.LoadEffect(GameEffects.instance.player_JewelleryGet, transform.parent).transform.localPosition = transform.localPosition;
		gameObject.SetActive(false);
	}
}
