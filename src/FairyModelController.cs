/*
 * Drives a fairy's Animator from its Data.Fairy settings, playing Idle or Unbox at the fairy's
 * idle speed.
 */
using UnityEngine;

public class FairyModelController : iMono {

	public Animator				mainAnimatior;

	Data.Fairy					fairy;

	public Transform			coreJoint_T;

	public void Setup(int modelId){
		
		fairy = new Data.Fairy (modelId);
		mainAnimatior.runtimeAnimatorController = fairy.animatorOverrideController;

		mainAnimatior.Play ("Idle");
		mainAnimatior.speed = fairy.animationIdleSpeed;
	}

	/// <summary>
	/// Uses the fairy stored by Setup, so Setup must run first.
	/// </summary>
	public void PlayUnBoxAnimation(){

		mainAnimatior.runtimeAnimatorController = fairy.animatorOverrideController;
		mainAnimatior.Play ("Unbox");
		mainAnimatior.speed = fairy.animationIdleSpeed;
	}


}
