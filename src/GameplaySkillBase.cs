/*
 * Shared entry point for character skills: OnFire stores the skill data, clears ignoredPlayers,
 * mutes child audio per the player's setting and then calls the subclass _OnFire.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

public abstract class GameplaySkillBase : iMono {


	protected Data.PlayerSkillData playerSkillData;
	public void OnFire(Data.PlayerSkillData playerSkillData){
		this.playerSkillData = playerSkillData;
		this.ignoredPlayers = new List<Data.Player>();

		Common.GetAllChilds<AudioSource>(this.gameObject,true).ForEach(delegate(AudioSource audioSource) {
			audioSource.mute = !PPs.baseData.playerSetting_IsAudioOn;
		});

		_OnFire();
	}
	public abstract void _OnFire();


	/// <summary>
	/// Reads playerSkillData, so it is only usable after OnFire.
	/// </summary>
	protected Data.Player owner{
		get{ return playerSkillData.player; }
	}
	protected Data.Match match{
		get{ return Data.Match.GetCurrentMatch(); }
	}


	protected List<Data.Player> ignoredPlayers = new List<Data.Player>();


}
