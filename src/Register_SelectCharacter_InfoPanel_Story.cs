using UnityEngine;
using Data;

/// <summary>
/// Right-hand panel with the character's introduction and story; its origin is its top-right
/// corner.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Story : UIComponent
{
	Label titleLabel;
	Label storyLabel;

	float mainWidth = 430;
	float titleHeight = 60;
	float spacing = 10;

	Color titleTextColor = Common.HexToColor("#645645");
	Color contentTextColor = Common.HexToColor("#836644");

	public void Setup()
	{
		titleLabel = AddLabel()
			.SetSize(9)
			.SetColor(titleTextColor)
			.SetTextAnchor(TextAnchor.LowerRight)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT);
		titleLabel.localY = -titleHeight + spacing;

		storyLabel = AddLabel()
			.SetSize(6.5f)
			.SetColor(contentTextColor)
			.SetTextAnchor(TextAnchor.UpperLeft)
			.SetWordWarp(mainWidth)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT);
		storyLabel.localX = -mainWidth;
		storyLabel.localY = -titleHeight - spacing;

		walkInOut = 0;
	}

	public void WalkIn(Character characterData)
	{
		titleLabel.SetText(characterData.introduction).Commit();
		storyLabel.SetText(characterData.story).Commit();
		WalkIn();
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut
	{
		set
		{
			// Right column: turned edge-on (89°) when hidden, resting at 15° when shown.
			transform.localEulerAngles = new Vector3(0, Mathf.Lerp(89, 15, value), 0);
			titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			storyLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}
}
