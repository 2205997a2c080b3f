/*
 * Settings toggle button with an icon and a label. Setup creates the label fully transparent,
 * Refresh changes the text and sometimes the icon, and walkInOut fades both together.
 */
using UnityEngine;

public class Setting_Panel_ControlButton : Button
{
	public tk2dSprite iconSprite;
	public Transform nameLabelContainer_T;
	private Label nameLabel;

	public void Setup()
	{
		nameLabel = AddLabel(nameLabelContainer_T).SetColor(new Color(1, 1, 1, 0)).SetSize(6.5f).SetDrawOrder(20, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter);
		nameLabel.Commit();

		walkInOut = 0f;
	}

	public void Refresh(string name, string iconSpriteName = "")
	{
		// An empty or default sprite name keeps the current icon. The language toggle calls
		// Refresh this way to change only its text.
		if (!string.IsNullOrEmpty(iconSpriteName))
			iconSprite.SetSprite(iconSpriteName);
		nameLabel.SetText(name).Commit();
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
			nameLabel.SetColor(new Color(1f, 1f, 1f, value)).Commit();
			spritesAlpha = value;
		}
	}
}
