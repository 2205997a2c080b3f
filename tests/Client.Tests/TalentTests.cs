using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class TalentTests : GameTest
	{
		/// <summary>Total exp at which the game server stand-in's table (100 per level) reaches the level.</summary>
		internal static int Exp(int level) { return 50 * level * (level - 1); }

		/// <summary>A new guest reaches HOME; for exp, the game server stand-in rewards it for won races
		/// (/room/match, /room/result, as the room server asks them; 100 exp a win) and the program
		/// restarts, so its Login brings the new level.</summary>
		internal static void ToHome(int exp = 0)
		{
			RegisterGuest("Tally");
			if (exp == 0) return;
			string key = Game.runtimeData.user.searchKey.ToString();
			for (int race = 0; race * 100 < exp; race++)
			{
				Post("/room/match", "searchKeys=" + key + "&size=1&roomId=" + key + "-" + race);
				Post("/room/result", "searchKey=" + key + "&roomId=" + key + "-" + race + "&rank=1");
			}
			Restart();
		}

		/// <summary>Starts the program again on the saved account: its Login sends what is pending.</summary>
		internal static void Restart()
		{
			Host.Reset();
			BootTo(ViewIndex.HOME);
			Host.Run(2f);
		}

		static void Post(string path, string form)
		{
			using (var client = new HttpClient())
			{
				var content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
				Assert.True(client.PostAsync(Environment.GetEnvironmentVariable("API_BASEURL") + "/api" + path, content).Result.IsSuccessStatusCode, path);
			}
		}

		static UserTalentManager Talents { get { return Game.runtimeData.user.userTalentManager; } }

		/// <summary>Touches a talent's icon in the tree, which selects it for the detail panel.</summary>
		static void TapTalent(int talentId)
		{
			TouchManager.Tap(Host.Objects.Select(o => o.GetComponent<TalentIcon>())
				.First(i => i != null && i.talent != null && i.talent.id == talentId && i.gameObject.activeInHierarchy));
			Host.Run(1f);
		}

		/// <summary>A user's talents from the server's shape, once the level table is loaded.</summary>
		static UserTalentManager Manager(int level)
		{
			if (Game.database.accumlateExp.Length < 2) BootTo(ViewIndex.LANDING);
			RunUntil(() => Game.database.accumlateExp.Length > 1);
			var json = "{\"exp\": " + Exp(level) + ", \"characters\": [], \"talents\": {}}";
			return new Data.BaseUser(new ApiJson.GameApi.BaseUser(json)).userTalentManager;
		}

		[Fact]
		public void PointsAddedOnTheTalentScreenReachTheServerWithTheNextLogin()
		{
			ToHome(Exp(UserTalentManager.REQUIRED_LEVEL + 1));
			Tap("@feature.talent");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.TALENT);
			TapTalent(1);
			Tap("addButton");
			TapTalent(6);
			Tap("addButton");
			Tap("backButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.HOME);
			Assert.Equal("1:1,6:1", PPs.baseData.pendingUpdate_Talents);

			Restart();
			Assert.False(PPs.baseData.isPendingUpdate_TalentsVal);
			Assert.Equal(1, Talents.GetCurrentLevel(1));
			Assert.Equal(1, Talents.GetCurrentLevel(6));
			Assert.Equal(0, Talents.pointsLeft);
		}

		[Fact]
		public void TalentsOpenAtTheRequiredLevelAndNeedAPointAndTheirParentWhichThenStays()
		{
			var newcomer = Manager(1);
			Assert.Equal(0, newcomer.pointsTotal);
			Assert.False(newcomer.AddPointTo(1));
			Assert.Equal(1, Manager(UserTalentManager.REQUIRED_LEVEL).pointsLeft);

			var talents = Manager(UserTalentManager.REQUIRED_LEVEL + 1); // two points
			Assert.False(talents.AddPointTo(6)); // needs talent 1 at level 1
			Assert.True(talents.AddPointTo(1));
			Assert.True(talents.AddPointTo(6));
			Assert.False(talents.AddPointTo(2));
			Assert.False(talents.RemovePointFrom(1));
			Assert.False(talents.ResetPointFor(1));
			Assert.True(talents.RemovePointFrom(6));
			Assert.True(talents.RemovePointFrom(1));
			Assert.Equal(2, talents.pointsLeft);
		}

		[Fact]
		public void ATalentNeedingTypePointsCountsOtherTalentsOfItsTypeOnly()
		{
			var preset = RSProductionData.Get().talentPresetDict[2];
			preset.typeRequirePoint = 2;
			try
			{
				var talents = Manager(UserTalentManager.REQUIRED_LEVEL + 4); // five points
				talents.AddPointTo(15); // DEX
				talents.AddPointTo(15);
				talents.AddPointTo(1);
				Assert.False(talents.AddPointTo(2));
				talents.AddPointTo(1);
				Assert.True(talents.AddPointTo(2));
				Assert.False(talents.RemovePointFrom(1));
			}
			finally { preset.typeRequirePoint = 0; }
		}

		[Fact]
		public void ApplyFromStringReadsWhatToStringWrites()
		{
			var talents = Manager(UserTalentManager.REQUIRED_LEVEL + 4);
			new[] { 1, 1, 1, 6, 15 }.ToList().ForEach(id => talents.AddPointTo(id));
			Assert.Equal("1:3,6:1,15:1", talents.ToString());

			var other = Manager(UserTalentManager.REQUIRED_LEVEL + 4);
			other.AddPointTo(2);
			other.ApplyFromString(talents.ToString());
			Assert.All(RSProductionData.Get().talentPresets, p => Assert.Equal(talents.GetCurrentLevel(p.id), other.GetCurrentLevel(p.id)));
			Assert.False(other.isDifferent);
			other.ApplyFromString(string.Empty);
			Assert.Equal(5, other.pointsLeft);
		}
	}
}
