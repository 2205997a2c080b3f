/*
 * Runs a fairy-egg screen that has three modes, DRAW, BUY and VIEW, plus NONE, which WalkOutMode
 * treats as having nothing to hide. _OnPreLoading creates every panel hidden at its joint, forces
 * DRAW mode and then reports completion. SwitchMode hides the current mode's panels and shows the
 * new mode's panels only from the hide callback. isBusy stays true through a transition, a draw or
 * back navigation, and OnButtonTap ignores taps while it is set. An egg tap starts a server draw
 * and shows a result panel after the platform animation, and while that panel exists taps only
 * dismiss it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fairy_View : DragView
{
		/// <summary>
		/// Set to true by SwitchMode, OnSelectedEgg and OnBack, and cleared only when their last
		/// animation callback runs. OnButtonTap drops every tap while it is true.
		/// </summary>
		public bool isBusy;

		public GameObject drawResultPanel_Prefab;
		public GameObject navigationPanel_Prefab;
		Fairy_NavigationPanel navigationPanel;
		public GameObject infoPanel_Prefab;
		Fairy_InfoPanel infoPanel;

		public Transform leftTopJoint_T;
		public Transform rightTopJoint_T;
		public Transform leftBottomJoint_T;
		public Transform rightBottomJoint_T;
		public Transform middleCenterJoint_T;
		public Transform middleCenterJoint2_T;

		MyAssetHeader myAssetHeader;

		public Fairy_Draw_PlatformsController platformsController;

		public GameObject drawTypePanel_Prefab;
		Fairy_DrawTypePanel drawTypePanelCoins;
		Fairy_DrawTypePanel drawTypePanelDiamonds;

		public GameObject buyEggPanel_Prefab;
		Fairy_BuyEggPanel buyEggPanel;

		Fairy_DrawResultPanel drawResultPanel;

		/// <summary>
		/// Holds the enum's default value until the first SwitchMode. It is reassigned only inside
		/// the walk-out callback, so during a transition it still names the old mode.
		/// </summary>
		FairyViewMode currentMode;
		public Fairy_FairyPlatformController fairyPlatformController;




		/// <summary>
		/// Id of the fairy from the latest draw, which SwitchToView shows in the info panel. It
		/// starts at 1 so VIEW has a fairy to show before any draw has happened.
		/// </summary>
		private int lastDrawId = 1;

		protected override ViewIndex _GetViewIndex ()
		{
				return ViewIndex.FAIRY;
		}

		public override void OnPreLoading (System.Action onComplete)
		{
				StartCoroutine(_OnPreLoading(onComplete));
		}

		/// <summary>
		/// Builds each panel and hides it until its mode is shown. Each yield return null waits one
		/// frame, one before the forced switch to DRAW and one before onComplete runs.
		/// </summary>
		public IEnumerator _OnPreLoading (System.Action onComplete)
		{
				infoPanel = infoPanel_Prefab.InstantiateAt<Fairy_InfoPanel> (leftTopJoint_T);
				infoPanel.Setup (fairyPlatformController);
				infoPanel.SetActive (false);

				buyEggPanel = buyEggPanel_Prefab.InstantiateAt<Fairy_BuyEggPanel> (middleCenterJoint_T);
				buyEggPanel.Setup ();
				buyEggPanel.SetActive (false);

				navigationPanel = navigationPanel_Prefab.InstantiateAt<Fairy_NavigationPanel> (leftBottomJoint_T);
				navigationPanel.Setup (OnBack, (FairyViewMode mode) => {
						SwitchMode (mode);
				});

				myAssetHeader = MyAssetHeader.Create (leftTopJoint_T);
				myAssetHeader.localX = canvasWidth / 2f;

				platformsController.Setup (OnSelectedEgg);

				// One prefab is used twice, mirrored across the left and right top joints with x
				// offsets of +30 and -30. Setup(0) and Setup(1) give each copy its draw type.
				drawTypePanelCoins = drawTypePanel_Prefab.InstantiateAt<Fairy_DrawTypePanel> (leftTopJoint_T);
				drawTypePanelDiamonds = drawTypePanel_Prefab.InstantiateAt<Fairy_DrawTypePanel> (rightTopJoint_T);
				drawTypePanelCoins.localX = 30f;
				drawTypePanelCoins.localY = -100;
				drawTypePanelDiamonds.localX = -30f;
				drawTypePanelDiamonds.localY = -100;
				drawTypePanelCoins.Setup (0);
				drawTypePanelDiamonds.Setup (1);

				yield return null;

				// isForce makes the switch run even if currentMode already equals DRAW.
				SwitchMode (FairyViewMode.DRAW, true);

				yield return null;

				onComplete ();
		}

		/// <summary>
		/// eggTypeId 0 needs fairyEggs and any other id needs qualityEggs. For example, eggTypeId 1
		/// with qualityEggs at 0 plays the blocked-tap sound and sends no request.
		/// </summary>
		public void OnSelectedEgg (int eggTypeId)
		{
				bool shouldGoShoe = false;
				if (eggTypeId == 0) {
						if (Game.runtimeData.user.fairyEggs > 0) {
								shouldGoShoe = true;
						}
				} else {
						if (Game.runtimeData.user.qualityEggs > 0) {
								shouldGoShoe = true;
						}
				}

				if (shouldGoShoe) {
						AudioManager.sfx.Play (SfxIds.UI_TAP);
						platformsController.presetDict [eggTypeId].fairyPlatform.PlayClickEffect ();

						// Stays true until the result panel finishes walking in, so taps during
						// the request and the animation are ignored.
						isBusy = true;
						new API.User.FairyDraw (eggTypeId, (int outFairyId, int outFairyCount) => {
								lastDrawId = outFairyId;

								// Background music pauses for the draw animation and resumes in
								// the animation's completion callback.
								AudioManager.bgm.Pause ();
								// The result panel is built and hidden before the animation
								// starts. Because drawResultPanel is now set, OnButtonTap routes
								// taps only to this panel.
								drawResultPanel = drawResultPanel_Prefab.InstantiateAt<Fairy_DrawResultPanel> (middleCenterJoint2_T);
								drawResultPanel.Setup (new Data.Fairy (outFairyId), outFairyCount);
								drawResultPanel.SetActive (false);
								platformsController.presetDict [eggTypeId].fairyPlatform.PlayDrawAnimation (outFairyId, () => {
										AudioManager.bgm.Resume ();
										AudioManager.sfx.Play (SfxIds.DIALOG_POPUP);
										drawResultPanel.SetActive (true);
										drawResultPanel.WalkIn (() => {
												isBusy = false;
										}, 0.35f);
								}, () => {
								});
								}).Request (false);
				} else {
						AudioManager.sfx.Play (SfxIds.UI_TAP_BLOCK);
				}
		}


		/// <summary>
		/// Returns early when the mode is unchanged and the switch is not forced. The asset header
		/// walks out when going from DRAW or BUY to VIEW and walks in when going from VIEW to DRAW
		/// or BUY. A switch between DRAW and BUY leaves the header alone.
		/// </summary>
		void SwitchMode (FairyViewMode mode, bool isForce = false)
		{
				if (currentMode == mode && isForce == false) {
						return;
				}

				if (currentMode == FairyViewMode.DRAW || currentMode == FairyViewMode.BUY) {
						if (mode == FairyViewMode.VIEW) {
								myAssetHeader.WalkOut ();
						}
				}
				if (mode == FairyViewMode.DRAW || mode == FairyViewMode.BUY) {
						if (currentMode == FairyViewMode.VIEW) {
								myAssetHeader.WalkIn ();
						}
				}


				isBusy = true;
				WalkOutMode (currentMode, () => {
						currentMode = mode;
						switch (currentMode) {
						case FairyViewMode.DRAW:
								SwitchToDraw (() => {
										isBusy = false;
								});
								break;
						case FairyViewMode.BUY:
								SwitchToBuy (() => {
										isBusy = false;
								});
								break;
						case FairyViewMode.VIEW:
								SwitchToView (() => {
										isBusy = false;
								});
								break;
						}
				});
		}


		/// <summary>
		/// Hides the panels of the given mode and calls onComplete once the awaited walk-out
		/// finishes. For DRAW only the diamonds panel's callback is awaited, while the coins panel
		/// walks out with no callback.
		/// </summary>
		void WalkOutMode (FairyViewMode mode, System.Action onComplete)
		{
				switch (mode) {
				case FairyViewMode.NONE:
						onComplete ();
						break;
				case FairyViewMode.DRAW:
						platformsController.SelectedEggs (-1);
						drawTypePanelCoins.WalkOut ();
						drawTypePanelDiamonds.WalkOut (() => {
								platformsController.SetActive (false);
								onComplete ();
						});
						break;
				case FairyViewMode.BUY:
						buyEggPanel.WalkOut (() => {
								buyEggPanel.SetActive (false);
								onComplete ();
						});
						break;
				case FairyViewMode.VIEW:
						// The fairy platform is refreshed with null before the info panel leaves
						// VIEW.
						fairyPlatformController.Refresh (null);
						infoPanel.WalkOut (() => {
								infoPanel.SetActive (false);
								onComplete ();
						});
						break;
				}
		}

		void SwitchToBuy (System.Action onComplete)
		{
				buyEggPanel.SetActive (true);
				buyEggPanel.WalkIn (() => {
						onComplete ();
				}, 0.5f);
		}

		/// <summary>
		/// Completion is tied to the diamonds panel's walk-in only.
		/// </summary>
		void SwitchToDraw (System.Action onComplete)
		{
				platformsController.SetActive (true);
				platformsController.SelectedEggs (3);
				drawTypePanelCoins.WalkIn ();
				drawTypePanelDiamonds.WalkIn (() => {
						onComplete ();
				});
		}

		void SwitchToView (System.Action onComplete)
		{
				infoPanel.Refresh (new Data.Fairy (lastDrawId));
				infoPanel.SetActive (true);
				infoPanel.WalkIn (() => {
						onComplete ();
				}, 0.4f);
		}


		/// <summary>
		/// The mode walk-out and the navigation walk-out run together because the mode callback is
		/// empty. The switch to HOME fires when the navigation panel finishes, and isBusy is never
		/// cleared here.
		/// </summary>
		void OnBack ()
		{
				isBusy = true;

				if (currentMode == FairyViewMode.DRAW || currentMode == FairyViewMode.BUY) {
						myAssetHeader.WalkOut ();
				}
				WalkOutMode (currentMode, () => {

				});

				navigationPanel.WalkOut (() => {
						ViewController.SwitchView (ViewIndex.HOME);
				});
		}

		public override void OnWalkedIn ()
		{
				navigationPanel.WalkIn ();
				myAssetHeader.WalkIn ();

				base.OnWalkedIn ();
		}

		/// <summary>
		/// With no result panel, every child panel receives each tap and checks it itself. With a
		/// result panel present, only a tap on that panel counts: the panel is disabled, walked out
		/// and destroyed.
		/// </summary>
		public override void OnButtonTap (Button button)
		{
				if (isBusy) {
						return;
				}

				if (drawResultPanel == null) {
						navigationPanel.OnButtonTap (button);
						buyEggPanel.OnButtonTap (button);
						platformsController.OnButtonTap (button);
						myAssetHeader.OnButtonTap (button);
						infoPanel.OnButtonTap (button);
				} else {
						if (button == drawResultPanel) {
								drawResultPanel.isEnable = false;
								drawResultPanel.WalkOut (() => {
										// Once the object is destroyed, the null check above
										// treats the panel as gone under Unity's object equality,
										// so taps reach the other panels again.
										DestroyObject (drawResultPanel.gameObject);
								});
						}
				}
		}





		/// <summary>
		/// Only VIEW mode reacts to drags, forwarding the horizontal value to rotate the fairy
		/// platform.
		/// </summary>
		public override void OnDragAreaUpdate (float x, float y)
		{				
				switch (currentMode) {
				case FairyViewMode.NONE:
						break;
				case FairyViewMode.DRAW:
						break;
				case FairyViewMode.BUY:
						break;
				case FairyViewMode.VIEW:
						fairyPlatformController.OnDrag (x);
						break;
				}
		}
}
