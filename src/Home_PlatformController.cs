/*
 * Holds one character platform inside a container, placing it at a fixed offset and scale with
 * input disabled. Drags turn it around the y axis, and Reset eases it back to zero rotation. The
 * data-based Setup creates the platform and then passes it to the other Setup, which takes over an
 * existing platform.
 */
using UnityEngine;

public class Home_PlatformController : UIComponent {

	public Transform characterContainer_T;

	CharacterPlatform characterPlatform;

	Vector3 containerPosition = new Vector3 (0, -220f, 0);
	Vector3 objectScale = new Vector3 (200, 200, 200);




	public void Setup (Data.Character character)
	{	

		characterPlatform = CharacterPlatform.Create (characterContainer_T);
		characterPlatform.Setup (character);

		Setup (characterPlatform);
		
	}

	public void Setup (CharacterPlatform characterPlatform)
	{
		this.characterPlatform = characterPlatform;
		this.characterPlatform.transform.parent = characterContainer_T;
		this.characterPlatform.transform.localPosition = containerPosition;
		this.characterPlatform.transform.localEulerAngles = Vector3.zero;
		this.characterPlatform.transform.localScale = objectScale;
		this.characterPlatform.isEnable = false;
	}



	public void OnDrag (float x)
	{

		// Maps the drag value straight to a y angle. For example, x 0.25 gives -100 degrees.
		characterPlatform.transform.localEulerAngles = new Vector3 (0, x * -400f, 0);
	}
	
	public void Reset ()
	{
		// localEulerAngles reports values from 0 to 360, so angles above 180 become negative to
		// make the ease take the short way. For example, y 350 becomes -10 and animates from -10
		// to 0 instead of from 350 to 0.
		Vector3 eulerAnglesFrom = new Vector3 (characterPlatform.transform.localEulerAngles.x > 180 ? characterPlatform.transform.localEulerAngles.x - 360 : characterPlatform.transform.localEulerAngles.x, characterPlatform.transform.localEulerAngles.y > 180 ? characterPlatform.transform.localEulerAngles.y - 360 : characterPlatform.transform.localEulerAngles.y, characterPlatform.transform.localEulerAngles.z > 180 ? characterPlatform.transform.localEulerAngles.z - 360 : characterPlatform.transform.localEulerAngles.z);
	
		// Stops any running tween on the platform before starting the 0.5 second ease to zero.
		iTween.Stop (characterPlatform.gameObject);
		Common.iTweenChange (characterPlatform.gameObject, 0.5f, (float offset) => {
			characterPlatform.transform.localEulerAngles = Vector3.Lerp (eulerAnglesFrom, new Vector3 (0f, 0f, 0f), offset);
		}, null);
	}
}
