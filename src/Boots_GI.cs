/*
 * Applies the speed boots on fire: it plays the effect, extends the owner's boots timer, and adds
 * extra time with fairy 13. With reforge 1 it also grants slow immunity and ends two active
 * restrictions. The item object is destroyed at once, because everything it does lives in the
 * owner's timers.
 */
using UnityEngine;

public class Boots_GI : GameplayItemBase {
	public Boots_GI() {}

	public override void _OnFire () {
		owner.playerControl.visableObjectControl.PlayEffect_SpeedUpBootsActive(itemData);
		owner.characterData.itemBoots.ExtendTime(itemData.currentLevelSetting.value2, true);
		
		if (owner.currentFairyId == 13) {
			owner.characterData.itemBoots.ExtendTime(owner.currentFairy.value1, false);
		}
		
		if (itemData.isReforge && itemData.reforge == 1) {
			// Slow immunity lasts for the same value2 duration as the boots.
			owner.characterData.slowImmunity.ExtendTime(itemData.currentLevelSetting.value2, true);
			owner.characterData.jumpt2Restrict.Expire();
			// The octopus hit effect only exists while the player is affected, so it is checked
			// before being expired.
			if (owner.playerControl.octopusOnHit != null) {
				owner.playerControl.octopusOnHit.Expire();
			}
		}
		
		DestroyObject(gameObject);
	}
}
