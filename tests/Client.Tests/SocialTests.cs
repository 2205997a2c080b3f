/*
 * Tests friends between the client and other players created by plain HTTP form posts to the same
 * server. Call posts name-value pairs to /api plus the path and returns the reply's data element;
 * OtherPlayer chains newAccount, login and setup to yield a session and search key. In the main
 * test alice searches and requests bob, bob and carol then request alice from the server side, and
 * alice accepts bob, rejects carol and removes bob; each step is checked both in the client's
 * runtime data and in the other player's friend list on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class SocialTests : GameTest
	{
		static readonly HttpClient http = new HttpClient();

		/// <summary>A plain HTTP call to the game server stand-in, as another player's client would make it.</summary>
		static JsonElement Call(string path, params string[] form)
		{
			var fields = new Dictionary<string, string>();
			// Even entries are field names and odd ones their values; a repeated name keeps its
			// last value.
			for (int i = 0; i < form.Length; i += 2) fields[form[i]] = form[i + 1];
			string url = Environment.GetEnvironmentVariable("API_BASEURL") + "/api" + path;
			// Blocks on the tasks, so each call finishes before the test continues.
			string body = http.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
			return JsonDocument.Parse(body).RootElement.GetProperty("data");
		}

		/// <summary>Another player, set up on the server: its session and search key.</summary>
		static (string session, string key) OtherPlayer(string name)
		{
			JsonElement account = Call("/user/newAccount");
			string session = Call("/user/login", "uid", account.GetProperty("uid").GetString(), "secret", account.GetProperty("secret").GetString()).GetProperty("session").GetString();
			// The numeric search key from setup is returned as text, ready to be typed into the
			// client's search.
			int key = Call("/user/setup", "session", session, "name", name, "characterId", "2").GetProperty("user").GetProperty("searchKey").GetInt32();
			return (session, key.ToString());
		}

		static void ToSocial()
		{
			RegisterGuest("alice");
			Tap("@feature.social");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.SOCIAL);
			Host.Run(1f);
		}

		static void Search(string key)
		{
			Tap("inputArea_Button");
			Host.FinishKeyboard(key);
			// Waiting until the loading key leaves the state text means the result dialog, not the
			// loading one, is showing.
			RunUntil(() => DialogController.isEnabled && !Program.State().Contains("@loading"));
		}

		static void AssertDialog(string subtitle)
		{
			// Dialog subtitles follow "| " in the state text, so the prefix avoids matching the
			// key elsewhere.
			Assert.Contains("| " + subtitle, Program.State());
		}


		[Fact]
		public void APlayerFindsAndRequestsAFriendAcceptsAndRejectsRequestsAndRemovesAFriend()
		{
			var bob = OtherPlayer("bob");
			var carol = OtherPlayer("carol");
			ToSocial();
			string alice = Game.runtimeData.user.searchKey.ToString();

			Tap("@ui.social.nav.search");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.SOCIAL_SEARCH);
			Host.Run(1f);
			Search(bob.key);
			Tap("@dialog.social.friendrequest.add.confirm");
			AssertDialog("@dialog.social.friendrequest.add.description.ok#@name#bob#");
			Tap("@button.ok");
			// Bob's list holds alice's request first, proving the client's request reached the
			// server.
			Assert.Equal(alice, Call("/friend/list", "session", bob.session).GetProperty("friendRequests")[0].GetProperty("searchKey").ToString());

			Call("/friend/request/send", "session", bob.session, "searchKey", alice);
			Call("/friend/request/send", "session", carol.session, "searchKey", alice);
			Tap("backButton");
			// Waiting on a count of two ensures both server-side requests have reached the client
			// after returning to the social view.
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.SOCIAL && Game.runtimeData.friendRequests.Count == 2);
			Host.Run(1f);

			Tap("@ui.social.nav.request");
			// The accepted request is bob's, which leaves carol's as the one rejected next.
			Tap("acceptButton");
			Tap("@button.ok");
			Assert.Equal("bob", Game.runtimeData.ownedFriends.Values.Single().name);

			Tap("rejectButton");
			Tap("@ui.social.friendrequest.reject");
			AssertDialog("@dialog.social.friendrequest.reject.description.ok#@name#carol#");
			Tap("@button.ok");
			Assert.Empty(Game.runtimeData.friendRequests);
			// Rejecting gives carol no friend on the server either.
			Assert.Equal(0, Call("/friend/list", "session", carol.session).GetProperty("friends").GetArrayLength());

			Tap("bob");
			Tap("removeButton");
			Tap("@dialog.social.friend.remove.confirm");
			Tap("@button.ok");
			Assert.Empty(Game.runtimeData.ownedFriends);
			Assert.Equal(0, Call("/friend/list", "session", bob.session).GetProperty("friends").GetArrayLength());
		}

		[Fact]
		public void SearchingAnUnknownKeyOrOnesOwnKeyShowsItsDialog()
		{
			ToSocial();
			Tap("@ui.social.nav.search");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.SOCIAL_SEARCH);
			Host.Run(1f);

			// Key 99 is expected to match no player on the test server.
			Search("99");
			AssertDialog("@error.social.friend.search.noresult.description");
			Tap("@button.ok");

			Search(Game.runtimeData.user.searchKey.ToString());
			AssertDialog("@error.social.friend.add.addmyself.description");
		}
	}
}
