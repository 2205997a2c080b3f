/*
 * Shows a rank badge built from two tk2d sprites: a tier background and a division number drawn on
 * top of it. `Create` takes an instance from the UI pool and scales it. `Setup` maps the user's
 * rank type to a tier sprite, a tint and a division sprite. The `alpha` and `drawOrder` setters
 * then adjust both sprites together. `Setup` writes the division sprite's colour at full opacity,
 * so an earlier `alpha` value for that sprite is lost unless `alpha` is set again afterwards.
 */
using UnityEngine;
/// <summary>
/// Rank icon.
/// </summary>
public class RankIcon : UIComponent {
	public Transform mainJoin_T;
	public tk2dSprite backgroundSprite;
	public tk2dSprite divisionSprite;
	/// <summary>
	/// Tint for the division sprite. `Setup` replaces it per tier, and the `alpha` setter
	/// multiplies by it, so calling `alpha` after `Setup` keeps the tier tint.
	/// </summary>
	public Color divisionColor = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// A uniform `scale` goes on all three axes of `mainJoin_T`; for example 0.5 halves the badge
	/// while keeping its proportions.
	/// </summary>
	public static RankIcon Create(Transform parent, float scale = 1f) {
		var result = UIComponentPool.Load<RankIcon>(PrefabID.RankIcon_Prefab, parent);
		result.mainJoin_T.localScale = new Vector3(scale, scale, scale);
		return result;
	}
	/// <summary>
	/// Alpha
	/// </summary>
	/// <value>alpha</value>
	public float alpha {
		set {
			backgroundSprite.color = new Color(1f, 1f, 1f, value);
			// Colour multiplication is per component. For example, a tint of (0.2, 0.15, 0.1, 1)
			// times (1, 1, 1, 0.5) gives (0.2, 0.15, 0.1, 0.5).
			divisionSprite.color = divisionColor * (new Color(1f, 1f, 1f, value));
		}
	}

	/// <summary>
	/// Draw order
	/// </summary>
	/// <value>draw order</value>
	public int drawOrder {
		set {
			backgroundSprite.SortingOrder = value;
			// The division sprite sorts one above the background so the number draws over the
			// badge.
			divisionSprite.SortingOrder = value + 1;
		}
	}
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public override void Reset() {
		// Restores full opacity and sorting order 0 before the base reset. The opacity is applied
		// with whatever tint the last `Setup` left.
		alpha = 1f;
		drawOrder = 0;
		base.Reset();
	}
	/// <summary>
	/// Setup the specified baseUser and isSmall.
	/// </summary>
	/// <param name="baseUser">Base user.</param>
	/// <param name="isSmall">If set to <c>true</c> is small.</param>
	public void Setup(Data.BaseUser baseUser, bool isSmall = false) {
		var spriteName = string.Empty;
		var divisionName = string.Empty;
		// Picks the tier sprite and tint. A rank type not listed here leaves `spriteName` empty
		// and `divisionColor` unchanged from the previous call.
		switch (baseUser.rank.type) {
		case Data.RankType.WOOD_5:
		case Data.RankType.WOOD_4:
		case Data.RankType.WOOD_3:
		case Data.RankType.WOOD_2:
		case Data.RankType.WOOD_1:
			spriteName = "RankWood";
			divisionColor = new Color(1f, 1f, 1f);
			break;
		case Data.RankType.BRONZE_5:
		case Data.RankType.BRONZE_4:
		case Data.RankType.BRONZE_3:
		case Data.RankType.BRONZE_2:
		case Data.RankType.BRONZE_1:
			spriteName = "RankBronze";
			divisionColor = new Color(0.2f, 0.15f, 0.1f);
			break;
		case Data.RankType.SLIVER_5:
		case Data.RankType.SLIVER_4:
		case Data.RankType.SLIVER_3:
		case Data.RankType.SLIVER_2:
		case Data.RankType.SLIVER_1:
			spriteName = "RankSliver";
			divisionColor = new Color(0.25f, 0.25f, 0.25f);
			break;
		case Data.RankType.GOLD_5:
		case Data.RankType.GOLD_4:
		case Data.RankType.GOLD_3:
		case Data.RankType.GOLD_2:
		case Data.RankType.GOLD_1:
			spriteName = "RankGold";
			divisionColor = new Color(0.4f, 0.35f, 0.3f);
			break;
		case Data.RankType.PLATINUM_5:
		case Data.RankType.PLATINUM_4:
		case Data.RankType.PLATINUM_3:
		case Data.RankType.PLATINUM_2:
		case Data.RankType.PLATINUM_1:
			spriteName = "RankPlatinum";
			// The `Color` constructor stores these components above 1 as given, without clamping.
			divisionColor = new Color(1f, 1.5f, 2f);
			break;
		case Data.RankType.DIAMOND_5:
		case Data.RankType.DIAMOND_4:
		case Data.RankType.DIAMOND_3:
		case Data.RankType.DIAMOND_2:
		case Data.RankType.DIAMOND_1:
			spriteName = "RankDiamond";
			divisionColor = new Color(0.05f, 0.05f, 0.05f);
			break;
		}
		// Picks the division sprite from the trailing number alone, regardless of tier.
		switch (baseUser.rank.type) {
		case Data.RankType.WOOD_1:
		case Data.RankType.BRONZE_1:
		case Data.RankType.SLIVER_1:
		case Data.RankType.GOLD_1:
		case Data.RankType.PLATINUM_1:
		case Data.RankType.DIAMOND_1:
			divisionName = "RankLevel1";
			break;
		case Data.RankType.WOOD_2:
		case Data.RankType.BRONZE_2:
		case Data.RankType.SLIVER_2:
		case Data.RankType.GOLD_2:
		case Data.RankType.PLATINUM_2:
		case Data.RankType.DIAMOND_2:
			divisionName = "RankLevel2";
			break;
		case Data.RankType.WOOD_3:
		case Data.RankType.BRONZE_3:
		case Data.RankType.SLIVER_3:
		case Data.RankType.GOLD_3:
		case Data.RankType.PLATINUM_3:
		case Data.RankType.DIAMOND_3:
			divisionName = "RankLevel3";
			break;
		case Data.RankType.WOOD_4:
		case Data.RankType.BRONZE_4:
		case Data.RankType.SLIVER_4:
		case Data.RankType.GOLD_4:
		case Data.RankType.PLATINUM_4:
		case Data.RankType.DIAMOND_4:
			divisionName = "RankLevel4";
			break;
		case Data.RankType.WOOD_5:
		case Data.RankType.BRONZE_5:
		case Data.RankType.SLIVER_5:
		case Data.RankType.GOLD_5:
		case Data.RankType.PLATINUM_5:
		case Data.RankType.DIAMOND_5:
			divisionName = "RankLevel5";
			break;
		}
		// The small variant appends `"Small"` to both names. For example, `GOLD_3` with `isSmall`
		// gives `"RankGoldSmall"` and `"RankLevel3Small"`.
		backgroundSprite.SetSprite(isSmall ? spriteName + "Small" : spriteName);
		divisionSprite.SetSprite(isSmall ? divisionName + "Small" : divisionName);
		// The tint is applied at alpha 1, overriding any earlier `alpha` on this sprite, while the
		// background keeps its alpha.
		divisionSprite.color = divisionColor;
	}
}
