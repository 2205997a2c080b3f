/*
 * Drives one thrown battle axe: Fire sets its launch velocity, and FixedUpdate keeps the
 * horizontal speed fixed while adding gravity until it lands. Player contacts are passed to the
 * owning BattleAxe_GI. Once the axe is falling and its centre is inside a ground or block
 * collider, OnCollisedGround leaves the model stuck in the ground and destroys the flying object.
 */
using UnityEngine;

public class BattleAxe_Detection : iMono {
	
	/// <summary>
	/// Latched true on landing, which stops the gravity step in FixedUpdate.
	/// </summary>
	public bool isGrounded = false;
	public BattleAxe_GI gi;
	/// <summary>
	/// Horizontal speed stored by Fire and reapplied every physics step, so collisions cannot slow
	/// the axe sideways.
	/// </summary>
	private float forceX;
	public AutoRotation ar;
	public GameObject model_GO;

	void OnTriggerEnter(Collider otherCollider) {
		PlayerPhysicsControl playerPhysicsControl = otherCollider.GetComponent<PlayerPhysicsControl>();
		if (playerPhysicsControl != null) {
			gi.OnHitPlayer(playerPhysicsControl.playerControl.player);
		}
	}

	void OnTriggerStay(Collider otherCollider) {
		// Landing is only checked while the axe is falling, so an axe still rising through a
		// platform passes through it.
		if (rigidbody.velocity.y >= 0f) {
			return;
		}

		StageColliderObject sco = otherCollider.GetComponent<StageColliderObject>();
		if (sco != null) {
			if (sco.colliderType == GameplayColliderType.GROUND || sco.colliderType == GameplayColliderType.BLOCK) {
				// The axe's own position must be inside the collider's bounds, so a glancing
				// contact does not count as a landing.
				if (otherCollider.bounds.Contains(transform.position)) {
					OnCollisedGround();
				}
			}
		}
	}

	public void Fire(float forceX, float forceY) {
		rigidbody.velocity = new Vector3(forceX, forceY, 0f);
		this.forceX = forceX;
	}

	void FixedUpdate() {
		if (!isGrounded) {
			// Adds 17 units per second squared of downward speed. For example, an axe fired at y =
			// 15 reaches its peak after about 0.88 s.
			rigidbody.velocity = new Vector3(forceX, rigidbody.velocity.y - 17f*Time.deltaTime, rigidbody.velocity.z);
		}
	}

	public void OnCollisedGround() {
		isGrounded = true;
		// Rotating the axe first and raising it by 0.8 makes the blade look embedded at the
		// contact point.
		ar.gameObject.transform.localEulerAngles = new Vector3(0f, 0f, -150f);
		localY = localY + 0.8f;
		// The model is moved to this object's parent so it survives the DestroyObject below. It is
		// put on layer 0, Unity's Default layer.
		model_GO.transform.parent = transform.parent;
		model_GO.layer = 0;
		GameObject groundEffect = GameEffects.LoadEffect(GameEffects.instance.axe_Ground, model_GO.transform, false);
		groundEffect.transform.localPosition = new Vector3(0f, 0.45f, -0.2f);
		groundEffect.transform.eulerAngles = Vector3.zero;
		DestroyObject(gameObject);
	}
}
