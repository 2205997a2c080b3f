/*
 * Rejects a pending friend request and, after success, removes it from the local friendRequests
 * dictionary by the target's searchKey; errors call nothing.
 */
using ApiJson.GameApi;
using System;

namespace API.Friend
{
	using Data = global::Data;
	public class RequestReject : APIBase
	{
		private Action onSuccess;
		private Data.BaseUser targetFriend;

		public RequestReject (Data.BaseUser friend, Action onSuccess)
		{
			this.onSuccess = onSuccess;
			targetFriend = friend;
			AddParam("searchKey", friend.searchKey);
		}

		protected override string GetApiPath () { return "/friend/request/reject"; }

		protected override void OnAPICallback (string apiResult)
		{
			if(Game.runtimeData.friendRequests.ContainsKey(targetFriend.searchKey))
			{
				Game.runtimeData.friendRequests.Remove(targetFriend.searchKey);
			}

			onSuccess();
		}

		protected override void OnAPICallbackException (int errorCode, string message) { }
	}
}
