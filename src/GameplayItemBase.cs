/*
 * Base for every gameplay item. OnFire stores the item data, resets the list of players already
 * hit, mutes or unmutes the item's audio sources from the audio setting, then runs the item's own
 * _OnFire. owner and match are read through itemData and the current match, so subclasses can use
 * them only after OnFire has set itemData.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class GameplayItemBase : iMono {

	protected bool isBusy;
	protected List<Data.Player> ignoredPlayers = new List<Data.Player>();
	protected Data.PlayerItemData itemData;

	protected Data.Player owner {
		get {
			return itemData.owner;
		}
	}

	protected Data.Match match {
		get {
			return Data.Match.GetCurrentMatch();
		}
	}

	public abstract void _OnFire();
	public void OnFire(Data.PlayerItemData playerItemData) {
		itemData = playerItemData;
		// A fresh list on every fire means hits from a previous firing do not carry over.
		ignoredPlayers = new List<Data.Player>();
		Common.GetAllChilds<AudioSource>(gameObject, true).ForEach((audioSource) => {
			audioSource.mute = !PPs.baseData.playerSetting_IsAudioOn;
		});
		_OnFire();
	}
}
