/*
 * Runs a race shortened to 3 seconds to its result, opens the debug log screen and filters it to
 * errors, then reads the screen's private currentLogs list by reflection to check that an error
 * with a stack trace is listed and no plain log entry is. Dispose puts the race length back to 30
 * seconds so later tests race at full length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DebuggerTests : GameTest, IDisposable
	{
		public void Dispose() { RoomServer.raceSeconds = 30f; }

		[Fact]
		public void TheBarOpensTheLogScreenWhoseErrorGroupListsTheErrorsARaceLogged()
		{
			RoomServer.raceSeconds = 3f;
			RaceTests.ToRace("alice");
			RunUntil(() => ViewController.currentViewIndex == ViewIndex.RESULT);

			Tap("Log");
			Tap("headerLogErrorButton");
			var screen = Host.Objects.Select(o => o.GetComponent<DebuggerLogRecord>()).First(s => s != null);
			var listed = (List<LogRecord>)typeof(DebuggerLogRecord).GetProperty("currentLogs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);
			Assert.Contains(listed, l => l.type == LogType.Error && l.logString.StartsWith("100 > ") && l.haveStackTrace);
			Assert.DoesNotContain(listed, l => l.type == LogType.Log);
		}
	}
}
