/*
 * Lists the current match's players as four tappable options. Each option refreshes itself roughly
 * once a second while a match exists. A tap on an option passes that option's player to the
 * callback given to Setup, and walkInOut staggers the options so they enter one after another.
 */
using UnityEngine;

public class Result_RightPanel : UIComponent {
	public GameObject result_Option_Prefab;
	public Transform mainJoint_T;
	public Transform container_T;

	private Result_Option[] resultOptions;

	private System.Action<Data.Player> onSwitchPlayer;
	public void Setup(System.Action<Data.Player> onSwitchPlayer)
	{
		this.onSwitchPlayer = onSwitchPlayer;
		// Four slots are always created; players fill them in match order starting at index 0,
		// each told its own index, and slots past the player count are left without Setup.
		resultOptions = new Result_Option[4];
		resultOptions[0] = InstantiateAt<Result_Option>(result_Option_Prefab, container_T);
		resultOptions[1] = InstantiateAt<Result_Option>(result_Option_Prefab, container_T);
		resultOptions[2] = InstantiateAt<Result_Option>(result_Option_Prefab, container_T);
		resultOptions[3] = InstantiateAt<Result_Option>(result_Option_Prefab, container_T);

		int index = 0;
		Data.Match.GetCurrentMatch().players.ForEach(player =>
		{
			resultOptions[index].Setup(player, index);
			index++;
		});
		walkInOut = 0f;
	}

	/// <summary>
	/// Accumulates frame time. Resetting to 0 instead of subtracting 1 drops the overshoot, so
	/// refreshes come slightly more than a second apart.
	/// </summary>
	private float updateInterval = 0;
	public void FixedUpdate()
	{
		// With no current match, the options are not refreshed.
		if(Data.Match.GetCurrentMatch() == null) return;

		// Refresh each Result_Option once per second
		updateInterval += Time.deltaTime;
		if (updateInterval > 1f)
		{
			updateInterval = 0;
			resultOptions[0].Refresh();
			resultOptions[1].Refresh();
			resultOptions[2].Refresh();
			resultOptions[3].Refresh();
		}
	}

	public override void OnButtonTap(Button button)
	{
		if (button == resultOptions[0]) onSwitchPlayer.Invoke(resultOptions[0].player);
		if (button == resultOptions[1]) onSwitchPlayer.Invoke(resultOptions[1].player);
		if (button == resultOptions[2]) onSwitchPlayer.Invoke(resultOptions[2].player);
		if (button == resultOptions[3]) onSwitchPlayer.Invoke(resultOptions[3].player);
	}

	public override void OnWalkInOut(float offset)
	{
		walkInOut = offset;
		base.OnWalkInOut(offset);
	}
	public float walkInOut
	{
		set
		{
			resultOptions[0].walkInOut = value;
			// Later slots lag behind: at value 0.5 the slots get 0.5, 0.4, 0.3 and 0.2, and at 1
			// they all reach 1. Mathf.Max keeps early values from going below 0.
			resultOptions[1].walkInOut = Mathf.Max(0f, value - 0.2f * (1f - value));
			resultOptions[2].walkInOut = Mathf.Max(0f, value - 0.4f * (1f - value));
			resultOptions[3].walkInOut = Mathf.Max(0f, value - 0.6f * (1f - value));
			// The panel's rotation stays at a fixed 15 degrees, whatever the value.
			mainJoint_T.localEulerAngles = new Vector3(0f, 15f, 0f);
		}
	}
}
