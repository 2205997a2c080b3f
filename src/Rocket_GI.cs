/*
 * Homing rocket item. _OnFire picks a target from param1, places the rocket above the owner, and
 * ramps the engine sound up over 0.5 s; only after that ramp does FixedUpdate start flying it.
 * Each physics step turns rocketProjection_T toward the target, speeds it up, and uses how much of
 * the gap has closed to spin the body and shape the warning sound. Hits reach the target only
 * through OnHitPlayer, which explodes the rocket once and reports the hit once per player. With no
 * valid target, the rocket flies toward a point offset from itself and deletes itself near the
 * end.
 */
using UnityEngine;
using System;
using Data;

public class Rocket_GI : GameplayItemBase {
    public Transform rocketProjection_T;

    public AnimationCurve rotationCurve;

    public Player targetPlayer;
    private Transform tempTarget_T;
    /// <summary>
    /// Flight target: the target player's body, or the fallback point when no target was found.
    /// </summary>
    public Transform target_T {
        get {
            if (targetPlayer == null) {
                return tempTarget_T;
            } else {
                return targetPlayer.playerControl.physicsControl.transform;
            }
        }
    }

    public Transform rotationJoint_T;
    public Transform objectJoint_T;
    public Transform tailJoint_T;
    public Transform mainJoint_T;

    private float startSpeed;
    private float maxSpeed = 15;
    /// <summary>
    /// Speed is startSpeed + 20 × duration² clamped to 0..15. Example with startSpeed 0: at 0.5 s
    /// acceleration is 10 and speed is 5; the 15 cap is reached at about 0.87 s.
    /// </summary>
    private float currentSpeed {  get { return Mathf.Clamp(startSpeed + duration * currentAcceleration, 0, maxSpeed); } }

    private float duration;
    private float currentAcceleration { 
        get {
            if (duration <= 0) {
                return 1;
            } else {
                // Acceleration itself grows with flight time, which is what makes speed grow with
                // its square.
                return duration * 20;
            }
        } 
    }
    /// <summary>
    /// Fraction of the gap to the target already covered, recomputed every physics step.
    /// </summary>
    private float travelRatio;

    private bool isFired;
    private bool isBombed;


    public AudioSource engine_AS;
    public AudioSource signal_AS;

    public override void _OnFire() {
        int targetSearchKey = 0;
        // param1 holds the target's search key; a missing or unparsable value leaves the rocket
        // without a target.
        if (!string.IsNullOrEmpty(itemData.param1) && int.TryParse(itemData.param1, out targetSearchKey)) {
            targetPlayer = match.GetPlayerBySearchKey(targetSearchKey);
        }

        if (targetPlayer == null) {
            // The fallback point is a child of this rocket's root at local (200, 50, 0), so it
            // moves with the root rather than with the flying projection.
            tempTarget_T = new GameObject("TempTarget").transform;
            tempTarget_T.parent = transform;
            tempTarget_T.localPosition = new Vector3(200, 50, 0);
        }

        Vector3 tempFirePosition = itemData.GetFirePosition();
        // Raises the launch point by character: 2 for DESMOND and LIZ, 1.5 for KAPU, 2.5 for PAGO,
        // and no change otherwise.
        switch (owner.currentCharacter.characterId) {
            case CharacterId.DESMOND:
                tempFirePosition = new Vector3(tempFirePosition.x, tempFirePosition.y + 2, tempFirePosition.z);
                break;
            case CharacterId.LIZ:
                tempFirePosition = new Vector3(tempFirePosition.x, tempFirePosition.y + 2, tempFirePosition.z);
                break;
            case CharacterId.KAPU:
                tempFirePosition = new Vector3(tempFirePosition.x, tempFirePosition.y + 1.5f, tempFirePosition.z);
                break;
            case CharacterId.PAGO:
                tempFirePosition = new Vector3(tempFirePosition.x, tempFirePosition.y + 2.5f, tempFirePosition.z);
                break;
            default:
                break;
        }
        transform.localPosition = tempFirePosition;

        rocketProjection_T.LookAt(targetPosition);

        signal_AS.PlayOneShot(AudioManager.GetAudio(SfxIds.ITEM_ROCKET_LAUNCH));


        GameEffects.LoadEffect(GameEffects.instance.rocket_Fire, tailJoint_T, false);
        Common.iTweenChange(gameObject, 0.5f, (offset) => {
            engine_AS.volume = offset;
        }, () => {
            if (itemData.isReforge && itemData.reforge == 1) {
                GameEffects.LoadEffect(GameEffects.instance.rocket_Reforge1_Tail, tailJoint_T, true);
            } else {
                GameEffects.LoadEffect(GameEffects.instance.rocket_Tail, tailJoint_T, true);
            }
            
            if (owner.isMe || (targetPlayer != null && targetPlayer.isMe)) {
                signal_AS.Play();
            }
            isFired = true;
            duration = 0f;
        });


    }

