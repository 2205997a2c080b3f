/*
 * Boots the client to the landing view, waits for its guest button, then checks a Facebook button
 * exists too.
 */
using UnityEngine;
using Xunit;

namespace Client.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void FromLevelZeroTheLandingViewOffersAccountCreation()
		{
			BootTo(ViewIndex.LANDING);
			RunUntil(() => Program.Find("guestButton") != null);
			Assert.NotNull(Program.Find("facebookButton"));
		}
	}
}
