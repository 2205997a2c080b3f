/*
 * Drives a new guest through character selection and naming. NewGuestToSetName presses next step
 * times before confirming, so step 0 keeps the first character and step 1 picks LIZ; At waits for
 * a view and then two more seconds so it has walked in and takes taps. The tests check that the
 * chosen character survives a restart that logs straight in to HOME, that the login bonus is
 * claimed on entering home, and that blank or refused names keep the player on the set-name view.
 */
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class RegistrationTests : GameTest
	{
		/// <summary>A new guest on the set-name screen, having picked the character at `step` presses of next.</summary>
		static void NewGuestToSetName(int step)
		{
			BootTo(ViewIndex.LANDING);
			RunUntil(() => Program.Find("guestButton") != null);
			Host.Run(6f);
			Tap("guestButton");
			Tap("@dialog.landing.guestlogin.confirm");
			At(ViewIndex.REGISTER_SELECTCHARACTER);
			// The one-second run after each press lets the selection settle before the next tap.
			for (int i = 0; i < step; i++) { Tap("nextButton"); Host.Run(1f); }
			Tap("confirmButton");
			At(ViewIndex.REGISTER_SETNAME);
		}

		static void At(ViewIndex view)
		{
			RunUntil(() => ViewController.currentViewIndex == view);
			Host.Run(2f);
		}

		static void TypeName(string name)
		{
			Tap("inputArea_Button");
			Host.FinishKeyboard(name);
			Host.Run(2f);
		}

		[Fact]
		public void RegistrationReachesHomeWithTheChosenCharacterAndNameAndARestartLogsIn()
		{
			NewGuestToSetName(1);
			TypeName("Tester");
			Tap("@button.ok");
			At(ViewIndex.HOME);
			Assert.Equal("Tester", Game.runtimeData.user.name);
			Assert.Equal(CharacterId.LIZ, Game.runtimeData.user.currentCharacter.characterId);

			Host.Reset();
			BootTo(ViewIndex.HOME);
			Assert.Equal(CharacterId.LIZ, Game.runtimeData.user.currentCharacter.characterId);
		}

		[Fact]
		public void HomeEntryFlowClaimsTheLoginBonusThenFreesHome()
		{
			NewGuestToSetName(0);
			TypeName("Tester");
			Tap("@button.ok");
			At(ViewIndex.HOME);
			RunUntil(() => Program.State().Contains("dialog.reward.claimed.title"));
			Tap("@button.ok");
			Assert.False(Game.runtimeData.rewardController.haveUnclaimedReward);
			// Worked: 20,000 starting coins plus the 500 login bonus gives 20,500.
			Assert.Equal(20000 + 500, Game.runtimeData.user.gameCoin.coin);
			Tap("@feature.character");
			At(ViewIndex.CHARACTER);
		}

		[Fact]
		public void AnEmptyOrRefusedNameShowsTheInvalidNameDialog()
		{
			NewGuestToSetName(0);
			// The blank name is rejected as soon as typing ends; the 13-character one only after
			// OK, so that dialog is waited for.
			TypeName("  ");
			Assert.Contains("@error.register.invalidName.title", Program.State());
			Tap("@button.ok");

			TypeName("Thirteen_char");
			Tap("@button.ok");
			RunUntil(() => Program.State().Contains("@error.register.invalidName.title"));
			Assert.Equal(ViewIndex.REGISTER_SETNAME, ViewController.currentViewIndex);
		}
	}
}
