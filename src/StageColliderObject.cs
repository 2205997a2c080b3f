using UnityEngine;

/// <summary>
/// A collider of the stage (ground, block, trap, item box, gem), typed for the runners and items
/// that meet it. A runner staying inside a trigger of it is told through StayInObstruct.
/// </summary>
public class StageColliderObject : iMono {
	public GameplayColliderType colliderType;
	[HideInInspector] public PlaygroundControl.Pattern parentPattern;
	[HideInInspector] public RaycastHit storedRayHit;

	/// <summary>
	/// Height of this ground's surface under the runner, measured from this object: the runner's
	/// ground ray, cast from 1 above its root, met it storedRayHit.distance further down.
	/// </summary>
	public float GetRelativeY(PlayerControl playerControl) {
		return playerControl.physicsControl.positionRoot.transform.position.y + 1.0f - storedRayHit.distance - transform.position.y;
	}

	void OnTriggerStay(Collider otherCollider) {
		PlayerPhysicsControl ppc = otherCollider.GetComponent<PlayerPhysicsControl>();
		if (ppc != null && ppc.playerControl.player != null) {
			ppc.playerControl.StayInObstruct(this);
		}
	}
}
