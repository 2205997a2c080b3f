/*
 * Lays out an icon, a title, a subtitle and six stat rows as a column. Setup creates the labels
 * once and leaves the panel hidden, so it must run before WalkIn or walkInOut touch them.
 * WalkIn(Character) fills the texts, places the subtitle after the measured title and starts the
 * walk-in. The walkInOut setter then turns the column about Y and fades every text through its
 * colour's alpha.
 */
using UnityEngine;
using Data;

/// <summary>
/// Left-hand panel with the character's name, title and starting stats, one row each.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Data : UIComponent
{
	public tk2dSprite titleIconSprite;

	Label titleLabel;
	Label subLabel;
	Label[] statLabels = new Label[6];

	/// <summary>
	/// statLabels, statNames and the values array in WalkIn pair by index; all three hold six
	/// entries.
	/// </summary>
	string[] statNames = { "@attributePanel.startSpeed", "@attributePanel.speed", "@attributePanel.acceleration", "@attributePanel.power", "@attributePanel.endurance", "@attributePanel.bodyType" };

	float titleHeight = 60;
	float rowHeight = 45;
	float spacing = 10;

	Color titleTextColor = Common.HexToColor("#645645");
	Color contentTextColor = Common.HexToColor("#836644");

	public void Setup()
	{
		titleIconSprite.transform.localPosition = new Vector3(titleHeight / 2, -titleHeight / 2, 0);

		titleLabel = AddLabel()
			.SetSize(9)
			.SetColor(titleTextColor)
			.SetTextAnchor(TextAnchor.LowerLeft)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT);
		titleLabel.localX = titleHeight + spacing;
		// Title and subtitle share the baseline y -50 (-60 + 10), anchored lower-left so text
		// rises from it.
		titleLabel.localY = -titleHeight + spacing;

		subLabel = AddLabel()
			.SetSize(7)
			.SetColor(contentTextColor)
			.SetTextAnchor(TextAnchor.LowerLeft)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT);
		subLabel.localY = -titleHeight + spacing;

		for (int i = 0; i < statLabels.Length; i++) {
			statLabels[i] = AddLabel()
				.SetSize(7)
				.SetColor(contentTextColor)
				.SetTextAnchor(TextAnchor.UpperLeft)
				.SetDrawOrder(10, DrawLayerIds.DEFAULT);
			statLabels[i].localX = spacing;
			// Rows hang below the title, 45 apart: row 0 at y -70, row 1 at -115.
			statLabels[i].localY = -titleHeight - spacing - rowHeight * i;
		}

		// Starts edge-on and transparent until WalkIn.
		walkInOut = 0;
	}

	/// <summary>
	/// A new player's character is at level 1, so the stats shown are the base ones.
	/// </summary>
	public void WalkIn(Character characterData)
	{
		titleIconSprite.SetSprite(characterData.characterSettingPreset.uiIconSpriteName);
		titleLabel.SetText(characterData.name).Commit();
		subLabel.SetText(characterData.title).Commit();
		// The subtitle follows the title's measured width.
		subLabel.localX = titleLabel.localX + titleLabel.width + spacing;

		float[] values = { characterData.displayStartSpeed, characterData.displayMaxSpeed, characterData.displayAcceleration, characterData.displayPower, characterData.displayEndurance, characterData.displayBodySize };
		for (int i = 0; i < statLabels.Length; i++) {
			// The key is translated here, not in Commit, because with the number appended Commit
			// would treat the whole "@key  12" as a key. Mathf.RoundToInt sends halves to even, so
			// 12.5 shows 12.
			statLabels[i].SetText(Translate.T(statNames[i]) + "  " + Mathf.RoundToInt(values[i])).Commit();
		}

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
			// Left column: turned edge-on (-89°) when hidden, resting at -15° when shown.
			transform.localEulerAngles = new Vector3(0, Mathf.Lerp(-89, -15, value), 0);
			// The icon is tinted with the title colour's RGB rather than white, sharing the fading
			// alpha.
			titleIconSprite.color = new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value);
			// Each label keeps its own RGB and only its alpha follows value, so text is clear at 0
			// and opaque at 1; Commit is needed for the colour to apply.
			titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			subLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			foreach (Label statLabel in statLabels) {
				statLabel.SetColor(new Color(contentTextColor.r, contentTextColor.g, contentTextColor.b, value)).Commit();
			}
		}
	}
}
