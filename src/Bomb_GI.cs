/*
 * A lobbed bomb that is thrown backwards, falls under gravity and explodes on contact. It explodes
 * when it hits another player, lands on ground, hits a block, or when its backward motion stops.
 * With reforge 1 it bounces off ground and blocks, losing power on each bounce, until a bounce is
 * too weak. On exploding, the sphere collider becomes a trigger with a larger radius for 0.6 s.
 * OnSpreadDectected reports each player inside it once, and the whole object is destroyed after 2
 * s.
 */
using UnityEngine;

public class Bomb_GI : GameplayItemBase {
	/// <summary>
	/// Latch that makes Bomb run only once and freezes the bomb in place afterwards.
	/// </summary>
	public bool isBombed = false;
	public Transform mainJoint_T;
	public GameObject bombObject;
	public Transform effectJoint_T;
	public AudioSource bomb_AS;
	public Transform fuseJoint_T;
	public SphereCollider shpereCollider;
	/// <summary>
	/// Number of bounces so far. It scales down each bounce in Jump.
	/// </summary>
	private int jumpTime = 0;
	
	public override void _OnFire () {
		// Pre-adding the owner means the owner can never be caught by the blast.
		ignoredPlayers.Add(owner);
		Vector3 firePosition = itemData.GetFirePosition();
		switch (owner.currentCharacter.characterId) {
		case CharacterId.DESMOND:
			firePosition = new Vector3(firePosition.x - 3f, firePosition.y + 2.5f, firePosition.z);
			break;
		case CharacterId.LIZ:
			firePosition = new Vector3(firePosition.x - 3f, firePosition.y + 2.5f, firePosition.z);
			break;
		case CharacterId.KAPU:
			firePosition = new Vector3(firePosition.x - 3f, firePosition.y + 2f, firePosition.z);
			break;
		case CharacterId.PAGO:
			firePosition = new Vector3(firePosition.x - 3f, firePosition.y + 3f, firePosition.z);
			break;
		}

		owner.playerControl.PlayAudio(SfxIds.ITEM_BOMB_FIRE);
		if (itemData.isReforge && itemData.reforge == 1) {
			GameEffects.LoadEffect(GameEffects.instance.bomb_Reforge1_Active, fuseJoint_T, false);
		} else {
			GameEffects.LoadEffect(GameEffects.instance.bomb_Active, fuseJoint_T, false);
		}
		transform.localPosition = firePosition;
		// Thrown backwards and upwards. The negative x velocity is what FixedUpdate watches to
		// decide when the bomb has stopped.
		rigidbody.velocity = new Vector3(-2.5f, 4f, 0f);

		bomb_AS.Play();
		// The collider stays solid during flight so OnCollisionEnter fires. Bomb later turns it
		// into a trigger for the blast.
		shpereCollider.isTrigger = false;
		mainJoint_T.transform.localScale = Vector3.zero;
		// The bomb grows from scale 0 to full size over 0.35 s.
		Common.iTweenChange(mainJoint_T.gameObject, 0.35f, (offset) => {
			mainJoint_T.transform.localScale = new Vector3(offset, offset, offset);
		}, () => {
			
		});
	}

	void FixedUpdate() {
		if (isBombed) {
			// Once exploded, the bomb is held still so the blast stays where it went off.
			rigidbody.velocity = Vector3.zero;
		} else {
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y - 20f * Time.deltaTime, rigidbody.velocity.z);
		}

		// Detonates mid-air as soon as the bomb no longer moves backwards, for example when a wall
		// stops it. After the explosion velocity is zero, so this calls Bomb every step, and the
		// isBombed guard makes those calls do nothing.
		if (rigidbody.velocity.x >= -0.05f) {
			Bomb(true);
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (!isBombed) {
			Collider otherCollider = collision.collider;
			PlayerPhysicsControl ppc = otherCollider.GetComponent<PlayerPhysicsControl>();
			if (ppc != null) {
				// A contact with the owner is ignored and the bomb keeps flying.
				if (ppc.playerControl.player != owner) {
					Bomb(true);
					OnSpreadDectected(ppc.playerControl.player);
				}
			} else {
				StageColliderObject sco = otherCollider.GetComponent<StageColliderObject>();
				if (sco != null) {
					if (sco.colliderType == GameplayColliderType.GROUND) {
						// Ground without reforge gives the ground explosion effect. A block
						// without reforge gives the in-air effect.
						if (itemData.isReforge && itemData.reforge == 1) {
							Jump(collision.relativeVelocity.magnitude);
						} else {
							Bomb(false);
						}
					} else if (sco.colliderType == GameplayColliderType.BLOCK) {
						if (itemData.isReforge && itemData.reforge == 1) {
							Jump(collision.relativeVelocity.magnitude);
						} else {
							Bomb(true);
						}
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider otherCollider) {
		if (isBombed) {
			PlayerPhysicsControl ppc = otherCollider.GetComponent<PlayerPhysicsControl>();
			if (ppc != null) {
				OnSpreadDectected(ppc.playerControl.player);
			}
		}
	}

	private void Jump(float refectivePower) {
		jumpTime += 1;
		// Bounce power shrinks by an extra 10% per bounce. For example, a 10-unit impact on the
		// first bounce gives 10 × 0.7 = 7 upward speed. A 7-unit impact on the second gives 7 ×
		// 0.6 = 4.2. When the result is 1 or less, the bomb explodes.
		refectivePower *= (0.8f - (jumpTime * 0.1f));
		if (refectivePower > 1f) {
			rigidbody.velocity = new Vector3(-2f, refectivePower, rigidbody.velocity.z);
		} else {
			Bomb(true);
		}
	}
	
	private void Bomb(bool isInAir) {
		if (isBombed) {
			return;
		}
		isBombed = true;
		// Switching to a trigger and enlarging the radius to 2.5 turns the bomb's body into the
		// blast area, which is caught by OnTriggerEnter.
		shpereCollider.isTrigger = true;
		DestroyObject(bombObject);
		bomb_AS.Stop();
		bomb_AS.PlayOneShot(AudioManager.GetAudio(SfxIds.ITEM_BOMB_BOMB));
		if (itemData.isReforge && itemData.reforge == 1) {
			GameEffects.LoadEffect(GameEffects.instance.bomb_Reforge1_Explosion, effectJoint_T, false);
		} else if (isInAir) {
			GameEffects.LoadEffect(GameEffects.instance.bomb_Explosion_Air, effectJoint_T, false);
		} else {
			GameEffects.LoadEffect(GameEffects.instance.bomb_Explosion_Ground, effectJoint_T, false);
		}
		shpereCollider.radius = 2.5f;
		// The blast area only catches players for 0.6 s. The object itself lingers until the 2 s
		// destroy so the effect and sound can finish.
		Common.RunDelayAction(() => {
			if (gameObject == null) {
				return;
			}
			shpereCollider.enabled = false;
		}, 0.6f);
		
		Common.RunDelayAction(() => {
			DestroyObject(gameObject);
		}, 2f);
	}
	
	private void OnSpreadDectected(Data.Player targetPlayer) {
		// The ignore list ensures each player is reported at most once per bomb, even if the
		// player is hit directly and is also inside the blast.
		if (!ignoredPlayers.Contains(targetPlayer)) {
			ignoredPlayers.Add(targetPlayer);
			Game.GetActivity().playgroundControl.itemController.OnPlayerHitByItem(targetPlayer, itemData);
		}
	}
}
