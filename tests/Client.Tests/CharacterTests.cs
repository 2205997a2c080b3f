/*
 * Tests the character view from a fresh guest: browsing a locked character, powering up the
 * current one, and unlocking with too few coins after buying coins with diamonds. HomeFeatureTest,
 * shared with the item and fairy tests, registers the guest and opens one feature view; Answer
 * waits for a named dialog before tapping, and Shows looks for an active label by its text key.
 * Balances are read just before an action and compared after it, so each asserted difference is
 * that action's cost alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	/// <summary>Base of the character, item and fairy tests: a new guest at HOME, then one feature button.</summary>
	public abstract class HomeFeatureTest : GameTest
	{
		protected static Data.User user { get { return Game.runtimeData.user; } }

		/// <summary>A new guest (20,500 coins and 50 diamonds after its login bonus) taps the feature button labelled feature.</summary>
		protected static void ToFeature(string feature, ViewIndex view)
		{
			RegisterGuest("Keeper");
			Tap(feature);
			RunUntil(() => ViewController.currentViewIndex == view);
			Host.Run(2f);
		}

		/// <summary>Taps the dialog button labelled button once the open dialog shows title.</summary>
		protected static void Answer(string title, string button)
		{
			// Matches the state text "dialog: " plus the title, so a button is tapped only once
			// its dialog is open.
			RunUntil(() => Program.State().Contains("dialog: " + title));
			Tap(button);
		}

		/// <summary>
		/// Compares the label's text key, not its translated shownText, so keys such as
		/// "character.liz.story" match directly.
		/// </summary>
		protected static bool Shows(string text)
		{
			return Host.Objects.Any(o => o.activeInHierarchy && o.GetComponent<Label>() != null && o.GetComponent<Label>().text == text);
		}
	}

	public class CharacterTests : HomeFeatureTest
	{
		[Fact]
		public void BrowsingToLizShowsHerStatsSkillStoryAndUnlockButton()
		{
			ToFeature("@feature.character", ViewIndex.CHARACTER);
			Tap("@character.liz.name");

			// Liz is locked for a new guest, so her page offers unlock and no power-up.
			Assert.True(Shows("character.liz.story") && Shows("skill.liz.name") && Shows("@attributePanel.speed"));
			Assert.NotNull(Program.Find("unlockButton"));
			Assert.Null(Program.Find("powerUpButton"));
		}

		[Fact]
		public void PoweringUpTheCurrentCharacterRaisesItsLevelForCoins()
		{
			ToFeature("@feature.character", ViewIndex.CHARACTER);
			int coins = user.gameCoin.coin;

			Tap("powerUpButton");
			Answer("@dialog.character.powerUp.complete.title", "@button.ok");
			// DESMOND is the character the guest registered with; one power-up takes it to level 2
			// for 1,000 coins.
			Assert.Equal(2, user.characters[CharacterId.DESMOND].currentLevel);
			Assert.Equal(coins - 1000, user.gameCoin.coin);
		}

		[Fact]
		public void UnlockingWithTooFewCoinsShowsItsDialogAndCoinsBoughtWithDiamondsUnlock()
		{
			ToFeature("@feature.character", ViewIndex.CHARACTER);
			Tap("@character.liz.name");
			int coins = user.gameCoin.coin, diamonds = user.gameDiamond.diamond;

			Tap("unlockButton");
			Answer("@error.coin.insufficient.title", "@error.coin.insufficient.action");
			Assert.False(user.characters[CharacterId.LIZ].isUnlocked);
			Assert.Equal(coins, user.gameCoin.coin);

			Tap("shop.coin.2.name");
			Answer("@shop.dialog.purchase.coin.title", "@shop.dialog.buy.action");
			Answer("@shop.dialog.purchase.coin.complete.title", "@button.ok");
			Tap("unlockButton");
			Answer("@dialog.character.unlock.title", "@dialog.character.unlock.action");
			Answer("@dialog.character.unlock.complete.title", "@button.ok");
			Assert.True(user.characters[CharacterId.LIZ].isUnlocked);
			// Worked: the guest's 20,500 coins plus 55,000 from coin pack 2, minus 30,000 for the
			// unlock, leaves 45,500; the pack cost 50 diamonds.
			Assert.Equal(coins + 55000 - 30000, user.gameCoin.coin);
			Assert.Equal(diamonds - 50, user.gameDiamond.diamond);
			Assert.NotNull(Program.Find("powerUpButton"));
		}
	}
}
