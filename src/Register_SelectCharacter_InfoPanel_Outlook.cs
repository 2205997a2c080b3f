using UnityEngine;
using System.Linq;
using Data;

/// <summary>
/// Right-hand row of the shown character's four trial outlooks; a tap dresses the platform in
/// that outlook and brings up the trial notice. Its origin is its top-right corner.
/// </summary>
public class Register_SelectCharacter_InfoPanel_Outlook : UIComponent
{
	public Button outlookTrial01Button, outlookTrial02Button, outlookTrial03Button, outlookTrial04Button;
	public tk2dSprite outlookIcon01Sprite, outlookIcon02Sprite, outlookIcon03Sprite, outlookIcon04Sprite;

	Button[] trialButtons;
	tk2dSprite[] iconSprites;
	Label titleLabel;

	Register_SelectCharacter_PlatformsController platformController;
	Register_SelectCharacter_InfoPanel_Trial trialPanel;
	Character characterData;
	bool isTrialShown;

	float iconOffset = 60;
	float iconSpacing = 110;

	Color titleTextColor = Common.HexToColor("#645645");

	public void Setup(Register_SelectCharacter_PlatformsController platformController, Register_SelectCharacter_InfoPanel_Trial trialPanel)
	{
		this.platformController = platformController;
		this.trialPanel = trialPanel;

		trialButtons = new Button[] { outlookTrial01Button, outlookTrial02Button, outlookTrial03Button, outlookTrial04Button };
		iconSprites = new tk2dSprite[] { outlookIcon01Sprite, outlookIcon02Sprite, outlookIcon03Sprite, outlookIcon04Sprite };
		// The row ends 50 in from the right: x = -380, -270, -160, -50.
		for (int i = 0; i < trialButtons.Length; i++) {
			trialButtons[i].transform.localPosition = new Vector3(-50 - iconSpacing * (trialButtons.Length - 1 - i), -iconOffset, 0);
		}

		titleLabel = AddLabel()
			.SetText("@register.selectCharacter.outlook")
			.SetSize(7)
			.SetColor(titleTextColor)
			.SetTextAnchor(TextAnchor.LowerRight)
			.SetDrawOrder(10, DrawLayerIds.DEFAULT)
			.Commit();

		walkInOut = 0;
	}

	int[][] trials
	{
		get
		{
			CharacterSettingPreset preset = characterData.characterSettingPreset;
			return new int[][] { preset.outlookTrial01, preset.outlookTrial02, preset.outlookTrial03, preset.outlookTrial04 };
		}
	}

	/// <summary>
	/// Index 1 of each trial list is the part whose sprite stands for the outlook, as on the
	/// character screen.
	/// </summary>
	public void WalkIn(Character characterData)
	{
		this.characterData = characterData;
		isTrialShown = false;

		int[][] trialIds = trials;
		for (int i = 0; i < iconSprites.Length; i++) {
			if (trialIds[i].Length > 1 && Game.runtimeData.outlookDb.ContainsKey(trialIds[i][1])) {
				iconSprites[i].SetSprite(Game.runtimeData.outlookDb[trialIds[i][1]].spriteName);
			}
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
			// Right column: turned edge-on (89°) when hidden, resting at 15° when shown.
			transform.localEulerAngles = new Vector3(0, Mathf.Lerp(89, 15, value), 0);
			foreach (tk2dSprite iconSprite in iconSprites) {
				iconSprite.color = new Color(1, 1, 1, value);
			}
			titleLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			spritesAlpha = value;
		}
	}

	public override void OnButtonTap(Button button)
	{
		int index = System.Array.IndexOf(trialButtons, button);
		if (index >= 0 && characterData != null) {
			AudioManager.sfx.Play(SfxIds.UI_OUTLOOK_WEAR);
			platformController.UpdateOutlook(new OutlookSet(characterData.characterId, trials[index].ToList()));
			// The notice walks in once; it walks out with the rest of the info panel.
			if (!isTrialShown) {
				isTrialShown = true;
				trialPanel.WalkIn();
			}
		}
		base.OnButtonTap(button);
	}
}
