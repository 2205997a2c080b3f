/*
 * Fetches the in-game friend list and pending friend requests, and passes both to runtime data
 * before onSuccess; errors call nothing.
 */
using ApiJson.GameApi;
using System;

namespace API.Friend
{
	public class List : APIBase
	{
		private Action onSuccess;

		public List (Action onSuccess)
		{
			this.onSuccess = onSuccess;
		}

		protected override string GetApiPath () { return "/friend/list"; }

		protected override void OnAPICallback (string apiResult)
		{
			var result = new FriendListResult(apiResult);
			Game.runtimeData.UpdateFriends(result.friends);
			Game.runtimeData.UpdateFriendRequests(result.friendRequests);
			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}
}
