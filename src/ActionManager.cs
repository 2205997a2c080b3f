/*
 * Base class for per-state character movement controllers. A PlayerControl switches among
 * subclasses identified by Type and forwards collision callbacks, the action input, per-frame
 * updates and an end call to the active one. The protected properties read and write the shared
 * rigidbody velocity and constant force, and reach the character's data and animation objects.
 * Every subclass therefore works on the same physics body through them.
 */
using UnityEngine;

public abstract class ActionManager
{
	protected PlayerControl playerControl;

    /// <summary>
    /// Values are set explicitly, and 6 is not used.
    /// </summary>
    public enum Type
    {
        NONE = 0, STANDBY = 1, RUNNING = 2, JUMP = 3, JUMP2 = 4, FREEFALL = 5, KNOCK_DOWN = 7, KNOCK_BACK = 8, RESPAWN = 9, DIVE = 10
    }

    public abstract void OnCollisionEnter(Collision collision);
    public abstract void OnCollisionStay(Collision collision);
    public abstract void OnCollisionExit(Collision collision);

    public abstract void OnActionFire();

    public abstract void OnUpdate(float deltaTime);
    public abstract void OnEnd();

    public ActionManager(PlayerControl playerControl, Type lastType)
	{
		this.playerControl = playerControl;
	}

    /// <summary>
    /// The setter drops the whole vector if any component is NaN or infinite, so the rigidbody
    /// keeps its previous velocity rather than taking a partial write.
    /// </summary>
    protected Vector3 velocity
    {
        get
        {
            return playerControl.physicsControl.rigidbody.velocity;
        }
        set
        {
            if (float.IsNaN(value.x) || float.IsInfinity(value.x) ||
                float.IsNaN(value.y) || float.IsInfinity(value.y) ||
                float.IsNaN(value.z) || float.IsInfinity(value.z))
            {
                return; //블랙홀 읽는버그
            }
            playerControl.physicsControl.rigidbody.velocity = value;
        }
    }

    /// <summary>
    /// Subclasses use this as their per-state gravity; most of them rewrite only the y component
    /// and keep x and z.
    /// </summary>
    protected Vector3 constantForce
    {
        get
        {
            return playerControl.physicsControl.constantForce.force;
        }
        set
        {
            playerControl.physicsControl.constantForce.force = value;
        }
    }

    protected CharacterData characterData
    {
        get
        {
            return playerControl.player.characterData;
        }
    }

    protected CharacterObject characterObject
    {
        get
        {
            return playerControl.visableObjectControl.characterObject;
        }
    }

    protected HashIDs hashIds
    {
        get
        {
            return playerControl.visableObjectControl.characterObject.hashIds;
        }
    }
}
