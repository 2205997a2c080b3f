using UnityEngine;

/// <summary>
/// Notice at the top centre, shown while the platform wears a trial outlook: it is only tried
/// on, not given.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Trial : UIComponent
{
	Label trialLabel;

	Color textColor = Common.HexToColor("#645645");

	public void Setup()
	{
		trialLabel = AddLabel()
			.SetText("@register.selectCharacter.trial")
			.SetSize(8)
			.SetColor(textColor)
			.SetTextAnchor(TextAnchor.UpperCenter)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT)
			.Commit();

		walkInOut = 0;
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	/// <summary>
	/// 0 lifts the notice 100 up and hides it; 1 puts it in place.
	/// </summary>
	public float walkInOut
	{
		set
		{
			trialLabel.localY = Mathf.Lerp(100, 0, value);
			trialLabel.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}
}
