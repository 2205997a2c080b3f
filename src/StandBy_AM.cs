/*
 * Idle action state before running. It sets the same -35 downward force as the other states, plays
 * the stand-by animation, and ignores updates, input and collisions.
 */
using UnityEngine;

public class StandBy_AM : ActionManager
{
    public StandBy_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
    {
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);

        characterObject.PlayAnimation(hashIds.animationStandBy);
    }

    public override void OnUpdate(float deltaTime) { }
    public override void OnEnd() { }
    public override void OnActionFire() { }
    public override void OnCollisionEnter(Collision collision) { }
    public override void OnCollisionStay(Collision collision) { }
    public override void OnCollisionExit(Collision collision) { }
}
