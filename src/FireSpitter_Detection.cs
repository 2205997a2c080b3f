/*
 * Forwards players touching the flame's trigger to FireSpitter_GI.CheckOnHit, which limits each
 * player to one hit.
 */
using UnityEngine;

public class FireSpitter_Detection : iMono {
	
	public FireSpitter_GI gi;

	void OnTriggerEnter(Collider otherCollider) {
		PlayerPhysicsControl playerPhysicsControl = otherCollider.GetComponent<PlayerPhysicsControl>();
		if (playerPhysicsControl != null) {
			gi.CheckOnHit(playerPhysicsControl.playerControl.player);
		}
	}

	/// <summary>
	/// Stay also reports, so a player already inside the flame when it appears or grows is still
	/// caught.
	/// </summary>
	void OnTriggerStay(Collider otherCollider) {
		PlayerPhysicsControl playerPhysicsControl = otherCollider.GetComponent<PlayerPhysicsControl>();
		if (playerPhysicsControl != null) {
			gi.CheckOnHit(playerPhysicsControl.playerControl.player);
		}
	}
}
