using Data;

/// <summary>
/// Right-hand panel with the character's introduction and story, as on the character screen.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Story : Character_InfoPanel_Story
{
	public void WalkIn(Character characterData)
	{
		Refresh(characterData);
		WalkIn();
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}
}
