using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One platform per character; only the selected one is shown, and a drag turns it. Leaving the
/// screen hands the current character's platform on to the home view.
/// </summary>
public class Character_PlatformsController : UIComponent
{
	public Transform characterContainer_T;

	private Dictionary<CharacterId, CharacterPlatform> platforms = new Dictionary<CharacterId, CharacterPlatform>();
	private CharacterPlatform currentPlatform;

	private Vector3 containerPosition = new Vector3(0, -220f, 0);
	private Vector3 objectScale = new Vector3(200, 200, 200);

	public void Setup()
	{
		foreach (CharacterId characterId in ShownCharacters()) {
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
	/// Shows the character in the user's outlook (the default one while locked), facing front.
	/// </summary>
	public void SwitchCharacter(CharacterId characterId)
	{
		foreach (KeyValuePair<CharacterId, CharacterPlatform> pair in platforms) {
			pair.Value.SetActive(pair.Key == characterId);
		}

		currentPlatform = platforms[characterId];
		currentPlatform.Setup(CharacterData(characterId));
		currentPlatform.transform.localEulerAngles = Vector3.zero;
	}

	protected virtual IEnumerable<CharacterId> ShownCharacters()
	{
		return Game.runtimeData.user.characters.Keys;
	}

	protected virtual Data.Character CharacterData(CharacterId characterId)
	{
		return Game.runtimeData.user.characters[characterId];
	}

	/// <summary>
	/// Dresses the set's character in it for a preview only; the user's outlook is not changed.
	/// </summary>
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

	/// <summary>
	/// Dressed again in the user's own outlook, so a trial look is not carried home.
	/// </summary>
	public CharacterPlatform GetCharacterPlatform(CharacterId characterId)
	{
		CharacterPlatform platform = platforms[characterId];
		platform.SetActive(true);
		platform.Setup(Game.runtimeData.user.characters[characterId]);
		return platform;
	}
}
