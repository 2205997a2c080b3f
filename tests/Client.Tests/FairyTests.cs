/*
 * Tests the fairy-egg view from a fresh guest: buying a basic egg for 10,000 coins and a quality
 * egg for 20 diamonds, then drawing the quality egg. Egg buttons are tapped by their price labels.
 * After the draw, the single fairy with a positive count is taken as the one drawn, and its id
 * builds both the result description key and the name key the view list shows.
 */
using System.Linq;
using Xunit;

namespace Client.Tests
{
	public class FairyTests : HomeFeatureTest
	{
		[Fact]
		public void BuyingABasicEggTakesCoins()
		{
			ToFeature("@feature.fairyEgg", ViewIndex.FAIRY);
			int coins = user.gameCoin.coin;

			Tap("@ui.fairy.navbutton.buyEgg");
			Tap("10,000");
			Answer("dialog.fairy.buyEgg.title", "@dialog.fairy.buyEgg.action");
			Answer("dialog.fairy.buyEgg.complete.title", "@button.ok");
			Assert.Equal(1, user.fairyEggs);
			Assert.Equal(coins - 10000, user.gameCoin.coin);
		}

		/// <summary>A quality egg bought with diamonds, drawn: a fairy joins the owned ones, its result shown, then viewed.</summary>
		[Fact]
		public void DrawingAnEggGivesAFairyShowsTheResultAndTheViewListsIt()
		{
			ToFeature("@feature.fairyEgg", ViewIndex.FAIRY);
			int diamonds = user.gameDiamond.diamond;
			Tap("@ui.fairy.navbutton.buyEgg");
			Tap("20");
			Answer("dialog.fairy.buyEgg.title", "@dialog.fairy.buyEgg.action");
			Answer("dialog.fairy.buyEgg.complete.title", "@button.ok");
			Assert.Equal(diamonds - 20, user.gameDiamond.diamond);

			Tap("@ui.fairy.navbutton.draw");
			Tap("diamondEggPlatform");
			RunUntil(() => Program.Find("drawResultPanel") != null);
			Assert.Equal(0, user.qualityEggs);
			int fairyId = user.fairyDict.Single(f => f.Value > 0).Key;
			// The description is a placeholder chain: fairyName filled with that fairy's name key
			// and quantity with 3.
			Assert.True(Shows("@dialog.fairy.result.description#@fairyName#fairy." + fairyId + ".name#@quantity#3#"));

			Tap("drawResultPanel");
			Tap("@ui.fairy.navbutton.view");
			Assert.True(Shows("fairy." + fairyId + ".name") && Shows("@ui.fairy.info.owned"));
		}
	}
}
