/*
 * Trigger volume that travels with an AI racer and reports slow, block and trap colliders it
 * enters to PlayerAIControl.OnDetectedObstruct; colliders without a StageColliderObject, or of any
 * other type, are ignored.
 */
using UnityEngine;

public class PlayerAIDetection : iMono {
    public PlayerAIControl aiControl;

    private void OnTriggerEnter (Collider otherCollider) {
        StageColliderObject tempStageColliderObject = otherCollider.GetComponent<StageColliderObject>();
        if (tempStageColliderObject != null) {
            if (
                tempStageColliderObject.colliderType == GameplayColliderType.SLOW ||
                tempStageColliderObject.colliderType == GameplayColliderType.BLOCK ||

                tempStageColliderObject.colliderType == GameplayColliderType.TRAP_HORIZONTAL ||
                tempStageColliderObject.colliderType == GameplayColliderType.TRAP_REVERSE ||
                tempStageColliderObject.colliderType == GameplayColliderType.TRAP_VERTICAL
                ) {
                aiControl.OnDetectedObstruct(tempStageColliderObject);
            }
        }


    }
}
