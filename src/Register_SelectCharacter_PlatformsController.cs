using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one platform for each of the four characters a new player can start with; only the
/// selected one is shown, and a drag turns it.
/// </summary>
public class Register_SelectCharacter_PlatformsController : UIComponent
{
	public static readonly CharacterId[] characterIds = { CharacterId.DESMOND, CharacterId.LIZ, CharacterId.KAPU, CharacterId.PAGO };

	public Transform characterContainer_T;

	private Dictionary<CharacterId, CharacterPlatform> platforms = new Dictionary<CharacterId, CharacterPlatform>();
	private CharacterPlatform currentPlatform;

	private Vector3 containerPosition = new Vector3(0, -220f, 0);
	private Vector3 objectScale = new Vector3(200, 200, 200);

	public void Setup()
	{
		foreach (CharacterId characterId in characterIds) {
			CharacterPlatform platform = CharacterPlatform.Create(characterContainer_T);
			platform.transform.localPosition = containerPosition;
			platform.transform.localEulerAngles = Vector3.zero;
			platform.transform.localScale = objectScale;
			// For viewing only; rotation comes from OnDrag.
			platform.isEnable = false;
			platform.SetActive(false);
			platforms.Add(characterId, platform);
		}
	}

	/// <summary>
	/// Shows the character in its default outlook, facing front, and hides the others.
	/// </summary>
	public void SwitchCharacter(CharacterId characterId)
	{
		foreach (KeyValuePair<CharacterId, CharacterPlatform> pair in platforms) {
			pair.Value.SetActive(pair.Key == characterId);
		}

		currentPlatform = platforms[characterId];
		currentPlatform.Setup(new Data.Character(characterId));
		currentPlatform.transform.localEulerAngles = Vector3.zero;
	}

	public void UpdateOutlook(Data.OutlookSet outlookSet)
	{
		platforms[outlookSet.characterId].Setup(outlookSet);
	}

	/// <summary>
	/// Absolute yaw, as on the other platforms: x = 0.1 turns the model to -40 degrees.
	/// </summary>
	public void OnDrag(float x)
	{
		if (currentPlatform != null) {
			currentPlatform.transform.localEulerAngles = new Vector3(0, x * -400f, 0);
		}
	}
}
