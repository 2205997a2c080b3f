/*
 * Holds the lobby's 3D character platform. Setup creates it under the container, places it 220
 * units down at scale 200 and disables it. Refresh loads a character and fairy onto it, OnDrag
 * turns it about the vertical axis, and Reset eases it back to zero rotation. Setup must run
 * before any other member, since all of them use the platform it creates.
 */
using UnityEngine;

public class Lobby_PlatformController : UIComponent
{
	public Transform characterContainer_T;

	private CharacterPlatform characterPlatform;

	private Vector3 containerPosition = new Vector3(0f, -220f, 0f);

	private Vector3 objectScale = new Vector3(200f, 200f, 200f);
    
	public void Setup()
	{
		this.characterPlatform = CharacterPlatform.Create(this.characterContainer_T);
		this.characterPlatform.transform.parent = this.characterContainer_T;
		this.characterPlatform.transform.localPosition = containerPosition;
		this.characterPlatform.transform.localEulerAngles = Vector3.zero;
		this.characterPlatform.transform.localScale = objectScale;
		this.characterPlatform.isEnable = false;
       
    }
    
	public void Refresh(Data.Character character, int fairyId)
	{
		this.characterPlatform.Setup(character);
		this.characterPlatform.SetupFairy(fairyId);
	}

	public void OnDrag(float x)
	{
        // The angle is set outright, not added to the current rotation: x = 0.25 gives -100
        // degrees about Y.
        this.characterPlatform.transform.localEulerAngles = new Vector3(0f, x * -400f, 0f);
	}

	public void Reset()
	{
		 
		// Angles read back in 0..360 are mapped to -180..180 so the lerp toward zero takes the
		// short way. For example, a Y of 350 becomes -10 and turns 10 degrees back instead of 350.
		Vector3 eulerAnglesFrom = new Vector3(this.characterPlatform.transform.localEulerAngles.x > 180f ? this.characterPlatform.transform.localEulerAngles.x - 360f : this.characterPlatform.transform.localEulerAngles.x, this.characterPlatform.transform.localEulerAngles.y > 180f ? this.characterPlatform.transform.localEulerAngles.y - 360f : this.characterPlatform.transform.localEulerAngles.y, this.characterPlatform.transform.localEulerAngles.z > 180f ? this.characterPlatform.transform.localEulerAngles.z - 360f : this.characterPlatform.transform.localEulerAngles.z);
		// Stopping any running tween first keeps an earlier reset from competing with this one
		// over the rotation.
		iTween.Stop(this.characterPlatform.gameObject);
        Common.iTweenChange(this.characterPlatform.gameObject, 0.5f, delegate(float offset)
            {
                characterPlatform.transform.localEulerAngles = Vector3.Lerp(eulerAnglesFrom, new Vector3(0f, 0f, 0f), offset);
            }, null);
	}
}
