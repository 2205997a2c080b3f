/*
 * Knocked backward: it expires the fire-spitter effect, launches the character at (-6, 15) with
 * -35 gravity and plays the knockback animation. While the knockBack timer runs, it refreshes trap
 * immunity and eases horizontal speed from -6 toward 0 over 1.6 seconds. When the timer expires,
 * it resets acceleration, extends the item shield for fairy id 22, and moves to RUNNING or
 * FREEFALL depending on ground contact.
 */
using UnityEngine;

public class KnockBack_AM : ActionManager
{
    float duration = 0;

	public KnockBack_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
	{
        playerControl.player.characterData.fireSpitter.Expire();

        velocity = new Vector3(-6, 15, velocity.z);
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);
        characterObject.PlayAnimation(hashIds.animationKnockBack);
	}

	public override void OnUpdate(float deltaTime)
    {
        duration += deltaTime;
        if (!characterData.knockBack.isExpired)
        {	
            characterData.trapImmunity.ExtendTime(characterData.trapImmunityTime, true);
            // Example: after 0.8 s process is 0.5. After 2 s it would be 1.25, but it is clamped
            // to 1, so the speed stays at the eased end value of 0.
            float process = duration / 1.6f;
            float speedValue = Easing.EaseOutCubic(-6, 0, Mathf.Clamp(process, 0, 1));
            velocity = new Vector3(speedValue, velocity.y, velocity.z);
        }
        else
        {
            characterData.ResetAccelearation();
            
            // Only this fairy id gets the shield sound and a shield extension of
            // currentFairy.value1.
            if (playerControl.player.currentFairyId == 22)
            {
                playerControl.PlayAudio(SfxIds.ITEM_SHIELD_ACTIVE);
                playerControl.player.characterData.itemShield.ExtendTime(playerControl.player.currentFairy.value1, true);
            }

            // The state ends on the first update after expiry; the transition itself replaces this
            // manager.
            if (playerControl.physicsControl.isGrouded)
                playerControl.SetActionManage(Type.RUNNING);
            else
            {
                // Leaving while airborne sets isJump2, so free fall refuses a jump.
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
