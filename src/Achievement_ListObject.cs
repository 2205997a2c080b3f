/*
 * Renders one achievement row from an Achievement_ListData and reports taps on its claim button.
 * Each label and the claim button are created lazily on first access, under their own anchor
 * transforms and with a fixed style, so Reset only has to fill them. Reset looks the achievement
 * up again by id in the user's live achievement dictionary. It then switches the row among
 * claimed, claimable and pending layouts. OnButtonTap passes the id to the row's onClaim callback,
 * and walkInOut fades the row.
 */
using Data;
using UnityEngine;

public class Achievement_ListObject : ListAreaItemObject {
	public Transform titleLabel_T;
	Label _titleLabel;
	Label titleLabel {
		get {
			// The label is created on the first read only, and later reads return the same Label,
			// so its style is applied once.
			if(_titleLabel == null) {
				_titleLabel = AddLabel(titleLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleLeft)
				.SetColor(mainColor)
				.SetSize(7f)
				;
			}
			
			return _titleLabel;
		}
	}

	public Transform descriptionLabel_T;
	Label _descriptionLabel;
	Label descriptionLabel {
		get {
			if(_descriptionLabel == null) {
				_descriptionLabel = AddLabel(descriptionLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleLeft)
				.SetColor(subColor)
				.SetSize(6f)
				;
			}
			
			return _descriptionLabel;
		}
	}

	public Transform progressTitleLabel_T;
	Label _progressTitleLabel;
	Label progressTitleLabel {
		get {
			if(_progressTitleLabel == null) {
				_progressTitleLabel = AddLabel(progressTitleLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleCenter)
				.SetColor(new Color(1f, 1f, 1f, 1f))
				.SetSize(5.5f)
				;
			}
			
			return _progressTitleLabel;
		}
	}

	public Transform progressDetailLabel_T;
	Label _progressDetailLabel;
	Label progressDetailLabel {
		get {
			if(_progressDetailLabel == null) {
				_progressDetailLabel = AddLabel(progressDetailLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleLeft)
				.SetColor(mainColor)
				.SetSize(5.5f)
				;
			}
			
			return _progressDetailLabel;
		}
	}

	public Transform rewardDetailLabel_T;
	Label _rewardDetailLabel;
	Label rewardDetailLabel {
		get {
			if(_rewardDetailLabel == null) {
				_rewardDetailLabel = AddLabel(rewardDetailLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleRight)
				.SetColor(new Color(1f, 1f, 1f))
				.SetSize(5.5f)
				;
			}
			
			return _rewardDetailLabel;
		}
	}

	public Transform completeTimeTitleLabel_T;
	Label _completeTimeTitleLabel;
	Label completeTimeTitleLabel {
		get {
			if(_completeTimeTitleLabel == null) {
				_completeTimeTitleLabel = AddLabel(completeTimeTitleLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleCenter)
				.SetColor(new Color(1f, 1f, 1f, 1f))
				.SetSize(5.5f)
				;
			}
			
			return _completeTimeTitleLabel;
		}
	}

	public Transform completeTimeDetailLabel_T;
	Label _completeTimeDetailLabel;
	Label completeTimeDetailLabel {
		get {
			if(_completeTimeDetailLabel == null) {
				_completeTimeDetailLabel = AddLabel(completeTimeDetailLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleLeft)
				.SetColor(mainColor)
				.SetSize(5.5f)
				;
			}
			
			return _completeTimeDetailLabel;
		}
	}

	public Transform claimedTimeTitleLabel_T;
	Label _claimedTimeTitleLabel;
	Label claimedTimeTitleLabel {
		get {
			if(_claimedTimeTitleLabel == null) {
				_claimedTimeTitleLabel = AddLabel(claimedTimeTitleLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleCenter)
				.SetColor(new Color(1f, 1f, 1f, 1f))
				.SetSize(5.5f)
				;
			}
			
			return _claimedTimeTitleLabel;
		}
	}

	public Transform claimedTimeDetailLabel_T;
	Label _claimedTimeDetailLabel;
	Label claimedTimeDetailLabel {
		get {
			if(_claimedTimeDetailLabel == null) {
				_claimedTimeDetailLabel = AddLabel(claimedTimeDetailLabel_T)
				.SetDrawOrder(240)
				.SetTextAnchor(TextAnchor.MiddleLeft)
				.SetColor(mainColor)
				.SetSize(5.5f)
				;
			}
			
			return _claimedTimeDetailLabel;
		}
	}



	/// <summary>
	/// Reset sets this sprite's width from the progress ratio and keeps its current height.
	/// </summary>
	public tk2dSlicedSprite progressSprite;
	public tk2dSprite backgroundSprite;
	/// <summary>
	/// All three get the achievement icon. Reset tints the first with the reward color and the
	/// second with the reward shadow color, and leaves the third's color alone.
	/// </summary>
	public tk2dSprite[] iconSprites;
	public tk2dSprite rewardIconSprite;

	public Transform claimButtonJoint_T;
	GrowButton _claimButton;
	GrowButton claimButton {
		get {
			// The button is built on first use at 240×70, with draw order 220 against 240 for the
			// labels.
			if(_claimButton == null) {
				_claimButton = GrowButton.Create(claimButtonJoint_T)
					.SetSize(240f, 70f)
					.SetAnchor(AnchorIds.MIDDLE_CENTER)
					.SetDrawOrder(220)
					;
			}
			
			return _claimButton;
		}
	}

	public Transform rewardJoint_T;
	public Transform progressJoint_T;
	public Transform claimedJoint_T;

