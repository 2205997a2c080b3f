/*
 * Forwards any player entering the missile's trigger to FinalMissile_GI.OnHitPlayer, which decides
 * whether the hit counts.
 */
using UnityEngine;

public class FinalMissile_Detection : iMono {
	
	public FinalMissile_GI gi;
	
	void OnTriggerEnter(Collider otherCollider) {
		PlayerPhysicsControl playerPhysicsControl = otherCollider.GetComponent<PlayerPhysicsControl>();
		if (playerPhysicsControl != null) {
			gi.OnHitPlayer(playerPhysicsControl.playerControl.player);
		}
	}
}
