/*
 * Tests coin and diamond buying from home for a fresh guest. Dialog returns the state text only
 * while a dialog is open, so assertions cannot match text left from a closed one. Coins are bought
 * with diamonds; diamond packs go through the billing layer, which pays only while
 * GoogleIAB.payForTests is set, and the server accepts the purchase token only while
 * acceptTokensForTests is set.
 */
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class ShopTests : GameTest
	{
		static string Dialog() { return DialogController.isEnabled ? Program.State() : string.Empty; }

		[Fact]
		public void BuyingCoinsTakesDiamondsAndCreditsTheCoins()
		{
			RegisterGuest("Shopper");
			var user = Game.runtimeData.user;
			int coins = user.gameCoin.coin, diamonds = user.gameDiamond.diamond;
			Tap("buyCoinButton");
			RunUntil(() => Program.Find("shop.coin.1.name") != null);

			Tap("shop.coin.1.name");
			Tap("@shop.dialog.buy.action");
			RunUntil(() => Dialog().Contains("@shop.dialog.purchase.coin.complete.title"));
			// Coin pack 1 gives 10,000 coins for 10 diamonds.
			Assert.Equal(coins + 10000, Game.runtimeData.user.gameCoin.coin);
			Assert.Equal(diamonds - 10, Game.runtimeData.user.gameDiamond.diamond);
		}

		[Fact]
		public void TooFewDiamondsForCoinsShowsItsDialogAndOpensTheDiamondList()
		{
			RegisterGuest("Shopper");
			int coins = Game.runtimeData.user.gameCoin.coin;
			Tap("buyCoinButton");
			RunUntil(() => Program.Find("shop.coin.3.name") != null);

			// Pack 3 costs more than the guest's 50 diamonds, so the insufficient dialog shows at
			// once and its action opens the diamond list.
			Tap("shop.coin.3.name");
			Assert.Contains("@error.diamond.insufficient.title", Dialog());
			Tap("@error.diamond.insufficient.action");
			RunUntil(() => Program.Find("diamonds_60") != null);
			Assert.Equal(coins, Game.runtimeData.user.gameCoin.coin);
		}

		[Fact]
		public void BuyingDiamondsCreditsThemWhenTheBillingPays()
		{
			RegisterGuest("Shopper");
			int diamonds = Game.runtimeData.user.gameDiamond.diamond;
			Tap("buyDiamondButton");
			RunUntil(() => Program.Find("diamonds_330") != null);

			// Both switches are static and reset in finally so later tests run with unpaid
			// billing.
			GoogleIAB.payForTests = true;
			GameServer.Server.acceptTokensForTests = true;
			try
			{
				Tap("diamonds_330");
				RunUntil(() => Dialog().Contains("@shop.dialog.purchase.diamond.complete.title"));
			}
			finally { GoogleIAB.payForTests = false; GameServer.Server.acceptTokensForTests = false; }
			Assert.Equal(diamonds + 330, Game.runtimeData.user.gameDiamond.diamond);
		}

		[Fact]
		public void AnUnpaidDiamondPurchaseFailsAndCreditsNothing()
		{
			RegisterGuest("Shopper");
			int diamonds = Game.runtimeData.user.gameDiamond.diamond;
			Tap("buyDiamondButton");
			RunUntil(() => Program.Find("diamonds_60") != null);

			// Without payForTests the billing does not pay, so the fail dialog shows and nothing
			// is credited.
			Tap("diamonds_60");
			Assert.Contains("@shop.dialog.purchase.diamond.fail.title", Dialog());
			Assert.Equal(diamonds, Game.runtimeData.user.gameDiamond.diamond);
		}
	}
}
