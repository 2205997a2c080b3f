/*
 * Fires one or two battle axes from the owner's hand and forwards their player hits to the item
 * controller. The spawn point depends on the character. With reforge 1, a faster second axe
 * follows after 0.15 s. Each BattleAxe_Detection calls back into OnHitPlayer on trigger contact.
 */
using UnityEngine;

public class BattleAxe_GI : GameplayItemBase {
	public BattleAxe_Detection axe1;
	public BattleAxe_Detection axe2;

	public override void _OnFire() {
		Vector3 firePosition = itemData.GetFirePosition();
		// Every listed character is moved 1 unit forward and raised by a height that depends on
		// the character. Any other character id keeps the unmodified fire position.
		switch (owner.currentCharacter.characterId) {
        case CharacterId.DESMOND:
			firePosition = new Vector3(firePosition.x + 1f, firePosition.y + 1.5f, firePosition.z);
			break;
		case CharacterId.LIZ:
			firePosition = new Vector3(firePosition.x + 1f, firePosition.y + 1.5f, firePosition.z);
			break;
		case CharacterId.KAPU:
			firePosition = new Vector3(firePosition.x + 1f, firePosition.y + 1f, firePosition.z);
			break;
		case CharacterId.PAGO:
			firePosition = new Vector3(firePosition.x + 1f, firePosition.y + 2.5f, firePosition.z);
			break;
		}
		transform.localPosition = firePosition;
		axe1.SetActive(true);
		axe1.Fire(15f, 15f);
		if (itemData.isReforge && itemData.reforge == 1) {
			Common.RunDelayAction(() => {
				// Guards against the item being destroyed during the 0.15 s delay.
				if (gameObject == null) {
					return;
				}
				axe2.SetActive(true);
				axe2.Fire(20f , 20f);
			}, 0.15f);
		} else {
			// Without reforge, the unused second axe is removed straight away.
			DestroyObject(axe2);
		}
	}

	public void OnHitPlayer(Data.Player onHitPlayer) {
		// The owner is skipped by comparing search keys. No ignore list is kept here, so every
		// OnTriggerEnter from either axe reports the player again.
		if (onHitPlayer.searchKey != owner.searchKey) {
			Game.GetActivity().playgroundControl.itemController.OnPlayerHitByItem(onHitPlayer, itemData);
		}
	}
}
