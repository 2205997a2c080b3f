using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests
{
	/// <summary>
	/// Base of the tests that run the program: one game server stand-in on loopback for the whole run
	/// (API_BASEURL points at it), player prefs in a folder of their own, and a fresh engine per test.
	/// </summary>
	public abstract class GameTest
	{
		static readonly GameServer.Server server = StartServer();

		static GameServer.Server StartServer()
		{
			var started = GameServer.Server.Start();
			Environment.SetEnvironmentVariable("API_BASEURL", started.BaseUrl);
			string prefs = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefs);
			return started;
		}

		protected GameTest()
		{
			Host.Reset();
			RoomServer.Reset();
			PPs.CleanAll();
			typeof(PPs).GetField("_baseData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			FB.Logout();
			RSProductionData._pData = null;
			GC.KeepAlive(server);
		}

		/// <summary>Boots the program from level 0 and runs frames until the view is reached.</summary>
		protected static void BootTo(ViewIndex view)
		{
			Program.Boot();
			RunUntil(() => ViewController.currentViewIndex == view);
		}

		protected static void RunUntil(Func<bool> condition, float seconds = 20f)
		{
			for (float t = 0; t < seconds && !condition(); t += Host.Step) Host.Frame();
			Assert.True(condition(), "not reached: " + Program.State());
		}

		/// <summary>
		/// A new guest registers with the first character and the given name, reaches home and
		/// closes the login-bonus dialog. Each view takes taps only once it has walked in.
		/// </summary>
		protected static void RegisterGuest(string name)
		{
			BootTo(ViewIndex.LANDING);
			Host.Run(6f);
			Tap("guestButton");
			Tap("@dialog.landing.guestlogin.confirm");
			Register(name);
		}

		/// <summary>From the character selection: the first character, the given name, home.</summary>
		protected static void Register(string name)
		{
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.REGISTER_SELECTCHARACTER && Program.Find("confirmButton") != null);
			Host.Run(3f);
			Tap("confirmButton");
			RunUntil(() => Program.Find("inputArea_Button") != null);
			Host.Run(2f);
			Tap("inputArea_Button");
			Host.FinishKeyboard(name);
			Host.Run(2f);
			Tap("@button.ok");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.HOME && DialogController.isEnabled);
			Tap("@button.ok");
		}

		protected static void Tap(string name)
		{
			Assert.True(Program.Tap(name), "no button " + name + " in " + Program.State());
		}
	}
}
