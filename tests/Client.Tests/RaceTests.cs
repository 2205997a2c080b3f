/*
 * Plays races through the client against a room server run inside the test and a game server
 * reached over HTTP. ToRace registers a guest and matches from the lobby until GO, while
 * OnlineFriend and TeamRoomForBob set up a second account as a friend for team rooms.
 * RoomServer.raceSeconds is static state shared by all tests; some change it and Dispose restores
 * it. The checks cover the match data, cancelling, results with the server's rewards, ranking, the
 * state package across cultures, item odds by rank and invitations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	/// <summary>The race: matching from the lobby, the start, finishes told by the room server, the result, and team rooms.</summary>
	public class RaceTests : GameTest, IDisposable
	{
		/// <summary>
		/// xUnit disposes the class instance after each test, so the next test starts with a 30
		/// second race whatever this one set.
		/// </summary>
		public void Dispose() { RoomServer.raceSeconds = 30f; }

		static Data.Match match { get { return Data.Match.GetCurrentMatch(); } }

		/// <summary>Home, the lobby, its match button, until the race has started (GO).</summary>
		internal static void ToRace(string name)
		{
			RegisterGuest(name);
			Tap("playButton");
			RunUntil(() => Program.Find("matchButton") != null);
			Host.Run(1f);
			Tap("matchButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.GAMEPLAY && match != null && match.isRaceStarted);
		}

		/// <summary>Another account on the game server, made a friend of the local user, online on the room server.</summary>
		static PhotonPlayer OnlineFriend(string name)
		{
			// The friend is made on the game server directly: a new account, its login and setup
			// under the given name, a friend request to the local user, and acceptance with the
			// local user's stored session.
			JsonElement account = Post("/user/newAccount", "");
			string session = Post("/user/login", "uid=" + account.GetProperty("uid") + "&secret=" + account.GetProperty("secret")).GetProperty("session").GetString();
			string searchKey = Post("/user/setup", "session=" + session + "&name=" + name + "&characterId=1").GetProperty("user").GetProperty("searchKey").ToString();
			Post("/friend/request/send", "session=" + session + "&searchKey=" + Game.runtimeData.user.searchKey);
			Post("/friend/request/accept", "session=" + new Data.AccountData().session + "&searchKey=" + searchKey);
			bool listed = false;
			// The friend list is fetched before returning, so the client holds the new friend.
			new API.Friend.List(() => listed = true).Request(false);
			RunUntil(() => listed);
			// The friend connects under its searchKey, which is why callers treat its name as that
			// key.
			return RoomServer.Connect(searchKey);
		}

		static JsonElement Post(string path, string form)
		{
			using (var http = new HttpClient())
			{
				var content = new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded");
				// Blocks on each task's Result; the base address comes from API_BASEURL, and a
				// reply without a data property throws.
				string text = http.PostAsync(Environment.GetEnvironmentVariable("API_BASEURL") + "/api" + path, content).Result.Content.ReadAsStringAsync().Result;
				return JsonDocument.Parse(text).RootElement.GetProperty("data");
			}
		}

		static Label Label(string text)
		{
			// Matches the exact text among active objects and returns null when no label has it.
			return Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Label>()).FirstOrDefault(l => l != null && l.text == text);
		}

		/// <summary>The presence the idle loop asks for every ten seconds of real time, asked now.</summary>
		static void RefreshPresence(PhotonPlayer friend)
		{
			PhotonNetwork.FindFriends(new[] { friend.name });
			Host.Run(1f);
		}

		[Fact]
		public void ThePublicMatchFromTheLobbyIsTheRoomServersMatchData()
		{
			ToRace("alice");
			Assert.True(match.isValidMatch);
			Assert.Equal(Game.runtimeData.user.searchKey, match.me.searchKey);
			Assert.Equal(new[] { false, true, true, true }, match.players.Select(p => p.isAI));
			Assert.NotEmpty(match.tracks);
			// The lobby's music stops for the race.
			Host.Run(2f);
			Assert.DoesNotContain(Host.Objects.Select(o => o.GetComponent<AudioSource>()), s => s != null && s.isPlaying && s.name.StartsWith("BGM"));
		}

		[Fact]
		public void CancellingBeforeTheMatchRequestIsAnsweredKeepsTheLobby()
		{
			RegisterGuest("alice");
			Tap("playButton");
			RunUntil(() => Program.Find("matchButton") != null);
			Host.Run(1f);
			TouchManager.Tap(Program.Find("matchButton"));
			// The match request is sent and not yet answered.
			RunUntil(() => Host.Objects.Select(o => o.GetComponent<HTTP.ApiRequest>()).Any(r => r != null && r.thisApiURL != null && r.thisApiURL.apiPath == "/battle/match" && r.requestCallBack == ""));
			Tap("cancelButton");
			Host.Run(5f);
			Assert.Equal(ViewIndex.LOBBY, ViewController.currentViewIndex);
			Assert.NotNull(Program.Find("matchButton"));
		}

		[Fact]
		public void TheRoomServersFinishesEndInTheResultWithTheServersExpAndCoinsThenHome()
		{
			// With a three second race the test reports no finishes itself and only waits for the
			// result.
			RoomServer.raceSeconds = 3f;
			ToRace("alice");
			int coins = Game.runtimeData.user.gameCoin.coin;
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.RESULT);
			// Every AI is told first, so the human is last of four: the game server gives 30 exp and 50 coins.
			Assert.Equal(4, match.goalResults.Count);
			Assert.Equal(new[] { 30, 50 }, new[] { match.logHandler.expAdd, match.logHandler.coinAdd });
			Assert.Equal(coins + 50, Game.runtimeData.user.gameCoin.coin);
			// 30 exp shows as 0.3 of the level, in line with the 100 exp that makes a level up in
			// FinishersRankByTheirTimes.
			Assert.Equal(0.3f, Game.runtimeData.user.gameLevel.expPrecent, 3);
			Assert.NotNull(Label("+30"));
			RunUntil(() => Program.Find("homeButton") != null);
			Host.Run(3f);
			Tap("homeButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.HOME);
			// The balance is unchanged after HOME, so the coins are not added a second time.
			Assert.Equal(coins + 50, Game.runtimeData.user.gameCoin.coin);
		}

		[Fact]
		public void FinishersRankByTheirTimes()
		{
			// At -1 the test reports every finish itself, in an order unlike the ranking.
			RoomServer.raceSeconds = -1f;
			ToRace("alice");
			int me = match.me.searchKey;
			int[] ai = match.players.Where(p => p.isAI).Select(p => p.searchKey).ToArray();
			RoomServer.ReportFinish(ai[0], 25000);
			RoomServer.ReportFinish(me, 20000);
			RoomServer.ReportFinish(ai[2], 35000);
			RoomServer.ReportFinish(ai[1], 30000);
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.RESULT);
			// The ranking follows the times, not the report order: 20000 first, then 25000, 30000
			// and 35000.
			Assert.Equal(new[] { me, ai[0], ai[1], ai[2] }, match.orederdPlayersByGoalResult.Select(p => p.searchKey));
			// First: the game server gives 100 exp, a level up, which the result shows.
			Assert.Equal(new[] { 100, 300 }, new[] { match.logHandler.expAdd, match.logHandler.coinAdd });
			RunUntil(() => Label("@ui.levelup.description01#@level#2#") != null);
		}

		[Fact]
		public void RaceStateWrittenWithOneDecimalSeparatorIsReadTheSameWithAnother()
		{
			RoomServer.raceSeconds = -1f;
			ToRace("alice");
			CharacterData sent = match.me.characterData;
			sent.itemShield.ExtendTime(2.5f);
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// German culture writes decimals with a comma and US culture with a point, so the
				// package is written under one and parsed under the other.
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				string package = new SyncPackage(match.me.playerControl).GetPackage();
				CultureInfo.CurrentCulture = new CultureInfo("en-US");
				var received = new SyncPackage(package);
				CharacterData other = match.players.First(p => p.isAI).characterData;
				other.SetPackage(received.characterDataPackage);
				Assert.Equal(PhotonNetwork.time, received.packageTime, 6);
				Assert.Equal(sent.itemShield.endTime, other.itemShield.endTime, 6);
				// Only the first colon-separated field of each package is compared.
				Assert.Equal(sent.GetPackage().Split(':')[0], other.GetPackage().Split(':')[0]);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void TheLeaderNeverGetsTheFinalMissileAndTheLastMayGetIt()
		{
			RoomServer.raceSeconds = -1f;
			ToRace("alice");
			PlayerControl control = match.me.playerControl;
			// Ranks 1 and 4 each draw 100 items; each item is removed before the next draw, so
			// haveItem marks every new pick.
			var picked = new Dictionary<int, List<ItemType>> { { 1, new List<ItemType>() }, { 4, new List<ItemType>() } };
			for (int i = 0; i < 100; i++)
				foreach (int rank in picked.Keys)
				{
					control.physicsControl.rank = rank;
					control.GetItem();
					RunUntil(() => match.me.characterData.haveItem);
					picked[rank].Add(match.me.characterData.currentItem.type);
					match.me.characterData.RemoveItem(true);
				}
			Assert.DoesNotContain(ItemType.FinalMissile, picked[1]);
			// Last place must draw the missile at least once in its 100 draws.
			Assert.Contains(ItemType.FinalMissile, picked[4]);
		}

		/// <summary>From the lobby, a team room is made for bob; the host may still be in an old room.</summary>
		static PhotonPlayer TeamRoomForBob(string oldRoom = null)
		{
			RegisterGuest("alice");
			PhotonPlayer bob = OnlineFriend("bob");
			RefreshPresence(bob);
			Tap("playButton");
			RunUntil(() => Program.Find("actionButton") != null);
			Host.Run(1f);
			// Given an old room name, the local player is put in that room before the team room is
			// made.
			if (oldRoom != null)
				RoomServer.CreateRoom(PhotonNetwork.player, oldRoom, new RoomOptions { maxPlayers = 4 });
			Tap("actionButton");
			RunUntil(() => Program.Find("bob") != null);
			Host.Run(1f);
			Tap("bob");
			Tap("nextButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.TEAMMATCH);
			return bob;
		}

		[Fact]
		public void ATeamRoomIsCreatedForTheInvitedFriendWhoJoinsAndTheTeamIsMatched()
		{
			PhotonPlayer bob = TeamRoomForBob();
			Assert.True(PhotonNetwork.isMasterClient);
			// The invitation property starts with the invited friend's name and a comma.
			Assert.StartsWith(bob.name + ",", (string)PhotonNetwork.room.customProperties["invitation"]);
			Assert.True(RoomServer.JoinRoom(bob, PhotonNetwork.room.name));
			Host.Run(2f);
			Tap("statusButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.GAMEPLAY);
			// The two human players are the local user and bob, in that order.
			Assert.Equal(new[] { Game.runtimeData.user.searchKey.ToString(), bob.name }, match.players.Where(p => !p.isAI).Select(p => p.searchKey.ToString()));
		}

		[Fact]
		public void AHostStillInAnOldRoomLeavesItAndStaysInTheNewTeamRoom()
		{
			PhotonPlayer bob = TeamRoomForBob("old");
			// After five seconds the client must still be in a room, and that room must carry
			// bob's invitation.
			Host.Run(5f);
			Assert.True(PhotonNetwork.inRoom);
			Assert.StartsWith(bob.name + ",", (string)PhotonNetwork.room.customProperties["invitation"]);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AFriendsInvitationPopsUpAndLeadsIntoTheFriendsRoom(bool stillInAnOldRoom)
		{
			RegisterGuest("alice");
			PhotonPlayer bob = OnlineFriend("bob");
			var options = new RoomOptions { maxPlayers = 4, isOpen = true, isVisible = true,
				customRoomProperties = new ExitGames.Client.Photon.Hashtable { { "publicGame", 0 }, { "invitation", Game.runtimeData.user.searchKey + ",abcd1234" } } };
			RoomServer.CreateRoom(bob, "bob's room", options);
			RefreshPresence(bob);
			RunUntil(() => Program.Find("_lobbyButton") != null);
			Host.Run(1f);
			Tap("_lobbyButton");
			RunUntil(() => Program.Find("acceptButton") != null);
			Host.Run(1f);
			if (stillInAnOldRoom)
				RoomServer.CreateRoom(PhotonNetwork.player, "old", new RoomOptions { maxPlayers = 4 });
			Tap("acceptButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.TEAMMATCH);
			Assert.Equal("bob's room", PhotonNetwork.room.name);
			// Bob made the room, so the local player joined it and is not master client.
			Assert.False(PhotonNetwork.isMasterClient);
		}
	}
}
