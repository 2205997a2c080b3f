using System;
using UnityEngine;

/// <summary>
/// Bottom bar with a back button and one button per character, locked ones included, so any
/// character can be looked at and unlocked.
/// </summary>
public class Character_NavigationPanel : UIComponent {
	private static readonly CharacterId[] characterIds = { CharacterId.DESMOND, CharacterId.LIZ, CharacterId.KAPU, CharacterId.PAGO };

	public Transform mainJoint_T;
	public tk2dSlicedSprite backgroundSprite;

	public Button backButton;
	public tk2dSprite backButtonSprite;

	public GameObject characterButtonPrefab;
	public Transform selectionJoint_T;
	private Character_NavigationPanel_SelectionCharacterButton[] characterButtons = new Character_NavigationPanel_SelectionCharacterButton[4];

	private Action onBack;
	private Action<CharacterId> onSelectCharacter;

	private Color backgroundColor = new Color(0.2f, 0.15f, 0.11f, 0.1f);
	private float height = 140f;

	public void Setup(Action onBack, Action<CharacterId> onSelectCharacter) {
		this.onBack = onBack;
		this.onSelectCharacter = onSelectCharacter;

		backgroundSprite.dimensions = new Vector2(canvasWidth, height);
		backgroundSprite.color = backgroundColor;
		backgroundSprite.anchor = tk2dBaseSprite.Anchor.LowerLeft;

		backButton.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		backButton.localX = height / 2;
		backButton.localY = height / 2;

		// Slots 130 apart as in the lobby, the row of four centred on the bar.
		for (int i = 0; i < characterButtons.Length; i++) {
			characterButtons[i] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, selectionJoint_T);
			characterButtons[i].localX = i * 130;
		}
		selectionJoint_T.localPosition = new Vector3(canvasWidth / 2 - 195, height / 2, 0);

		Refresh();
		walkInOut = 0;
	}

	/// <summary>
	/// Re-reads the characters, so call it after an unlock or upgrade has replaced the user.
	/// </summary>
	public void Refresh() {
		for (int i = 0; i < characterButtons.Length; i++) {
			characterButtons[i].Refresh(Game.runtimeData.user.characters[characterIds[i]]);
		}
	}

	public override void OnButtonTap(Button button) {
		if (button == backButton) {
			onBack();
		}

		foreach (Character_NavigationPanel_SelectionCharacterButton characterButton in characterButtons) {
			if (button == characterButton) {
				onSelectCharacter(characterButton.characterData.characterId);
			}
		}

		base.OnButtonTap(button);
	}

	public override void OnWalkInOut(float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut {
		set {
			// Slides up from 140 below its place at 0 to fully shown at 1.
			mainJoint_T.localPosition = new Vector3(0, Mathf.Lerp(-height, 0, value), 0);
			spritesAlpha = value;
			foreach (Character_NavigationPanel_SelectionCharacterButton characterButton in characterButtons) {
				characterButton.walkInOut = value;
			}
		}
	}
}
