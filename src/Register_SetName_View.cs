/*
 * Registration view where the player picks a name. OnPreLoading reads the RegisterData passed
 * under "data" and builds the name panel off-screen to the left plus a navigation bar. Back
 * returns to character selection with the same data; submitting a name opens a confirm dialog.
 * After the view walks in, the panel eases in from the left and the bar walks in. Confirming
 * stores the name and sends a user setup request, which switches to the landing view on success or
 * shows an invalid-name dialog.
 */
using UnityEngine;

public class Register_SetName_View : View
{
	public GameObject navigationPanel_Prefab;
	private Register_SetName_NavigationPanel navigationPanel;
	public Transform setNamePanelContainer_T;
	public Transform leftTopJoint_T;
	private Register_SetNamePanel setNamePanel;
	private Data.RegisterData regData;

	#region implemented abstract members of View
	protected override ViewIndex _GetViewIndex()
	{
		return ViewIndex.REGISTER_SETNAME;
	}
		
	public override void OnWalkOut(float process)
	{
		// While the view walks out, the panel is pushed right from 0 to 2000 with a cubic ease-in.
		setNamePanel.localX = Easing.EaseInCubic(0, 2000, process);
		base.OnWalkOut(process);
	}
	#endregion
	public override void OnPreLoading(System.Action onComplete)
	{
		regData = _viewData.GetParam<Data.RegisterData>("data");
		setNamePanel = PrefabLoader.Load<Register_SetNamePanel>(PrefabID.Register_SetNamePanel_Prefab, setNamePanelContainer_T);
		// The panel starts one canvas width to the left, out of view, until OnWalkedIn slides it
		// to 0.
		setNamePanel.localX = -canvasWidth;
		setNamePanel.Setup(regData.userName, (name)=> {
			NameConfirm(name);
		});

		navigationPanel = Common.InstantiateAt<Register_SetName_NavigationPanel>(navigationPanel_Prefab, leftTopJoint_T);
		navigationPanel.Setup(()=>{
			// The view switch runs only in the completion of the navigation bar's walk-out, after
			// both elements have animated away.
			WalkOutElement(()=>{
				ViewController.SwitchView(ViewIndex.REGISTER_SELECTCHARACTER, "data", regData);
			});
		});
		base.OnPreLoading(onComplete);
	}

	public override void OnWalkedIn()
	{
		base.OnWalkedIn();
		Common.iTweenChange(gameObject, 0.3F, (offset)=>{
			setNamePanel.localX = Easing.EaseOutCubic(-canvasWidth, 0, offset);
		}, null);

		navigationPanel.WalkIn();
	}

	public void WalkOutElement(System.Action onComplete)
	{
		Common.iTweenChange(gameObject, 0.3F, (offset)=>{
			// This slide is not awaited. onComplete is tied only to the navigation bar's WalkOut,
			// and both run for the same default duration of about 0.2–0.3 s.
			setNamePanel.localX = Easing.EaseOutCubic(0, canvasWidth, offset);
		}, null);

		navigationPanel.WalkOut(()=>{
			onComplete();
		});
	}

	private void NameConfirm(string name)
	{
		var setting = new DialogSetting();
		setting.SetTitle("@register.nameConfirm.title");
		setting.SetSubTitle("@register.nameConfirm.message#@name#" + name);
		setting.AddButton("@button.ok", ()=> {
			// The name is written into regData before the request, so regData keeps it even if the
			// server rejects it.
			regData.userName = name;
			var setup = new API.User.Setup(regData, ()=> {
				ViewController.SwitchView(ViewIndex.LANDING);
			}, InvalidName);
			setup.Request(true);
		});

		setting.SetCancelButton(()=> {
		});
		DialogController.Show(setting);
	}

	private void InvalidName()
	{
		var setting = new DialogSetting();
		setting.SetTitle("@error.register.invalidName.title");
		setting.SetSubTitle("@error.register.invalidName.description");
		setting.AddButton("@button.ok");
		DialogController.Show(setting);
	}

	public override void OnButtonTap(Button button)
	{
		if (setNamePanel != null)
			setNamePanel.OnButtonTap(button);
		navigationPanel.OnButtonTap(button);
		base.OnButtonTap(button);
	}
}
