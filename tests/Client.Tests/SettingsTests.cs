/*
 * Tests the settings panel opened from home. Muted looks at active objects whose names start with
 * a channel and needs at least one audio source, all muted; Shown returns the translated text of
 * the label with a given key. ForgetUnsavedSettings clears the PPs cache by reflection so the next
 * boot reads only what was saved to prefs, which makes the restart checks prove persistence. Link
 * buttons are checked through captured console output, where each opened URL is written.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class SettingsTests : GameTest
	{
		static void ToSettings()
		{
			RegisterGuest("settings");
			OpenSettings();
		}

		static void OpenSettings()
		{
			RunUntil(() => Program.Find("settingButton") != null);
			Tap("settingButton");
			RunUntil(() => Program.Find("musicButton") != null);
		}

		// A new process reads the settings from the saved prefs only.
		static void ForgetUnsavedSettings()
		{
			typeof(PPs).GetField("_baseData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}

		static bool Muted(string channel)
		{
			var sources = Host.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith(channel)).Select(o => o.GetComponent<AudioSource>()).ToList();
			// Count > 0 keeps an absent channel from passing, since All is true on an empty list.
			return sources.Count > 0 && sources.All(s => s.mute);
		}

		static string Shown(string key)
		{
			return Host.Objects.Select(o => o.GetComponent<Label>()).First(l => l != null && l.text == key).shownText;
		}

		[Fact]
		public void MusicAndSoundOffAreAppliedAndKeptAcrossARestart()
		{
			ToSettings();
			Tap("musicButton");
			Tap("audioButton");
			Assert.True(Muted("BGM") && Muted("SFX"));

			var log = new StringWriter();
			TextWriter output = Console.Out;
			Console.SetOut(log);
			// finally restores the console even when a tap fails.
			try { Tap("@ui.setting.terms"); Tap("@ui.setting.policy"); }
			finally { Console.SetOut(output); }
			Assert.Contains("OpenURL: " + Game.runtimeData.config.linkTermOfService + Environment.NewLine + "OpenURL: " + Game.runtimeData.config.linkPrivacyPolicy, log.ToString());

			Host.Reset();
			ForgetUnsavedSettings();
			BootTo(ViewIndex.HOME);
			OpenSettings();
			Assert.True(Muted("BGM") && Muted("SFX"));
			Assert.Equal("Off", Shown("@ui.setting.sound.off"));
		}

		[Fact]
		public void SwitchingTheLanguageRestartsInThatLanguage()
		{
			ToSettings();
			Assert.Equal("Terms of Service", Shown("@ui.setting.terms"));
			Tap("languageButton");
			// Clearing the cache before going back makes the reopened settings show the saved
			// language, so the translated labels prove the choice was stored.
			ForgetUnsavedSettings();
			Tap("backButton");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.HOME);
			OpenSettings();
			Assert.Equal("服務條款", Shown("@ui.setting.terms"));
			Assert.Equal("繁體中文", Shown("@ui.setting.language.zhtw"));
		}
	}
}
