/*
 * Running action state. Each update sets horizontal velocity from the character's current speed
 * and switches to FREEFALL once the player leaves the ground. Firing sends a jump event through
 * the current match's gameplay handler instead of jumping here. The constructor clears both jump
 * flags and picks the entry animation from the previous state.
 */
using System;
using UnityEngine;

public class Run_AM : ActionManager
{
    public Run_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
    {
        characterData.isJump1 = false;
        characterData.isJump2 = false;
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);

        // Coming from STANDBY, the run starts at full acceleration. Talent 28 grants an item, and
        // talent 14 turns on the gold shield.
        if (lastType == Type.STANDBY)
        {
            characterData.MaxAccelearation();
            if (playerControl.player.userTalentManager.talentDataDict[28].isLearnt)
                playerControl.GetItem();
            if (playerControl.player.userTalentManager.talentDataDict[14].isLearnt)
                playerControl.player.characterData.isGoldShield = true;

            characterObject.PlayAnimation(hashIds.animationStandBy2Run);
        }
        else if (lastType == Type.JUMP || lastType == Type.JUMP2 || lastType == Type.FREEFALL)
        {
            playerControl.visableObjectControl.PlayEffect_Land();
            characterObject.PlayAnimation(hashIds.animationLanding);
        }
        else
        {
            characterObject.PlayAnimation(hashIds.animationRun);
        }

    }

    public override void OnUpdate(float deltaTime)
    {
        // Only x is driven here; y and z are kept, so the constant downward force still acts.
        velocity = new Vector3(characterData.currentSpeed, velocity.y, velocity.z);

        if (!playerControl.physicsControl.isGrouded)
            playerControl.SetActionManage(Type.FREEFALL);
    }

    public override void OnEnd() { }
    public override void OnActionFire()
    {
        Data.Match.GetCurrentMatch().gamePlayHandler.RpcSimplePlayerEvent(playerControl.player, EventPackageType.JUMP);
    }
    public override void OnCollisionEnter(Collision collision) { }
    public override void OnCollisionStay(Collision collision) { }
    public override void OnCollisionExit(Collision collision) { }
}
