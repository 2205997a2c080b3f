/*
 * Knocked down: it expires the fire-spitter effect, pushes the character forward at 6 with no
 * vertical launch and -35 gravity, and plays the knockdown animation. While the knockDown timer
 * runs, it refreshes trap immunity and eases horizontal speed from 6 toward 0 over 1.6 seconds. On
 * expiry it follows the same recovery path as knockback: reset acceleration, the fairy-22 shield,
 * then RUNNING or FREEFALL.
 */
using UnityEngine;

public class KnockDown_AM : ActionManager
{
    float duration = 0;

	public KnockDown_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        playerControl.player.characterData.fireSpitter.Expire();

        // The push runs in the opposite direction to knockback's -6, and vertical speed is zeroed.
        velocity = new Vector3(6, 0, velocity.z);
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);
        characterObject.PlayAnimation(hashIds.animationKnockDown);
	}

	public override void OnUpdate(float deltaTime)
    {
        duration += deltaTime;
        if (!characterData.knockDown.isExpired)
        {
            // Trap immunity is extended on each frame while the timer is running.
            characterData.trapImmunity.ExtendTime(characterData.trapImmunityTime, true);
            // Example: after 0.4 s process is 0.25; from 1.6 s on the clamp holds it at 1 and the
            // speed at 0.
            float process = duration / 1.6f;
            float speedValue = Easing.EaseOutCirc(6, 0, Mathf.Clamp(process, 0, 1));
            velocity = new Vector3(speedValue, velocity.y, velocity.z);
        }
        else
        {
            characterData.ResetAccelearation();

            if (playerControl.player.currentFairyId == 22)
            {
                playerControl.PlayAudio(SfxIds.ITEM_SHIELD_ACTIVE);
                playerControl.player.characterData.itemShield.ExtendTime(playerControl.player.currentFairy.value1, true);
            }

            // The ground check decides the next state: on ground go to RUNNING, in the air set
            // isJump2 and free-fall.
            if (playerControl.physicsControl.isGrouded)
                playerControl.SetActionManage(Type.RUNNING);
            else
            {
                characterData.isJump2 = true;
                playerControl.SetActionManage(Type.FREEFALL);
            }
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
