using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class DebuggerTests : GameTest
	{
		[Fact]
		public void TheConsoleListsEachApiRequestAndItsResultNewestFirst()
		{
			BootTo(ViewIndex.LANDING);
			RunUntil(() => Program.Find("guestButton") != null);

			// Nothing in the program opens the console: a developer's code hands it a Debugger object.
			var console = DebuggerLogRecord.Create(new GameObject("Debugger").AddComponent<Debugger>());
			var listed = (List<LogRecord>)typeof(DebuggerLogRecord).GetProperty("currentLogs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(console);
			Assert.EndsWith("] API Request: Callback return", listed[0].logString);
			Assert.EndsWith("] API Request: " + Game.Config.API_BASEURL + "/api/data/get/all", listed[1].logString);
		}
	}
}
