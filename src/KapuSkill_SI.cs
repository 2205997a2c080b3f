/*
 * Kapu's skill extends the owner's kapuSpeedUp by value3. While the speed-up lasts, the object
 * follows the owner and drops a KapuSlowTrap on the stage after each 2.5 units of distance
 * travelled. It destroys itself once the speed-up expires.
 */
using UnityEngine;

public class KapuSkill_SI : GameplaySkillBase {

	public UnityEngine.Transform mainJoint_T;

	bool isFire = false;
	float yOffset = 0;

	public GameObject kapuSlowTrap_Prefab;
	private Vector3 lastPosition = Vector3.zero;
	/// <summary>
	/// Starting at 999 makes the first Update drop a trap straight away.
	/// </summary>
	private float movedOffset = 999;
	private float createInterval = 2.5f;

	public override void _OnFire(){

		switch(owner.currentCharacter.characterId){
		case CharacterId.DESMOND: yOffset = 3.5f; break;
		case CharacterId.LIZ: yOffset = 3.5f; break;
		case CharacterId.KAPU: yOffset = 3f; break;
		case CharacterId.PAGO: yOffset = 4f; break;
		}

		owner.characterData.kapuSpeedUp.ExtendTime(playerSkillData.value3,true);

		lastPosition = new Vector3(owner.playerControl.physicsControl.transform.position.x,owner.playerControl.physicsControl.transform.position.y,owner.playerControl.physicsControl.transform.position.z);
		isFire = true;

		owner.playerControl.PlayAudio(SfxIds.SKILL_KAPU_ACTIVE);
		GameEffects.LoadEffect(GameEffects.instance.skill_Kapu_Active,mainJoint_T);
	}

	void Update(){

		if(!isFire)return;
		if(owner.characterData.kapuSpeedUp.isExpired){
			GameObject.DestroyObject(gameObject);
		}else{
			var newPosition = new Vector3(owner.playerControl.physicsControl.transform.position.x,owner.playerControl.physicsControl.transform.position.y,owner.playerControl.physicsControl.transform.position.z);
			this.transform.position = new Vector3(newPosition.x,newPosition.y+yOffset,newPosition.z);

			// Distance is summed per frame: moving 0.5 units a frame reaches 2.5 after five
			// frames, then the count restarts from 0.
			movedOffset += Vector3.Distance(newPosition,lastPosition);
			lastPosition = new Vector3(newPosition.x,newPosition.y,newPosition.z);
			if(movedOffset >= createInterval){
				movedOffset = 0;
				KapuSlowTrap slowTrap = Common.InstantiateAt<KapuSlowTrap>(kapuSlowTrap_Prefab,Game.GetActivity().playgroundControl.stage.transform);
				// The trap goes at the owner's position, without the yOffset lift used for this
				// object.
				slowTrap.transform.position = lastPosition;
				slowTrap.Setup(owner);
			}
		}
	}

}
