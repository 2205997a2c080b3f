/*
 * A slow cloud laid by Kapu's skill: Setup plays sound and particles and removes it after 2
 * seconds. While any other player's physics collider stays inside it, that player is slowed.
 */
using UnityEngine;

public class KapuSlowTrap : iMono {

	public Data.Player owner;

	private ParticleSystem ps;
	public void Setup(Data.Player owner){
		this.owner = owner;
		owner.playerControl.PlayAudio(SfxIds.SKILL_KAPU_CLOUD);
		ps = GameEffects.LoadEffect<ParticleSystem>(GameEffects.instance.skill_Kapu_Trap,this.transform);
		Common.RunDelayAction(delegate() {
			if(this.gameObject == null)return;
			ps.Stop();
			GameObject.DestroyObject(gameObject);
		},2.0f);
	}

	public void OnTriggerStay(Collider collider){
		if(owner == null)return;
		var ppc = collider.GetComponent<PlayerPhysicsControl>();
		if(ppc != null){
			if(ppc.playerControl.player.searchKey != owner.searchKey){
				ppc.playerControl.StayInKapuSlow(this);
			}
		}
	}
}
