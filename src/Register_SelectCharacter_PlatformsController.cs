using System.Collections.Generic;

/// <summary>
/// Holds one platform for each of the four characters a new player can start with, each in its
/// default outlook; only the selected one is shown, and a drag turns it.
/// </summary>
public class Register_SelectCharacter_PlatformsController : Character_PlatformsController
{
	public static readonly CharacterId[] characterIds = { CharacterId.DESMOND, CharacterId.LIZ, CharacterId.KAPU, CharacterId.PAGO };

	protected override IEnumerable<CharacterId> ShownCharacters()
	{
		return characterIds;
	}

	protected override Data.Character CharacterData(CharacterId characterId)
	{
		return new Data.Character(characterId);
	}
}
