/*
 * Shows a player's character model and effects, kept apart from the physics body it follows. Setup
 * loads the model, turns it 90 degrees about y, attaches the held-item container and plays any
 * trail. Update moves the model to the body: the local player snaps, while others are smoothed.
 * FixedUpdate polls character data to start and stop shield, gold shield, boot and footstep
 * effects and to set the invincibility rim. The PlayEffect methods play one-shot hit, jump and
 * item effects. All effects go through LoadAndPlaySelfEffect, which parents them under
 * effectContainer at a per-character height.
 */
using UnityEngine;
using System;

public class PlayerVisableObjectControl : iMono {
	public AudioSource speaker;
	public PlayerControl playerControl;
	[HideInInspector]public Transform gameplayItemContainer_T = null;
	[HideInInspector]public CharacterObject characterObject = null;
	public Transform effectContainer;
	public PlayerFaiyControl faiyControl;

	private GameEffects gameEffects { get { return GameEffects.instance; } }

	private ShieldPS goldSheildPS;
	private ShieldPS shieldPS;
	private GameObject speedUpPS;
	private FootStep footStepController;
	private float damping = 60f;
	/// <summary>
	/// Starts at the 0.15 second footstep interval, so the first running step can fire at once.
	/// </summary>
	private float lastFootStepTime = 0.15f; 
	public void Setup( PlayerControl playerControl ) {
		characterObject = CharacterLoader.Load( playerControl, transform, AnimationType.IN_GAME );
		characterObject.transform.localEulerAngles = new Vector3( 0.0f, 90.0f, 0.0f );
		HoldItemContainer.Create( playerControl, characterObject.characterLower.itemContainer );
		if( GameEffects.instance.characterTrail != null ) {
			LoadAndPlaySelfEffect( GameEffects.instance.characterTrail );
		}
	}

	private void Update() {
		if( characterObject == null ) {
			return;
		}
		if( playerControl.player == null ) {
			return;
		}
		if( playerControl.player.isMe ) {
			transform.position = playerControl.physicsControl.transform.position;
		} else {
			var p0 = transform.position;
			var p1 = playerControl.physicsControl.transform.position;
			// The factor is damping times frame time, capped at 1. At 60 fps it is 1 and the model
			// snaps; at 120 fps it is 0.5 and closes half the gap each frame.
			var Speedcontrol = Mathf.Clamp( damping * Time.deltaTime, 0, 1 );
			p0 = new Vector3( Mathf.Lerp( p0.x, p1.x, Speedcontrol) ,Mathf.Lerp( p0.y, p1.y, Speedcontrol),Mathf.Lerp( p0.z, p1.z, Speedcontrol));
			transform.position = p0;
		}
	}

	private void FixedUpdate() {
		if( characterObject == null ) {
			return;
		}
		if( playerControl.player == null ) {
			return;
		}
		CheckShield();
		CheckInvincible();
		CheckSpeedUp();
		CheckFootStep();
	}
	private void CheckShield() {
		#region
		// The effect handle doubles as state: null means no effect is shown. It is created when
		// the item shield activates and dropped when it expires.
		if( shieldPS == null ) {
			if( playerControl.player.characterData.itemShield.isActivated ) {
				shieldPS = LoadAndPlaySelfEffect<ShieldPS>( gameEffects.shield_Active );
				shieldPS.Activate();
			}
		} else {
			if( playerControl.player.characterData.itemShield.isExpired ) {
				shieldPS.Deactive( true );
				shieldPS = null;
			}
		}
		#endregion

		#region
		// The gold shield follows the isGoldShield flag directly, not an item's activation and
		// expiry.
		if( goldSheildPS == null ) {
			if( playerControl.player.characterData.isGoldShield ) {
				goldSheildPS = LoadAndPlaySelfEffect<ShieldPS>( gameEffects.goldShield_Active );
				goldSheildPS.Activate();
			}
		} else {
			if( playerControl.player.characterData.isGoldShield == false ) {
				goldSheildPS.Deactive( true );
				goldSheildPS = null;
			}
		}
		#endregion
	}

	private void CheckInvincible() {
		if( playerControl.player.characterData.invincible.isActivated ) {
			// The rim colour is rewritten on every fixed step: yellow while invincible, black
			// otherwise.
			characterObject.SetRim( new Color( 1, 0.95f, 0 ) );
		} else {
			characterObject.SetRim( new Color( 0, 0, 0 ) );
		}
	}

