/*
 * Falling state: it sets the downward constant force to -35, holds horizontal speed at
 * characterData.currentSpeed every frame, and switches to RUNNING on landing. The action input
 * sends a JUMP event while the second-jump flag is clear.
 */
using UnityEngine;

public class FreeFall_AM : ActionManager
{
    public FreeFall_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);
        characterObject.PlayAnimation(hashIds.animationFreeFall);
	}

	public override void OnUpdate(float deltaTime)
	{
        // x is rewritten every frame so horizontal speed stays constant through the fall, while y
        // is left to gravity.
        velocity = new Vector3(characterData.currentSpeed, velocity.y, velocity.z);

        if (playerControl.physicsControl.isGrouded)
        {
            playerControl.SetActionManage(Type.RUNNING);
            return;
        }
	}

	public override void OnActionFire()
    {
        // isJump2 is set by the second jump and by the states that enter free fall after a ceiling
        // hit or knock, which blocks this jump.
        if (!characterData.isJump2)
        {
            Data.Match.GetCurrentMatch().gamePlayHandler.RpcSimplePlayerEvent(playerControl.player, EventPackageType.JUMP);
        }
	}

    public override void OnCollisionEnter(Collision collision)
    {
	}

    public override void OnCollisionStay(Collision collision)
    {
	}

    public override void OnCollisionExit(Collision collision)
    {
	}

    public override void OnEnd()
	{
	}
}
