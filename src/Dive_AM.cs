/*
 * Handles drowning. On entry it plays the dive effect, sound and drown animation, zeroes the
 * constant force and velocity, and calls ResetCC. After diveDuration seconds it requests a respawn
 * a single time, and only for the local player or an AI; input and collisions are ignored.
 */
using UnityEngine;

public class Dive_AM : ActionManager
{
	float duration = 0;
    bool isRespawned = false;

	public Dive_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        playerControl.visableObjectControl.PlayEffect_Dive();
        playerControl.PlayAudio(SfxIds.FX_DIVE_01);
        characterObject.PlayAnimation(hashIds.animationDrown);

        constantForce = new Vector3(0, 0, 0);
        velocity = new Vector3(0, 0, 0);
        characterData.ResetCC();
	}

	public override void OnUpdate(float deltaTime)
	{
        // isRespawned latches, so the respawn event goes out once even though updates keep
        // arriving until the state changes.
        if (isRespawned)
            return;

        duration += Time.deltaTime;
        if (duration >= characterData.diveDuration)
        {
            isRespawned = true;

            // For other players the timer still runs and sets the latch, but no event is sent.
            if (playerControl.player.isMe || playerControl.player.isAI)
                Data.Match.GetCurrentMatch().gamePlayHandler.RpcSimplePlayerEvent(playerControl.player, EventPackageType.RESPAWN);
        }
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

    public override void OnEnd()
	{
	}
}
