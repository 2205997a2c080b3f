using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The two eggs of the draw screen, keyed by egg type as FairyDraw takes it: 0 the basic egg
/// (coins), 1 the quality egg (diamonds). A tap on an egg reports its type.
/// </summary>
public class Fairy_Draw_PlatformsController : UIComponent
{
	public Fairy_Draw_FairyPlatform coinEggPlatform;
	public Fairy_Draw_FairyPlatform diamondEggPlatform;

	public Dictionary<int, Preset> presetDict = new Dictionary<int, Preset>();
	private Action<int> onSelectedEgg;

	public void Setup(Action<int> onSelectedEgg)
	{
		this.onSelectedEgg = onSelectedEgg;

		presetDict.Add(0, new Preset(0, coinEggPlatform));
		presetDict.Add(1, new Preset(1, diamondEggPlatform));
		// Each egg stands under its draw type panel: coins on the left, diamonds on the right.
		coinEggPlatform.localX = -200;
		diamondEggPlatform.localX = 200;
		foreach (Preset preset in presetDict.Values) {
			preset.fairyPlatform.Setup(preset.eggTypeId);
		}
		SelectedEggs(-1);
	}

	/// <summary>
	/// Stands up each egg whose bit (1 &lt;&lt; egg type) is set in eggsMask and lowers the others: 3
	/// stands both, and a negative mask lowers all.
	/// </summary>
	public void SelectedEggs(int eggsMask)
	{
		foreach (Preset preset in presetDict.Values) {
			preset.fairyPlatform.SetSelected(eggsMask >= 0 && (eggsMask & (1 << preset.eggTypeId)) != 0);
		}
	}

	public override void OnButtonTap(Button button)
	{
		foreach (Preset preset in presetDict.Values) {
			if (button == preset.fairyPlatform) {
				onSelectedEgg(preset.eggTypeId);
			}
		}
	}

	public class Preset
	{
		public int eggTypeId;
		public Fairy_Draw_FairyPlatform fairyPlatform;

		public Preset(int eggTypeId, Fairy_Draw_FairyPlatform fairyPlatform)
		{
			this.eggTypeId = eggTypeId;
			this.fairyPlatform = fairyPlatform;
		}
	}
}
