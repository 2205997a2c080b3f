/*
 * Tests the item view from a fresh guest on item 6: one upgrade raises it to level 2 for 500 coins
 * and shows "Lv.2/10", and unlocking reforge 1 costs 5,000 coins and also makes it the worn
 * reforge. Coins are read after selecting the item, so only the action's cost is measured.
 */
using Xunit;

namespace Client.Tests
{
	public class ItemTests : HomeFeatureTest
	{
		[Fact]
		public void UpgradingAnItemRaisesItsLevelForCoins()
		{
			ToFeature("@feature.item", ViewIndex.ITEM);
			Tap("item.6.name");
			int coins = user.gameCoin.coin;

			Tap("upgradeButton");
			Answer("@item.dialog.upgrade.complete.title", "@button.ok");
			Assert.Equal(2, user.itemDataDict[6].level);
			Assert.Equal(coins - 500, user.gameCoin.coin);
			Assert.True(Shows("Lv.2/10"));
		}

		[Fact]
		public void ReforgingAnItemUnlocksAndWearsTheReforgeForCoins()
		{
			ToFeature("@feature.item", ViewIndex.ITEM);
			Tap("item.6.name");
			int coins = user.gameCoin.coin;

			Tap("@ui.item.reforge.tag.01");
			Answer("@dialog.item.reforge.unlock.title", "@dialog.item.reforge.unlock.action");
			Answer("@item.dialog.reforge.complete.title", "@button.ok");
			Assert.True(user.itemDataDict[6].IsReforgeUnlocked(1));
			Assert.Equal(1, user.itemDataDict[6].reforge);
			Assert.Equal(coins - 5000, user.gameCoin.coin);
		}
	}
}
