using UnityEngine;
using Data;

/// <summary>
/// Square button with one character's icon and name; a locked character shows a lock and no
/// level.
/// </summary>
public class Character_NavigationPanel_SelectionCharacterButton : Button {
	public tk2dSprite iconSprite;
	public tk2dSprite lockIconSprite;

	public Transform levelLabelContainer_T;
	private Label _levelLabel;
	private Label levelLabel {
		get {
			if (_levelLabel == null) {
				_levelLabel = AddLabel(levelLabelContainer_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.LowerCenter).SetColor(textColor).SetSize(6);
			}
			return _levelLabel;
		}
	}

	public Transform nameLabelContainer_T;
	private Label _nameLabel;
	private Label nameLabel {
		get {
			if (_nameLabel == null) {
				_nameLabel = AddLabel(nameLabelContainer_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.UpperCenter).SetColor(textColor).SetSize(5.5f);
			}
			return _nameLabel;
		}
	}

	private Color textColor = Common.HexToColor("#645645");
	private float size = 120f;

	public Character characterData { get; private set; }

	public void Refresh(Character characterData) {
		this.characterData = characterData;
		iconSprite.SetSprite(characterData.characterSettingPreset.uiIconSpriteName);
		lockIconSprite.gameObject.SetActive(!characterData.isUnlocked);
		nameLabel.SetText("@" + characterData.characterSettingPreset.nameTK).Commit();
		levelLabel.SetText(characterData.isUnlocked ? "Lv." + characterData.currentLevel : string.Empty).Commit();
		boxCollider.size = new Vector3(size, size, 0);
	}

	/// <summary>
	/// A locked character is drawn at half the alpha of an unlocked one.
	/// </summary>
	public float walkInOut {
		set {
			float alpha = (characterData == null || characterData.isUnlocked) ? value : value * 0.5f;
			iconSprite.color = new Color(1, 1, 1, alpha);
			lockIconSprite.color = new Color(1, 1, 1, value);
			levelLabel.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
			nameLabel.SetColor(new Color(textColor.r, textColor.g, textColor.b, value)).Commit();
		}
	}
}
