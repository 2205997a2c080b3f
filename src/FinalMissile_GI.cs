/*
 * Homing missile aimed at the player whose search key is in param1. It first rises straight up for
 * 0.5 s. It then follows the FinalMissilePath path for 2.5 s, with the path positioned relative to
 * the target's current position. Then it explodes. The Status field drives FixedUpdate: Launch and
 * Track reset the shared timer. Bomb enables a spread collider that reports each player once, then
 * removes the collider after 0.5 s and the object after 5 s.
 */
using UnityEngine;

public class FinalMissile_GI : GameplayItemBase {
	public enum Status {
		NONE, LAUNCH, TRACKING, BOMBED
	}

	private Status currentStatus = Status.NONE;
	private float launchTime = 0.5f;
	private float travelTime = 2.5f;

	public Data.Player targetPlayer;
	public AudioSource engine_AS;
	public AudioSource signal_AS;
	private Vector3[] missilePaths;
	public Transform projectionJoint_T;
	public Transform modelJoint_T;
	public Transform rotationJoint_T;
	public Transform tailJoint_T;
	/// <summary>
	/// Seconds in the current phase. Launch and Track reset it to zero.
	/// </summary>
	private float duration;
	public AnimationCurve missileCurve;
	public AnimationCurve rotationCurve;
	public SphereCollider spreadCollider;

	public Transform target_T {
		get {
			// Read every tracking step, so the missile follows the target as the target moves.
			return targetPlayer.playerControl.physicsControl.transform;
		}
	}

	public override void _OnFire() {

		int targetPlayerSearchKey = 0;
		// When param1 is empty or not a number, no target is found and the missile is removed
		// before it does anything.
		if (!string.IsNullOrEmpty(itemData.param1) && int.TryParse(itemData.param1, out targetPlayerSearchKey)) {
			targetPlayer = match.GetPlayerBySearchKey(targetPlayerSearchKey);
		}

		if (targetPlayer == null) {
			DestroyObject(gameObject);
			return;
		}

		Vector3 firePosition = itemData.GetFirePosition();
		switch (owner.currentCharacter.characterId) {
		case CharacterId.DESMOND:
			firePosition = new Vector3(firePosition.x, firePosition.y + 2f, firePosition.z);
			break;
		case CharacterId.LIZ:
			firePosition = new Vector3(firePosition.x, firePosition.y + 2f, firePosition.z);
			break;
		case CharacterId.KAPU:
			firePosition = new Vector3(firePosition.x, firePosition.y + 1.5f, firePosition.z);
			break;
		case CharacterId.PAGO:
			firePosition = new Vector3(firePosition.x, firePosition.y + 2.5f, firePosition.z);
			break;
		}

		transform.localPosition = firePosition;
		missilePaths = iTweenPath.GetPath("FinalMissilePath");
		// The spread collider stays off until Bomb, so nothing is hit in flight.
		spreadCollider.enabled = false;
		Launch();

		if (itemData.isReforge && itemData.reforge == 1) {
			GameEffects.LoadEffect(GameEffects.instance.finalMissile_Reforge1_Tail, tailJoint_T, true);
		} else {
			GameEffects.LoadEffect(GameEffects.instance.finalMissile_Tail, tailJoint_T, true);
		}
	}

	private void FixedUpdate() {
		duration += Time.deltaTime;
		switch (currentStatus) {
		case Status.LAUNCH:
			if (duration > launchTime) {
				Track();
			} else {
				// The missile rises 30 units over the launch. At 0.25 s it is 15 units above the
				// spawn point. Looking at a point 1 unit higher keeps the nose pointing up.
				float offset = Mathf.Clamp(duration/launchTime, 0f, 1f);
				Vector3 initTargetFront = transform.position + new Vector3(0f, 30f*offset, 0f);
				Vector3 initTargetBehind = initTargetFront + new Vector3(0f, 1f, 0f);
				projectionJoint_T.position = initTargetFront;
				projectionJoint_T.LookAt(initTargetBehind);
			}
			break;
		case Status.TRACKING:
			if (duration > travelTime) {
				Bomb();
			} else {
				// The curve maps elapsed time to progress along the path. Looking at the point 0.1
				// further along makes the nose face the direction of travel.
				float motionPointOffset = Mathf.Clamp(missileCurve.Evaluate(duration/travelTime), 0f, 1f);
				Vector3 motionPointFront = iTween.PointOnPath(missilePaths, motionPointOffset);
				Vector3 motionPointBehind = iTween.PointOnPath(missilePaths, motionPointOffset+0.1f);
				projectionJoint_T.position = target_T.position + motionPointFront;
				projectionJoint_T.LookAt(target_T.position + motionPointBehind);
				// Spin speed follows rotationCurve, scaled to 2000 degrees per second at a curve
				// value of 1.
				rotationJoint_T.Rotate(0f, 0f, rotationCurve.Evaluate(motionPointOffset)*2000f*Time.deltaTime);
			} 
			break;
		}
	}

	private void Launch() {
		currentStatus = Status.LAUNCH;
		duration = 0f;
		owner.playerControl.PlayAudio(SfxIds.ITEM_FINALMISSILE_LAUNCH);
	}
	
	private void Track() {
		currentStatus = Status.TRACKING;
		duration = 0f;
		engine_AS.Play();
	}
	
	private void Bomb() {
		// Only a missile that is tracking can explode, so Bomb runs once.
		if (currentStatus != Status.TRACKING) {
			return;
		}
		currentStatus = Status.BOMBED;

		DestroyObject(modelJoint_T.gameObject);
		// The blast collider lives for 0.5 s. The object stays for 5 s so the explosion effect and
		// sound can play.
		DestroyObject(spreadCollider, 0.5f);
		DestroyObject(gameObject, 5f);
		spreadCollider.enabled = true;
		if (itemData.isReforge && itemData.reforge == 1) {
			// Reforge 1 widens the blast radius from 2 to 5.
			spreadCollider.radius = 5f;
			GameEffects.LoadEffect(GameEffects.instance.finalMissile_Reforge1_Explosion, projectionJoint_T, false);
		} else {
			spreadCollider.radius = 2f;
			GameEffects.LoadEffect(GameEffects.instance.finalMissile_Explosion, projectionJoint_T, false);
		}
		signal_AS.Stop();
		engine_AS.Stop();
		engine_AS.PlayOneShot(AudioManager.GetAudio(SfxIds.ITEM_ROCKET_BOMB));
	}

	public void OnHitPlayer(Data.Player hitPlayer) {
		// Hits are ignored during flight. Once exploded, each player is counted once through the
		// ignore list.
		if (currentStatus != Status.BOMBED) {
			return;
		}
		if (!ignoredPlayers.Contains(hitPlayer)) {
			ignoredPlayers.Add(hitPlayer);
			Game.GetActivity().playgroundControl.itemController.OnPlayerHitByItem(hitPlayer, itemData);
		}
	}
}
