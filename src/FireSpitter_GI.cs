/*
 * Flame breath attached to the owner: firing extends the owner's fireSpitter timer, with extra
 * time from fairy 10. Each frame the flame follows the player until the timer expires, then it
 * destroys itself. Detection colliders report players through CheckOnHit, which counts each player
 * once per firing. The owner is pre-ignored.
 */
using UnityEngine;

public class FireSpitter_GI : GameplayItemBase {
	/// <summary>
	/// Set by _OnFire. Until then, Update does nothing.
	/// </summary>
	public bool isFire;
	public Transform detectionColliderContainer_T;
	public Transform effectContainer_T;
		
	public override void _OnFire() {
		owner.characterData.fireSpitter.ExtendTime(itemData.currentLevelSetting.value2, true);
		if (owner.currentFairyId == 10) {
			owner.characterData.fireSpitter.ExtendTime(owner.currentFairy.value1, false);
		}

		ignoredPlayers.Add(owner);
		isFire = true;
		if (itemData.isReforge && itemData.reforge == 1) {
			GameEffects.LoadEffect(GameEffects.instance.fireSpitter_Reforge1_Fire, effectContainer_T, false);
			detectionColliderContainer_T.localScale = new Vector3(1f, 1f, 1f);
		} else {
			GameEffects.LoadEffect(GameEffects.instance.fireSpitter_Fire, effectContainer_T, false);
			// Without reforge, the detection area is halved along x.
			detectionColliderContainer_T.localScale = new Vector3(0.5f, 1f, 1f);
		}
	}

	void Update() {
		if (!isFire) {
			return;
		}
		
		if (owner.characterData.fireSpitter.isExpired) {
			DestroyObject(gameObject);
			return;
		}

		Vector3 playerPosition = owner.playerControl.physicsControl.transform.position;
		// Kept 1.5 units in front of and 1 unit above the owner.
		transform.position = new Vector3(playerPosition.x + 1.5f, playerPosition.y + 1f, playerPosition.z);
	}

	public void CheckOnHit(Data.Player player) {
		// The ignore list limits each player to one hit, however long they stay in the flame.
		if (!ignoredPlayers.Contains(player)) {
			ignoredPlayers.Add(player);
			Game.GetActivity().playgroundControl.itemController.OnPlayerHitByItem(player, itemData);
		}
	}
}
