/*
 * Draws the header for one kind of egg draw: type 0 is the coin draw, laid out on the left, and
 * any other type is the diamond draw, mirrored on the right. Setup places the icon, break line,
 * name, description and egg counter from fixed sizes, then fills in the counter through Refresh.
 * The walkInOut setter fades the labels and sprites and swings the panel about its Y axis.
 * nameLabel and titleLabel are created only in Setup, so Setup must run before any walk animation.
 */
using UnityEngine;

public class Fairy_DrawTypePanel : UIComponent {
	public Transform mainJoint_T;
	private bool isLeft;

	public tk2dSlicedSprite breakLineSprite;
	public tk2dSprite titleIconSprite;
	private Label nameLabel, titleLabel;
	public Transform counterPanelJoint_T;
	public tk2dSprite counterPanelIcon;

	/// <summary>
	/// Layout constants in local units. The icon width plus the spacing sets where text starts: 100
	/// + 5 = 105.
	/// </summary>
	private float contentWidth = 400.0f;
	private float titleHeight = 55.0f;
	private float iconSize = 100.0f;
	private float spacing = 5.0f;

	private Color titleTextColor = Common.HexToColor("#645645");
	private Color titleBreakLineColor = Common.HexToColor("#aea395");

	public Transform counterPanelTitleJoint_T;
	public Transform counterPanelContentJoint_T;

	private Label _counterTitleLabel;
	private Label counterTitleLabel {
		get {
			if (_counterTitleLabel == null) {
				_counterTitleLabel = AddLabel(counterPanelTitleJoint_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight).SetColor(new Color(1, 1, 1, 1)).SetSize(5.5f);
			}
			return _counterTitleLabel;
		}
	}

	private Label _counterContentLabel;
	private Label counterContentLabel {
		get {
			if (_counterContentLabel == null) {
				_counterContentLabel = AddLabel(counterPanelContentJoint_T).SetDrawOrder(30, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleRight).SetColor(titleTextColor).SetSize(6.5f);
			}
			return _counterContentLabel;
		}
	}


	public void Setup (int typeId)
	{
		// Only type 0 counts as left; every other id produces the mirrored right-hand layout.
		isLeft = typeId == 0;

		titleIconSprite.SetSprite(isLeft ? "UI_Icon_EggCoin" : "UI_Icon_EggDiamond");
		titleIconSprite.transform.localPosition = isLeft ? new Vector3(iconSize / 2.0f, -(iconSize / 2.0f), 0) : new Vector3(-(iconSize / 2.0f), -(iconSize / 2.0f), 0);

		// The break line fills the width left after the icon and spacing: 400 - 100 - 5 = 295. It
		// starts at x = 105 (or -105 on the right) and sits at y = -55.
		breakLineSprite.dimensions = new Vector2(contentWidth - iconSize - spacing, breakLineSprite.dimensions.y);
		breakLineSprite.anchor = isLeft ? tk2dBaseSprite.Anchor.MiddleLeft : tk2dBaseSprite.Anchor.MiddleRight;
		breakLineSprite.transform.localPosition = isLeft ? new Vector3(iconSize + spacing, -titleHeight, 0) : new Vector3(-iconSize - spacing, -titleHeight, 0);

		nameLabel = Label.Create (mainJoint_T);
		nameLabel.SetText (isLeft ? "@keyword.fairy.basicEgg" : "@keyword.fairy.highEgg").SetSize (10).SetColor(titleTextColor).SetTextAnchor(isLeft ? TextAnchor.LowerLeft : TextAnchor.LowerRight);
		nameLabel.localX = isLeft ? iconSize + spacing : -(iconSize + spacing);
		// The name sits just above the break line at y = -50, anchored to its bottom edge. The
		// description that follows hangs just below the line at y = -60, anchored to its top edge.
		nameLabel.localY = -titleHeight + spacing;

		titleLabel = Label.Create (mainJoint_T);
		titleLabel.SetText (isLeft ? "@ui.fairy.coinDraw.description" : "@ui.fairy.diamondDraw.description").SetSize (7).SetColor(titleBreakLineColor).SetTextAnchor(isLeft ? TextAnchor.UpperLeft : TextAnchor.UpperRight);
		titleLabel.localX = isLeft ? iconSize + spacing : -(iconSize + spacing);
		titleLabel.localY = -titleHeight - spacing;

		if (isLeft) {
			// The counter panel goes 45 units below the description. On the left it lands at (105,
			// -105); on the right it is shifted a further 180 units to (-285, -105).
			counterPanelJoint_T.transform.localPosition = new Vector3 (titleLabel.localX, titleLabel.localY - 45.0f, 0.0f);
		} else {
			counterPanelJoint_T.transform.localPosition = new Vector3 (titleLabel.localX - 180.0f, titleLabel.localY - 45.0f, 0.0f);
		}
		counterTitleLabel.SetText("@ui.fairy.eggsCounter.title").Commit();
		counterPanelIcon.SetSprite(isLeft ? "UI_EggSmall" : "UI_QualityEggSmall");
		Refresh();
		walkInOut = 0;
	}

	public void Refresh() {
		// Shows the basic egg count for the left panel and the quality egg count for the right
		// one. Refresh needs to run again whenever those counts change.
		counterContentLabel.SetText(Translate.T ("ui.fairy.eggsCounter.description", new object[] { "@num", Common.NumberText (isLeft ? Game.runtimeData.user.fairyEggs : Game.runtimeData.user.qualityEggs)})).Commit();
	}

	private void OnUserInfoUpdateBC () {
		Refresh();
	}

	public override void OnWalkInOut (float offset) {
		base.OnWalkInOut(offset);
		walkInOut = offset;
	}
		
	public float walkInOut {
		set {
			nameLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			titleLabel.SetColor(new Color(titleBreakLineColor.r, titleBreakLineColor.g, titleBreakLineColor.b, value)).Commit();
			counterTitleLabel.SetColor(new Color(1, 1, 1, value)).Commit();
			counterContentLabel.SetColor(new Color(titleTextColor.r, titleTextColor.g, titleTextColor.b, value)).Commit();
			spritesAlpha = value;

			if (isLeft) {
				// The rotation is interpolated linearly rather than eased. For example, at value
				// 0.5 the left panel sits at -52 degrees and the right at 52, reaching ±15 when
				// fully shown.
				mainJoint_T.localEulerAngles = new Vector3 (0.0f, Mathf.Lerp (-89.0f, -15.0f, value), 0.0f);
			} else {
				mainJoint_T.localEulerAngles = new Vector3 (0.0f, Mathf.Lerp (89.0f, 15.0f, value), 0.0f);
			}
		}
	}
}
