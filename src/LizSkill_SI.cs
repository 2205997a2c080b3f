/*
 * Liz's skill extends the owner's lizShield by value3 and shows a shield effect that follows the
 * owner until the shield expires.
 */
using UnityEngine;

public class LizSkill_SI : GameplaySkillBase {

	public UnityEngine.Transform mainJoint_T;

	bool isFire = false;

	public override void _OnFire(){

		// When the shield is already on, only its time is extended and this object is destroyed at
		// once; the earlier instance keeps following the owner until the shared shield expires.
		if(owner.characterData.lizShield.isActivated){

			owner.playerControl.PlayAudio(SfxIds.SKILL_LIZ_ACTIVE);
			owner.characterData.lizShield.ExtendTime(playerSkillData.value3,true);
			GameObject.DestroyObject(gameObject);
		}else{

			owner.playerControl.PlayAudio(SfxIds.SKILL_LIZ_ACTIVE);
			owner.characterData.lizShield.ExtendTime(playerSkillData.value3,true);

			float yOffset = 0;
			// Joint height is picked per character; an unlisted one gets 0.
			switch(owner.currentCharacter.characterId){
			case CharacterId.DESMOND: yOffset = 1.2f; break;
			case CharacterId.LIZ: yOffset = 1.1f; break;
			case CharacterId.KAPU: yOffset = 0.8f; break;
			case CharacterId.PAGO: yOffset = 1.4f; break;
			}
			mainJoint_T.localPosition = new Vector3(0,yOffset,0);
			GameEffects.LoadEffect(GameEffects.instance.skill_Liz_Active,mainJoint_T);
			isFire = true;
		}

	}

	void Update(){

		if(!isFire)return;
		if(owner.characterData.lizShield.isExpired){
			GameObject.DestroyObject(gameObject);
		}else{
			var newPosition = new Vector3(owner.playerControl.physicsControl.transform.position.x,owner.playerControl.physicsControl.transform.position.y,owner.playerControl.physicsControl.transform.position.z);
			this.transform.position = newPosition;
		}
	}

}
