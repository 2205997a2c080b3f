using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Items and skills in the race. The client driving a runner (its own, or the master for AI)
/// sends the fire as a player event; every client that receives it waits for the shared fire time
/// and launches the item's or skill's object. A hit is told by the client driving the runner hit,
/// and every client then applies it.
/// </summary>
public class GameplayItemController : iMono {

	private Data.Match match { get { return Data.Match.GetCurrentMatch(); } }

	private bool IsDrivenHere(Data.Player player) {
		return player.isMe || (player.isAI && MultiplayController.isMaster);
	}

	#region Fire
	/// <summary>
	/// Sends the runner's current item as fired. Rockets aim at the runner just ahead and final
	/// missiles at the leader (param1, a search key). The local runner lets go of the item at once;
	/// the others do when the event comes back.
	/// </summary>
	public void RpcPlayerFireItem(Data.Player player) {
		Data.UserItemData item = player.characterData.currentItem;
		if (item == null || item.isUsed) {
			return;
		}
		item.isUsed = true;
		Data.PlayerItemData itemData = new Data.PlayerItemData(match, player);
		List<Data.Player> playersFaster = player.playerControl.physicsControl.playersFaster;
		if (playersFaster.Count > 0) {
			if (itemData.type == ItemType.Rocket) {
				itemData.param1 = playersFaster[playersFaster.Count - 1].searchKey.ToString();
			} else if (itemData.type == ItemType.FinalMissile) {
				itemData.param1 = playersFaster[0].searchKey.ToString();
			}
		}
		if (player.isMe) {
			player.playerControl.visableObjectControl.characterObject.PlayFireItemAnimation(itemData);
			player.characterData.RemoveItem(false);
		}
		EventPackage eventPackage = new EventPackage(player, EventPackageType.ITEM_FIRE);
		eventPackage.playerItemData = itemData;
		match.gamePlayHandler.RpcFullPlayerEvent(eventPackage);
	}

	/// <summary>
	/// Desmond's skill takes the item of the nearest runner ahead that holds one (param1 its
	/// search key, param2 the item id).
	/// </summary>
	public void RpcPlayerUseSkill(Data.Player player) {
		Data.PlayerSkillData skillData = new Data.PlayerSkillData(match, player);
		if (player.currentCharacter.characterId == CharacterId.DESMOND) {
			Data.Player target = player.playerControl.physicsControl.playersFaster.FindLast(p => p.characterData.haveItem);
			if (target != null) {
				skillData.param1 = target.searchKey.ToString();
				skillData.param2 = target.characterData.currentItem.itemId.ToString();
			}
		}
		player.characterData.ReleaseMp();
		EventPackage eventPackage = new EventPackage(player, EventPackageType.CHARACTER_SKILL);
		eventPackage.playerSkillData = skillData;
		match.gamePlayHandler.RpcFullPlayerEvent(eventPackage);
	}

	/// <summary>
	/// On every client, at the fire time. Items without an object strike at once: the octopus and
	/// the lightning every runner ahead of the owner, the magic arrow the runner just ahead.
	/// </summary>
	public void PlayerFireItem(Data.PlayerItemData itemData) {
		StartCoroutine(AtFireTime(itemData.fireTime, () => {
			Data.Player owner = itemData.owner;
			if (owner == null || owner.playerControl == null) {
				return;
			}
			itemData.isFired = true;
			if (itemData.fireItemPrefab != null) {
				Common.InstantiateAt<GameplayItemBase>(itemData.fireItemPrefab, Game.GetActivity().playgroundControl.stage.transform).OnFire(itemData);
				return;
			}
			List<Data.Player> targets = new List<Data.Player>(owner.playerControl.physicsControl.playersFaster);
			switch (itemData.type) {
			case ItemType.Octopus:
				owner.playerControl.visableObjectControl.PlayEffect_OctopusFire();
				break;
			case ItemType.Lightning:
				owner.playerControl.visableObjectControl.PlayEffect_FireByLighten();
				break;
			case ItemType.MagicArrow:
				targets = targets.GetRange(Mathf.Max(0, targets.Count - 1), Mathf.Min(1, targets.Count));
				break;
			default:
				targets.Clear();
				break;
			}
			targets.ForEach(target => OnPlayerHitByItem(target, itemData));
		}));
	}