	Color mainColor = Common.HexToColor("#645645");
	Color subColor = Common.HexToColor("#837058");
	Color breakLineColor = Common.HexToColor("#aea395");

	public override void Reset()
	{
		// The cast assumes the list was built from Achievement_ListData items. OnButtonTap reads
		// this stored reference, so it has data only after Reset has run.
		achievementListData = (Achievement_ListData)listData;
		// Reading the achievement from the runtime dictionary, not from the list data's copy, lets
		// RefreshContent show changes such as a claim. The id must be a key, or the indexer
		// throws.
		Data.UserAchievement userAchievement = Game.runtimeData.user.achievementDict[achievementListData.achievementId];

		titleLabel
			.SetText(userAchievement.name)
			.Commit();
		
		descriptionLabel
			.SetText(userAchievement.detail)
			.Commit();

		rewardIconSprite
			.SetSprite(userAchievement.rewardTypeIconSpriteName);

		backgroundSprite
			.SetSprite(userAchievement.backgroundSpriteName);

		iconSprites[0]
			.SetSprite(userAchievement.iconSpriteName);
		iconSprites[1]
			.SetSprite(userAchievement.iconSpriteName);
		iconSprites[2]
			.SetSprite(userAchievement.iconSpriteName);
		iconSprites[0].color = userAchievement.rewardColor;
		iconSprites[1].color = userAchievement.rewardShadowColor;


		rewardDetailLabel
			.SetText(userAchievement.rewardDetail)
			.Commit();

		// isClaimed is tested before canClaim, so a claimed achievement gets the disabled
		// completed button even when canClaim is also true.
		if(userAchievement.isClaimed) {
			claimButton
				.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown")
				.SetText("@ui.achievement.claim.completed", Common.HexToColor("#eee7df"), 7f)
				.Commit();

			claimButton.isEnable = false;
			progressJoint_T.gameObject.SetActive(false);
			rewardJoint_T.gameObject.SetActive(false);
		} else if(userAchievement.canClaim) {
			claimButton
				.SetBackgroundSprite("GrowButton_Yellow", "GrowButton_YellowHover")
				.SetText("@ui.achievement.claim.available", new Color(0.3f, 0.2f, 0f), 7f)
				.Commit();

			claimButton.isEnable = true;
			progressJoint_T.gameObject.SetActive(true);
			rewardJoint_T.gameObject.SetActive(true);
		} else {
			claimButton
				.SetBackgroundSprite("GrowButton_Brown", "GrowButton_Brown")
				.SetText("@ui.achievement.claim.unavailable", Common.HexToColor("#eee7df"), 7f)
				.Commit();
			claimButton.isEnable = false;
			progressJoint_T.gameObject.SetActive(true);
			rewardJoint_T.gameObject.SetActive(true);
		}

		// This second pass chooses between the claimed block and the progress block. For claimed
		// rows it hides the progress joint a second time.
		if(userAchievement.isClaimed) {
			progressJoint_T.gameObject.SetActive(false);
			claimedJoint_T.gameObject.SetActive(true);

			completeTimeTitleLabel
				.SetText("@ui.achievement.completeTime.title")
				.Commit();

			// Completion time shows day, month, year and a clock to the second, while the claim
			// time below shows only day, month and year.
			completeTimeDetailLabel
				.SetText(string.Format("{0:dd-MM-yyyy HH:mm:ss}", userAchievement.completeTime.dateTime))
				.Commit();

			claimedTimeTitleLabel
				.SetText("@ui.achievement.claimedTime.title")
				.Commit();

			claimedTimeDetailLabel
				.SetText(string.Format("{0:dd-MM-yyyy}", userAchievement.claimTime.dateTime))
				.Commit();
		} else {
			progressJoint_T.gameObject.SetActive(true);
			claimedJoint_T.gameObject.SetActive(false);
			progressTitleLabel
				.SetText("@ui.achievement.progress")
				.Commit();

			progressDetailLabel
				.SetText(Common.NumberText(userAchievement.currentProgress) + " / " + Common.NumberText(userAchievement.requirement))
				.Commit();

			// At a ratio of 0 the bar would still be 25 wide, so its renderer is turned off
			// instead.
			progressSprite.renderer.enabled = (userAchievement.progressRatio > 0f);
			// The width runs from 25 to 300. Mathf.Lerp clamps the ratio to 0–1, so a ratio of 0.5
			// gives 162.5 and any ratio above 1 gives 300.
			progressSprite.dimensions = new Vector2(Mathf.Lerp(25f, 300f, userAchievement.progressRatio), progressSprite.dimensions.y);
		}
	}

	Achievement_ListData achievementListData;
	public override void OnButtonTap(Button button)
	{
		// Reading claimButton here creates the button if Reset never ran. onClaim must be set,
		// because it is called without a null check.
		if(button == claimButton) {
			achievementListData.onClaim(achievementListData.achievementId);
		}
	}
	
	/// <summary>
	/// Sets the alpha of the three icon sprites while keeping their tint, then passes the same
	/// value to spritesAlpha for the rest of the row.
	/// </summary>
	public float walkInOut {
		set {
			iconSprites[0].color = new Color(iconSprites[0].color.r, iconSprites[0].color.g, iconSprites[0].color.b, value);
			iconSprites[1].color = new Color(iconSprites[1].color.r, iconSprites[1].color.g, iconSprites[1].color.b, value);
			iconSprites[2].color = new Color(iconSprites[2].color.r, iconSprites[2].color.g, iconSprites[2].color.b, value);          
			spritesAlpha = value;
		}
	}
}
