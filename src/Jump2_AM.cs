/*
 * Second jump: it launches upward with jumpUpForce2 under a lighter -25 gravity and sets isJump2,
 * so free fall later refuses another jump. Each frame it holds horizontal speed. Once vertical
 * velocity stops rising, gravity becomes -35. Landing after having left the ground switches to
 * RUNNING, and a ceiling hit while still rising switches to FREEFALL.
 */
using UnityEngine;

public class Jump2_AM : ActionManager
{
	public bool checkGround;

	public Jump2_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        velocity = new Vector3(characterData.currentSpeed, characterData.jumpUpForce2, velocity.z);
        constantForce = new Vector3(constantForce.x, -25, constantForce.z);

        characterData.isJump1 = false;
        characterData.isJump2 = true;

        characterObject.PlayAnimation(hashIds.animationJump2);
        playerControl.visableObjectControl.PlayEffect_Jump(true);
	}

	public override void OnUpdate(float deltaTime)
    {
        velocity = new Vector3(characterData.currentSpeed, velocity.y, velocity.z);

        // checkGround turns true only after a frame spent airborne, so ground contact reported at
        // launch does not end the jump at once.
        if (!playerControl.physicsControl.isGrouded)
        {
            checkGround = true;
        }

        // Example: right after launch y is positive, so neither branch fires. Near the apex y
        // reaches 0; while still airborne the second branch swaps gravity to -35 and returns
        // before the ceiling check.
        if (velocity.y <= 0 && playerControl.physicsControl.isGrouded && checkGround)
        {
            playerControl.SetActionManage(Type.RUNNING);
            return;
        }
        else if (velocity.y <= 0)
        {
            constantForce = new Vector3(constantForce.x, -35, constantForce.z);
            return;
        }

        // This check is reached only while y is still positive.
        if (playerControl.physicsControl.isCeiled)
        {
            playerControl.SetActionManage(Type.FREEFALL);
            characterData.isJump2 = true;
            return;
        }
	}

	public override void OnEnd()
	{
	}

	public override void OnActionFire()
	{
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
}
