/*
 * Navigation button with a title, an icon and a red count badge. The title label is created on
 * first use, and the badge is created on the first SetBadge call, which Setup always makes. For
 * that reason walkInOut, which touches both the title and the badge directly, needs Setup to have
 * run first.
 */
using UnityEngine;

public class NavigationButton : Button {
	public Transform titleContainer_T;
	private Label _titleLabel;
	public tk2dSprite iconSprite;

	public Transform badgeJoint_T;
	private GrowButton badgeButton;

	public static NavigationButton Create(Transform parent) {
		NavigationButton navigationButton = UIComponentPool.Load<NavigationButton>(PrefabID.NavigationButton_Prefab, parent);
		return navigationButton;
	}

	private Label titleLabel {
		get {
			// Built once and reused, so later Setup calls only change the text.
			if (_titleLabel == null) {
				_titleLabel = AddLabel(titleContainer_T)
					.SetDrawOrder(110, DrawLayerIds.DEFAULT).SetTextAnchor(TextAnchor.MiddleCenter)
					.SetColor(new Color(1f, 1f, 1f, 1f))
					.SetBorder(true, new Color(40f/255f, 35f/255f, 30f/255f, 1f));
			}
			return _titleLabel;
		}
	}

	public void Setup(string name, string spriteName, int badgeCount = 0) {
		titleLabel.SetText(name).SetSize(6.2f).Commit();
		iconSprite.SetSprite(spriteName);
		SetBadge(badgeCount);
	}

	public void SetBadge(int badgeCount) {
		if (badgeButton == null) {
			badgeButton = GrowButton.Create(badgeJoint_T);
			// The badge draws one layer above the icon sprite.
			badgeButton.SetSize(0f, 35f).SetTextSize(6.5f).SetWarpWidth(true).SetDrawOrder(iconSprite.SortingOrder + 1, DrawLayerIds.DEFAULT)
				.SetTextColor(new Color(1f, 1f, 1f)).SetAnchor(AnchorIds.MIDDLE_CENTER).SetBackgroundSprite("GrowButton_Red", "GrowButton_Red");
			badgeButton.isEnable = false;
			badgeButton.isPenetrable = true;
		}
		
		if (badgeCount == 0) {
			badgeButton.SetActive(false);
		} else {
			badgeButton.SetActive(true);
			// Zero hides the badge; counts above 99 show "99+" (e.g. 150), negative counts show
			// "!!", and any other count shows its number.
			string badgeCountString = (badgeCount > 99) ? "99+" : (badgeCount < 0) ? "!!" : badgeCount.ToString();
			badgeButton.SetText(badgeCountString).Commit();
		}
	}

	public float walkInOut {
		set {
			// A disabled button draws at 40% of the fade value, e.g. 0.4 when fully shown, while
			// the title fades without regard to the enabled state.
			spritesAlpha = isEnable ? value : value * 0.4f;
			badgeButton.alpha = isEnable ? value : value * 0.4f;
			_titleLabel.SetColor(new Color(1f, 1f, 1f, value)).Commit();
		}
	}
}
