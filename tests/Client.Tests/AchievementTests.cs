using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class AchievementTests : GameTest
	{
		/// <summary>
		/// A new guest on the achievement view. Its first login completes achievement 0 (one login,
		/// 1,000 coins); the others are not complete.
		/// </summary>
		static void ToAchievements()
		{
			RegisterGuest("Achiever");
			Tap("@feature.achievement");
			At(ViewIndex.ACHIEVEMENT);
		}

		static void At(ViewIndex view)
		{
			RunUntil(() => ViewController.currentViewIndex == view);
			Host.Run(2f);
		}

		static void Claim()
		{
			Tap("@ui.achievement.claim.available");
			RunUntil(() => Program.State().Contains("@dialog.achievement.claimed.title"));
			Tap("@button.ok");
		}

		[Fact]
		public void ClaimingACompletedAchievementGivesItsRewardAndMovesItToTheCompletedList()
		{
			ToAchievements();
			int coins = Game.runtimeData.user.gameCoin.coin;

			Claim();
			Assert.Equal(coins + 1000, Game.runtimeData.user.gameCoin.coin);
			Assert.True(Game.runtimeData.user.achievementDict[0].isClaimed);
			Assert.Null(Program.Find("@ui.achievement.claim.available"));

			Tap("@ui.achievement.mode.completed");
			Assert.NotNull(Program.Find("@ui.achievement.claim.completed"));
			Assert.Null(Program.Find("@ui.achievement.claim.unavailable"));
		}

		[Fact]
		public void AClaimedAchievementGivesNoSecondReward()
		{
			ToAchievements();
			Claim();
			int coins = Game.runtimeData.user.gameCoin.coin;
			Tap("@ui.achievement.mode.completed");

			// Its claim button is disabled; a tap reaching the row anyway must not claim again.
			Button claimed = Program.Find("@ui.achievement.claim.completed");
			claimed.GetComponentInParent<Achievement_ListObject>().OnButtonTap(claimed);
			Host.Run(2f);
			Assert.False(DialogController.isEnabled, Program.State());
			Assert.Equal(coins, Game.runtimeData.user.gameCoin.coin);
		}
	}
}
