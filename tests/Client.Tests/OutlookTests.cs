/*
 * Drives the outlook screen through the UI as a player would, then checks the user data, the coin
 * balance and the grid's overlays. OpenOutlooks goes from HOME to the preview view, TapPart
 * touches one icon that GridIcons finds, and Shows looks for a model under the preview platform.
 * One test follows a part from trying it on through unlocking, leaving and a restart; the other
 * tries an unlock the coins cannot pay for.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class OutlookTests : GameTest
	{
		static Data.User User { get { return Game.runtimeData.user; } }

		/// <summary>Opens the outlook screen from HOME (on upper parts).</summary>
		static void OpenOutlooks()
		{
			Tap("@feature.outlook");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.OUTLOOK_PREVIEW);
			Host.Run(1f);
		}

		/// <summary>Touches a part in the grid (first touch previews it, a second wears an owned one).</summary>
		static void TapPart(int outlookId)
		{
			TouchManager.Tap(GridIcons().First(i => i.partData.id == outlookId));
			Host.Run(1f);
		}

		/// <summary>The parts shown in the grid.</summary>
		static List<OutlookIcon> GridIcons()
		{
			// Only enabled, active icons that carry part data count, so hidden or empty grid slots
			// are skipped.
			return Host.Objects.Select(o => o.GetComponent<OutlookIcon>())
				.Where(i => i != null && i.isEnable && i.partData != null && i.gameObject.activeInHierarchy).ToList();
		}

		static bool Shows(string model)
		{
			// The name is matched by prefix and only under the preview platform, so the same model
			// shown elsewhere does not count.
			return Host.Objects.Any(o => o.activeInHierarchy && o.name.StartsWith(model) && o.GetComponentInParent<Outlook_Preview_PlatformController>() != null);
		}

		[Fact]
		public void AnUpperPartTriedUnlockedAndWornIsKeptByTheServerAfterTheNextLogin()
		{
			TalentTests.ToHome();
			int coins = User.gameCoin.coin;
			OpenOutlooks();
			TapPart(103);
			Assert.True(Shows("Desmond_Upper02"));
			// The first tap only previews: the model shows, but part 103 is not yet worn.
			Assert.False(User.currentCharacter.IsUsingOutlook(103));
			Tap("@ui.outlook.unlock");
			Tap("@dialog.outlook.unlock.action");
			RunUntil(() => User.currentCharacter.IsUsingOutlook(103));
			// The unlock costs 3000 coins, measured from the balance read before the screen
			// opened.
			Assert.Equal(coins - 3000, User.gameCoin.coin);
			Host.Run(1f);
			// The worn part's overlay is tinted for USING, the part it replaced no longer is.
			var icons = GridIcons();
			Assert.Equal(0.2f, icons.Single(i => i.partData.id == 103).statusBackgroundSprite.color.a, 3);
			Assert.All(icons.Where(i => i.status == OutlookIcon.Status.NORMAL), i => Assert.Equal(0f, i.statusBackgroundSprite.color.a, 3));

			TouchManager.Tap(Host.Objects.Select(o => o.GetComponent<OutlookTypeIcon>())
				.First(i => i != null && i.gameObject.activeInHierarchy && i.iconSprite.spriteName == "outlookTypeNone"));
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.HOME);
			// Leaving through the none-type icon returns HOME with the outlook change still held
			// in the local pending update.
			Assert.Equal("1:103|102|0", PPs.baseData.pendingUpdate_Outlooks);

			TalentTests.Restart();
			// After the restart the pending update is cleared and the worn part comes back from
			// the server.
			Assert.Empty(PPs.baseData.pendingUpdate_Outlooks);
			Assert.True(User.currentCharacter.IsUsingOutlook(103));
		}

		[Fact]
		public void UnlockingWithTooFewCoinsOffersTheShopAndUnlocksNothing()
		{
			TalentTests.ToHome();
			for (int i = 0; i < 2; i++)
			{
				bool bought = false;
				new API.User.FairyPurchase(0, false, () => bought = true).Request(false); // 10000 coins each
				RunUntil(() => bought);
			}
			int coins = User.gameCoin.coin;
			// The rest of the test relies on the balance now being below the 3000 coins an unlock
			// costs.
			Assert.True(coins < 3000);
			OpenOutlooks();
			TapPart(103);
			Tap("@ui.outlook.unlock");
			Assert.Contains("@error.coin.insufficient.title", Program.State());
			Tap("cancelButton");
			Assert.False(DialogController.isEnabled);
			Assert.False(User.HaveOutlooks(103));
			Assert.Equal(coins, User.gameCoin.coin);
		}
	}
}
