/*
 * Drives the API request classes directly against the test game server and checks which callback
 * each server reply reaches. Call clears the shared got field, sends the request and runs frames
 * until some callback has set got, so each callback passed in writes its own string for the
 * assertions to compare. The one fact walks an account through creation, login and setup, then
 * provokes handled error replies, and ends by saving a bad session and a bad secret to reach the
 * error dialogs.
 */
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class ApiTests : GameTest
	{
		/// <summary>
		/// Set by whichever callback the last request reached; null means none has run yet.
		/// </summary>
		string got;

		void Call(API.APIBase api)
		{
			got = null;
			api.Request(false);
			// RunUntil fails the test after its 20-second default if no callback ever fires.
			RunUntil(() => got != null);
		}

		void Login()
		{
			var account = new Data.AccountData();
			// The two url callbacks write the url they receive, so got holds that url on those
			// paths.
			Call(new API.User.Login(account.uid, account.secret, setup => got = "in", () => got = "secret", () => got = "banned", url => got = url, url => got = url));
		}

		[Fact]
		public void HandledServerErrorsReachTheirPaths()
		{
			BootTo(ViewIndex.LANDING);
			RunUntil(() => Program.Find("guestButton") != null);
			Call(new API.User.NewAccount(account => { account.SaveToPPs(); got = "new"; }, () => got = "fail", url => got = url, url => got = url));
			Login();
			Call(new API.User.Setup(new Data.RegisterData { userName = "Tester", selectedCharacter = CharacterId.KAPU }, () => got = "setup", () => got = "refused"));
			Login();

			Call(new API.Friend.Search(new GameSearchKey(199999), friend => got = "found", () => got = "unknown", () => got = "yourself"));
			Assert.Equal("unknown", got);
			Call(new API.Purchase.DiamondAndroid("diamonds_60", "0", n => got = "paid", () => got = "invalid", () => got = "claimed"));
			Assert.Equal("invalid", got);
			// Static switch, reset in finally so a failed call cannot leave later tests accepting
			// tokens; the same receipt sent twice reaches the claimed path on the second call.
			GameServer.Server.acceptTokensForTests = true;
			try
			{
				Call(new API.Purchase.DiamondAndroid("diamonds_60", "receipt-1", n => got = "paid", () => got = "invalid", () => got = "claimed"));
				Call(new API.Purchase.DiamondAndroid("diamonds_60", "receipt-1", n => got = "paid", () => got = "invalid", () => got = "claimed"));
			}
			finally { GameServer.Server.acceptTokensForTests = false; }
			Assert.Equal("claimed", got);

			// Too few coins: the unlock's error reaches no callback and nothing is taken.
			int coins = Game.runtimeData.user.gameCoin.coin;
			got = null;
			new API.User.CharacterUnlock(CharacterId.PAGO, () => got = "unlocked").Request(false);
			// Host.Run rather than RunUntil, because no callback is expected to set got.
			Host.Run(3f);
			Assert.Null(got);
			Assert.Equal(coins, Game.runtimeData.user.gameCoin.coin);

			// A session the server does not know makes the next request show the session error
			// dialog instead of reaching its callback.
			new Data.AccountData { session = "unknown" }.SaveToPPs();
			new API.Friend.List(() => got = "listed").Request(false);
			RunUntil(() => Program.State().Contains("@error.session.title"));
			Assert.Null(got);

			// A wrong saved secret makes the login at the next boot fail with the account-fail
			// dialog.
			PPs.userData.currentSecret = "wrong";
			PPs.SaveUserData();
			Host.Reset();
			BootTo(ViewIndex.LANDING);
			RunUntil(() => Program.State().Contains("@error.login.accountFail.title"));
		}
	}
}