	private void CheckSpeedUp() {
		if( speedUpPS == null ) {
			if( playerControl.player.characterData.itemBoots.isActivated ) {
				// Boots with reforge value 1 use their own effect prefab.
				if( playerControl.player.itemDataDict[ItemId.BOOTS].isReforge && playerControl.player.itemDataDict[ItemId.BOOTS].reforge == 1 ) {
					speedUpPS = LoadAndPlaySelfEffect( gameEffects.speedUpBoots_Reforge1_Active );
				} else {
					speedUpPS = LoadAndPlaySelfEffect( gameEffects.speedUpBoots_Active );
				}
			}
		} else {
			if( playerControl.player.characterData.itemBoots.isExpired ) {
				UnityEngine.Object.DestroyObject( speedUpPS );
			}
		}
	}

	private void CheckFootStep(){
		if( footStepController == null ) {
			// Created once, on the first fixed step, at the root rather than body height.
			footStepController = LoadAndPlaySelfEffect<FootStep>( gameEffects.player_Run, true );
		}
		// Fires a footstep every 0.15 seconds while running at a speed ratio of 0.95 or more.
		// Leaving that state resets the timer to 0, so after resuming, the first step waits 0.15
		// seconds.
		if( playerControl.currentActionManagerType == ActionManager.Type.RUNNING && playerControl.player.characterData.speedRatio >= 0.95f ) {
			if( lastFootStepTime >= 0.15f ) {
				lastFootStepTime = 0;
				footStepController.Fire();
			}
			lastFootStepTime += Time.deltaTime;
		} else {
			lastFootStepTime = 0;
		}
	}
	public void PlayEffect_SpeedUpBootsActive( Data.ItemData itemData) {
		playerControl.PlayAudio( SfxIds.ITEM_BOOTS_SPEEDUP );
		if( itemData.isReforge && itemData.reforge == 1 ) {
			LoadAndPlaySelfEffect( gameEffects.speedUpBoots_Reforge1_Fire, true );
		} else {
			LoadAndPlaySelfEffect( gameEffects.speedUpBoots_Fire, true );
		}
	}
	public void PlayEffect_ShieldBlocked() {
		playerControl.PlayAudio( SfxIds.ITEM_SHIELD_BLOCK );
		LoadAndPlaySelfEffect( gameEffects.shield_Blocked );
	}
	public void PlayEffect_HitByArrow() {
		playerControl.PlayAudio( SfxIds.ITEM_MAGICARROW_HIT );
		LoadAndPlaySelfEffect( gameEffects.magicArrow_Hit );
	}
	public void PlayEffect_HitByAxe() {
		playerControl.PlayAudio( SfxIds.ITEM_AXE_HIT );
		LoadAndPlaySelfEffect( gameEffects.axe_Hit );
	}
	public void PlayEffect_HitByBomb() {
		// No sound here, unlike the fire spitter hit that uses the same burn effect.
		LoadAndPlaySelfEffect( gameEffects.hit_Burn );
	}
	public void PlayEffect_HitByFireSpitter() {
		playerControl.PlayAudio( SfxIds.ITEM_FIRESPITTER_HIT );
		LoadAndPlaySelfEffect( gameEffects.hit_Burn );
	}
	public void PlayEffect_HitByFireSpitterReforge01() {
		playerControl.PlayAudio( SfxIds.ITEM_FIRESPITTER_HIT );
		LoadAndPlaySelfEffect( gameEffects.finalMissile_Hit );
	}
	public void PlayEffect_HitByLighten(Data.ItemData itemData) {
		if( itemData.isReforge && itemData.reforge == 1 ) {
			LoadAndPlaySelfEffect( gameEffects.Lightning_Reforge1_Hit );
		} else {
			LoadAndPlaySelfEffect( gameEffects.Lightning_Hit );
		}

	}
	public void PlayEffect_FireByLighten() {
		LoadAndPlaySelfEffect( gameEffects.Lightning_Fire, true );
	}
	public void PlayEffect_HitByManEatingFlower() {
		playerControl.PlayAudio( SfxIds.ITEM_FLOWER_HIT );
		LoadAndPlaySelfEffect( gameEffects.manEatingFlower_Hit, true );
	}
	public void PlayEffect_HitByRocket() {
		LoadAndPlaySelfEffect( gameEffects.hit_Burn );
	}
	public void PlayEffect_HitByFinalMissile() {
		LoadAndPlaySelfEffect( gameEffects.finalMissile_Hit );
	}
	public void PlayEffect_OctopusFire() {

		// These heights place the octopus above the head: 4 for DESMOND and LIZ, 3.5 for KAPU, 4.5
		// for PAGO, and 0 for any other character. They override the height set by
		// LoadAndPlaySelfEffect.
		float height = 0;
		switch( playerControl.player.currentCharacter.characterId ) {
			case CharacterId.DESMOND:
				height = 4;
				break;
			case CharacterId.LIZ:
				height = 4;
				break;
			case CharacterId.KAPU:
				height = 3.5f;
				break;
			case CharacterId.PAGO:
				height = 4.5f;
				break;
		}
		var effect = LoadAndPlaySelfEffect<Effect_OctopusUp>( gameEffects.octopus_Up );
		effect.transform.localPosition = new Vector3( 0,height,0 );
		effect.Fire( playerControl.player );
	}
	public void PlayEffect_OctopusRecieve() {

		// Same heights as PlayEffect_OctopusFire.
		float height = 0;
		switch( playerControl.player.currentCharacter.characterId ) {
			case CharacterId.DESMOND:
				height = 4;
				break;
			case CharacterId.LIZ:
				height = 4;
				break;
			case CharacterId.KAPU:
				height = 3.5f;
				break;
			case CharacterId.PAGO:
				height = 4.5f;
				break;
		}
		var effect = LoadAndPlaySelfEffect<Effect_OctopusDown>( gameEffects.octopus_Down );
		effect.transform.localPosition = new Vector3( 0,height,0 );
		effect.Fire( playerControl.player );
	}
	public void PlayEffect_Jump( bool isSecond = false ) {
		if( !isSecond ) {
			// The jump sound plays only for the local player; the visual effect plays for
			// everyone.
			if( playerControl.player.isMe ) {
				playerControl.PlayAudio( SfxIds.FX_JUMP_01 );
			}
			LoadAndPlaySelfEffect( gameEffects.player_Jump1, true );
		} else {
			if( playerControl.player.isMe ) {
				playerControl.PlayAudio( SfxIds.FX_JUMP_02 );
			}
			LoadAndPlaySelfEffect( gameEffects.player_Jump2, true );
		}
	}
	public void PlayEffect_Land() {
		if( playerControl.player.isMe ) {
			playerControl.PlayAudio( SfxIds.FX_LAND_01 );
		}
		LoadAndPlaySelfEffect( gameEffects.player_Landing, true );
	}
	public void PlayEffect_Dive() {
		LoadAndPlaySelfEffect( gameEffects.player_Dive, true );
	}
	public void PlayEffect_ItemRollCompleted() {
		LoadAndPlaySelfEffect( gameEffects.player_ItemGet );
	}

