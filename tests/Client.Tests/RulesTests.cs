/*
 * Checks client rules that need little or no UI: reply models reading loosely typed JSON, levels
 * from the server's experience table, time-span strings and expiry, re-extending an expired
 * effect, translation placeholders, search-key validation and request signing. Most build the
 * model directly; the level test boots to LANDING first because the experience table arrives with
 * the initial data load, and the translation test writes its key into the production data
 * dictionary.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class RulesTests : GameTest
	{
		static Data.Friend Friend(string json) { return new Data.Friend(new ApiJson.GameApi.Friend(json)); }

		[Fact]
		public void ReplyModelsReadNumbersSentAsTextAndDefaultMissingKeys()
		{
			// Text and float forms still read as ints, a non-number list entry reads as 0, and the
			// missing reforge key defaults to 0.
			var item = new ApiJson.GameApi.BaseUser.Item("{\"itemId\":\"9\",\"level\":2.0,\"reforgeUnlocked\":[\"1\",2,\"x\"]}");
			Assert.Equal((9, 2, 0), (item.itemId, item.level, item.reforge));
			Assert.Equal(new[] { 1, 2, 0 }, item.unlockedReforge);
			Assert.Equal(0, new ApiJson.Response.ErrorResult("<html>busy</html>").errorCode);
			Assert.True(JsonObject.GetValueByKey<bool>("{\"isSetup\":\"true\"}", "isSetup"));
			Assert.False(JsonObject.GetValueByKey<bool>("{}", "isSetup"));
			Assert.Equal("120", JsonObject.GetValueByKey("{\"diamonds\":120}", "diamonds"));
			Assert.Empty(new ApiJson.GameApi.Friend("{\"name\":\"bob\"}").talentDict);
		}

		[Fact]
		public void LevelAndItsShareComeFromTheServersExperienceTable()
		{
			BootTo(ViewIndex.LANDING); // the table (100, 200, ... 2000 a level) arrives with data/get/all
			var levels = new[] { "0", "150", "20999", "21000" }.Select(exp => Friend("{\"exp\":\"" + exp + "\",\"talents\":{}}").gameLevel);
			// Worked: levels need 100, 200, ... 2,000, totalling 21,000; 150 is 50 into level 2's
			// 200, so 25%; 20,999 is 1,999 of level 20's 2,000, shown as 99%.
			Assert.Equal(new[] { "1 0%", "2 25%", "20 99%", "21 100%" }, levels.Select(l => l.level + " " + l.expPrecentString));
		}

		[Fact]
		public void TimeSpansShowTheirLargestWholeUnitAndExpireWhenReached()
		{
			int now = (int)Common.timestamp;
			Assert.Equal("3d", Friend("{\"lastUpdated\":" + (now - 3 * 86400 - 5) + ",\"talents\":{}}").lastUpdatedTime.GetTimeSpanString());
			// Five hours and five seconds ago shows "5h"; thirty seconds ago and ten minutes ahead
			// both show "0m".
			Assert.Equal(new[] { "5h", "0m", "0m" }, new[] { now - 5 * 3600 - 5, now - 30, now + 600 }.Select(t => new ITime(t).GetTimeSpanString()));
			var daily = new ITime(); // as Login sets the daily timer
			daily.AddSecond(60);
			Assert.False(daily.isExpired);
			// A time 60 seconds ahead reads about -60, so GetSecondFromNow counts the future as
			// negative.
			Assert.InRange(daily.GetSecondFromNow(), -61f, -59f);
			Assert.True(new ITime(now - 1).isExpired);
		}

		[Fact]
		public void AnEffectExtendedLongAfterItExpiredRunsAgainForTheDuration()
		{
			// Never started, then 4 seconds pass; extending by 3 still activates it for exactly 3
			// seconds.
			var shield = new CrowdControl_Base();
			Host.Run(4f);
			shield.ExtendTime(3f, false); // as a fairy's bonus extends an item's effect
			Assert.True(shield.isActivated);
			Assert.Equal(3f, shield.timeLeft, 3);
		}

		[Fact]
		public void TranslationFillsPlaceholdersFromChainsAndPairs()
		{
			RSProductionData.Get().translationDict["test.two"] = "@a and @b";
			var label = new GameObject("label").AddComponent<Label>();
			// An untranslated key with a chain comes back as its bare key, with neither the @ nor
			// the pairs.
			Assert.Equal("1 and 2", label.SetText("@test.two#@a#1#@b#2#").Commit().shownText);
			Assert.Equal("x and 3", Translate.T("test.two", "@a", "x", "@b", 3));
			Assert.Equal("test.none", Translate.T("@test.none#@a#1#"));
		}

		[Fact]
		public void SearchKeysAreValidOnlyAsPositiveWholeNumbers()
		{
			foreach (string typed in new[] { "abc", "0", "-3", "" })
			{
				bool notExist = false;
				// Each input is refused before any request is sent, so notExist is set without
				// running frames.
				new API.Friend.Search(new GameSearchKey(typed), f => { }, () => notExist = true, () => { }).Request();
				Assert.True(notExist, typed); // answered at once, without a request
			}
		}

		[Fact]
		public void RequestsAreSignedWithTheMd5OfEachValuesFirstSixCharacters()
		{
			var url = new HTTP.ApiURL("/friend/search");
			url.AddParams("hash", "abcdefgh");
			url.AddParams("uid", "");
			url.AddParams("session", "");
			url.AddParams("searchKey", "de");
			// The expected signature is the last parameter, named s, after every added value
			// including the empty ones.
			Assert.EndsWith("&s=3c00ce53076701a77d8bf8d343bf3093", url.paramsString);
		}
	}
}
