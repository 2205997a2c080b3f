/*
 * Pago's skill extends speed-up, trap immunity and slow immunity by value3. It turns this object
 * into a trigger shaped like the owner's capsule that follows them and reports each other player
 * it touches once to the item controller. On expiry the rim colour is reset to black and the
 * object is destroyed.
 */
using System;
using UnityEngine;

public class PagoSkill_SI : GameplaySkillBase {

	public UnityEngine.Transform effectContainer_T;
	public CapsuleCollider capsuleCollider;

	bool isFire = false;

	public override void _OnFire(){

		owner.characterData.pagoSpeedUp.ExtendTime(playerSkillData.value3,true);
		owner.characterData.trapImmunity.ExtendTime(playerSkillData.value3,true);
		owner.characterData.slowImmunity.ExtendTime(playerSkillData.value3,true);

		// Adding the owner first keeps the owner's own collider from counting as a hit.
		this.ignoredPlayers.Add(owner);

		this.capsuleCollider.radius = owner.playerControl.physicsControl.capsuleCollider.radius;
		this.capsuleCollider.height = owner.playerControl.physicsControl.capsuleCollider.height;
		this.capsuleCollider.center = owner.playerControl.physicsControl.capsuleCollider.center;

		owner.playerControl.PlayAudio(SfxIds.SKILL_PAGO_ACTIVE);

		effectContainer_T.localPosition = new Vector3(2f,capsuleCollider.height/2f,0);
		GameEffects.LoadEffect(GameEffects.instance.skill_Pago_Active,effectContainer_T);
		isFire = true;
	}

	void Update(){

		if(!isFire)return;
		if(owner.characterData.pagoSpeedUp.isExpired){
			owner.playerControl.visableObjectControl.characterObject.SetRim(new Color(0,0,0));
			GameObject.DestroyObject(gameObject);
		}else{
			var newPosition = owner.playerControl.physicsControl.transform.position;
			this.transform.position = new Vector3(newPosition.x,newPosition.y,newPosition.z);

			// The red rim is reapplied each frame except while invincible is active.
			if(!owner.characterData.invincible.isActivated){
				owner.playerControl.visableObjectControl.characterObject.SetRim(new Color(153/255f,0,0));
			}
		}
	}

	void OnTriggerEnter(Collider otherCollider){
		PlayerPhysicsControl ppc =otherCollider.GetComponent<PlayerPhysicsControl>();
		if(ppc != null){
			CheckOnHit(ppc.playerControl.player);
		}
	}
	void CheckOnHit(Data.Player player){
		// ignoredPlayers makes each player a hit at most once per firing.
		if(!this.ignoredPlayers.Contains(player)){
			this.ignoredPlayers.Add(player);
			Game.GetActivity().playgroundControl.itemController.OnPlayerHitBySkill(player,playerSkillData);
		}
	}

}
