using System;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class FacebookTests : GameTest
	{
		/// <summary>Starts the program as on another device: no saved account (PPs caches it, FB keeps its
		/// session in statics; both outlive Host.Reset), then waits for the landing buttons.</summary>
		static void NewDevice()
		{
			Host.Reset();
			PPs.CleanAll();
			FB.Logout();
			BootTo(ViewIndex.LANDING);
			Host.Run(6f);
		}

		static void GuestToFacebookTab(string name)
		{
			Tap("guestButton");
			Tap("@dialog.landing.guestlogin.confirm");
			Register(name);
			Tap("@feature.social");
			RunUntil(() => Program.Find("@ui.social.nav.facebook") != null);
			Tap("@ui.social.nav.facebook");
		}

		[Fact]
		public void FacebookSignInRegistersAndABoundGuestAddsThatPlayer()
		{
			NewDevice();
			Tap("facebookButton");
			Register("fbplayer");
			string fid = PlayerPrefs.GetString("facebook.local.id");
			Assert.Equal(fid, Game.runtimeData.user.facebook.facebookUid);

			NewDevice();
			GuestToFacebookTab("guest");
			Assert.False(Game.runtimeData.user.facebook.isFacebookConnected);
			Tap("facebookBindButton");
			Assert.Equal(PlayerPrefs.GetString("facebook.local.id"), Game.runtimeData.user.facebook.facebookUid);
			RunUntil(() => Program.Find(fid) != null);
			Tap(fid);
			Tap("@dialog.social.facebook.add.confirm");
			Assert.Contains(Game.runtimeData.ownedFriends.Values, f => f.facebook.facebookUid == fid && f.name == "fbplayer");
		}

		[Fact]
		public void BindingAnIdentityOfAnotherAccountOrAddingAPlayerNotSetUpShowsTheirDialogs()
		{
			NewDevice();
			Tap("facebookButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.REGISTER_SELECTCHARACTER);
			string fid = PlayerPrefs.GetString("facebook.local.id");

			// Same device, its account forgotten: a new guest tries to bind the identity of that account.
			var account = new Data.AccountData();
			account.ClearData();
			account.SaveToPPs();
			Host.Reset();
			BootTo(ViewIndex.LANDING);
			Host.Run(6f);
			GuestToFacebookTab("guest");
			Tap("facebookBindButton");
			Assert.Contains("@error.social.facebook.bind.title", Program.State());
			Assert.False(Game.runtimeData.user.facebook.isFacebookConnected);
			Assert.False(FB.IsLoggedIn);

			// Another identity binds; its list offers the first account, which was never set up.
			Tap("@button.ok");
			PlayerPrefs.SetString("facebook.local.id", string.Empty);
			Tap("facebookBindButton");
			Assert.True(Game.runtimeData.user.facebook.isFacebookConnected);
			RunUntil(() => Program.Find(fid) != null);
			Tap(fid);
			Tap("@dialog.social.facebook.add.confirm");
			Assert.Contains("@error.social.friend.add.targetinvalid.description", Program.State());
		}
	}
}
