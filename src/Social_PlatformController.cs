/*
 * Shows a character on a platform that the user can turn, inside a UI container. Setup creates the
 * platform, places it, scales it and disables it. Refresh hands the platform a character. OnDrag
 * sets its yaw from a drag amount, and Reset tweens it back to no rotation. Setup must run first,
 * because every other method uses characterPlatform.
 */
using UnityEngine;
using Data;

public class Social_PlatformController : UIComponent
{
    public Transform characterContainer_T;

    private CharacterPlatform characterPlatform;

    /// <summary>
    /// Local offset and uniform scale given to the platform in Setup.
    /// </summary>
    private Vector3 containerPosition = new Vector3(0, -220, 0);
    private Vector3 objectScale = new Vector3(200, 200, 200);

    public void Setup()
    {
        characterPlatform = CharacterPlatform.Create(characterContainer_T);

        characterPlatform.transform.parent = characterContainer_T;
        characterPlatform.transform.localPosition = containerPosition;
        characterPlatform.transform.localEulerAngles = Vector3.zero;
        characterPlatform.transform.localScale = objectScale;
        characterPlatform.isEnable = false;
    }

    public void Refresh(Character character)
    {
        characterPlatform.Setup(character);
    }

    public void OnDrag(float x)
    {
        // The angle is absolute, not added to the current one. For example, x = 0.25 gives a yaw
        // of -100 degrees.
        characterPlatform.transform.localEulerAngles = new Vector3(0, x * -400f, 0);
    }

    public void Reset()
    {
        // Unity reports Euler angles in 0..360. Mapping values above 180 to negatives makes the
        // lerp take the short way: 350 becomes -10, so the platform turns 10 degrees instead of
        // 350.
        Vector3 eulerAnglesFrom = new Vector3(
            characterPlatform.transform.localEulerAngles.x > 180 ? characterPlatform.transform.localEulerAngles.x - 360 : characterPlatform.transform.localEulerAngles.x,
            characterPlatform.transform.localEulerAngles.y > 180 ? characterPlatform.transform.localEulerAngles.y - 360 : characterPlatform.transform.localEulerAngles.y,
            characterPlatform.transform.localEulerAngles.z > 180 ? characterPlatform.transform.localEulerAngles.z - 360 : characterPlatform.transform.localEulerAngles.z);

        // Stops any iTween already running on the platform before the return tween starts.
        iTween.Stop(characterPlatform.gameObject);
        Common.iTweenChange(
            characterPlatform.gameObject,
            0.5f,
            (offset) =>
            {
                characterPlatform.transform.localEulerAngles = Vector3.Lerp(eulerAnglesFrom, new Vector3(0, 0, 0), offset);
            });
    }
}
