/// <summary>
/// Placeholder view that, after walking in, runs the System.Action stored under SWITCH_ACTION_KEY
/// in its view data, if there is one.
/// </summary>
public class Empty_View : View {

	public const string SWITCH_ACTION_KEY = "SWITCH_ACTION_KEY";

	protected override ViewIndex _GetViewIndex () {
		return ViewIndex.EMPTY;
	}

	public override void OnWalkedIn() {
		base.OnWalkedIn();
		var switchAction = _viewData.GetParam<System.Action> (SWITCH_ACTION_KEY);
		if (switchAction != null)
		{
			switchAction();
		}
	}
}
