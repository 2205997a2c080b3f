/*
 * Respawn action state. It places the player 3 units above the nearest respawn point, clears
 * velocity, sets the downward force, resets acceleration and crowd control, and plays the
 * free-fall animation. It hands over to RUNNING on the first grounded update.
 */
using UnityEngine;

public class Respawn_AM : ActionManager
{
    public Respawn_AM(PlayerControl playerControl, Type lastType) : base(playerControl, lastType)
    {

        Vector3 localPosition = playerControl.physicsControl.nearestRespawnPoint.localPosition;
        playerControl.physicsControl.transform.localPosition = new Vector3(localPosition.x, localPosition.y + 3, localPosition.z);

        // Matches the -35 downward force used by the run and stand-by states.
        constantForce = new Vector3(constantForce.x, -35, constantForce.z);
        velocity = new Vector3(0, 0, 0);
        // With fairy id 21, the player respawns at full acceleration; otherwise acceleration is
        // reset.
        if (playerControl.player.currentFairyId == 21)
            characterData.MaxAccelearation();
        else
            characterData.ResetAccelearation();
        characterData.ResetCC();

        characterObject.PlayAnimation(hashIds.animationFreeFall);

        // With fairy id 22, a shield sound plays, and the shield is extended by the fairy's
        // value1.
        if (playerControl.player.currentFairyId == 22)
        {
            playerControl.PlayAudio(SfxIds.ITEM_SHIELD_ACTIVE);
            playerControl.player.characterData.itemShield.ExtendTime(playerControl.player.currentFairy.value1);
        }

    }

    public override void OnUpdate(float deltaTime)
    {
        if (playerControl.physicsControl.isGrouded)
        {
            playerControl.SetActionManage(Type.RUNNING);
            return;
        }
    }

    public override void OnActionFire() { }
    public override void OnCollisionEnter(Collision collision) { }
    public override void OnCollisionStay(Collision collision) { }
    public override void OnCollisionExit(Collision collision) { }
    public override void OnEnd() { }
}
