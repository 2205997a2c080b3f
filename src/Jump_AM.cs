/*
 * First jump: it sets vertical speed to jumpUpForce1 with -30 gravity, sets isJump1, and plays one
 * of three jump animations chosen at random. Each frame it applies the same landing, apex and
 * ceiling rules as the second jump. The action input requests JUMP2 unless the character's
 * second-jump restriction is active.
 */
using UnityEngine;

public class Jump_AM : ActionManager
{
	public bool checkGround;

	public Jump_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        velocity = new Vector3(characterData.currentSpeed, characterData.jumpUpForce1, velocity.z);
        constantForce = new Vector3(constantForce.x, -30, constantForce.z);

        characterData.isJump1 = true;

        // Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2.
        int[] animationList = new int[] { hashIds.animationJump1_1, hashIds.animationJump1_2, hashIds.animationJump1_3 };
        characterObject.PlayAnimation(animationList[Random.Range(0, animationList.Length)]);
        playerControl.visableObjectControl.PlayEffect_Jump(false);
	}

	public override void OnUpdate(float deltaTime)
    {
        velocity = new Vector3(characterData.currentSpeed, velocity.y, velocity.z);

        if (!playerControl.physicsControl.isGrouded)
        {
            checkGround = true;
        }

        // checkGround stops the jump from ending in the launch frame, when contact is still
        // reported; after that, touching ground while not rising returns to RUNNING.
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

        if (playerControl.physicsControl.isCeiled)
        {
            // Setting isJump2 before switching makes the free-fall state refuse a further jump.
            characterData.isJump2 = true;
            playerControl.SetActionManage(Type.FREEFALL);
            return;
        }
	}

	public override void OnEnd()
	{
	}

	public override void OnActionFire()
	{
        // The JUMP2 request is sent only while the restriction is not active; with it active the
        // input is ignored.
        if (!playerControl.player.characterData.jumpt2Restrict.isActivated)
        {
            Data.Match.GetCurrentMatch().gamePlayHandler.RpcSimplePlayerEvent(playerControl.player, EventPackageType.JUMP2);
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
}
