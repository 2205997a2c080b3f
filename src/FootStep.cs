/*
 * Emits a single footstep particle each time Fire is called. It does nothing when no particle
 * system is assigned.
 */
using UnityEngine;

public class FootStep : iMono {
	
	public ParticleSystem footStepPS;

	public void Fire() {
		if (footStepPS == null) {
			return;
		}
		footStepPS.Emit(1);
	}
}