    /// <summary>
    /// Aim point on the target's body, raised by character height (1, 1, 0.5, 1.5 as in the launch
    /// offsets). A target whose character is not listed gives the origin.
    /// </summary>
    public Vector3 targetPosition {
        get {
            Vector3 targetVector3 = Vector3.zero;
            if (targetPlayer != null) {
                switch (targetPlayer.currentCharacter.characterId) {
                    case CharacterId.DESMOND:
                        targetVector3 = new Vector3(target_T.position.x, target_T.position.y + 1, target_T.position.z);
                        break;
                    case CharacterId.LIZ:
                        targetVector3 = new Vector3(target_T.position.x, target_T.position.y + 1, target_T.position.z);
                        break;
                    case CharacterId.KAPU:
                        targetVector3 = new Vector3(target_T.position.x, target_T.position.y + 0.5f, target_T.position.z);
                        break;
                    case CharacterId.PAGO:
                        targetVector3 = new Vector3(target_T.position.x, target_T.position.y + 1.5f, target_T.position.z);
                        break;
                }
            } else {
                targetVector3 = target_T.position;
            }
            return targetVector3;
        }
    }

    private void FixedUpdate() {
        if (!isFired) {
            return;
        }

        if (isBombed) {
            return; 
        }

        duration += Time.deltaTime;

        // Re-aiming every step makes the rocket follow a moving target.
        rocketProjection_T.LookAt(targetPosition);

        float tempSpeed = currentSpeed;
        if (itemData.isReforge && itemData.reforge == 1) {
            // Reforge level 1 scales speed after the clamp, so such rockets top out at 27.
            tempSpeed *= 1.8f;
        }
        rocketProjection_T.Translate(tempSpeed * Vector3.forward * Time.deltaTime);

        // The reference distance is measured from the rocket's root, which stays at the launch
        // point, so the ratio is the share of the launch-to-target gap covered. Example: root 10
        // from the target and projection 3 from it gives a ratio of 0.7.
        float maxDistance = Vector3.Distance(transform.position, targetPosition);
        float currentDistance = Vector3.Distance(rocketProjection_T.position, targetPosition);

        travelRatio = (maxDistance - currentDistance) / maxDistance;
        rotationJoint_T.Rotate(0, 0, rotationCurve.Evaluate(travelRatio) * 2000 * Time.deltaTime);

        // Without a target there is no hit to wait for, so the rocket removes itself once 90% of
        // the way to its fallback point.
        if (targetPlayer == null && travelRatio > 0.9f) {
            DestroyObject(gameObject);
        }

        // Audio Update
        signal_AS.volume = Easing.Linear(0.5f, 1f, travelRatio);
        signal_AS.pitch = Easing.Linear(0.8f, 1.5f, travelRatio);
    }

    /// <summary>
    /// Both branches report the hit through OnSpreadedPlayer; reporting twice is harmless because
    /// ignoredPlayers records who has already been hit.
    /// </summary>
    public void OnHitPlayer(Player hitPlayer) {
        if (targetPlayer == null) { return; }

        if (isBombed) {
            OnSpreadedPlayer(hitPlayer);
        } else {
            Bomb(hitPlayer);
            OnSpreadedPlayer(hitPlayer);
        }
    }
    /// <summary>
    /// Explodes only once and only on the intended target; other players passing through are
    /// ignored.
    /// </summary>
    private void Bomb(Player hitPlayer) {
        if (isBombed) {
            return;
        }

        if (hitPlayer.searchKey != targetPlayer.searchKey) {
            return;
        }

        isBombed = true;

        // Removes the visible rocket body at once, while the root stays alive so the explosion
        // sound and effect can finish.
        DestroyObject(mainJoint_T.gameObject);
        // Stop Audio
        signal_AS.Stop();
        engine_AS.Stop();
        engine_AS.PlayOneShot(AudioManager.GetAudio(SfxIds.ITEM_ROCKET_BOMB));

        // Bomb
        if (itemData.isReforge && itemData.reforge == 1) {
            GameEffects.LoadEffect(GameEffects.instance.rocket_Reforge1_Explosion, rocketProjection_T, false);
        } else {
            GameEffects.LoadEffect(GameEffects.instance.rocket_Explosion, rocketProjection_T, false);
        }
        
        OnSpreadedPlayer(hitPlayer);

        // Delete after some second
        Common.RunDelayAction(() => {
            // The delayed cleanup skips if the rocket was already destroyed.
            if (gameObject == null) { return; }
            DestroyObject(gameObject);
        }, 2);
    }

    /// <summary>
    /// Reports at most one hit per player to the item controller, and only for the target.
    /// </summary>
    private void OnSpreadedPlayer(Player hitPlayer) {
        if (hitPlayer.searchKey != targetPlayer.searchKey) {
            return;
        }

        if (!ignoredPlayers.Contains(hitPlayer)) {
            ignoredPlayers.Add(hitPlayer);
            Game.GetActivity().playgroundControl.itemController.OnPlayerHitByItem(hitPlayer, itemData);
        }
        
    }
}