	public void PlayerUseSkill(Data.PlayerSkillData skillData) {
		StartCoroutine(AtFireTime(skillData.fireTime, () => {
			if (skillData.player.playerControl == null || skillData.firePrefab == null) {
				return;
			}
			skillData.isFired = true;
			Common.InstantiateAt<GameplaySkillBase>(skillData.firePrefab, Game.GetActivity().playgroundControl.stage.transform).OnFire(skillData);
		}));
	}

	private IEnumerator AtFireTime(double fireTime, Action fire) {
		while (PhotonNetwork.time <= fireTime) {
			yield return null;
		}
		fire();
	}
	#endregion

	#region Hit
	/// <summary>
	/// Called wherever an item meets a runner; only the client driving that runner tells the hit,
	/// with the runner's position, so it is applied once on every client.
	/// </summary>
	public void OnPlayerHitByItem(Data.Player player, Data.PlayerItemData itemData) {
		if (!IsDrivenHere(player)) {
			return;
		}
		EventPackage eventPackage = new EventPackage(player, EventPackageType.ONHIT_ITEM);
		eventPackage.playerItemData = itemData;
		match.gamePlayHandler.RpcFullPlayerEvent(eventPackage);
	}

	public void OnPlayerHitBySkill(Data.Player player, Data.PlayerSkillData skillData) {
		if (!IsDrivenHere(player)) {
			return;
		}
		EventPackage eventPackage = new EventPackage(player, EventPackageType.ONHIT_SKILL);
		eventPackage.playerSkillData = skillData;
		match.gamePlayHandler.RpcFullPlayerEvent(eventPackage);
	}

	/// <summary>
	/// Explosions knock the runner back, other items knock it down, each for the item's stun time;
	/// the octopus inks the local runner's screen instead.
	/// </summary>
	public void OnPlayerAfterHitByItem(Data.Player player, Data.PlayerItemData itemData) {
		if (!IsBlocked(player)) {
			PlayerVisableObjectControl visable = player.playerControl.visableObjectControl;
			ActionManager.Type knock = ActionManager.Type.KNOCK_DOWN;
			switch (itemData.type) {
			case ItemType.MagicArrow: visable.PlayEffect_HitByArrow(); break;
			case ItemType.BattleAxe: visable.PlayEffect_HitByAxe(); break;
			case ItemType.Lightning: visable.PlayEffect_HitByLighten(itemData); break;
			case ItemType.ManEatingFlower: visable.PlayEffect_HitByManEatingFlower(); break;
			case ItemType.Bomb: visable.PlayEffect_HitByBomb(); knock = ActionManager.Type.KNOCK_BACK; break;
			case ItemType.Rocket: visable.PlayEffect_HitByRocket(); knock = ActionManager.Type.KNOCK_BACK; break;
			case ItemType.FinalMissile: visable.PlayEffect_HitByFinalMissile(); knock = ActionManager.Type.KNOCK_BACK; break;
			case ItemType.Octopus: visable.PlayEffect_OctopusRecieve(); knock = ActionManager.Type.NONE; break;
			}
			player.playerControl.AffectedByOctopus(itemData);
			player.playerControl.SetActionManage(knock, itemData.GetStunDuration(player));
		}
		if (match.gameplayInterface != null) {
			match.gameplayInterface.AddAnnouncerEvent(itemData, player);
			match.gameplayInterface.AddMiniMapEvent(player, MiniMapEvent.HIT_BY_ITEM);
		}
	}

	public void OnPlayerAfterHitBySkill(Data.Player player, Data.PlayerSkillData skillData) {
		if (!IsBlocked(player)) {
			player.playerControl.SetActionManage(ActionManager.Type.KNOCK_DOWN, skillData.GetStunDuration(player));
		}
		if (match.gameplayInterface != null) {
			match.gameplayInterface.AddMiniMapEvent(player, MiniMapEvent.HIT_BY_ITEM);
		}
	}

	/// <summary>
	/// Shields take the hit. The gold shield, checked first, is used up by it.
	/// </summary>
	private bool IsBlocked(Data.Player player) {
		if (player.characterData.canPlayerHitByItem) {
			return false;
		}
		player.characterData.isGoldShield = false;
		player.playerControl.visableObjectControl.PlayEffect_ShieldBlocked();
		return true;
	}
	#endregion
}