	/// <summary>
	/// Loads the prefab under effectContainer and returns its component T. Non-root effects sit at
	/// body height: 1.2 for DESMOND, 1.1 for LIZ, 0.8 for KAPU, 1.4 for PAGO, and 0 for others, the
	/// same as a root effect.
	/// </summary>
	private T LoadAndPlaySelfEffect<T>( GameObject prefab, bool rootEffect = false ) where T : Component{
		var effect = GameEffects.LoadEffect<T>( prefab, effectContainer, false );
		float height = 0;

		switch( playerControl.player.currentCharacter.characterId ) {
			case CharacterId.DESMOND:
				height = 1.2f;
				break;
			case CharacterId.LIZ:
				height = 1.1f;
				break;
			case CharacterId.KAPU:
				height = .8f;
				break;
			case CharacterId.PAGO:
				height = 1.4f;
				break;
		}
		effect.transform.localPosition = rootEffect ? Vector3.zero : new Vector3( 0, height, 0 );
		return effect;
	}

	/// <summary>
	/// Fetches the Transform, which every GameObject has, and returns its GameObject.
	/// </summary>
	private GameObject LoadAndPlaySelfEffect( GameObject prefab, bool rootEffect = false) {
		return LoadAndPlaySelfEffect<Transform>( prefab, rootEffect ).gameObject;
	}

}
