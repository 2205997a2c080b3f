/*
 * Settings screen view. Preloading runs as a coroutine: it builds the bottom navigation bar and
 * the main panel, waits one frame, then reports completion. Back walks both elements out. When the
 * bar's walk-out finishes, the game restarts if the language changed; otherwise it returns to the
 * home view.
 */
using UnityEngine;
using System.Collections;

public class Setting_View : View
{
	public GameObject mainPanel_Prefab;
	private Setting_Panel mainPanel;

	public GameObject navigationPanel_Prefab;
	private Setting_NavigationPanel navigationPanel;

	public Transform leftTopJoint_T;
	public Transform rightTopJoint_T;
	public Transform leftBottomJoint_T;
	public Transform rightBottomJoint_T;
	public Transform middleCenterJoint_T;

	#region implemented abstract members of View

	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.SETTING;
	}
	#endregion

	public override void OnPreLoading(System.Action onComplete)
	{
		StartCoroutine(_OnPreLoading(onComplete));
	}

	public IEnumerator _OnPreLoading(System.Action onComplete)
	{

		navigationPanel = Common.InstantiateAt<Setting_NavigationPanel>(navigationPanel_Prefab, leftBottomJoint_T);
		// The mode-switch callback is an empty lambda, since the navigation bar never uses it.
		navigationPanel.Setup(OnBack, (AchievementViewMode mode)=>{
			
		});

		mainPanel = Common.InstantiateAt<Setting_Panel>(mainPanel_Prefab, middleCenterJoint_T);
		mainPanel.Setup();
		// The main panel is raised 50 units above the middle-centre joint.
		mainPanel.localY = 50;
        yield return null;
        onComplete();
    }

	private void OnBack()
	{
		// The panel's walk-out is not awaited. The follow-up waits only on the navigation bar.
		mainPanel.WalkOut();
		navigationPanel.WalkOut(()=>{
            // A changed language triggers a full restart instead of a view switch.
            if (mainPanel.isLanguageChanged)
            {
                Game.Restart();
            }
            else
            {
                ViewController.SwitchView(ViewIndex.HOME);
            }
		});
	}

	public override void OnWalkedIn()
	{
		mainPanel.WalkIn();
		navigationPanel.WalkIn();
		base.OnWalkedIn();
	}

	public override void OnButtonTap(Button button)
	{
		// The base handles the tap first, then the navigation bar and the main panel each check
		// whether it was one of their buttons.
		base.OnButtonTap(button);
		navigationPanel.OnButtonTap(button);
		mainPanel.OnButtonTap(button);
	}
}
