/*
 * Shield item that acts at once: it extends the owner's shield timer (plus trap immunity at
 * reforge level 1), adds fairy 16's value1 when that fairy is equipped, then destroys itself,
 * leaving the effect in those timers.
 */
using UnityEngine;

public class Shield_GI : GameplayItemBase {

    public override void _OnFire() {
        owner.playerControl.PlayAudio(SfxIds.ITEM_SHIELD_ACTIVE);

        owner.characterData.itemShield.ExtendTime(itemData.currentLevelSetting.value2, true);
        if (itemData.isReforge && itemData.reforge == 1) {
            owner.characterData.trapImmunity.ExtendTime(itemData.currentLevelSetting.value2, true);
        }
        

        if (owner.currentFairyId == 16) {
            owner.characterData.itemShield.ExtendTime(owner.currentFairy.value1, false);
            if (itemData.isReforge && itemData.reforge == 1) {
                owner.characterData.trapImmunity.ExtendTime(owner.currentFairy.value1, false);
            }
        }
        DestroyObject(gameObject);
    }
}
