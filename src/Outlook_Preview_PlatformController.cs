/*
 * Holds a CharacterPlatform model under a container and lets the player spin it. Setup must be
 * called first, because Refresh, OnDrag and Reset all dereference the platform it creates. Refresh
 * dresses the model with an OutlookSet.
 */
using UnityEngine;
using System;
using Data;

public class  Outlook_Preview_PlatformController : UIComponent
{

    public Transform characterContainer_T;
    CharacterPlatform characterPlatform;

    Vector3 containerPosition = new Vector3(0, -220f, 0);
    Vector3 objectScale = new Vector3(200f, 200f, 200f);

    public void Setup()
    {
        characterPlatform = CharacterPlatform.Create(characterContainer_T);
        characterPlatform.transform.parent = characterContainer_T;
        characterPlatform.transform.localPosition = containerPosition;
        characterPlatform.transform.localEulerAngles = Vector3.zero;
        characterPlatform.transform.localScale = objectScale;
        characterPlatform.isEnable = false;
    }

    public void Refresh(OutlookSet outlookSet)
    {
        characterPlatform.Setup(outlookSet);
    }

    public void OnDrag(float x)
    {
        // The angle is absolute, not accumulated: a drag value of 0.1 sets y to -40 degrees.
        this.characterPlatform.transform.localEulerAngles = new Vector3(0f, x * -400, 0f);
    }

    public void Reset()
    {
        // Angles above 180 are shifted into the range -180 to 180 so the lerp takes the short way.
        // For example, a y of 350 becomes -10 and eases back 10 degrees rather than 350.
        var eulerAnglesFrom = new Vector3(
            this.characterPlatform.transform.localEulerAngles.x > 180  
            ? this.characterPlatform.transform.localEulerAngles.x - 360  
            : this.characterPlatform.transform.localEulerAngles.x,            

            this.characterPlatform.transform.localEulerAngles.y > 180  
            ? this.characterPlatform.transform.localEulerAngles.y - 360  
            : this.characterPlatform.transform.localEulerAngles.y,            

            this.characterPlatform.transform.localEulerAngles.z > 180  
            ? this.characterPlatform.transform.localEulerAngles.z - 360 
            : this.characterPlatform.transform.localEulerAngles.z
        );

        // Stops any tween already running on the platform so that an earlier reset does not fight
        // this one.
        iTween.Stop(this.characterPlatform.gameObject);
        Common.iTweenChange(this.characterPlatform.gameObject, 0.5f, (Action<float>)
        ((offset) => 
        {
            this.characterPlatform.transform.localEulerAngles = Vector3.Lerp(eulerAnglesFrom, new Vector3(0f, 0f, 0f), offset);
        }), 
        null);
    }
}
