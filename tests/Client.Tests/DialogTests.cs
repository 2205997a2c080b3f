/*
 * Builds a two-button dialog directly, taps the right button, and checks that only its action ran
 * and that the dialog then closed; Host.Run lets the dialog appear before the tap.
 */
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DialogTests : GameTest
	{
		[Fact]
		public void TappingOneOfTwoDialogButtonsRunsOnlyItsAction()
		{
			string tapped = null;
			var setting = new DialogSetting();
			setting.SetTitle("@test.title");
			setting.AddButton("@test.left", () => tapped = "left");
			setting.AddButton("@test.right", () => tapped = "right");
			DialogController.Show(setting);
			Host.Run(1f);

			Tap("@test.right");
			RunUntil(() => tapped != null);
			Assert.Equal("right", tapped);
			Assert.False(DialogController.isEnabled);
		}
	}
}
