using Data;

/// <summary>
/// Left-hand panel with the character's skill: icon, name and description, as on the character screen.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Skill : Character_InfoPanel_Skill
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
