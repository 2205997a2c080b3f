/*
 * Lobby panel showing four character buttons and a title naming the current character. Setup
 * builds the label and buttons once and must run before Refresh or any walk-in. Refresh reloads
 * each button from the user's character table. Taps on an unlocked character are passed to the
 * callback given to Setup, and fading is driven through walkInOut.
 */
using UnityEngine;
using System;
using Data;

public class Lobby_CharacterSelectionPanel : UIComponent {
	private Action<Character> onSwitchCharacter;
	/// <summary>UI節點</summary>

	public Transform mainJoint_T;
	public Transform characterInfoTitleLabelContainer_T;
	private Label characterInfoTitleLabel;
	public GameObject characterButtonPrefab;
	public Transform characterButtonContainer_T;

	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");
	/// <summary>
	/// There are four fixed slots; Refresh fills them in the order DESMOND, LIZ, KAPU, PAGO.
	/// </summary>
	private Character_NavigationPanel_SelectionCharacterButton[] characterButtons =
									new Character_NavigationPanel_SelectionCharacterButton[4];
	public void Setup(Action<Character> onSwitchCharacter) {
		this.onSwitchCharacter = onSwitchCharacter;
		characterInfoTitleLabel = Label.Create(characterInfoTitleLabelContainer_T)
					.SetSize(7f).SetTextAnchor(TextAnchor.LowerLeft)
					.SetDrawOrder(1, DrawLayerIds.DEFAULT).SetColor(mainColor);
		characterInfoTitleLabel.Commit();

		characterButtons[0] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
		characterButtons[1] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
		characterButtons[2] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);
		characterButtons[3] = Common.InstantiateAt<Character_NavigationPanel_SelectionCharacterButton>(characterButtonPrefab, characterButtonContainer_T);		
		// The buttons are spaced 130 units apart along x, at 0, 130, 260 and 390.
		characterButtons[0].localX = 0;
		characterButtons[1].localX = 130;
		characterButtons[2].localX = 260;
		characterButtons[3].localX = 390;
		// The panel starts at alpha 0 until the walk-in raises it.
		walkInOut = 0;
	}
	
	public void Refresh() {
		User user = Game.runtimeData.user;
		// The string packs the key, the placeholder name and the character's name, separated by #
		// signs.
		characterInfoTitleLabel.SetText("@ui.lobby.switchCharacter#@CharacterName#" + user.currentCharacter.name + "#").Commit();
		characterButtons[0].Refresh(user.characters[CharacterId.DESMOND]);
		characterButtons[1].Refresh(user.characters[CharacterId.LIZ]);
		characterButtons[2].Refresh(user.characters[CharacterId.KAPU]);
		characterButtons[3].Refresh(user.characters[CharacterId.PAGO]);
	}

	public override void OnWalkInOut (float offset) {
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}

	public float walkInOut { set { 
			spritesAlpha = value;
			characterButtons[0].walkInOut = value;
			characterButtons[1].walkInOut = value;
			characterButtons[2].walkInOut = value;
			characterButtons[3].walkInOut = value;
			// Rebuilding the colour from mainColor keeps the title's RGB and takes only the alpha
			// from value.
			characterInfoTitleLabel.SetColor(new Color(mainColor.r, mainColor.g, mainColor.b, value)).Commit();
		} 
	}

	
	public override void OnButtonTap (Button button) {
		Character_NavigationPanel_SelectionCharacterButton characterButton = button.GetComponent<Character_NavigationPanel_SelectionCharacterButton>();
		// Taps on locked characters, or on buttons without this component, are not passed on, but
		// they still reach the base handler.
		if (characterButton != null && characterButton.characterData.isUnlocked) {
			onSwitchCharacter(characterButton.characterData);
		}
		base.OnButtonTap (button);
	}	
}
